/*
 * On Start, creates one WLoadGameMobile loader on a new GameObject and waits until its StartInit
 * sequence finishes.
 */
using UnityEngine;
using System.Collections;

public class WSceneLoadGame : MonoBehaviour
{
	private static ILoadGame _manager;
	private static ILoadGame manager {
		get {
			if (_manager == null)
			{
				GameObject go = new GameObject();
				_manager = go.AddComponent<WLoadGameMobile>();
			}
			return _manager;
		}
	}

	IEnumerator Start()
	{
		yield return manager.StartInit();
	}
}
