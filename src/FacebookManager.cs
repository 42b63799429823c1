/*
 * Keeps one persistent object that initializes the Facebook SDK once. It sends an app activation
 * event at start and whenever the app resumes, and initializes instead if the SDK is not ready
 * yet.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	public static FacebookManager Instance;

    [SerializeField]
    bool showLogs = true;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Copies destroy their whole GameObject and return before touching the SDK.
			DestroyImmediate(gameObject);
			return;
		}

        if (!FB.IsInitialized)
		{
			FB.Init(InitCallback, OnHideUnity);
		}
		else 
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

	void InitCallback()
	{
	    if (FB.IsInitialized) {
	        // Signal an app activation App Event
	        Log("Initialized.");
	        FB.ActivateApp();
	    } else {
	    	Log("Failed to Initialize the Facebook SDK");
	    }
	}


	void OnHideUnity(bool isGameShown)
	{
	}

	void Log(string message)
	{
		if (!showLogs)
			return;

		Debug.Log(string.Format("[Facebook Manager] {0}", message));
	}

	void OnApplicationPause(bool pauseStatus)
	{
	    // pauseStatus false means the app is resuming.
	    if (!pauseStatus) 
	    {
	        if (FB.IsInitialized) {
	            FB.ActivateApp();
	        } else {
	            //Handle FB.Init
	        	FB.Init(InitCallback, OnHideUnity);
	        }
	    }
	}
}
