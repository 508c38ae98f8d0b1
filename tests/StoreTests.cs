/*
 * Tests the medikit store, the balances kept by Store, and the weapon store's browsing and buying.
 * Each store is made under the menu with labels from GiveLabels, and purchases are checked both in
 * Store balances and in label texts. A first run starts at 1500 coins, 2 medikits, 2 grenades and
 * 0 XP.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MediKitStoreTests : WorldTest
{
    [Fact]
    public void APackIsBoughtWithEnoughCashElseAPopupOffersAVideoAndBackCloses()
    {
        StoreController store = Make<StoreController>("MediKitStore", Menu().transform, s =>
        {
            GiveLabels(s);
            // Three packs, each with a count label and a price label.
            s.mediKitPackCount = Labels(s.transform, 3);
            s.mediKitPackPrice = Labels(s.transform, 3);
        });
        // Pack 1 is 3 medikits for 1000.
        Assert.Equal(new[] { "TOTAL PACK: 2", "TOTAL CASH 1500", "PACK OF 3", "PRICE 1000" },
            new[] { store.mediKitTotal.text, store.totalCash.text, store.mediKitPackCount[1].text, store.mediKitPackPrice[1].text });
        // Buying it takes medikits from 2 to 5 and cash from 1500 to 500. A second try fails,
        // offers free cash and leaves the balance unchanged.
        store.MediKitClicked(1);
        Assert.Equal(new[] { "TOTAL PACK: 5", "TOTAL CASH 500" }, new[] { store.mediKitTotal.text, store.totalCash.text });
        store.MediKitClicked(1);
        Assert.Equal(new[] { "NOT ENOUGH CASH" }, PopUpTitles());
        Assert.Equal("FreeCash", PopUps()[0].ButtonAction);
        Assert.Equal(500, Store.GetTotalCoins());
        // Pack 0 costs 500 for one medikit, taking cash from 500 to 0 and medikits from 5 to 6.
        store.MediKitClicked(0);
        Assert.Equal(0, Store.GetTotalCoins());
        Assert.Equal(6, Store.GetMediKit());
        store.BackPressed();
        Assert.False(store.gameObject.activeSelf);
    }
}

public class BalanceTests : WorldTest
{
    [Fact]
    public void TheFirstRunGivesStartingBalancesAndSpendingFromANegativeOneStartsAtZero()
    {
        // Medikits end at 2 + 3 - 1 = 4 and grenades at 2 + 3 - 2 = 3.
        Assert.Equal(new[] { 1500, 2, 0 }, new[] { Store.GetTotalCoins(), Store.GetMediKit(), Store.GetTotalXP() });
        Store.AddXP(30);
        Store.GiveMediKit(3);
        Store.consumeMediKit(1);
        Store.GiveGrenade(3);
        Store.consumeGrenade(2);
        Assert.Equal(new[] { 4, 30, 3 }, new[] { Store.GetMediKit(), Store.GetTotalXP(), Store.GetGrenadeCount() });
        // From -50, spending 100 ends at -100, as if counted from 0.
        PlayerPrefs.SetInt("TotalCoins", -50);
        Store.consumeCoins(100);
        // With InitialGrenade at 0, neither consume call takes the count below 0.
        PlayerPrefs.SetInt("InitialGrenade", 0);
        Store.consumeGrenade();
        WeaponsStoreController.Instance.consumeGrenade();
        Assert.Equal(new[] { -100, 0 }, new[] { Store.GetTotalCoins(), Store.GetGrenadeCount() });
    }
}

public class WeaponStoreTests : WorldTest
{
    MainUIController menu;

    /// <summary>
    /// Builds the weapon store under the menu, sharing its popup and canvas, with one model named
    /// after each weapon, then opens the weapons screen.
    /// </summary>
    WeaponUIController WeaponStore()
    {
        menu = Menu();
        WeaponUIController store = Make<WeaponUIController>("WeaponStore", menu.transform, w =>
        {
            GiveLabels(w);
            w.WeaponPurchaseButton = Child("Buy", w.transform).AddComponent<Button>();
            w.AlWeapons = Weapons.Select(n => Child(n, w.transform)).ToArray();
            w.GenericPopUp = menu.PopUp;
            w.Canvas = menu.gameObject;
        });
        Host.Step();
        store.WeaponsScreen();
        return store;
    }

    /// <summary>
    /// Single throws unless exactly one model is active.
    /// </summary>
    static bool Shown(WeaponUIController w, string weapon) { return w.AlWeapons.Single(go => go.activeSelf).name == weapon && w.WeaponNameText.text == weapon; }

    [Fact]
    public void BrowsingWrapsAroundAndShowsTheWeaponsStatsAndModel()
    {
        WeaponUIController w = WeaponStore();
        // Pistol M1911 is shown first, priced at 500; a grenade pack costs 300 for 2.
        Assert.Equal(new[] { "500", "10%", "50%", "1SEC", "20%", "PRICE 300", "QUANTITY 2", "TOTAL GRENADE 2" }, new[] { w.WeaponPriceText.text,
            w.WeaponDamageText.text, w.WeaponAccuracyText.text, w.WeaponReloadText.text, w.WeaponFireRateText.text, w.GrenadePriceText.text, w.GrenadeCountText.text, w.TotalGrenadeText.text });
        Assert.True(Shown(w, "Pistol M1911"));
        // Back from the first weapon wraps to Rifle MP5, and forward returns to the pistol.
        w.PreWeapon();
        Assert.True(Shown(w, "Rifle MP5"));
        w.NextWeopon();
        Assert.True(Shown(w, "Pistol M1911"));
        w.SetWeaponToMP5ForTutorial();
        Assert.True(Shown(w, "Rifle MP5"));
        // From the tutorial's MP5, next shows Rifle M4, the same weapon reached by one step
        // forward from the pistol.
        w.NextWeopon();
        Assert.True(Shown(w, "Rifle M4"));
    }

    [Fact]
    public void CoinsBuyAndEquipAWeaponOrGrenadesElseThePopupOffersCash()
    {
        WeaponUIController w = WeaponStore();
        // Buying the pistol owns and equips it, takes coins from 1500 to 1000 and hides the buy
        // button.
        w.PurchaseWeapon();
        Assert.Equal("Purchase", WeaponsStoreController.Instance.GetWeaponStatus("Pistol M1911"));
        Assert.Equal("Pistol M1911", WeaponsStoreController.Instance.GetEquipedWeapon());
        Assert.Equal("1000", menu.TotalCoinsText.text);
        Assert.False(w.WeaponPurchaseButton.gameObject.activeSelf);
        // Two steps on is Rifle AK47, which 1000 coins cannot buy, yet the test still expects
        // EquipWeapon to equip it.
        w.NextWeopon();
        w.NextWeopon();
        Assert.True(w.WeaponPurchaseButton.gameObject.activeSelf);
        w.PurchaseWeapon();
        Assert.Equal("NON", WeaponsStoreController.Instance.GetWeaponStatus("Rifle AK47"));
        Assert.Equal(new[] { "NOT ENOUGH CASH" }, PopUpTitles());
        w.EquipWeapon();
        Assert.Equal("Rifle AK47", WeaponsStoreController.Instance.GetEquipedWeapon());
        // Grenades leave 1000 - 300 = 700 coins and 2 + 2 = 4 grenades. At 299 coins the next pack
        // fails and opens a second popup.
        w.PurchaseGrenade();
        Assert.Equal(new[] { 700, 4 }, new[] { Store.GetTotalCoins(), Store.GetGrenadeCount() });
        Assert.Equal("TOTAL GRENADE 4", w.TotalGrenadeText.text);
        PlayerPrefs.SetInt("TotalCoins", 299);
        w.PurchaseGrenade();
        Assert.Equal(4, Store.GetGrenadeCount());
        Assert.Equal(2, PopUps().Length);
    }

    [Fact]
    public void APaidInAppWeaponIsGrantedAndEquippedAndAnUnpaidOneIsNot()
    {
        WeaponUIController w = WeaponStore();
        // One step from the pistol is Rifle M4, sold through billing as gun_2.
        w.NextWeopon();
        w.purchaseWithInApp();
        Host.Step();
        Assert.Equal("NON", WeaponsStoreController.Instance.GetWeaponStatus("Rifle M4"));
        AndroidInAppPurchaseManager.Client.MarkPaid("gun_2");
        // Once paid, it is owned and equipped, the buy button hides and no coins are spent.
        w.purchaseWithInApp();
        Host.Step();
        Assert.Equal("Purchase", WeaponsStoreController.Instance.GetWeaponStatus("Rifle M4"));
        Assert.Equal("Rifle M4", WeaponsStoreController.Instance.GetEquipedWeapon());
        Assert.False(w.WeaponPurchaseButton.gameObject.activeSelf);
        Assert.Equal(1500, Store.GetTotalCoins());
    }
}
