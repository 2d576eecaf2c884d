/*
 * Destroys its GameObject unless tutorial is set, and can switch off its Animator.
 */
using UnityEngine;

public class WdestroyMeAnim : MonoBehaviour {
	public bool tutorial;
	public void DestroyMeAnim(){
		if (tutorial) {
			return;
		}
		Destroy(gameObject);
	}

	public void TurnOffAnimator(){
		gameObject.GetComponent<Animator>().enabled = false;
	}
}
