/*
 * Bridges the game to Android in-app billing through one persistent handler. It subscribes to the
 * billing manager's purchase, consume and setup events in Start and then connects. Once setup
 * succeeds it requests product details, and when those arrive it walks the inventory to restore
 * owned non-consumable items into PlayerPrefs flags. Each successful purchase is routed by SKU to
 * grant coins, flags or weapons, refresh whatever UI object is found in the scene, and log
 * analytics events. The 'remove_ads' and 'unlockedAll' strings written here are read elsewhere,
 * for example by UltimatePluginManager, which skips ads when 'remove_ads' equals 'true'.
 */
using UnityEngine;
using SA.Common.Pattern;

public class InAppPurchasesHandler : MonoBehaviour {

	/// <summary>
	/// Filled either by the first Awake or lazily by the Instance getter, so Instance can still
	/// return null when no handler exists in the loaded scenes.
	/// </summary>
	public static InAppPurchasesHandler _Instance = null;
	/// <summary>
	/// Static so it survives scene loads: only the first handler ever awakened is kept, and any
	/// copy in a later-loaded scene destroys itself.
	/// </summary>
	static bool isAlReady = false;


	public static InAppPurchasesHandler Instance{
		get{
			if (_Instance==null) {
				// Lazy lookup for callers that run before Awake; FindObjectOfType returns null
				// when no active handler exists.
				_Instance = FindObjectOfType(typeof(InAppPurchasesHandler)) as InAppPurchasesHandler;
			}
			return _Instance;
		}

	}



	void Awake(){
		
		if(!isAlReady){

			if(_Instance==null){
				_Instance = this;
			}
			DontDestroyOnLoad(this.gameObject);
			isAlReady = true;
		}else{
			Destroy(this.gameObject);
		}
	}


	// Use this for initialization
	void Start () {
		SetupInApps ();
	}

	void SetupInApps(){
		// The event handlers are static, so the subscriptions do not hold a reference to this
		// component.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		// All handlers are attached before Connect so the setup result cannot arrive unobserved.
		AndroidInAppPurchaseManager.Client.Connect ();
	}
	void OnApplicationQuit(){
		// Only the purchase and consume handlers are removed here; the setup and product-list
		// handlers remove themselves after firing once.
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
	}

	public string GetLocalPrice(string SKU){

		// Reads the inventory filled by product retrieval, so it depends on a successful
		// connection and retrieval having finished first.
		return AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(SKU).LocalizedPrice;
	}

	static void OnBillingConnected(BillingResult result) {
		// Detaches itself first so each subscription handles a single setup result.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.IsSuccess) {
			//Store connection is Successful. Next we loading product and customer purchasing details
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			Debug.Log("Connected");
		}else {
			Debug.Log("Connection failed");
		}
	}

	static void OnRetrieveProductsFinised(BillingResult result) {
		// One-shot like OnBillingConnected; a failed retrieval leaves the stored flags untouched.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if(result.IsSuccess) {
			// Runs on every launch to restore owned items; the PlayerPrefs checks keep the writes
			// and UI refresh from repeating when a flag is already set.
			foreach(GoogleProductTemplate product in AndroidInAppPurchaseManager.Client.Inventory.Products){
				if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(product.SKU)){

					switch(product.SKU)
					{
					case "remove_ads":
						if(!PlayerPrefs.GetString("remove_ads").Equals("true")){
							PlayerPrefs.SetString ("remove_ads", "true");
							FindObjectOfType<MainUIController>().UpdateRefIfPurchased();
						}
						break;
					case "unlock_all":
						if(!PlayerPrefs.GetString("unlockedAll").Equals("true")){
							// Unlocking everything also removes ads, matching the purchase path in
							// OnProcessingPurchasedProduct; this guard checks 'unlockedAll', not
							// 'remove_ads'.
							PlayerPrefs.SetString("remove_ads","true");
							WeaponsStoreController.Instance.UnlockAllWeapons ();
							PlayerPrefs.SetString ("unlockedAll","true");
							FindObjectOfType<MainUIController>().UpdateRefIfPurchased();
						}
						break;
					}
				}
				Debug.Log(product.Title);
				Debug.Log(product.OriginalJson);
			}

		}
	}

	static void OnProductPurchased(BillingResult result) {
		// Failed or cancelled purchases are ignored; only success shows a native dialog and grants
		// the item.
		if(result.IsSuccess) {
			AndroidMessage.Create("Product Purchased", "Thank you for purchasing from us.Product has been successfully purchased");
			OnProcessingPurchasedProduct(result.Purchase);
		}
	}

	/// <summary>
	/// Grants content by SKU. The cash packs map to CashPacks indices 0, 1 and 2, so cp_2 adds
	/// CashPacks[1] coins. Gun SKUs pass a weapon display name to the weapon UI. An SKU not listed
	/// grants nothing but still reaches the analytics calls below.
	/// </summary>
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
		
		switch(purchase.SKU)
		{
		case "remove_ads":
			Debug.Log ("Remove Ads");
			PlayerPrefs.SetString ("remove_ads", "true");
			FindObjectOfType<MainUIController>().UpdateRefIfPurchased();
			break;
		case "cp_1":
			
			StoreManager.Instance.addCoins (StoreManager.Instance.CashPacks[0]);
			FindObjectOfType<MainUIController>().updateTotalCoinsText();
			FindObjectOfType<CashPackUI>().UpdateCash();
			break;
		case "cp_2":
			
			StoreManager.Instance.addCoins (StoreManager.Instance.CashPacks[1]);
			FindObjectOfType<MainUIController>().updateTotalCoinsText();
			FindObjectOfType<CashPackUI>().UpdateCash();
			break;
		case "cp_3":
			
			StoreManager.Instance.addCoins (StoreManager.Instance.CashPacks[2]);
			FindObjectOfType<MainUIController>().updateTotalCoinsText();
			FindObjectOfType<CashPackUI>().UpdateCash();
				break;
		case "unlock_all":
			PlayerPrefs.SetString("remove_ads","true");
			WeaponsStoreController.Instance.UnlockAllWeapons ();
			PlayerPrefs.SetString ("unlockedAll","true");
			FindObjectOfType<MainUIController>().UpdateRefIfPurchased();
			Debug.Log ("UnlockedAll");
			break;
		case "gun_1":
			FindObjectOfType<WeaponUIController>().UpdateWeaponStatusAfterInApp("Pistol M1911");
			break;
		case "gun_2":
			FindObjectOfType<WeaponUIController>().UpdateWeaponStatusAfterInApp("Rifle M4");
			break;
		case "gun_3":
			FindObjectOfType<WeaponUIController>().UpdateWeaponStatusAfterInApp("Rifle AK47");
			break;
		case "gun_4":
			FindObjectOfType<WeaponUIController>().UpdateWeaponStatusAfterInApp("SHOTGUN");
			break;
		case "gun_5":
			FindObjectOfType<WeaponUIController>().UpdateWeaponStatusAfterInApp("Rifle MP5");
			break;
		}

		// Both events embed the SKU: cp_1 sends category 'InAppcp_1' and the event
		// 'InApp_Purchased_cp_1'.
		Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("InApp"+purchase.SKU, "Purchased", "item Purchased");
		SA.AndroidNative.Firebase.Analytics.LogEvent("InApp_Purchased_"+purchase.SKU, null);
	}

	/// <summary>
	/// Consume results are dispatched here by SKU.
	/// </summary>
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{
		switch(purchase.SKU)
		{
		case "testing":
			break;
		}
	}

	static void OnProductConsumed(BillingResult result) {
		if(result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);
		} else {
			// Failures show the billing response code and message in a native dialog; the log line
			// below runs for both outcomes.
			AndroidMessage.Create("Product Cousume Failed", result.Response.ToString() + " " + result.Message );
		}
		Debug.Log ("Cousume Responce: " + result.Response.ToString() + " " + result.Message);
	}

	public void PurchaseProduct(string SKU){	
		// Starts the store flow; the outcome arrives later through OnProductPurchased.
		AndroidInAppPurchaseManager.Client.Purchase(SKU);
	}

	public static void InApp_Consume(string SKU){
		// The outcome arrives later through OnProductConsumed.
		AndroidInAppPurchaseManager.Client.Consume (SKU);
	}

}
