/*
 * Keeps three totals of unpaused time: all play, play while WMain.GF equals FORWARD, and play
 * while SpecialBlock is false. Each frame's delta goes into every total whose condition holds, so
 * one second with SpecialBlock set raises time but not timeNoBoosterBlocking.
 */
using UnityEngine;

public class WLevelTimer : MonoBehaviour {
	private float time;
	private float timeFORWARD;
	private float timeNoBoosterBlocking;

	public float Time { get { return time; } }
	public float TimeFORWARD { get { return timeFORWARD; } }
	public float TimeNoBoosterBlocking { get { return timeNoBoosterBlocking; } }

	public bool SpecialBlock = false;

	// Use this for initialization
	void Start () {
		ResetTimer ();
	}
	
	public void ResetTimer () {
		time = 0f;
		timeFORWARD = 0f;
		timeNoBoosterBlocking = 0f;
		SpecialBlock = false;
	}

	// Update is called once per frame
	void Update () {
		if (WMain.isGamePaused)
			return;

		var deltaTime = UnityEngine.Time.deltaTime;
		time += deltaTime;
		if (WMain.GF == WMain.GameFlow.FORWARD) {
			timeFORWARD += deltaTime;
		}
		if (SpecialBlock == false) {
			timeNoBoosterBlocking += deltaTime;
		}
	}
}
