/*
 * Keeps one Chartboost ad object alive across scenes. The first Awake claims it and subscribes to
 * rewarded-video completion, and later copies destroy themselves. The reward type given when a
 * video is shown is handed to UltimatePluginManager once Chartboost reports that video complete.
 */
using UnityEngine;
using ChartboostSDK;

public class Chartboost_MobileAds : MonoBehaviour {

	public static Chartboost_MobileAds _Instance = null;
	static bool isCreated = false;

	string rewardType = string.Empty;

	public static Chartboost_MobileAds Instance{
		get{
			if (_Instance==null) {
				_Instance = FindObjectOfType(typeof(Chartboost_MobileAds)) as Chartboost_MobileAds;
			}
			return _Instance;
		}

	}

	void Awake(){

		// isCreated is static, so it outlives scene loads, and only the first copy ever takes this
		// branch.
		if(!isCreated){

			if(_Instance==null){
				_Instance = this;
			}
			DontDestroyOnLoad(this.gameObject);
			isCreated=true;
			Chartboost.didCompleteRewardedVideo += HandleCompleteRewardedVideo;

		}else{
			Destroy(this.gameObject);
		}
	}

	public bool HasChartboostRewarded(){
		return Chartboost.hasRewardedVideo();
	}

	public void ShowChartboostRewarded(string reward){
		// The reward type is stored even when no video is ready.
		rewardType = reward;
		if(Chartboost.hasRewardedVideo())
			Chartboost.showRewardedVideo();
	}

	public bool HasChartboostInterstial(){
		return Chartboost.hasInterstitial();
	}

	public void ShowChartboostInsterial(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		if(Chartboost.hasInterstitial())
			Chartboost.showInterstitial();
	}

	void HandleCompleteRewardedVideo(){
		UltimatePluginManager.Instance.OnVideoComplete(rewardType);
	}

}
