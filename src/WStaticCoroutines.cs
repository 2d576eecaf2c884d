using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; Start and Update do nothing.
/// </summary>
public class WStaticCoroutines : MonoBehaviour {

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

}
