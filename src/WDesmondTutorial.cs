/*
 * Starts the clip named by the caller on desmondCharacterAnimator, nothing else.
 */
using UnityEngine;

public class WDesmondTutorial : MonoBehaviour {
	public Animator desmondCharacterAnimator;

	public void PlayCustomAnimation (string animationClip) {
		desmondCharacterAnimator.Play (animationClip);
	}
}
