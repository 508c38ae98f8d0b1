/*
 * Runs the weapon and grenade shop screen. AlWeapons holds preview objects whose GameObject names
 * serve as weapon names and as keys into WeaponsStoreController's stats and PlayerPrefs status.
 * Next and previous wrap around that array, and UpdateWeaponUI refreshes the stats, shows only the
 * matching preview and hides the buy button once the weapon is owned. Coin purchases check
 * StoreManager's balance, spend coins, record and equip the weapon or add grenades, then refresh
 * the coin label. A shortfall opens a GenericPopUp offering a video. Real-money purchases map the
 * current name to a product id.
 */
using UnityEngine.UI;
using UnityEngine;

public class WeaponUIController : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated for the not-enough-coins dialog and parented under Canvas.
    /// </summary>
    public GameObject GenericPopUp;
    public GameObject Canvas;

    [Space(5)]

    [Header("WeaponsStats")]
    public Text WeaponNameText;
    public Text WeaponPriceText;
    public Text WeaponDamageText;
    public Text WeaponAccuracyText;
    public Text WeaponReloadText;
    public Text WeaponFireRateText;
    public Button WeaponPurchaseButton;

    [Space(5)]
    [Header("GrenadeStats")]
    public Text GrenadePriceText;
    public Text GrenadeCountText;
    public Text TotalGrenadeText;

    [Space(5)]
    public GameObject[] AlWeapons;
    string CurrentWeaponName;
    /// <summary>
    /// The name and index are tracked separately. SetWeaponToMP5ForTutorial sets the name but
    /// leaves the index at 0, so the next or previous press steps from index 0.
    /// </summary>
    int CurrentWeaponIndex = 0;


    public MainUIController ref_MainUIController;
    // Use this for initialization
    void Start()
    {
        // Start records the pistol as current, but WeaponStoreMain hides the previews, so nothing
        // shows until WeaponsScreen or a browse call runs UpdateWeaponUI.
        CurrentWeaponIndex = 0;
        CurrentWeaponName = "Pistol M1911";
        WeaponStoreMain();

        if (ref_MainUIController == null)
        {
            ref_MainUIController = FindObjectOfType<MainUIController>();
        }

    }

    string GetInAppPrice(string weaponName)
    {
        // This fallback string is returned for any name outside the five cases.
        string price = 1.99+"$";

        switch (weaponName)
        {
            case "Pistol M1911":
                price = (InAppPurchasesHandler.Instance.GetLocalPrice("gun_1"));
                break;
            case "Rifle M4":
                price = (InAppPurchasesHandler.Instance.GetLocalPrice("gun_2"));
                break;
            case "Rifle AK47":
                price = (InAppPurchasesHandler.Instance.GetLocalPrice("gun_3"));
                break;
            case "SHOTGUN":
                price = (InAppPurchasesHandler.Instance.GetLocalPrice("gun_4"));
                break;
            case "Rifle MP5":
                price = (InAppPurchasesHandler.Instance.GetLocalPrice("gun_5"));
                break;
        }
        return price;
    }

    public void purchaseWithInApp()
    {
        // A CurrentWeaponName outside these cases requests no purchase.
        switch (CurrentWeaponName)
        {
            case "Pistol M1911":
                InAppPurchasesHandler.Instance.PurchaseProduct("gun_1");
                break;
            case "Rifle M4":
                InAppPurchasesHandler.Instance.PurchaseProduct("gun_2");
                break;
            case "Rifle AK47":
                InAppPurchasesHandler.Instance.PurchaseProduct("gun_3");
                break;
            case "SHOTGUN":
                InAppPurchasesHandler.Instance.PurchaseProduct("gun_4");
                break;
            case "Rifle MP5":
                InAppPurchasesHandler.Instance.PurchaseProduct("gun_5");
                break;
        }
    }

    public void WeaponStoreMain()
    {
        UpdateGrenadeUI();
        // "Non" is used as a name to match, which deactivates every preview unless one is actually
        // named "Non".
        EnableThisWeapon("Non");
    }

    //this fn will only be used in tutorial level
    public void SetWeaponToMP5ForTutorial()
    {
        CurrentWeaponIndex = 0;
        CurrentWeaponName = "Rifle MP5";
        UpdateWeaponUI(CurrentWeaponName);
    }


    public void WeaponsScreen()
    {
        UpdateWeaponUI(CurrentWeaponName);
    }

    /// <summary>
    /// Leaves at most one preview active per matching name. The comparison is exact and
    /// case-sensitive.
    /// </summary>
    void EnableThisWeapon(string WeaponName)
    {
        foreach (GameObject Weapon in AlWeapons)
        {
            if (Weapon.name.Equals(WeaponName))
            {
                Weapon.SetActive(true);
            }
            else
            {
                Weapon.SetActive(false);
            }
        }
    }

    void UpdateWeaponUI(string WeaponName)
    {

        CurrentWeaponName = WeaponName;

        WeaponNameText.text = WeaponName;

        // If no entry matches, the stat labels keep the values of the previously shown weapon.
        foreach (WeaponsStoreController.Weapons _Weapons in WeaponsStoreController.Instance.AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                WeaponPriceText.text = _Weapons.Price.ToString();

                WeaponDamageText.text = _Weapons.Damage + "%";
                WeaponAccuracyText.text = _Weapons.Accuracy + "%";
                WeaponReloadText.text = _Weapons.Reload + "SEC";
                WeaponFireRateText.text = _Weapons.FireRate + "%";
            }
        }

        EnableThisWeapon(WeaponName);

        string WeaponState = WeaponsStoreController.Instance.GetWeaponStatus(WeaponName);

        // "Purchase" is the owned state written by PurchaseWeapon or UnlockAllWeapons. Any other
        // value, including the seeded "NON", shows the buy button.
        if (WeaponState.Equals("Purchase"))
        {
            WeaponPurchaseButton.gameObject.SetActive(false);       
        }

        else
        {
                WeaponPurchaseButton.gameObject.SetActive(true);
        }
    }



    void UpdateGrenadeUI()
    {

        GrenadePriceText.text = "PRICE " + (WeaponsStoreController.Instance.GrenadePrice).ToString();
        GrenadeCountText.text = "QUANTITY " + (WeaponsStoreController.Instance.GrenadeCount).ToString();
        TotalGrenadeText.text = "TOTAL GRENADE " + (WeaponsStoreController.Instance.GetGrenadeCount()).ToString();
    }



    public void PurchaseGrenade()
    {
        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }
        int TotalCoins = StoreManager.Instance.GetTotalCoins();
        int grenadeCost = WeaponsStoreController.Instance.GrenadePrice;
        int grenadeCount = WeaponsStoreController.Instance.GrenadeCount;

        // A balance equal to the price is enough. Example: 500 coins, price 100, pack size 3
        // leaves 400 coins and adds 3 grenades.
        if (TotalCoins >= grenadeCost)
        {
            StoreManager.Instance.consumeCoins(grenadeCost);
            WeaponsStoreController.Instance.GiveGrenade(grenadeCount);
            ref_MainUIController.updateTotalCoinsText();
            UpdateGrenadeUI();
        }
        else
        {
            NotEnoughCoinsPopUp();
        }

    }
    public void PurchaseWeapon()
    {

        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }

        int TotalCoins = StoreManager.Instance.GetTotalCoins();
        // GetWeaponPrice returns 0 for a name it doesn't list, and any balance passes a price of
        // 0.
        int weaponPrice = WeaponsStoreController.Instance.GetWeaponPrice(CurrentWeaponName);

        if (TotalCoins >= weaponPrice)
        {
            StoreManager.Instance.consumeCoins(weaponPrice);
            WeaponsStoreController.Instance.PurchaseWeapon(CurrentWeaponName);
            WeaponsStoreController.Instance.EquipWeapon(CurrentWeaponName);
            ref_MainUIController.updateTotalCoinsText();
            WeaponPurchaseButton.gameObject.SetActive(false);
        }
        else
        {
            NotEnoughCoinsPopUp();
            
        }

    }

    /// <summary>
    /// Records ownership and equips without touching coins. It hides the buy button whether or not
    /// weaponName is the weapon shown.
    /// </summary>
    public void UpdateWeaponStatusAfterInApp(string weaponName)
    {
        WeaponsStoreController.Instance.PurchaseWeapon(weaponName);
        WeaponsStoreController.Instance.EquipWeapon(weaponName);
        WeaponPurchaseButton.gameObject.SetActive(false);
    }
    void NotEnoughCoinsPopUp()
    {
        GameObject ConfirmationBox = Instantiate(GenericPopUp);
        ConfirmationBox.transform.SetParent(Canvas.transform, false);
        // The "FreeCash" action makes GenericPopUp call MainUIController.ShowVideoIFAvailble and
        // then close itself.
        ConfirmationBox.GetComponent<GenericPopUp>().SetPopUp("NOT ENOUGH CASH", "WATCH VIDEO TO GET 200 FREE CASH", "WATCH VIDEO", "FreeCash",true);
    }
    public void EquipWeapon()
    {

        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }
        // Only writes the equipped name. Ownership is not checked here, and the buy button is
        // hidden.
        WeaponsStoreController.Instance.EquipWeapon(CurrentWeaponName);
        WeaponPurchaseButton.gameObject.SetActive(false);
    }

    public void NextWeopon()
    {
        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }
        // Wraps forward: with 5 weapons, index 4 goes to 5 and resets to 0.
        CurrentWeaponIndex++;
        if (CurrentWeaponIndex >= AlWeapons.Length)
        {
            CurrentWeaponIndex = 0;
        }

        CurrentWeaponIndex = Mathf.Clamp(CurrentWeaponIndex, 0, AlWeapons.Length - 1);
        string WeaponName = AlWeapons[CurrentWeaponIndex].name;
        UpdateWeaponUI(WeaponName);
    }

    public void PreWeapon()
    {
        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }
        // Wraps backward: index 0 goes to -1 and then to the last index.
        CurrentWeaponIndex--;
        if (CurrentWeaponIndex < 0)
        {
            CurrentWeaponIndex = AlWeapons.Length - 1;
        }
        CurrentWeaponIndex = Mathf.Clamp(CurrentWeaponIndex, 0, AlWeapons.Length - 1);
        string WeaponName = AlWeapons[CurrentWeaponIndex].name;
        UpdateWeaponUI(WeaponName);
    }




}
