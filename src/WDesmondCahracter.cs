/*
 * Relays the Desmond character's calls to its parent WDesmond, to its hit particles and to the
 * level-complete popup; in tutorial mode it only plays particles.
 */
using UnityEngine;

public class WDesmondCahracter : MonoBehaviour {

	WDesmond wDesmond;
	public ParticleSystem[] desmondHitParticles;

	public bool tutorial;
	
	public void TPin() {
		if (!tutorial) {
			wDesmond = gameObject.GetComponentInParent<WDesmond>();
			wDesmond.FlyTowardsNextStand();
		}	
	}

	public void EmmitHitParticles(int particleIndex) {
		desmondHitParticles[particleIndex].Play();
	}

	public void ShowWinPopup() {
		if (!tutorial) {
			WSceneGame.OpenPopupLevelComplete();
		}
	}
}
