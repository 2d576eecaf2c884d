/*
 * Starts the clip named by the caller on the assigned c_animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class WChakraTutorial : MonoBehaviour {
	public Animator c_animator;

	public void PlayNestedAnimation (string animationClip) {
		c_animator.Play (animationClip);
	}
}
