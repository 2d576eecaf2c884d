/*
 * Holds inspector-assigned textures, sprites and prefabs for balls, boosters, effects, flowers and
 * path holes, and maps a ball type, name or power string to the matching asset. Awake publishes
 * the first live component as the static instance. InstantiateExplosion spawns the common
 * explosion prefab and hands it to a booster explosion script if the prefab carries one. Otherwise
 * it tints the prefab's particles by ball colour through BallExplodeNew and schedules its
 * destruction. The explosion tint and the shadow lookup group each base colour with its reverse,
 * slow, stop and plus5 variants, while GetColorByBallType covers only the six plain colours.
 */
using UnityEngine;

public class WTextureResources : MonoBehaviour
{

    public Texture maskBallTexture;
    //Текстуры на шариках
    [Header("Ball Textures")]
    public Texture redBallTexture;
    public Texture blueBallTexture;
    public Texture greenBallTexture;
    public Texture yellowBallTexture;
    public Texture purpleBallTexture;
    public Texture orangeBallTexture;
    public Texture skullBallTexture;
    public Texture pearlBallTexture;
    public Texture maskRegular;
    public Texture maskTransparent;
    //Спрайты шариков
    [Header("Ball Sprites")]
    public Sprite redBallSprite;
    public Sprite blueBallSprite;
    public Sprite greenBallSprite;
    public Sprite yellowBallSprite;
    public Sprite purpleBallSprite;
    public Sprite orangeBallSprite;
    public Sprite colorBallSprite;

    //Текстуры бонусов
    [Header("Ball Power Sprites")]
    public Sprite powerReverse;
    public Sprite powerStop;
    public Sprite powerSlow;
    public Sprite powerTime;
    public Sprite powerPlus5;

    [Header("FireBall Resources")]
    public Sprite fireBallSprite;
    public GameObject fireBallAnimation;
    public GameObject booster3BallPrefab;

    public GameObject fireBallChakraAnimation;


    [Header("LightballResources")]
    public GameObject LightningBall;
    public GameObject thunderBallRoot;
    public GameObject fireBallExplosionParticle;
    public Sprite lightBallSprite;
    public GameObject lightBallAnimation;

    /// <summary>
    /// GetShadowBall picks one of these per colour family, with ballShadowOverDefault serving
    /// skull, pearl, rewind, any and every unlisted type.
    /// </summary>
    public Sprite ballShadowOverBlue , 
        ballShadowOverGreen , ballShadowOverOrange , 
        ballShadowOverPurple , ballShadowOverRed , ballShadowOverYellow, ballShadowOverDefault , ballShadowOverOld;

    /// <summary>
    /// InstantiateExplosion spawns this prefab for every ball, so its child layout must match the
    /// indexes BallExplodeNew and the default tint branch use.
    /// </summary>
    public GameObject ballExplosionParticleCommon ,ChakraBlowExplosion;

    public Sprite[] frozenBallSprites;
    public Sprite gummyBallSprite = null;
    public GameObject colorBomb;
    [Header("Skull Ball Resources")]
    public GameObject flyingFirefly;
    public GameObject flyingSnow;
    public GameObject flyingGummy;
    public GameObject dragonFlyBallAddon;

    public GameObject AcidBall;
    public GameObject SkullBall;

    public GameObject pearlBallColorFillFX;
    public GameObject ScullExplodeFX;
    public GameObject mineExplodeFX;
    public GameObject IceShatterFX;
    public GameObject pathTrails;
    public GameObject HoleCharging;
    public GameObject DesmondPrefab;

    [Header("Flowers")]
    public Sprite[] flowerSprites;
    public GameObject flowerPrefab;
    [Header("Snow Ball Holes")]
    public Sprite snowBallHoleUp;
    public Sprite snowBallHoleDown;

    [Header("Path Sprites")]
    public Sprite pathHoleMouth1;
    public Sprite pathHoleMouth2;
    public Sprite pathHoleMouth3;

    /// <summary>
    /// Static handle set by Awake; it stays null until some component has woken.
    /// </summary>
    public static WTextureResources instance;

    /// <summary>
    /// Recolours with the given RGB and ignores the input alpha. The particle system on child 0
    /// gets full alpha, and the one on child 0's second child gets 180, so that layer is partly
    /// see-through. partikl must have both objects, each with a ParticleSystem, or the call fails.
    /// </summary>
    public void BallExplodeNew(Color32 startColor,GameObject partikl)
    {
        partikl.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = new Color32(startColor.r, startColor.g, startColor.b, 255);
        partikl.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().startColor = new Color32(startColor.r, startColor.g, startColor.b, 180);
    }
    
    public void InstantiateExplosion(Vector3 position, WBallType ballType)
    {
        // Keeps the given x and y but always places the explosion at z = -2.
        GameObject explosion = Instantiate(ballExplosionParticleCommon, new Vector3(position.x, position.y, -2f), Quaternion.identity);
        // A booster 3 script is checked first, then a booster 2 script; whichever is found takes
        // the ball type and runs its own effect. Both paths return early, so no tint or timed
        // Destroy is applied here.
        if (explosion.GetComponent<WBooster3BallExplosion>() != null)
        {
            explosion.GetComponent<WBooster3BallExplosion>()._ballType = ballType;
            explosion.GetComponent<WBooster3BallExplosion>().OnEnabled3();
            return;
        }
        else if (explosion.GetComponent<WBooster2BallExplosion>() != null)
        {
            explosion.GetComponent<WBooster2BallExplosion>()._ballType = ballType;
            explosion.GetComponent<WBooster2BallExplosion>().OnEnabled2();
            return;
        }
        // Each colour family maps to one tint; for example, every blue variant yields 15,112,185.
        switch (ballType)
        {
            case WBallType.red:
            case WBallType.red_reverse:
            case WBallType.red_slow:
            case WBallType.red_stop:
            case WBallType.red_plus5:
                BallExplodeNew(new Color32(255, 0, 0, 255), explosion);
                break;
            case WBallType.blue:
            case WBallType.blue_reverse:
            case WBallType.blue_slow:
            case WBallType.blue_stop:
            case WBallType.blue_plus5:
                BallExplodeNew(new Color32(15, 112, 185, 255), explosion);
                break;
            case WBallType.green:
            case WBallType.green_reverse:
            case WBallType.green_slow:
            case WBallType.green_stop:
            case WBallType.green_plus5:
                BallExplodeNew(new Color32(58, 149, 0, 255), explosion);
                break;
            case WBallType.yellow:
            case WBallType.yellow_reverse:
            case WBallType.yellow_slow:
            case WBallType.yellow_stop:
            case WBallType.yellow_plus5:
                BallExplodeNew(new Color32(247, 183, 24, 255), explosion);
                break;
            case WBallType.purple:
            case WBallType.purple_reverse:
            case WBallType.purple_slow:
            case WBallType.purple_stop:
            case WBallType.purple_plus5:
                BallExplodeNew(new Color32(95, 7, 196, 255), explosion);
                break;
            case WBallType.orange:
            case WBallType.orange_reverse:
            case WBallType.orange_slow:
            case WBallType.orange_stop:
            case WBallType.orange_plus5:
                BallExplodeNew(new Color32(255, 153, 0, 255), explosion);
                break;
            default:
                // Types outside the colour families, such as skull or fire balls, get a
                // translucent white with alpha 143 on child 0's first two particle children.
                explosion.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().startColor = new Color32(255, 255, 255, 143);
                explosion.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().startColor = new Color32(255, 255, 255, 143);
                break;
        }
        // Only the tinted path reaches this point; the object lives as long as the first particle
        // system under child 0 runs.
        Destroy(explosion, explosion.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().duration);
    }

    /// <summary>
    /// Keys are name strings such as those GetBallNameFromIndex returns. Of the power-up names,
    /// only blue_reverse, red_stop and blue_slow are mapped, each to its base colour texture, and
    /// any unmatched string gives null.
    /// </summary>
    public Texture GetTextureByBallType(string ballType)
    {
        switch (ballType)
        {
            case "ball_red":
                return redBallTexture;
            case "ball_green":
                return greenBallTexture;
            case "ball_blue":
                return blueBallTexture;
            case "ball_yellow":
                return yellowBallTexture;
            case "blue_reverse": // Power UPs
                return blueBallTexture;
            case "red_stop":
                return redBallTexture;
            case "blue_slow":
                return blueBallTexture;
            case "ball_purple":
                return purpleBallTexture;
            case "ball_orange":
                return orangeBallTexture;
            case "skull_ball":
                return skullBallTexture;
            case "pearl_ball":
                return pearlBallTexture;
        }
        return null;
    }
    /// <summary>
    /// Only dragonfly balls get the transparent mask; every other type gets the regular one.
    /// </summary>
    public Texture GetMaskTextureByBallType(WBallType ballType)
    {
        if (ballType == WBallType.ball_dragonFly)
        {
            return maskTransparent;
        }
        else
        {
            return maskRegular;
        }
    }
    /// <summary>
    /// Matching is exact and case-sensitive; any string outside the five listed gives null.
    /// </summary>
    public Sprite GetPowerSpriteByType(string powerUpType)
    {
        switch (powerUpType)
        {
            case "reverse":
                return powerReverse;
            case "slow":
                return powerSlow;
            case "stop":
                return powerStop;

            case "time":
                return powerTime;
            case "plus5":
                return powerPlus5;
        }
        return null;
    }
    /// <summary>
    /// Only light_ball yields a sprite. Every other type, listed or not, falls to the shared branch
    /// that returns null, so the colour sprite fields are never returned here.
    /// </summary>
    public Sprite GetSpriteByBallType(WBallType ballType)
    {
        switch (ballType)
        {
            case WBallType.light_ball:
                return lightBallSprite;

            case WBallType.any:
            case WBallType.red:
            case WBallType.blue:
            case WBallType.green:
            case WBallType.yellow:
            case WBallType.purple:
            case WBallType.orange:
            case WBallType.red_reverse:
            case WBallType.blue_reverse:
            case WBallType.green_reverse:
            case WBallType.yellow_reverse:
            case WBallType.purple_reverse:
            case WBallType.red_slow:
            case WBallType.blue_slow:
            case WBallType.green_slow:
            case WBallType.yellow_slow:
            case WBallType.purple_slow:
            case WBallType.red_stop:
            case WBallType.blue_stop:
            case WBallType.green_stop:
            case WBallType.yellow_stop:
            case WBallType.purple_stop:
            case WBallType.thunder_ball:
            case WBallType.firechakra_ball:
            case WBallType.rewind_ball:
            default:
                return null;
        }
    }
    /// <summary>
    /// Indexes 1 to 6 give the plain colours in red, blue, green, yellow, purple, orange order, and
    /// 604 and 605 give skull and pearl. For example, 3 yields ball_green, which
    /// GetTextureByBallType turns into greenBallTexture. Any other index leaves string.Empty.
    /// </summary>
    public static string GetBallNameFromIndex(int index)
    {
        var result = string.Empty;
        switch (index)
        {
            case 1:
                result = "ball_red";
                break;
            case 2:
                result = "ball_blue";
                break;
            case 3:
                result = "ball_green";
                break;
            case 4:
                result = "ball_yellow";
                break;
            case 5:
                result = "ball_purple";
                break;
            case 6:
                result = "ball_orange";
                break;
            case 604:
                result = "skull_ball";
                break;
            case 605:
                result = "pearl_ball";
                break;
        }
        return result;
    }
    /// <summary>
    /// Mine, dragonfly, fire, thunder and light balls get no shadow, and each colour family gets
    /// its own tinted shadow. Everything else, including unlisted types, gets
    /// ballShadowOverDefault.
    /// </summary>
    public Sprite GetShadowBall(WBallType ballType)
    {

        

        switch (ballType)
        {
            case WBallType.mine_ball:
            case WBallType.ball_dragonFly:
                return null;

            case WBallType.red:
            case WBallType.red_reverse:
            case WBallType.red_slow:
            case WBallType.red_stop:
            case WBallType.red_plus5:
                return ballShadowOverRed;
            case WBallType.blue:
            case WBallType.blue_reverse:
            case WBallType.blue_slow:
            case WBallType.blue_stop:
            case WBallType.blue_plus5:
                return ballShadowOverBlue;
            case WBallType.green:
            case WBallType.green_reverse:
            case WBallType.green_slow:
            case WBallType.green_stop:
            case WBallType.green_plus5:
                return ballShadowOverGreen;
            case WBallType.yellow:
            case WBallType.yellow_reverse:
            case WBallType.yellow_slow:
            case WBallType.yellow_stop:
            case WBallType.yellow_plus5:
                return ballShadowOverYellow;
            case WBallType.purple:
            case WBallType.purple_reverse:
            case WBallType.purple_slow:
            case WBallType.purple_stop:
            case WBallType.purple_plus5:
                return ballShadowOverPurple;
            case WBallType.orange:
            case WBallType.orange_reverse:
            case WBallType.orange_slow:
            case WBallType.orange_stop:
            case WBallType.orange_plus5:
                return ballShadowOverOrange;
            case WBallType.fire_ball:
            case WBallType.thunder_ball:
            case WBallType.light_ball:
                return null;
            case WBallType.skull_ball:
            case WBallType.pearl_ball:
            case WBallType.rewind_ball:
            case WBallType.any:
            default:
                return ballShadowOverDefault;
        }
    }


    /// <summary>
    /// Starts as opaque white and is overridden only for the six plain colours, so variants such as
    /// red_slow stay white. These tints differ from the explosion tints: red here is 255,62,62
    /// against 255,0,0 there.
    /// </summary>
    public Color32 GetColorByBallType(WBallType ballType)
    {
        Color32 col = new Color32(255, 255, 255, 255);
        switch (ballType)
        {
            case WBallType.red:
                col = new Color32(255, 62, 62, 255);
                break;
            case WBallType.green:
                col = new Color32(118, 234, 22, 255);
                break;
            case WBallType.blue:
                col = new Color32(17, 135, 255, 255);
                break;
            case WBallType.yellow:
                col = new Color32(255, 225, 32, 255);
                break;
            case WBallType.purple:
                col = new Color32(173, 45, 253, 255);
                break;
            case WBallType.orange:
                col = new Color32(255, 153, 0, 255);
                break;
        }
        return col;


    }

    /// <summary>
    /// The first instance wins; a later one takes its place only once the first is destroyed, as
    /// Unity's null check then counts the destroyed one as missing.
    /// </summary>
    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
    }


    /// <summary>
    /// Needs a runtime controller assigned. Returns the length in seconds of the first clip whose
    /// name matches exactly; an unmatched name gives 0.
    /// </summary>
    public static float AnimationClipLength(Animator animator, string clipName)
    {
        foreach (AnimationClip tempClip in animator.runtimeAnimatorController.animationClips)
            if (tempClip.name.Equals(clipName))
                return tempClip.length;
        return 0;
    }

 
}
