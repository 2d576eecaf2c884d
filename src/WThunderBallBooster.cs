/*
 * While enabled, this booster halts game flow, disables booster buttons, spreads two sprites
 * Stepeni degrees around -90 and swaps in its explosion effect. DestroyAngle clears balls near the
 * shooter's ball; DestroyME restores the buttons, effect and game flow, then destroys itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WThunderBallBooster : MonoBehaviour {
	public GameObject sprite1, sprite2;
	public float Stepeni;
	public GameObject b2BallExplosion, ballExplosionCommon;

	// Use this for initialization
	void OnEnable () {
		WMain.GF = WMain.GameFlow.STANDING;
		WHUD.instance.SetBoosterButtonsInteractable (false);
		Stepeni = 45;
		// With Stepeni at 45, the sprites sit at -112.5 and -67.5 degrees.
		sprite1.transform.localEulerAngles = new Vector3(0,0,-90 - Stepeni/2);
		sprite2.transform.localEulerAngles = new Vector3(0,0,-90 + Stepeni/2);
		WTextureResources.instance.ballExplosionParticleCommon = b2BallExplosion;
	}

	public void DestroyME(){
		WHUD.instance.SetBoosterButtonsInteractable (true);
		WTextureResources.instance.ballExplosionParticleCommon = ballExplosionCommon;


		WShooter.instance.boosterBlocking = false;
		WMain.SetGameFlowByPowerUpActive ();
		Destroy (gameObject);
	}

	public void SetOldExplosion(){
		WTextureResources.instance.ballExplosionParticleCommon = ballExplosionCommon;
	}

	public void DestroyAngle(){
		WBallsDestroyer.DestroyInAngle (WShooter.instance.currentBallToShoot.transform.position, 10);
		WHUD.instance.ActivateBoosterCancelButton (false);
		WHUD.instance.BoosterCountersFix (2);
	}
	void OnDisable(){
		WTextureResources.instance.ballExplosionParticleCommon = ballExplosionCommon;
	}


}
