/*
 * Web startup coroutine. It sets the device id, resets the Facebook user to the placeholder id "0"
 * and starts Facebook. It then polls every 0.2 s until login completes and a real id arrives,
 * loads player data from the web, opens the map scene and logs the app-loaded event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class WLoadGameWeb : MonoBehaviour, ILoadGame
{
    float yieldTime = 0.2f;
    public IEnumerator StartInit()
    {
        yield return StartCoroutine(LoadGameCoroutine());
    }

    IEnumerator LoadGameCoroutine()
    {
        WDebug.Log("StartCoroutine load");

        SetDeviceID();
        WPlayer.myFBUser.fbName = string.Empty;
        // "0" is the value the wait loop below treats as no user yet.
        WPlayer.myFBUser.fbID = "0";
        WUtil.SetFramRate();
        SetApplicationVersion();

        WSingletoneFacebook.Instance.StartInit();

        // There is no timeout, so the coroutine waits for as long as login or the id is missing.
        while (!WSingletoneFacebook.Instance.IsFbLoggedIn() || WPlayer.myFBUser.fbID == "0")
        {
            yield return new WaitForSeconds(yieldTime);
        }

        yield return StartCoroutine(WSaveLoad.Instance.LoadPlayerDataWeb());

        SceneManager.LoadScene("SceneMap");

        WAnalyticsController.Instance.EvAppLoaded();
    }

    private void SetApplicationVersion()
    {
        WPlayer.applicationVersion = Application.version;
    }

    public void SetDeviceID()
    {
        WPlayer.deviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
    }
}
