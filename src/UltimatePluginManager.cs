/*
 * Persistent facade over analytics and three ad networks: Unity Ads, AdMob and Chartboost. Awake
 * keeps a single instance across scenes and starts Google Analytics tracking once. The
 * interstitial methods check the networks in a fixed priority and show the first that reports a
 * loaded ad, returning early when the 'remove_ads' PlayerPrefs value is 'true'. Rewarded videos
 * are started here, and Unity_MobileAds calls OnVideoComplete with the reward string when a video
 * finishes.
 */
using UnityEngine;
using SA.Common.Pattern;

public class UltimatePluginManager : MonoBehaviour {

	public static UltimatePluginManager _Instance = null;
	/// <summary>
	/// Only the first instance survives; later copies destroy themselves without restarting
	/// tracking.
	/// </summary>
	static bool isCreated = false;

	MainUIController ref_MainUIController;

	public static UltimatePluginManager Instance{
		get{
			if (_Instance==null) {
				_Instance = FindObjectOfType(typeof(UltimatePluginManager)) as UltimatePluginManager;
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

			Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
			Singleton<AndroidGoogleAnalytics>.Instance.SetTrackerID( "UA-XXXXXXXX-X" );
		}else{
			Destroy(this.gameObject);
		}
	}

	public void LogScreen(string screenName){
		Singleton<AndroidGoogleAnalytics>.Instance.SendView(screenName);
	}

	public void LogEvent(string Category, string Action, string label){
		Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(Category, Action, label);
	}

	public void LogEventWithValue(string Category, string Action, string label, int value){
		Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(Category, Action, label, value);
	}

	/// <summary>
	/// Besides returning the flag, this also shows the first ready rewarded video, checking Unity
	/// Ads, then AdMob, then Chartboost. The reward string is passed on so the finishing callback
	/// knows what to grant. It returns false and shows nothing when no network has a video loaded.
	/// </summary>
	public bool isAnyRewardedVideoAvailable(string reward){
		bool isAvailable =false;
		if(Unity_MobileAds.Instance.isUnityRewardedVideoLoaded()){
			isAvailable = true;
			Unity_MobileAds.Instance.ShowUnityRewardedVideo(reward);
		}
		else if(Google_MobileAds.Instance.IsRewardedVideoAdLoaded()){
			isAvailable=true;
			Google_MobileAds.Instance.ShowAdmobRewardedVideo(reward);
		}
		else if(Chartboost_MobileAds.Instance.HasChartboostRewarded()){
			isAvailable=true;
			Chartboost_MobileAds.Instance.ShowChartboostRewarded(reward);
		}
		return isAvailable;
	}

	/// <summary>
	/// Each single-network method repeats the remove_ads check, so direct calls also respect the
	/// purchase.
	/// </summary>
	public void ShowUnityAd(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		Unity_MobileAds.Instance.ShowUnityAd ();
	}
	public void ShowAdmobAd(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		Google_MobileAds.Instance.ShowAdmobAd ();
	}
	public void ShowChartboostAds(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		Chartboost_MobileAds.Instance.ShowChartboostInsterial ();
	}

	public void ShowAdMobBanner(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		Google_MobileAds.Instance.ShowBanner();
	}
	public void HideAdmobBanner(){
		// Not gated by remove_ads, so a banner can still be hidden after the purchase.
		Google_MobileAds.Instance.HideBanner();
	}



	// Mutiple Interstial Ads
	public void ShowAds_Unity_Admob_Chartboost(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}

		if(Unity_MobileAds.Instance.isUnityAdLoaded()){
			ShowUnityAd();
		}
		else if(Google_MobileAds.Instance.IsInterstisialsAdLoaded()){
			ShowAdmobAd();
		}
		else if(Chartboost_MobileAds.Instance.HasChartboostInterstial()){
			ShowChartboostAds();
		}
		
	}

	public void ShowAds_Admob_Unity_Chartboost(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}

		if(Google_MobileAds.Instance.IsInterstisialsAdLoaded()){
			ShowAdmobAd();
		}
		else if(Unity_MobileAds.Instance.isUnityAdLoaded()){
			ShowUnityAd();
		}
		else if(Chartboost_MobileAds.Instance.HasChartboostInterstial()){
			ShowChartboostAds();
		}
		
	}

	public void ShowAds_Unity_Chartboost_Admob(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}

		if(Unity_MobileAds.Instance.isUnityAdLoaded()){
			ShowUnityAd();
		}
		else if(Chartboost_MobileAds.Instance.HasChartboostInterstial()){
			ShowChartboostAds();
		}
		else if(Google_MobileAds.Instance.IsInterstisialsAdLoaded()){
			ShowAdmobAd();
		}
		
	}

	public void ShowAds_Chartboost_Unity_Admob(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}

		if(Chartboost_MobileAds.Instance.HasChartboostInterstial()){
			ShowChartboostAds();
		}
		else if(Unity_MobileAds.Instance.isUnityAdLoaded()){
			ShowUnityAd();
		}
		else if(Google_MobileAds.Instance.IsInterstisialsAdLoaded()){
			ShowAdmobAd();
		}
		
	}

	public void OnVideoComplete(string reward){
		// Refreshed on each call; it keeps its previous value when no MainUIController is in the
		// scene.
		if (FindObjectOfType<MainUIController> ()) {
			ref_MainUIController = FindObjectOfType<MainUIController> ();
		}
		// Matching is exact and case-sensitive; an unknown reward string grants nothing.
		if (reward.Equals ("MediKit")) {
			StoreManager.Instance.GiveMediKit (1);
			if(FindObjectOfType<BaseUI> ()){
				FindObjectOfType<BaseUI> ().ShowRewardSecuessPopUp ();
			}

		} 
		else if (reward.Equals ("FreeCash")) {
			StoreManager.Instance.addCoins (200);
			if(ref_MainUIController){
				ref_MainUIController.ShowRewardSecuessPopUp ();
			}
			if(FindObjectOfType<StoreController>()){
				FindObjectOfType<StoreController>().UpdateCashText();
			}
		}
		else if (reward.Equals ("FreeCash500")) {
			StoreManager.Instance.addCoins (200);
			if(ref_MainUIController){
				ref_MainUIController.updateTotalCoinsText();
				GameObject go = Instantiate (ref_MainUIController.PopUp);
				go.transform.SetParent (ref_MainUIController.transform, false);
				go.GetComponent<GenericPopUp> ().SetPopUp ("REWARDED VIDEO COMPLETE", "CONGRATULATIONS YOU HAVE BEEN REWARDED WITH 200 CASH", "WATCH VIDEO", "WatchVideo", true);
			}
		}
		else if (reward.Equals ("Grenade")) {
			// Grants 2 grenades; this branch and the game-over branch differ only in which UI
			// confirms the reward.
			StoreManager.Instance.GiveGrenade (2);
			if (FindObjectOfType<InGameUIController> ()) {
				FindObjectOfType<InGameUIController> ().OpenVideoSuccessful ();
			}
		} 
		else if (reward.Equals ("GrenadeOnGameOver")) {
			StoreManager.Instance.GiveGrenade (2);
			if(FindObjectOfType<BaseUI> ()){
				FindObjectOfType<BaseUI> ().ShowRewardSecuessPopUp ();
			}
		}

	}
}
