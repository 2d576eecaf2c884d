/*
 * Handles the mega fire ball's explosion. DestroyBalls reads the shooter's flying ball, which
 * DestroyME clears, so DestroyBalls must run first. DestroyBalls swaps the shared explosion
 * effect, and DestroyME restores it.
 */
using UnityEngine;

public class WMegaCylevexFireBall : MonoBehaviour {

    public GameObject b3Explosion;
    public GameObject commonExplosion;
    public GameObject sparks;

    public void DestroyBalls()
    {
        WTextureResources.instance.ballExplosionParticleCommon = b3Explosion;
        WBall fireBall = WMain.Instance.shooterFlyingBall;
        // The radius is 1.5 times the doubled ball radius, centred on the flying ball.
        WBallsDestroyer.DestroyInRadius(fireBall.transform.position, WMaths.GetDubleRadiusOfBall() * 1.5f);
        GameObject boom = Instantiate(sparks);
        boom.transform.position = transform.position;
        WMain.Instance.comboCounter = 0;
        WDebug.Log("Destroy PING!");
        WMain.isGamePaused = false;
        Destroy(boom, 1);
    }
    public void DestroyME()
    {
        WTextureResources.instance.ballExplosionParticleCommon = commonExplosion;
        transform.parent = null;
        WBall fireBall = WMain.Instance.shooterFlyingBall;
        if (fireBall != null)
        {
            WBallPool.InstanceShooter.Add(fireBall);
            WMain.Instance.shooterFlyingBall = null;
        }
        Destroy(gameObject);
    }
}
