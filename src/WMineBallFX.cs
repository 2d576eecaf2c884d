/*
 * Reports a zero-count destruction to WRechainer, at once or, when run as a coroutine, after delay
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WMineBallFX : MonoBehaviour {
	public float delay = 0.2f;

	public void ExecuteDestruction(){
		WMine.DestructionExecution ();
	}

	public IEnumerator DelayDestrucion() {
		yield return new WaitForSeconds(delay);
		WRechainer.SomethingDestroyed (0, 0, 0, new Vector3());
	}
}
