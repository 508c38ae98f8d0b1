/*
 * Persistent store data for weapons and grenades. AllWeapons, filled in the inspector, holds each
 * weapon's name, coin price and stats. PlayerPrefs stores ownership under each weapon's own name
 * as "NON" or "Purchase", the equipped weapon under "_Equiped" and the grenade stock under
 * "InitialGrenade". The first instance is kept across scenes with DontDestroyOnLoad, and Awake
 * seeds any missing keys. The stat getters scan AllWeapons by exact name and return 0 when nothing
 * matches.
 */
using UnityEngine;
using System;

public class WeaponsStoreController : MonoBehaviour
{

    public static WeaponsStoreController _Instance = null;

    public static WeaponsStoreController Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(WeaponsStoreController)) as WeaponsStoreController;
            }
            return _Instance;
        }
    }


    [Serializable]
    public class Weapons
    {
        public string WeaponName;
        public int Price;
        public int Damage;
        public int Accuracy;
        public int Reload;
        public int FireRate;

    }

    public Weapons[] AllWeapons;

    public int GrenadePrice;
    public int GrenadeCount;


    /// <summary>
    /// Static so it stays set across scene loads. Later instances destroy themselves in Awake.
    /// </summary>
    private static bool ObjCreated;

    // Use this for initialization
    void Awake()
    {

        if (!ObjCreated)
        {
            DontDestroyOnLoad(gameObject);
            if (_Instance == null)
            {
                _Instance = this;
            }
            ObjCreated = true;
        }
        else
        {
            // Destroy is deferred, so a duplicate still runs SetInitialReference below. That call
            // only fills missing keys, so existing values are kept.
            Destroy(gameObject);
        }

        SetInitialReference();
    }


    public void EquipWeapon(string WeaponName)
    {
        PlayerPrefs.SetString("_Equiped", WeaponName);
    }

    public string GetEquipedWeapon()
    {
        return PlayerPrefs.GetString("_Equiped");
    }

    void SetInitialReference()
    {

        foreach (Weapons _Weapons in AllWeapons)
        {
            // Only unset keys are written, so purchases survive restarts and newly added weapons
            // start as "NON".
            if (!PlayerPrefs.HasKey(_Weapons.WeaponName))
            {
                PlayerPrefs.SetString(_Weapons.WeaponName, "NON");
            }
        }


        // "SetWeaponsRef" marks the first run. The 2 starting grenades and the empty equip slot
        // are written only once, so later launches keep the current stock.
        if (!PlayerPrefs.HasKey("SetWeaponsRef"))
        {
            PlayerPrefs.SetInt("InitialGrenade", 2);
            PlayerPrefs.SetString("_Equiped", "NON");
            
            PlayerPrefs.SetString("SetWeaponsRef", "Set");
        }

    }

    /// <summary>
    /// Marks every listed weapon as owned without changing the equipped weapon.
    /// </summary>
    public void UnlockAllWeapons()
    {
        foreach (Weapons _Weapons in AllWeapons)
        {
            PlayerPrefs.SetString(_Weapons.WeaponName, "Purchase");
        }

    }

    public void PurchaseWeapon(string WeaponName)
    {
        PlayerPrefs.SetString(WeaponName, "Purchase");
    }

    public string GetWeaponStatus(string WeaponName)
    {
        return PlayerPrefs.GetString(WeaponName);
    }

    /// <summary>
    /// If two entries share a name, the last one wins. An unknown name gives price 0.
    /// </summary>
    public int GetWeaponPrice(string WeaponName)
    {
        int price = 0;

        foreach (Weapons _Weapons in AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                price = _Weapons.Price;
            }
        }

        return price;
    }
    public int GetWeaponDamage(string WeaponName)
    {
        int damage = 0;

        foreach (Weapons _Weapons in AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                damage = _Weapons.Damage;
            }
        }

        return damage;
    }
    public int GetWeaponAccuracy(string WeaponName)
    {
        int accuracy = 0;

        foreach (Weapons _Weapons in AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                accuracy = _Weapons.Accuracy;
            }
        }

        return accuracy;
    }
    public int GetWeaponReload(string WeaponName)
    {
        int reload = 0;

        foreach (Weapons _Weapons in AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                reload = _Weapons.Reload;
            }
        }

        return reload;
    }

    public int GetWeaponFireRate(string WeaponName)
    {
        int fireRate = 0;

        foreach (Weapons _Weapons in AllWeapons)
        {
            if (_Weapons.WeaponName.Equals(WeaponName))
            {
                fireRate = _Weapons.FireRate;
            }
        }

        return fireRate;
    }

    /// <summary>
    /// Adds to the stored stock with no cap: 2 in stock plus a pack of 3 gives 5.
    /// </summary>
    public void GiveGrenade(int quantity)
    {
        int GrenadePurchased = PlayerPrefs.GetInt("InitialGrenade");
        PlayerPrefs.SetInt("InitialGrenade", quantity+ GrenadePurchased);
    }
    public int GetGrenadeCount()
    {
       return PlayerPrefs.GetInt("InitialGrenade");
    }
    /// <summary>
    /// Never goes below 0: with 1 in stock, consuming 3 stores 0. The default uses up one grenade.
    /// </summary>
    public void consumeGrenade(int quantity =1)
    {
        int GrenadePurchased = PlayerPrefs.GetInt("InitialGrenade");
        if (GrenadePurchased >= quantity)
        {
            PlayerPrefs.SetInt("InitialGrenade", GrenadePurchased - quantity);
        }
        else
            PlayerPrefs.SetInt("InitialGrenade", 0);
    }



}
