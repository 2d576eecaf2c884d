/*
 * On each enable, moves the object from where it stands to the reward pin's position over one
 * second by linear interpolation, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class WGardenUpgradeFX : MonoBehaviour
{
	public Vector3 currentPosition = new Vector3();
	public Vector3 targetPosition = new Vector3();

	void OnEnable ()
	{
		currentPosition = gameObject.transform.position;
		targetPosition = WSceneGarden.rwrdPin.transform.position;
		StartCoroutine( UpgradePinFlyover() );
	}

	public IEnumerator UpgradePinFlyover()
	{
		float elapsedTime = 0;
		float time = 1f;

		while (elapsedTime < time)
		{
			// t is elapsed/1 s; the last frame can stop short of 1 before the object is destroyed.
			transform.position = Vector3.Lerp(currentPosition, targetPosition, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		Destroy (gameObject);
	}
}
