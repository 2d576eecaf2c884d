/*
 * Subscribes to Unity's log stream and, for the first five messages of type Exception, builds a
 * text block from the active scene name, the condition and the stack trace.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WExceptionHandler : MonoBehaviour
{
	public bool setExceptionsCallback = false;
	private int m_ExceptionCount;

	private void Awake()
	{
		// The flag is read only here, so setting it after Awake never subscribes the handler.
		if (setExceptionsCallback) {
			Application.logMessageReceived += onApplication_logMessageReceived;
		}
	}

	private void Start()
	{
		m_ExceptionCount = 0;
	}

	private void onApplication_logMessageReceived(string condition, string stackTrace, LogType type)
	{
		WDebug.Log("Exception triggered...");
		// The counter only rises for Exception messages, so counts 0 to 4 pass and later
		// exceptions stop here.
		if (m_ExceptionCount > 4) {
			return;
		}
		if (type == LogType.Exception)
		{
			m_ExceptionCount++;
			string scene = "Scene: ";
			scene += SceneManager.GetActiveScene().name + "\n";
			StringBuilder data = new StringBuilder();
			data.Append(scene);
			data.Append("Scene data\n");
			if (SceneManager.GetActiveScene().name == "SceneMap")
			{
			}
			else if (SceneManager.GetActiveScene().name == "SceneGame")
			{
			}

			string output = type + ": " + condition + "\n" + stackTrace + "\n\n" + data + "\n\n";
		}
	}
}
