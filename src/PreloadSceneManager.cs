/*
 * Shows the preload scene for waitTimeBeforeLoad seconds and then loads the scene named by
 * loadLevelName. Analytics are initialized in Start, before the delayed load begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PreloadSceneManager : MonoBehaviour
{
	[SerializeField]
	private const string GoogleMarketString = "google";
	private const string AmazonMarketString = "amazon";
	
	
    public float waitTimeBeforeLoad;
    private WaitForSeconds waitTimer;

    public string loadLevelName = "Menu";

    private void Start()
    {
        GameAnalytics.Initialize ();
        
        // The wait object is built in Start rather than in a field initializer, so it uses the
        // inspector value of waitTimeBeforeLoad.
        waitTimer = new WaitForSeconds(waitTimeBeforeLoad);

        StartCoroutine(LoadLevel(loadLevelName));
    }

    IEnumerator LoadLevel(string name)
    {
        yield return waitTimer;
        SceneManager.LoadScene(loadLevelName);
    }
	

	/// <summary>
	/// Reads the app's Android versionName through Java calls: the Unity player class gives the
	/// current activity, whose package manager looks up the package info for the activity's own
	/// package name with flags 0.
	/// </summary>
	private string GetVersionName()
	{
		AndroidJavaClass  UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		string packageName = currentActivity.Call<string>("getPackageName");
		AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
		return packageInfo.Get<string>("versionName");
	}
}
