/*
 * Static helpers for network reachability, platform checks, a device identifier and a tablet test
 * based on screen aspect ratio.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class WUtil
{
	public const int SECONDS_IN_30MIN = 30 * 60;
	public WUtil()
	{
		
	}	
	
	public static bool CheckInternetConnectivity()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}
	
	public static void SetFullScreen()
	{
	}

	public static bool IsFBPlatform()
	{
		// Returns true only for the WebGL and Windows standalone players.
		if(Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
			return true;

		return false;
	}
	
	public static void SetFramRate()
	{
	}

	private static string GetMd5Hash(string input)
	{
        if (input == String.Empty)
        {
            return String.Empty;
        }
		MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
		// Hashes the bytes of the system default encoding and writes each byte as two lowercase
		// hex digits, giving a 32-character string. Empty input returns empty without hashing.
		byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
		StringBuilder sBuilder = new StringBuilder();
		for(int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		return sBuilder.ToString();
	}
	public static string GetDeviceID()
	{
		String deviceId = String.Empty;
		AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass clsContext = new AndroidJavaClass("android.content.Context");
		String contextTelephony = clsContext.GetStatic<String>("TELEPHONY_SERVICE");
		AndroidJavaObject objTelephony = objActivity.Call<AndroidJavaObject>("getSystemService", contextTelephony);
		try
		{
			// The telephony id call may throw or return nothing, and in either case the Unity
			// device identifier is returned instead. A found id is returned only as its MD5 hex.
			deviceId = objTelephony.Call<String>("getDeviceId");
		}
		catch(Exception exp)
		{
		}
		if( String.IsNullOrEmpty(deviceId))
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
		else
		{
			return GetMd5Hash(deviceId);
		}
	}
	
	public static string GetPlayingPlatform()
	{
		return "Android";
	}
	
	static float GetAspectRatio()
	{
		return ((float)Screen.width)/Screen.height;
	}

	public static bool IsTablet()
	{
		// Divides the longer screen side by the shorter one for the current orientation, so a
		// 1536x2048 portrait screen gives 1.333 and counts as a tablet.
		if(WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			if((float)Screen.width / Screen.height < WGameSettings.aspectRatioMin) 
				return true;
			else 
				return false;
		}
		else
		{
			if((float)Screen.height / Screen.width < WGameSettings.aspectRatioMin) 
				return true;
			else 
				return false;
		}
	}
}
