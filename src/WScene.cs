using UnityEngine;

/// <summary>
/// Base class for scene behaviours such as WScenePlay; it adds no behaviour of its own.
/// </summary>
public class WScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
}
