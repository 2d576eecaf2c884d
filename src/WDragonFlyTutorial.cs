/*
 * Switches the DragonFly animator between two fixed clips, one per public method.
 */
using UnityEngine;

public class WDragonFlyTutorial : MonoBehaviour {
	public Animator DragonFly;
	public void ExecuteAnimation () {
		DragonFly.Play ("DrafonFlyAway");
	}
	public void ResetAnimationState () {
		DragonFly.Play ("DrafonFlynamig");
	}
}
