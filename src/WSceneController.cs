/*
 * Keeps one persistent component that works out whether the screen is in portrait or landscape and
 * publishes the result in the static state field, which scene scripts such as WScenePlay poll
 * through GetState. Instance returns an existing component or builds one on a new persistent
 * GameObject. Awake keeps the first instance alive across scene loads and destroys the GameObjects
 * of later copies. Update sets state from device orientation changes and from the screen's aspect
 * ratio crossing 1.
 */
using UnityEngine;



/**
 * Контроллер состояния сцен
 */
public class WSceneController : MonoBehaviour
{

    /// <summary>
    /// Reads LANDSCAPE until Update first detects otherwise.
    /// </summary>
    public static ScreenOrientationState state = ScreenOrientationState.LANDSCAPE;
	public enum ScreenOrientationState{
		NONE=-1,
		PORTRAIT=0,
		LANDSCAPE=1
	}


    public const string sceneWelcome = "SceneWelcome";
    public const string sceneLoading = "SceneLoading";

    public const string scenePlay = "ScenePlay";
    public const string sceneMap = "SceneMap";
    public const string sceneGame = "SceneGame";

    public const string sceneInGameLoading = "SceneLoading";

    /*SingletoneSection*/
    
    private static WSceneController _instance;

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;


    private DeviceOrientation currentOrientation;

    /// <summary>
    /// Starting at 1×1 gives a ratio of exactly 1, which meets both aspect tests in Update, so the
    /// first frame records the real screen. Example: a 1080×1920 screen gives 1920/1080 ≈ 1.78 &gt;
    /// 1, so state becomes PORTRAIT and 1080×1920 is stored; later frames change nothing until the
    /// ratio drops below 1.
    /// </summary>
    private int currWidth = 1;

    private int currHeight = 1;


    protected WSceneController() { }

    public static WSceneController Instance
    {
        get
        {
            // Once the kept instance is destroyed, Instance returns null rather than building a
            // new object.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (WSceneController)FindObjectOfType(typeof(WSceneController));

                    // With several copies present, the first one found is returned.
                    if (FindObjectsOfType(typeof(WSceneController)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<WSceneController>();
                        singleton.name = "(singleton) " + typeof(WSceneController).ToString();

                        DontDestroyOnLoad(singleton);


                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        if (_instance == this)
        {
            applicationIsQuitting = true;
        }
    }
    /*SingletoneSection END*/




    /*BASE FUNCTIONALLITY*/

    private void Awake()//лайфхак, поддерживающий ориентацию скрина в редакторе в ландшафте в обыкновенном состоянии
    {
        Screen.autorotateToPortrait = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToLandscapeLeft = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);

        }
        else
        {
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }



    void Update()//проверка на смену состояния сцены, вызов смены состояния визуального представления
    {
        // FaceUp, FaceDown and Unknown update currentOrientation but leave state as it was.
        if (Input.deviceOrientation != currentOrientation)
        {
            currentOrientation = Input.deviceOrientation;
            if (currentOrientation == DeviceOrientation.Portrait || currentOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                state = ScreenOrientationState.PORTRAIT;
            }

            if (currentOrientation == DeviceOrientation.LandscapeRight || currentOrientation == DeviceOrientation.LandscapeLeft)
            {
                state = ScreenOrientationState.LANDSCAPE;

            }

        }


        // These aspect tests run after the orientation test, so in the same frame they override
        // it. A square screen, ratio exactly 1, passes neither.
        if ((((float)currHeight) / currWidth <= 1f) && (((float)Screen.height) / Screen.width > 1f))
        {
            currWidth = Screen.width;
            currHeight = Screen.height;
            state = ScreenOrientationState.PORTRAIT;
        }

        if ((((float)currHeight) / currWidth >= 1f) && (((float)Screen.height) / Screen.width < 1f))
        {
            currWidth = Screen.width;
            currHeight = Screen.height;
            state = ScreenOrientationState.LANDSCAPE;
        }
    }
    /*BASE FUNCTIONALLITY END*/



    public ScreenOrientationState GetState() {
        return state;
    }

    /// <summary>
    /// имя текущей загруженной сцены
    /// </summary>
    public string GetCurrentLoadedScene() {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }



}
