/*
 * Builds a fresh game world for each xunit test. The constructor resets Host, registers the
 * purchase SKUs and then makes the objects the game keeps across scenes. Most helpers create a
 * GameObject inactive, let a callback fill its fields and only then activate it, so each component
 * comes into play already configured. The UI helpers give every public Text field its own label,
 * and Enemy assembles an enemy's components in a fixed order before switching it on.
 */
using System;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The scripts keep static flags and PlayerPrefs, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean world, as a new launch with a domain reload would, with the objects the
// game keeps across scenes made as a scene makes them: fields set before they come into play.
public abstract class WorldTest
{
    /// <summary>
    /// Position i in this array sets that weapon's stats in KeptObjects, so reordering changes
    /// prices.
    /// </summary>
    protected static readonly string[] Weapons = { "Pistol M1911", "Rifle M4", "Rifle AK47", "SHOTGUN", "Rifle MP5" };

    protected WorldTest()
    {
        // Reset runs first so every later step of the constructor builds on the cleared state.
        Host.Reset();
        // Each SKU is registered with its id also used as its name, all at the same price.
        foreach (string sku in new[] { "remove_ads", "unlock_all", "cp_1", "cp_2", "cp_3", "gun_1", "gun_2", "gun_3", "gun_4", "gun_5" })
            AndroidInAppPurchaseManager.Client.AddProduct(sku, sku, "$1.99");
        KeptObjects();
    }

    protected static void KeptObjects()
    {
        // For example, Assault Mission has 10 levels with objective 4, so level 3 gets "OBJECTIVE
        // 3", reward 300, XP 30 and objective 12; Survival level 2 gets objective 250.
        Kept<MissionManager>(m => m.TotalMissions = new[] { Mission("Assault Mission", 10, 4), Mission("Survival Mission", 2, 125), Mission("Bonus Mission", 1, 4) });
        // A null callback keeps the component's default field values.
        Kept<StoreManager>(null);
        Kept<WeaponsStoreController>(w =>
        {
            // For i = 2 ("Rifle AK47"): Price 1500, Damage 30, Accuracy 52, Reload 3, FireRate 22.
            w.AllWeapons = Weapons.Select((n, i) => new WeaponsStoreController.Weapons { WeaponName = n, Price = 500 * (i + 1), Damage = 10 * (i + 1), Accuracy = 50 + i, Reload = i + 1, FireRate = 20 + i }).ToArray();
            w.GrenadePrice = 300;
            w.GrenadeCount = 2;
        });
        Kept<UltimatePluginManager>(null);
        Kept<Unity_MobileAds>(null);
        Kept<Google_MobileAds>(null);
        Kept<Chartboost_MobileAds>(null);
        Kept<InAppPurchasesHandler>(null);
        Kept<SoundController>(s => s.ButtonClick = new AudioClip { name = "ButtonClick" });
    }

    // Level i: "OBJECTIVE i", reward 100 i, XP 10 i, objective `objective` times i.
    static MissionManager.Mission Mission(string name, int levels, int objective)
    {
        // Levels are numbered from 1; a count of 0 yields empty arrays.
        int[] n = Enumerable.Range(1, levels).ToArray();
        return new MissionManager.Mission { MissionName = name, MSG = n.Select(i => "OBJECTIVE " + i).ToArray(), reward = n.Select(i => 100 * i).ToArray(),
            Xp = n.Select(i => 10 * i).ToArray(), ObjectiveTimeOrKill = n.Select(i => objective * i).ToArray() };
    }

    protected static StoreManager Store { get { return StoreManager.Instance; } }
    /// <summary>
    /// Kept objects have no parent and are named after their type.
    /// </summary>
    protected static void Kept<T>(Action<T> setFields) where T : Component, new() { Make(typeof(T).Name, null, setFields); }

    protected static T Make<T>(string name, Transform parent, Action<T> setFields) where T : Component, new()
    {
        // Created inactive so setFields runs before the component is activated; setFields may be
        // null.
        GameObject go = Child(name, parent, false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    protected static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        // With worldPositionStays false the local transform is kept; a null parent leaves the
        // object at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static Text Label(Transform parent) { return Child("Label", parent).AddComponent<Text>(); }
    protected static Text[] Labels(Transform parent, int count) { return Enumerable.Range(0, count).Select(i => Label(parent)).ToArray(); }

    // Every Text field of the UI gets a label of its own.
    protected static void GiveLabels(Component ui)
    {
        // GetFields returns only public fields, and the match is on the exact declared type Text.
        foreach (FieldInfo f in ui.GetType().GetFields().Where(f => f.FieldType == typeof(Text))) f.SetValue(ui, Label(ui.transform));
    }

    protected static Transform Point(Transform parent, float z)
    {
        Transform point = Child("Point", parent).transform;
        // The point sits z units along the parent's local forward axis.
        point.localPosition = new Vector3(0, 0, z);
        return point;
    }

    protected static PathManager Path(Transform parent, params float[] zs)
    {
        PathManager path = Child("Path", parent).AddComponent<PathManager>();
        // Waypoints follow the order of zs, so Path(p, 0, 5, 10) gives three points in that order.
        path.waypoints = zs.Select(z => Point(path.transform, z)).ToArray();
        return path;
    }

    protected static GameObject PopUpPrefab()
    {
        GameObject prefab = Host.Prefab("PopUp");
        GenericPopUp popUp = prefab.AddComponent<GenericPopUp>();
        GiveLabels(popUp);
        // ExitButton is a plain active child of the prefab.
        popUp.ExitButton = Child("Exit", prefab.transform);
        return prefab;
    }

    protected static MainUIController Menu()
    {
        return Make<MainUIController>("Canvas", null, ui =>
        {
            ui.PopUp = PopUpPrefab();
            GiveLabels(ui);
        });
    }

    /// <summary>
    /// Searches the objects Host tracks and keeps only those carrying a GenericPopUp.
    /// </summary>
    protected static GenericPopUp[] PopUps() { return Host.Objects.Select(go => go.GetComponent<GenericPopUp>()).Where(p => p != null).ToArray(); }
    /// <summary>
    /// Titles come back in the same order as PopUps.
    /// </summary>
    protected static string[] PopUpTitles() { return PopUps().Select(p => p.popUpTitleText.text).ToArray(); }
    /// <summary>
    /// Counts only log lines that match exactly.
    /// </summary>
    protected static int Logged(string line) { return Host.Log.Count(l => l == line); }

    protected static InGameUIController InGameUI()
    {
        return Make<InGameUIController>("InGameUI", null, ui =>
        {
            ui.PopUp = PopUpPrefab();
            // Both panels start inactive under the UI object.
            ui.TapToStartPanel = Child("Tap", ui.transform, false);
            ui.VideoSuccessPanel = Child("Video", ui.transform, false);
            GiveLabels(ui);
        });
    }

    protected static InGameTutorial Tutorial()
    {
        return Make<InGameTutorial>("Tutorial", null, t =>
        {
            t.PanelRoot = Child("Panels", t.transform);
            t.TutorialPanels = new[] { Child("MoveForward", t.PanelRoot.transform), Child("Grenade", t.PanelRoot.transform) };
        });
    }

    // An enemy as a level holds one: its Animator on a child, with the parameters Enemy_Animation uses.
    protected static Enemy_Master Enemy(Transform parent, bool onPath = false)
    {
        // The enemy stays inactive until every component is attached, and is activated last.
        GameObject enemy = Child("Enemy", parent, false);
        enemy.AddComponent<Enemy_Master>();
        // A path enemy moves by splineMove; otherwise it gets a NavMeshAgent.
        if (onPath) enemy.AddComponent<splineMove>();
        else enemy.AddComponent<NavMeshAgent>();
        // The Animator sits on a child named Model, not on the enemy itself.
        Child("Model", enemy.transform).AddComponent<Animator>().parameters = new[] { "Crouching", "Engaging", "Reloading", "Melee", "Fire", "Horizontal",
            "Forwards", "Sprinting", "hitWhileCrouch", "RocketFire", "Hit" }.Select(p => new AnimatorControllerParameter { name = p }).ToArray();
        enemy.AddComponent<Enemy_Animation>();
        enemy.AddComponent<Enemy_Health>();
        enemy.AddComponent<Enemy_Controller>();
        enemy.SetActive(true);
        return enemy.GetComponent<Enemy_Master>();
    }
}
