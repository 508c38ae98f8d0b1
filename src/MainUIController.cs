using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's UI: the coin label, the free-cash video and the refresh after an in-app purchase.
/// </summary>
public class MainUIController : BaseUI
{
    public Text TotalCoinsText;

    public void updateTotalCoinsText()
    {
        TotalCoinsText.text = StoreManager.Instance.GetTotalCoins().ToString();
    }

    public void ShowVideoIFAvailble()
    {
        if (!UltimatePluginManager.Instance.isAnyRewardedVideoAvailable("FreeCash"))
        {
            SetCustomPopUp("NO VIDEO", "VIDEO IS NOT CURRENTLY AVAILABLE TRY LATER", "OK", "OK");
        }
    }

    public void UpdateRefIfPurchased()
    {
        updateTotalCoinsText();
        if (PlayerPrefs.GetString("remove_ads").Equals("true"))
        {
            UltimatePluginManager.Instance.HideAdmobBanner();
        }
    }
}
