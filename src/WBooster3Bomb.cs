/*
 * Controls a bomb booster. Enabling it stops game flow, hides the explosion and shockwave sprites,
 * locks the booster buttons and takes the camera's frustum planes once. Each frame, if the
 * collider's bounds fall outside those planes, the Kapur counter is updated and the bomb removes
 * itself. DestroyBalls swaps the shared common explosion particle for this bomb's own before
 * running the WMain animation. DestroyMe and SetCommonExplosion restore ballExplosionCommon.
 */
using UnityEngine;

public class WBooster3Bomb : MonoBehaviour
{
    public GameObject bombBall;
    public GameObject bombExplosion;
    public GameObject bombShockwave;
    public GameObject b3BallExplosion;
    public GameObject ballExplosionCommon;

    Camera cam;
    Plane[] planes;
    Collider _collider;

    public WBooster3Bomb()
    {
    }

    #region unity methods
    public void OnEnable()
    {
        WMain.GF = WMain.GameFlow.STANDING;
        bombExplosion.GetComponent<SpriteRenderer>().enabled = false;
        bombShockwave.GetComponent<SpriteRenderer>().enabled = false;
        WHUD.instance.SetBoosterButtonsInteractable(false);

        cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        _collider = this.GetComponent<Collider>();

        // Planes are computed only on enable, so camera movement afterwards is not reflected in
        // the Update test.
        planes = GeometryUtility.CalculateFrustumPlanes(cam);
    }

    void Update()
    {
        if (GeometryUtility.TestPlanesAABB(planes, _collider.bounds) == false)
        {
            WHUD.instance.BoosterCountersFix(WHUD.BoosterType.Kapur);
            DestroyMe();
        }
    }
    #endregion
    #region public methods
    public void DestroyBalls()
    {
        WTextureResources.instance.ballExplosionParticleCommon = b3BallExplosion;
        WMain.Instance.Booster3anim(this.gameObject);
    }

    public void DestroyMe()
    {
        WHUD.instance.SetBoosterButtonsInteractable(true);
        WHUD.instance.BoosterCancelBtn1.gameObject.SetActive(false);
        WHUD.instance.BoosterCancelBtn2.gameObject.SetActive(false);
        // Puts back the normal particle so later explosions stop using the bomb's version.
        WTextureResources.instance.ballExplosionParticleCommon = ballExplosionCommon;
        WMain.SetGameFlowByPowerUpActive();
        Destroy(this.gameObject);
    }

    public void SetCommonExplosion()
    {
        WTextureResources.instance.ballExplosionParticleCommon = ballExplosionCommon;
    }

    /// <summary>
    /// This also removes the bomb when no camera renders it any more.
    /// </summary>
    void OnBecameInvisible()
    {
        DestroyMe();
    }
    #endregion
}
