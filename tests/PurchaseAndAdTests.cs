/*
 * Checks the menu's popup actions, rewarded videos, in-app purchases and interstitial ads,
 * asserting on balances, PlayerPrefs flags, popup titles and Host.Log entries. MarkPaid and
 * MarkOwned on the billing client decide what a purchase or restore returns. Each network's Ready
 * flag decides which ad can play.
 */
using System.Linq;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class PopUpTests : WorldTest
{
    MainUIController menu;

    /// <summary>
    /// SetCustomPopUp adds a popup, and the last one listed is the one just opened.
    /// </summary>
    GenericPopUp Open(string action)
    {
        menu.SetCustomPopUp("TITLE", "MESSAGE", "BUTTON", action);
        return PopUps().Last();
    }

    [Fact]
    public void APopUpShowsItsTextsAndEachActionKeyDoesItsWork()
    {
        menu = Menu();
        GenericPopUp popUp = Open("Unknown");
        Assert.Equal(new[] { "TITLE", "MESSAGE", "BUTTON", "EXIT" }, new[] { popUp.popUpTitleText.text, popUp.MsgText.text, popUp.ButtonText.text, popUp.ExitButtonText.text });
        // A popup opened this way shows EXIT and its exit button. SetPopUpWithExit changes the
        // text to LATER and hides that button.
        Assert.True(popUp.ExitButton.activeSelf);
        popUp.SetPopUpWithExit("T", "M", "B", "Unknown");
        Assert.Equal("LATER", popUp.ExitButtonText.text);
        Assert.False(popUp.ExitButton.activeSelf);
        // An unknown action key leaves the popup open, while OK destroys it, which shows as ==
        // null after a step.
        popUp.PopUpAction();
        Host.Step();
        Assert.True(popUp != null);
        popUp.ButtonAction = "OK";
        popUp.PopUpAction();
        Host.Step();
        Assert.True(popUp == null);
        Open("RATEUS").PopUpAction();
        Assert.Equal("https://play.google.com/store/apps/details?id=" + Application.identifier, Application.openedURL);
        Open("PrivacyPolicy").PopUpAction();
        Assert.Equal("https://privacy.example/policy", Application.openedURL);
        // With remove_ads paid, the RemoveAds and unlock_all actions leave the remove_ads pref set
        // to true.
        AndroidInAppPurchaseManager.Client.MarkPaid("remove_ads");
        Open("RemoveAds").PopUpAction();
        Open("unlock_all").PopUpAction();
        Host.Step();
        Assert.Equal("true", PlayerPrefs.GetString("remove_ads"));
        // FreeCash plays a rewarded video paying 200 coins, taking 1500 to 1700, and only its
        // reward popup remains.
        Open("FreeCash").PopUpAction();
        Host.Step();
        Assert.Equal(1700, Store.GetTotalCoins());
        Assert.Equal(new[] { "REWARDED VIDEO COMPLETE" }, PopUpTitles());
    }

    [Fact]
    public void WatchVideoSaysWhenNoVideoIsAvailableAndClosesWhenOnePlays()
    {
        menu = Menu();
        // With all three networks unready, WatchVideo writes the failure message into the same
        // popup and logs one analytics event.
        Advertisement.Ready = MobileAds.Ready = Chartboost.Ready = false;
        GenericPopUp popUp = Open("WatchVideo");
        popUp.PopUpAction();
        Assert.Equal("VIDEO IS NOT CURRENTLY AVAILABLE TRY LATER", popUp.MsgText.text);
        Assert.Equal(1, Logged("Analytics event WatchVideoFailed/StoreCash/WatchVideoInMenu"));
        // ShowVideoIFAvailble opens a second popup titled NO VIDEO.
        menu.ShowVideoIFAvailble();
        Assert.Equal(new[] { "TITLE", "NO VIDEO" }, PopUpTitles());
        // Once Chartboost is ready, the same action plays a video, closes the popup and pays 200.
        Chartboost.Ready = true;
        popUp.PopUpAction();
        Host.Step();
        Assert.True(popUp == null);
        Assert.Equal(1700, Store.GetTotalCoins());
    }
}

public class InAppPurchaseTests : WorldTest
{
    [Fact]
    public void OwnedProductsAreRestoredOnceBillingConnects()
    {
        // unlock_all is owned before the menu starts; after billing connects, the restore sets
        // both remove_ads and unlockedAll.
        AndroidInAppPurchaseManager.Client.MarkOwned("unlock_all");
        MainUIController menu = Menu();
        Host.Run(0.2f);
        Assert.Equal(new[] { "true", "true" }, new[] { PlayerPrefs.GetString("remove_ads"), PlayerPrefs.GetString("unlockedAll") });
        // Every weapon becomes purchased, but none is equipped, no coins are added and the banner
        // is hidden once.
        Assert.All(Weapons, w => Assert.Equal("Purchase", WeaponsStoreController.Instance.GetWeaponStatus(w)));
        Assert.Equal("NON", WeaponsStoreController.Instance.GetEquipedWeapon());
        Assert.Equal("1500", menu.TotalCoinsText.text);
        Assert.Equal(1, Logged("AdMob: banner hidden"));
    }

    [Fact]
    public void APaidCashPackAddsCashAnUnpaidOneNothingAndOnlyOwnedProductsConsume()
    {
        MainUIController menu = Menu();
        CashPackUI packs = Make<CashPackUI>("CashPacks", null, c => c.TotalCashText = Label(c.transform));
        // Unpaid, cp_2 adds nothing. Once paid it adds 10000, updates both cash labels and logs
        // one event in each analytics log.
        InAppPurchasesHandler.Instance.PurchaseProduct("cp_2");
        Host.Step();
        Assert.Equal(1500, Store.GetTotalCoins());
        AndroidInAppPurchaseManager.Client.MarkPaid("cp_2");
        InAppPurchasesHandler.Instance.PurchaseProduct("cp_2");
        Host.Step();
        Assert.Equal(new[] { "11500", "TOTAL CASH 11500" }, new[] { menu.TotalCoinsText.text, packs.TotalCashText.text });
        Assert.Equal(new[] { 1, 1 }, new[] { Logged("Analytics event InAppcp_2/Purchased/item Purchased"), Logged("Firebase event InApp_Purchased_cp_2") });
        // The first consume clears ownership. The second fails because the item is no longer owned
        // and logs one failure dialog.
        InAppPurchasesHandler.InApp_Consume("cp_2");
        InAppPurchasesHandler.InApp_Consume("cp_2");
        Host.Step();
        Assert.False(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("cp_2"));
        Assert.Equal(1, Logged("Dialog Product Cousume Failed: 8 Item not owned"));
    }
}

public class AdAndAnalyticsTests : WorldTest
{
    /// <summary>
    /// Shorthand for the plugin manager singleton that every test here calls.
    /// </summary>
    static UltimatePluginManager Plugins { get { return UltimatePluginManager.Instance; } }

    [Fact]
    public void ARewardedVideoPlaysFromTheFirstReadyNetworkAndPaysItsRewardAndEventsReachAnalytics()
    {
        // Each call with any network ready shows one rewarded video from the first ready network,
        // in the order Unity Ads, AdMob, Chartboost. The MediKit reward adds one each time, so 2 +
        // 3 = 5 after three shows. With none ready the call returns false and pays nothing.
        Assert.True(Plugins.isAnyRewardedVideoAvailable("MediKit"));
        Advertisement.Ready = false;
        Assert.True(Plugins.isAnyRewardedVideoAvailable("MediKit"));
        MobileAds.Ready = false;
        Assert.True(Plugins.isAnyRewardedVideoAvailable("MediKit"));
        Chartboost.Ready = false;
        Assert.False(Plugins.isAnyRewardedVideoAvailable("MediKit"));
        Assert.Equal(5, Store.GetMediKit());
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Logged("Unity Ads: rewardedVideo shown"), Logged("AdMob: rewarded video shown"), Logged("Chartboost: rewarded video shown") });
        // A screen view and an event with a value are expected as the last two log lines.
        Plugins.LogScreen("MainMenu");
        Plugins.LogEventWithValue("Store", "Buy", "Grenade", 2);
        Assert.Equal(new[] { "Analytics view MainMenu", "Analytics event Store/Buy/Grenade=2" }, Host.Log.Skip(Host.Log.Count - 2));
    }

    [Fact]
    public void EachRewardPaysAndShowsItsPopupOrPanel()
    {
        MainUIController menu = Menu();
        InGameUIController game = InGameUI();
        // MediKit takes the count from 2 to 3, and the two cash rewards together take 1500 to
        // 1900; each shows a reward popup.
        Plugins.OnVideoComplete("MediKit");
        Plugins.OnVideoComplete("FreeCash");
        Plugins.OnVideoComplete("FreeCash500");
        Assert.Equal(new[] { 3, 1900 }, new[] { Store.GetMediKit(), Store.GetTotalCoins() });
        Assert.Equal("1900", menu.TotalCoinsText.text);
        Assert.Equal(3, PopUpTitles().Count(t => t == "REWARDED VIDEO COMPLETE"));
        // The third popup's button offers another video.
        Assert.Equal("WatchVideo", PopUps()[2].ButtonAction);
        // Each grenade reward adds 2, taking 2 to 4 to 6, and the first one shows the in-game
        // success panel and updates its count text.
        Plugins.OnVideoComplete("Grenade");
        Assert.True(game.VideoSuccessPanel.activeSelf);
        Assert.Equal("4", game.GrenadeCountText.text);
        Plugins.OnVideoComplete("GrenadeOnGameOver");
        Assert.Equal(6, Store.GetGrenadeCount());
        Assert.Equal(4, PopUps().Length);
    }

    [Fact]
    public void InterstitialsFollowEachOrderAndNothingShowsOnceAdsAreRemoved()
    {
        // Each ShowAds method tries the networks in the order its name gives and shows one
        // interstitial from the first ready network.
        Plugins.ShowAds_Unity_Admob_Chartboost();
        Plugins.ShowAds_Admob_Unity_Chartboost();
        Plugins.ShowAds_Chartboost_Unity_Admob();
        Plugins.ShowAds_Unity_Chartboost_Admob();
        // With Unity off, Unity_Chartboost_Admob falls to Chartboost; with Chartboost off too, it
        // falls to AdMob. With AdMob also off, the last call shows nothing, so seven lines are
        // checked.
        Advertisement.Ready = false;
        Plugins.ShowAds_Unity_Chartboost_Admob();
        Chartboost.Ready = false;
        Plugins.ShowAds_Unity_Chartboost_Admob();
        Plugins.ShowAdMobBanner();
        MobileAds.Ready = false;
        Plugins.ShowAds_Admob_Unity_Chartboost();
        // Interstitial lines are cut to their first word without its colon, so they compare by
        // network.
        Assert.Equal(new[] { "Unity", "AdMob", "Chartboost", "Unity", "Chartboost", "AdMob", "AdMob: banner shown" },
            Host.Log.Skip(Host.Log.Count - 7).Select(l => l.EndsWith("interstitial shown") ? l.Split(' ')[0].TrimEnd(':') : l));
        int shown = Host.Log.Count;
        Advertisement.Ready = MobileAds.Ready = Chartboost.Ready = true;
        // Once remove_ads is true, no ad call adds a log line, whatever is ready.
        PlayerPrefs.SetString("remove_ads", "true");
        Plugins.ShowAds_Unity_Admob_Chartboost();
        Plugins.ShowAds_Admob_Unity_Chartboost();
        Plugins.ShowAds_Unity_Chartboost_Admob();
        Plugins.ShowAds_Chartboost_Unity_Admob();
        Plugins.ShowAdMobBanner();
        Plugins.ShowUnityAd();
        Plugins.ShowAdmobAd();
        Plugins.ShowChartboostAds();
        Assert.Equal(shown, Host.Log.Count);
    }
}
