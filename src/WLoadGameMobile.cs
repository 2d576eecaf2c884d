/*
 * Runs the mobile startup sequence as a coroutine. It sets up screen, language and frame rate,
 * then waits for saved player data before starting the store, Facebook and ads, loading the play
 * scene and logging the app-loaded event. SetDeviceID separately fills WPlayer.deviceID,
 * preferring an MD5 hex digest of the Android telephony device id and falling back to Unity's
 * device identifier.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;

public class WLoadGameMobile : MonoBehaviour, ILoadGame
{
    public IEnumerator StartInit()
    {
        WDebug.Log("StartLoadMobile");
        WUtil.SetFullScreen();
        WLocalization.InitLanguage();

        WUtil.SetFramRate();

        // Everything after this line runs only once the player data coroutine has finished.
        yield return StartCoroutine(StartLoadingAnroid());

        WStoreController.Instance.StartInit();

        WSingletoneFacebook.Instance.StartInit();
        WAdController.Instance.Init();

        WSceneLoading.LoadScene("ScenePlay", null);

        WAnalyticsController.Instance.EvAppLoaded();

        WDebug.Log("EndLoadMobile");
    }

    private IEnumerator StartLoadingAnroid()
    {
        WDebug.Log("StartLoadingAnroid");

        yield return StartCoroutine(WSaveLoad.Instance.LoadPlayerDataMobile());

        WDebug.Log("EndLoadingAnroid");
    }

    public void SetDeviceID()
    {
        string deviceIdetity = String.Empty;
        // Gets the current activity through JNI, then asks it for the telephony system service.
        AndroidJavaClass unityClassUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityClassUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass unityClassSysSer = new AndroidJavaClass("android.content.Context");

        string mTelService = unityClassSysSer.GetStatic<string>("TELEPHONY_SERVICE");
        AndroidJavaObject mTelManager = unityActivity.Call<AndroidJavaObject>("getSystemService", mTelService);
        // Any exception from getDeviceId is swallowed, leaving the id empty so the fallback below
        // is used.
        try
        {
            deviceIdetity = mTelManager.Call<string>("getDeviceId");            
        }
        catch { }
        if(string.IsNullOrEmpty(deviceIdetity)){
            WPlayer.deviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        }
        else{
            WPlayer.deviceID = GetMd5Hash(deviceIdetity);
        }
    }

    private static string GetMd5Hash(string input)
    {
        // Empty input returns empty instead of a digest.
        if (input == string.Empty)
            return string.Empty;

        MD5 md5Hasher = MD5CryptoServiceProvider.Create();
        byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            // Each of the 16 digest bytes becomes two lowercase hex characters, giving 32
            // characters in total.
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }
}
