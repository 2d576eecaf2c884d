/*
 * Runs a scene transition through one fade canvas that persists across scene loads. StartFadeIn
 * stores the target scene and an optional action, turns on input blocking and triggers the
 * fade-in. OnFadeInEnd then runs the action, loads the scene and triggers the fade-out, and
 * OnFadeOutEnd turns input blocking off again. The sequence moves on only when those end handlers
 * are called from outside this class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class WFadeController : MonoBehaviour
{
    #region Singleton
    private static WFadeController _instance;
    public static WFadeController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WFadeController>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }
    #endregion

    public  Animator  mainAnimator;
    private Action    actionToDo;
    private String    sceneToLoad;
    
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }

       // The surviving instance's canvas is set up again whenever any copy wakes. This binds it to
       // the current main camera at plane distance 1 on the "SceneTransition" sorting layer.
       _instance.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        _instance.GetComponent<Canvas>().worldCamera = Camera.main;
        _instance.GetComponent<Canvas>().planeDistance = 1;
        _instance.GetComponent<Canvas>().sortingLayerName = "SceneTransition";
        _instance.GetComponent<Canvas>().sortingOrder = 1;
        
    }
    
    public void StartFadeIn(String scene, Action action)
    {
        
        GetComponent<GraphicRaycaster>().enabled = true;
        this.actionToDo  = action;
        this.sceneToLoad = scene;
        mainAnimator.SetTrigger("FadeIn");
    }
    
    public void StartFadeOut()
    {
        mainAnimator.SetTrigger("FadeOut");
        
    }

    public void OnFadeOutEnd()
    {
        GetComponent<GraphicRaycaster>().enabled = false;
    }

    public void OnFadeOutStart()
    {
        
    }

    public void OnFadeInStart()
    {
      
        
    }

    public void OnFadeInEnd()
    {
        if(actionToDo!=null) actionToDo();

        LoadScene();
    }

    private void LoadScene()
    {
        SceneManager.LoadScene(sceneToLoad);
        StartFadeOut();
    }

   
}
