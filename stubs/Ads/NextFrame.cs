// Stands in for the event loop of the ad SDKs (and the Facebook SDK's late answers): calls a callback on the next
// frame, from a hidden object kept across scenes, as those SDKs report back after the game has gone on.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	const string ObjectName = "(stand-in) next frame";

	List<Action> waiting = new List<Action>();
	List<Action> due = new List<Action>();

	internal static void Call(Action action)
	{
		GameObject runner = GameObject.Find(ObjectName);
		if (runner == null)
		{
			runner = new GameObject(ObjectName);
			DontDestroyOnLoad(runner);
			runner.AddComponent<NextFrame>();
		}
		runner.GetComponent<NextFrame>().waiting.Add(action);
	}

	void Update()
	{
		List<Action> now = due;
		due = new List<Action>();
		foreach (Action action in now)
			action();
	}

	// What was asked during a frame becomes due at its end, so it runs in the next frame's Update.
	void LateUpdate()
	{
		due.AddRange(waiting);
		waiting.Clear();
	}
}
