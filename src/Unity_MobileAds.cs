/*
 * Wraps Unity Ads in a single persistent instance. Awake initializes the SDK once with the Android
 * game ID, and the show methods check readiness before showing. A finished rewarded video reports
 * its stored reward string to UltimatePluginManager.OnVideoComplete.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class Unity_MobileAds : MonoBehaviour {

	public static Unity_MobileAds _Instance = null;
	static bool isCreated = false;

	/// <summary>
	/// Holds the reward of the last rewarded video requested; HandleShowResult reads it when a
	/// video finishes, so a new request before then replaces it.
	/// </summary>
	string rewardType = string.Empty;

	[SerializeField]
	private string UnityAdsID_iOS;
	[SerializeField]
	private string UnityAdsID_Android;

	public static Unity_MobileAds Instance{
		get{
			if (_Instance==null) {
				_Instance = FindObjectOfType(typeof(Unity_MobileAds)) as Unity_MobileAds;
			}
			return _Instance;
		}

	}



	void Awake(){

		if(!isCreated){

			if(_Instance==null){
				_Instance = this;
			}
			DontDestroyOnLoad(this.gameObject);
			isCreated=true;
			// The second argument, false, runs Unity Ads outside test mode.
			Advertisement.Initialize(UnityAdsID_Android,false);

		}else{
			Destroy(this.gameObject);
		}
	}

	public void ShowUnityAd(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		// The parameterless IsReady checks the default placement, while rewarded videos use the
		// 'rewardedVideo' placement.
		if(Advertisement.IsReady())
			Advertisement.Show();
	}

	public bool isUnityAdLoaded(){
		bool adLoaded = false;
		if(Advertisement.IsReady())
			adLoaded = true;

		return adLoaded;
	}

	public bool isUnityRewardedVideoLoaded(){
		bool adLoaded = false;
		if(Advertisement.IsReady("rewardedVideo"))
			adLoaded = true;

		return adLoaded;
	}

	public void ShowUnityRewardedVideo(string reward){
		// Stored even when no video is ready, in which case no callback follows.
		rewardType = reward;
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
		}
	}

	void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
		// Only a finished video grants the reward; skipped and failed videos grant nothing.
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			UltimatePluginManager.Instance.OnVideoComplete(rewardType);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

}
