/*
 * Drives the medikit shop panel. Each time the panel is enabled, it finds a main UI controller if
 * none is assigned, then fills in pack sizes, prices and the medikit and cash totals from
 * StoreManager. A purchase deducts coins and grants medikits when the player can afford it;
 * otherwise it asks the main UI to show a pop-up. Both totals are refreshed either way. All counts
 * live in StoreManager, so this class only reads and shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour
{
    public Text mediKitTotal;

    public Text totalCash;

    public Text[] mediKitPackCount;
    public Text[] mediKitPackPrice;

    public MainUIController ref_MainUIController;

    private void OnEnable()
    {
        if (ref_MainUIController == null)
        {
            ref_MainUIController = FindObjectOfType<MainUIController>();
        }
        SetInitialReference();
    }

    public void updateTotalMediKitsText()
    {
        mediKitTotal.text = "TOTAL PACK: "+ StoreManager.Instance.GetMediKit().ToString();
    }

    public void BackPressed()
    {
        if (SoundManager.isSoundOn() && SoundController.Instance != null)
        {
            SoundController.Instance.PlayButtonClick();
        }
        this.gameObject.SetActive(false);
    }

    void SetInitialReference()
    {
        UpdateUI();

        // Labels are indexed into StoreManager's arrays, so each label array must be no longer
        // than the matching StoreManager array.
        for (int i = 0; i < mediKitPackCount.Length; i++)
        {
            mediKitPackCount[i].text = "PACK OF " + StoreManager.Instance.mediKitItemCount[i];
        }
        for (int i = 0; i < mediKitPackPrice.Length; i++)
        {
            mediKitPackPrice[i].text = "PRICE " + StoreManager.Instance.mediKitItemPrice[i];
        }
    }

    public void MediKitClicked(int id)
    {

        if (SoundManager.isSoundOn() && SoundController.Instance != null)
        {
            SoundController.Instance.PlayButtonClick();
        }
            
        int totalCoins = StoreManager.Instance.GetTotalCoins();

        int currentmediKitItemPrice = StoreManager.Instance.mediKitItemPrice[id];

        int mediKitCount = StoreManager.Instance.mediKitItemCount[id];

        
        // A price equal to the balance is allowed. With 1500 coins, the 1500-coin pack of 5 leaves
        // 0.
        if (currentmediKitItemPrice <= totalCoins)
        {
            StoreManager.Instance.consumeCoins(currentmediKitItemPrice);
            StoreManager.Instance.GiveMediKit(mediKitCount);
        }
       else
          {
            ref_MainUIController.SetCustomPopUp("NOT ENOUGH CASH", "WATCH VIDEO TO EARN 200 CASH", "WATCH VIDEO", "FreeCash");
          }
        UpdateUI();
    }

    public void UpdateUI()
    {
        updateTotalMediKitsText();

        UpdateCashText();
    }

    public void UpdateCashText()
    {
        totalCash.text = "TOTAL CASH " + StoreManager.Instance.GetTotalCoins();
    }
}
