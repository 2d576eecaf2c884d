/*
 * Provides one tutorial manager through Instance, found in the scene or created on first use. The
 * getter first searches the scene and otherwise creates a new GameObject kept across scene loads;
 * once the application starts quitting, it returns null.
 */
using UnityEngine;

public class WTutorialManager : MonoBehaviour 
{

	private static object _lock = new object();
	private static WTutorialManager _instance;
	private static bool applicationIsQuitting = false;

	public GameObject RootOfBalls;

	protected WTutorialManager () {}

	/// <summary>
	/// Reads the popup's static flag, so the result is the same for every instance.
	/// </summary>
	public bool IsTutorialOn()
	{
		return WPopupLevelTutorial.tutorialON;
	}

	protected virtual void Initialize()
	{

	}
		
	public static WTutorialManager Instance
	{
		get 
		{
			// Once the application is quitting, this returns null instead of creating a new object.
			if (applicationIsQuitting) 
			{
				WDebug.LogWarning("[Singleton] Instance '"+ typeof(WTutorialManager) +
				                  "' already destroyed on application quit." +
				                  " Won't create again - returning null.");
				return null;
			}
			
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (WTutorialManager) FindObjectOfType(typeof(WTutorialManager));
					
					// With more than one in the scene, an error is logged and the first one found
					// is returned without creating another.
					if ( FindObjectsOfType(typeof(WTutorialManager)).Length > 1 )
					{
						WDebug.LogError("[Singleton] Something went really wrong " +
						                " - there should never be more than 1 singleton!" +
						                " Reopening the scene might fix it.");
						return _instance;
					}
					
					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<WTutorialManager>();
						singleton.name = "(singleton) "+ typeof(WTutorialManager).ToString();

						// Initialize runs only for an instance created here, not for one found in
						// the scene.
						_instance.Initialize();
						DontDestroyOnLoad(singleton);
						
						WDebug.Log("[Singleton] An instance of " + typeof(WTutorialManager) + 
						           " has been created with DontDestroyOnLoad.");
					} 
					else 
					{
						WDebug.Log("[Singleton] Using instance already created: " + _instance.gameObject.name);
					}
				}
				
				return _instance;
			}
		}
	}
	

	
	/// <summary>
	/// Only quitting blocks further creation; a scene's instance destroyed on unload is found again in the next.
	/// </summary>
	public void OnApplicationQuit () 
	{
		applicationIsQuitting = true;
	}
}
