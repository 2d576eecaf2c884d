/*
 * Finds the scene's instance on first access and sorts the screen by its width-to-height ratio,
 * above 1 as landscape and below 1 as portrait.
 */
using UnityEngine;

public class WScreenOrientation : MonoBehaviour
{
	public GameObject HUD;

	public static WScreenOrientation Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<WScreenOrientation>();
			}
			return _instance;
		}
	}
	private static WScreenOrientation _instance;

	public void SetOrientation()
	{
		float screenAR = (float)(Screen.width) / Screen.height;
		if (screenAR > 1f)
		{

		}
		else if (screenAR < 1f)
		{

			return;
		}
	}
}
