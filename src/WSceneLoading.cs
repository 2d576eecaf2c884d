using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
public class WSceneLoading : WScene
{
    static string sceneToLoad;

    void Start()
    {
        DoSceneLoad();
    }

    /// <summary>
    /// When online, gold is synced and, once a Facebook id is known, player data is loaded from the
    /// server if not yet done, both before the scene switch.
    /// </summary>
    public static void LoadScene(string scene, Action actionToDo = null)
    {
        if (WUtil.CheckInternetConnectivity())
        {
            WDBWebService.Instance.SyncPlayerGold(0, "");

            if (!WSaveLoad.Instance.isUserLoadedFromDB && !WPlayer.myFBUser.fbID.Equals("0"))
            {
                WSaveLoad.Instance.LoadPlayerDataFromStaticMethod();
            }
        }

        // Kept static so DoSceneLoad, in the loading scene, can load the target.
        sceneToLoad = scene;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        SceneManager.LoadScene(WSceneController.sceneLoading);
        WDebug.Log("ASYNC SCENE");

        //ako je ovde ubacen action za pozivanje, onda se pozove pre sketa
        if (actionToDo != null)
        {
            // Runs right after the switch is requested; the new scene has not loaded yet at this
            // point.
            actionToDo();
        }
    }

    void DoSceneLoad()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        SceneManager.LoadScene(sceneToLoad);
        WDebug.Log("ASYNC SCENE");
        WFadeController.Instance.StartFadeOut();
    }

    IEnumerator StartLoading()
    {
        yield return new WaitForSeconds(1.5f);   
        GameObject go = GameObject.Find("MapLoader");    
    }
}
