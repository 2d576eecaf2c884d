/*
 * Keeps one instance alive across scene loads, removes later copies, and hides webBetaText
 * whenever the instance is first assigned, whether through the property or Awake.
 */
using UnityEngine.UI;
using UnityEngine;
using Facebook.Unity;

public class WSingletoneFocusChange : MonoBehaviour
{
	public GameObject webBetaText;

	private static WSingletoneFocusChange _instance;
	public static WSingletoneFocusChange instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<WSingletoneFocusChange>();
				SetBetaText();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			SetBetaText();
			DontDestroyOnLoad(this);
		}
		else
		{
			// A copy that arrives after the first one destroys its whole GameObject and leaves the
			// first one in place.
			if (this != _instance)
				Destroy(this.gameObject);
		}
	}
	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
		}
	}
	private static void SetBetaText()
	{
		_instance.webBetaText.SetActive(false);
	}
}
