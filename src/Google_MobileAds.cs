/*
 * Keeps one AdMob object alive across scenes. The first Awake creates the interstitial, banner and
 * rewarded video from the serialized ad unit IDs, and later copies destroy themselves. The reward
 * type given when a video is shown comes back to UltimatePluginManager when the SDK reports the
 * reward.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Google_MobileAds : MonoBehaviour {

	public static Google_MobileAds _Instance = null;
	static bool isCreated = false;

	string rewardType = string.Empty;

	/// <summary>
	/// These IDs must be set before Awake, which passes them to the ad objects.
	/// </summary>
	[SerializeField]
	private string InterstitialID_Android;
	[SerializeField]
	private string BannerID_Android;
	[SerializeField]
	private string RewardedVideoID_Android;

	InterstitialAd interstitial;
	BannerView bannerView;
	RewardBasedVideoAd rewardBasedVideo;

	public static Google_MobileAds Instance{
		get{
			if (_Instance==null) {
				_Instance = FindObjectOfType(typeof(Google_MobileAds)) as Google_MobileAds;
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
			interstitial = new InterstitialAd(InterstitialID_Android);
			bannerView = new BannerView(BannerID_Android);
			rewardBasedVideo = new RewardBasedVideoAd(RewardedVideoID_Android);
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

		}else{
			Destroy(this.gameObject);
		}
	}

	public bool IsRewardedVideoAdLoaded(){
		return rewardBasedVideo.IsLoaded();
	}

	public void ShowAdmobRewardedVideo(string reward){
		// The reward type stays set even when no video is loaded.
		rewardType = reward;
		if(rewardBasedVideo.IsLoaded())
			rewardBasedVideo.Show();
	}

	public bool IsInterstisialsAdLoaded(){
		return interstitial.IsLoaded();
	}

	public void ShowAdmobAd(){
		// A remove_ads pref of "true" skips interstitials and banners, but not rewarded videos or
		// HideBanner.
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		if(interstitial.IsLoaded())
			interstitial.Show();
	}

	public void ShowBanner(){
		if (PlayerPrefs.GetString ("remove_ads").Equals ("true")) {
			return;
		}
		bannerView.Show();
	}

	public void HideBanner(){
		bannerView.Hide();
	}

	void HandleRewardBasedVideoRewarded(object sender, Reward args){
		UltimatePluginManager.Instance.OnVideoComplete(rewardType);
	}

}
