/*
 * Keeps the player's coins, medikits, grenades and XP in PlayerPrefs, so the values last between
 * runs. The first instance to wake keeps itself across scene loads; later ones destroy their game
 * object. Instance searches the scene when no instance has been recorded.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour
{
    private static bool isCreated = false;

    public static StoreManager _Instance;
    public static StoreManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(StoreManager)) as StoreManager;
            }
            return _Instance;
        }
    }

    /// <summary>
    /// The price and count arrays run in parallel. Index 0 sells 1 medikit for 500 coins, and index
    /// 2 sells 5 for 1500.
    /// </summary>
    public int[] mediKitItemPrice={500,1000,1500};
    public  int[] mediKitItemCount={1,3,5 };

    public int[] CashPacks = { 2500, 10000, 25000 }; 

    void Awake()
    {
        // This runs before the duplicate check, but it writes only while the marker key is absent,
        // so repeated calls change nothing.
        defualtCoins();

        if (!isCreated)
        {
            if (_Instance == null)
            {
                _Instance = this;
            }
            isCreated = true;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
   

    private void defualtCoins()
    {
        // The marker key shows that defaults were already written, so later launches keep existing
        // balances.
        if (!PlayerPrefs.HasKey("SetInitialCurrency"))
        {
            PlayerPrefs.SetInt("TotalCoins", 1500);
            PlayerPrefs.SetInt("mediKitPack", 2);
            PlayerPrefs.SetInt("TotalXP", 0);

            PlayerPrefs.SetString("SetInitialCurrency", "Set");
        }
    }

    public int GetTotalXP()
    {
        return PlayerPrefs.GetInt("TotalXP");
    }

    public void AddXP(int Xp)
    {
        PlayerPrefs.SetInt("TotalXP", GetTotalXP() + Xp);
    }
    //Medikit
    public void GiveMediKit(int quantity)
    {
        int currentMediKits = PlayerPrefs.GetInt("mediKitPack");
        PlayerPrefs.SetInt("mediKitPack", currentMediKits + quantity);
    }

    public int GetMediKit()
    {
        return PlayerPrefs.GetInt("mediKitPack");
        
    }

    //Grenade
    public void GiveGrenade(int quantity)
    {
        int initialNadeCount = PlayerPrefs.GetInt("InitialGrenade");
        PlayerPrefs.SetInt("InitialGrenade", quantity + initialNadeCount);
    }

    public int GetGrenadeCount()
    {
        return PlayerPrefs.GetInt("InitialGrenade");
    }

    public void consumeGrenade(int quantity = 1)
    {
        int initialGrenade = PlayerPrefs.GetInt("InitialGrenade");

        // Asking for more than is held sets the count to 0 rather than a negative number. For
        // example, 2 held and 3 requested leaves 0.
        if (initialGrenade >= quantity) {
            PlayerPrefs.SetInt("InitialGrenade", initialGrenade - quantity);
        } else {
			PlayerPrefs.SetInt("InitialGrenade", 0);
		}
    }
    //Coin
    public int GetTotalCoins()
    {
        return PlayerPrefs.GetInt("TotalCoins", 0);
    }

    public void addCoins(int quantity)
    {
        int currentCoins = PlayerPrefs.GetInt("TotalCoins");
        PlayerPrefs.SetInt("TotalCoins", currentCoins + quantity);
    }

    public void consumeCoins(int quantity)
    {
        int currentCoins = PlayerPrefs.GetInt("TotalCoins");
        // Only a negative stored balance is raised to 0; the requested quantity is not checked
        // here. The medikit purchase compares the price to the balance before calling this.
        if (currentCoins < 0)
            currentCoins = 0;

        PlayerPrefs.SetInt("TotalCoins", currentCoins - quantity);
    }

    public void consumeMediKit(int quantity)
    {
        int currentMediKits = PlayerPrefs.GetInt("mediKitPack");
        if (currentMediKits < 0)
            currentMediKits = 0;

        PlayerPrefs.SetInt("mediKitPack", currentMediKits - quantity);
    }

}
