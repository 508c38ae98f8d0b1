// The engine's part, and no more: builds the game's scenes in code on the Unity stand-in, then reads
// typed commands from standard input, one a line, and passes them to the scripts as a button's click
// would. See README.md for the commands.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game headless. It keeps the shared objects, registers a builder per scene name, and
/// turns each input line into a key press, a tap, a wait, a printout or a method call, stepping the
/// frame loop after most of them.
/// </summary>
static class Program
{
    /// <summary>
    /// The store's weapon list, the store screen's weapon objects and the gun_1 to gun_5 products
    /// are all built from this array, so index i means the same weapon in each.
    /// </summary>
    static readonly string[] WeaponNames = { "Pistol M1911", "Rifle M4", "Rifle AK47", "SHOTGUN", "Rifle MP5" };
    /// <summary>
    /// Every enemy model's Animator gets one parameter per name here, so scripts that set
    /// parameters by name find them.
    /// </summary>
    static readonly string[] AnimatorParameters = { "Crouching", "Engaging", "Reloading", "Melee", "Fire", "Horizontal", "Forwards",
        "Sprinting", "DodgeRight", "DodgeLeft", "hitWhileCrouch", "RocketFire", "Hit" };

    static void Main()
    {
        // The kept objects come first, so they already exist when the first scene's builder runs.
        KeptObjects();
        // Each name maps to the builder that runs when that scene loads. LevelSelection reuses the
        // shared menu canvas and activates it at once, without the main menu's stores.
        Host.RegisterScene("MainMenuUI", MainMenu);
        Host.RegisterScene("LevelSelection", () => MenuCanvas().gameObject.SetActive(true));
        Host.RegisterScene("GamePlay_Final_2", GamePlay);
        // The main menu is built by the two steps that follow, before any command is read.
        SceneManager.LoadScene("MainMenuUI");
        Host.Step(); // the load, at the end of the frame
        Host.Step(); // the scene's first frame
        Console.WriteLine("Commands: Type.Method [argument] | key X | tap | wait S | show | prefs");
        string line;
        // Reads until standard input ends, and echoes each non-empty line with a "> " prefix
        // before acting on it.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            Console.WriteLine("> " + line);
            // Splitting at the first space only keeps the rest of the line as one argument, so
            // "wait 2.5" gives "wait" and "2.5", and an argument may itself hold spaces.
            string[] words = line.Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : null;
            // Key names parse case-insensitively, so "key space" acts as "key Space". A name that
            // does not parse falls to the last branch and is tried as a method call named "key".
            // These two branches step no frame here.
            if (words[0] == "key" && Enum.TryParse(argument, true, out KeyCode key)) Host.PressKey(key);
            else if (words[0] == "tap") Host.Tap();
            else
            {
                // Seconds are read in the invariant culture, so "0.5" means half a second on any
                // locale.
                if (words[0] == "wait") Host.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                else if (words[0] == "show") Show();
                else if (words[0] == "prefs") foreach (var pref in Host.Prefs.OrderBy(p => p.Key)) Console.WriteLine("  " + pref.Key + " = " + pref.Value);
                else Click(words[0], argument);
                // Each command in this branch, show and prefs included, is followed by one frame,
                // so coroutines and deferred answers it started get to run.
                Host.Step();
            }
        }
    }

    // Calls the public method on the active object of that type, as a button's click does.
    static void Click(string command, string argument)
    {
        // "Type.Method" splits into its two names. Any other dot count leaves parts.Length not 2,
        // so no method matches and the command is reported unknown.
        string[] parts = command.Split('.');
        // Game types are searched before engine types and only components count, so a name found
        // in both resolves to the game's type.
        Type type = typeof(MissionManager).Assembly.GetTypes().Concat(typeof(Object).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
        // FindObjectOfType finds active instances only, so a component whose object or scene root
        // is still inactive reports "no active".
        Object target = type == null ? null : Object.FindObjectOfType(type);
        // given is how many arguments the line supplies, never more than one.
        int given = argument == null ? 0 : 1;
        // A method fits when it can take the supplied argument and needs no more. With one
        // argument, (int a, int b = 0) fits, but (int a, int b) and () do not. Among fitting
        // overloads, the first that reflection lists wins.
        MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => parts.Length == 2 && m.Name == parts[1]
            && m.GetParameters().Length >= given && m.GetParameters().Count(p => !p.IsOptional) <= given);
        if (type == null || method == null)
        {
            Console.WriteLine("unknown: " + command + (argument == null ? "" : " with an argument"));
            return;
        }
        // Unity's bool operator on objects counts a destroyed object as false, as well as null.
        if (!target)
        {
            Console.WriteLine("no active " + type.Name);
            return;
        }
        // Only the first parameter takes the argument, converted from text to its type in the
        // invariant culture, so "5" becomes the int 5; every later parameter gets its declared
        // default.
        object[] arguments = method.GetParameters().Select((p, i) => i < given ? Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        try
        {
            // Calling a method that returns an IEnumerator only builds the coroutine, so it is
            // started on the target for its body to run over the next frames.
            if (method.Invoke(target, arguments) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown inside the called method arrives wrapped, so the inner one is
            // printed and the loop goes on.
            Console.WriteLine("Error: " + e.InnerException);
        }
    }

    /// <summary>
    /// Prints the active scene, then for each object one line per Text, Slider or Animator, plus
    /// the position of anything moved by an agent or a spline, each named with its parent's name as
    /// prefix.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("  scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Host.Objects)
        {
            string name = (go.transform.parent == null ? "" : go.transform.parent.name + "/") + go.name;
            if (go.GetComponent<Text>() is Text text) Console.WriteLine("  " + name + ": " + text.text);
            if (go.GetComponent<Slider>() is Slider slider) Console.WriteLine("  " + name + ": " + slider.value);
            if (go.GetComponent<Animator>() is Animator animator) Console.WriteLine("  " + name + ": " + animator);
            if (go.GetComponent<NavMeshAgent>() || go.GetComponent<splineMove>()) Console.WriteLine("  " + name + " at " + go.transform.position);
        }
    }

    // The objects the game keeps across scenes, made once before the first scene, fields set first.
    static void KeptObjects()
    {
        // Each mission holds parallel per-level arrays. Level index 1 of Assault Mission pays 800
        // cash and 150 XP, with an objective value of 4.
        Kept<MissionManager>(m => m.TotalMissions = new[]
        {
            Mission("Assault Mission", new[] { "KILL ALL THE ENEMIES AND MOVE FORWARD", "STOP THE ENEMY CONVOY", "GUARD THE TRUCK TO THE BASE" },
                new[] { 500, 800, 1200 }, new[] { 100, 150, 200 }, new[] { 4, 4, 4 }),
            Mission("Survival Mission", new[] { "AGAINST THE ENEMY WAVES", "AGAINST THE ENEMY WAVES" }, new[] { 700, 1500 }, new[] { 120, 300 }, new[] { 125, 600 }),
            Mission("Bonus Mission", new[] { "KILL 4 ENEMIES FOR A BONUS" }, new[] { 1000 }, new[] { 50 }, new[] { 4 }),
        });
        Kept<StoreManager>(null);
        Kept<WeaponsStoreController>(w =>
        {
            int[] prices = { 500, 1500, 2500, 3000, 2000 };
            // Stats grow with the index. "Rifle AK47" at i = 2 costs 2500, with damage 30 + 30 =
            // 60, accuracy 80 - 10 = 70, reload 1 + 2 % 3 = 3 and fire rate 40 + 20 = 60.
            w.AllWeapons = WeaponNames.Select((n, i) => new WeaponsStoreController.Weapons
                { WeaponName = n, Price = prices[i], Damage = 30 + 15 * i, Accuracy = 80 - 5 * i, Reload = 1 + i % 3, FireRate = 40 + 10 * i }).ToArray();
            w.GrenadePrice = 300;
            w.GrenadeCount = 2;
        });
        Kept<UltimatePluginManager>(null);
        Kept<Unity_MobileAds>(null);
        Kept<Google_MobileAds>(null);
        Kept<Chartboost_MobileAds>(null);
        // Five fixed products, plus one per weapon below, ten in all, go into the billing
        // catalogue before the in-app purchase handler is created.
        foreach (string[] product in new[] { new[] { "remove_ads", "Remove Ads", "$1.99" }, new[] { "unlock_all", "Unlock All", "$4.99" },
            new[] { "cp_1", "Cash Pack 1", "$0.99" }, new[] { "cp_2", "Cash Pack 2", "$2.99" }, new[] { "cp_3", "Cash Pack 3", "$5.99" } })
            AndroidInAppPurchaseManager.Client.AddProduct(product[0], product[1], product[2]);
        // Weapon SKUs count from 1, so "Rifle AK47" at i = 2 becomes gun_3 at "$3.49".
        for (int i = 0; i < WeaponNames.Length; i++) AndroidInAppPurchaseManager.Client.AddProduct("gun_" + (i + 1), WeaponNames[i], "$" + (i + 1) + ".49");
        Kept<InAppPurchasesHandler>(null);
        // The sound controller's click clip is set here, before its Awake runs on activation.
        Kept<SoundController>(s => s.ButtonClick = new AudioClip { name = "ButtonClick" });
    }

    /// <summary>
    /// The arrays are stored as given, not copied.
    /// </summary>
    static MissionManager.Mission Mission(string name, string[] msg, int[] reward, int[] xp, int[] objective)
    {
        return new MissionManager.Mission { MissionName = name, MSG = msg, reward = reward, Xp = xp, ObjectiveTimeOrKill = objective };
    }

    /// <summary>
    /// Builds one object named after the component type. It is inactive while setFields runs, so
    /// the component's Awake waits for activation and already sees those fields. A null setFields
    /// keeps the defaults.
    /// </summary>
    static void Kept<T>(Action<T> setFields) where T : Component, new()
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
    }

    // A scene is built under an inactive root, which comes into play once every field is set.
    static Transform SceneRoot(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    /// <summary>
    /// Children default to active, but stay out of play while any ancestor, such as a scene root,
    /// is inactive.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        // Passing false keeps the node's local position as set, instead of adjusting it to hold a
        // world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Node<T>(string name, Transform parent) where T : Component, new() { return Node(name, parent).AddComponent<T>(); }

    static Text[] Labels(Transform parent, params string[] names) { return names.Select(n => Node<Text>(n, parent)).ToArray(); }

    /// <summary>
    /// Points lie at height 0 relative to their parent, so a point under a moving parent moves with
    /// it.
    /// </summary>
    static Transform Point(string name, Transform parent, float x, float z)
    {
        Transform point = Node(name, parent).transform;
        point.localPosition = new Vector3(x, 0, z);
        return point;
    }

    /// <summary>
    /// The title, message and button labels and an exit button with its own label are children of
    /// the prefab, wired into the GenericPopUp so every copy made from it carries them.
    /// </summary>
    static GameObject PopUpPrefab()
    {
        GameObject prefab = Host.Prefab("PopUp");
        GenericPopUp popUp = prefab.AddComponent<GenericPopUp>();
        Text[] texts = Labels(prefab.transform, "Title", "Message", "Button");
        popUp.popUpTitleText = texts[0];
        popUp.MsgText = texts[1];
        popUp.ButtonText = texts[2];
        popUp.ExitButton = Node("ExitButton", prefab.transform);
        popUp.ExitButtonText = Node<Text>("ExitText", popUp.ExitButton.transform);
        return prefab;
    }

    // What the menu and the level selection share: the popups and coin label, the mission screen, the modes.
    static Transform MenuCanvas()
    {
        Transform canvas = SceneRoot("Canvas");
        MainUIController ui = canvas.gameObject.AddComponent<MainUIController>();
        // Each call makes a new popup template, so the menu canvas and the level selection canvas
        // get separate ones.
        ui.PopUp = PopUpPrefab();
        ui.TotalCoinsText = Node<Text>("Coins", canvas);
        MissionManagerUI missions = Node<MissionManagerUI>("MissionScreen", canvas);
        Text[] texts = Labels(missions.transform, "MissionName", "Objective", "LevelNo", "Cash", "XP");
        missions.MissionNameText = texts[0];
        missions.MSG = texts[1];
        missions.LevelNoText = texts[2];
        missions.CashText = texts[3];
        missions.XPText = texts[4];
        MissionSelection modes = Node<MissionSelection>("ModeSelection", canvas);
        // The loading panel starts hidden and holds the loading bar.
        modes.loadingPanel = Node("LoadingPanel", modes.transform, false);
        modes.LoadingBar = Node<Slider>("LoadingBar", modes.loadingPanel.transform);
        return canvas;
    }

    /// <summary>
    /// The main menu is the shared canvas plus the medikit, weapon and cash stores, activated only
    /// after all are wired.
    /// </summary>
    static void MainMenu()
    {
        Transform canvas = MenuCanvas();
        StoreController store = Node<StoreController>("MediKitStore", canvas);
        Text[] texts = Labels(store.transform, "MediKits", "StoreCash", "Pack1", "Pack2", "Pack3", "Price1", "Price2", "Price3");
        store.mediKitTotal = texts[0];
        store.totalCash = texts[1];
        // Labels 2 to 4 are the three pack counts and 5 to 7 the three prices, so pack k pairs
        // mediKitPackCount[k] with mediKitPackPrice[k].
        store.mediKitPackCount = texts.Skip(2).Take(3).ToArray();
        store.mediKitPackPrice = texts.Skip(5).ToArray();
        WeaponUIController weapons = Node<WeaponUIController>("WeaponStore", canvas);
        // The weapon store opens its popups from the same template the canvas uses.
        weapons.GenericPopUp = canvas.GetComponent<MainUIController>().PopUp;
        weapons.Canvas = canvas.gameObject;
        texts = Labels(weapons.transform, "WeaponName", "WeaponPrice", "Damage", "Accuracy", "Reload", "FireRate", "GrenadePrice", "GrenadePack", "TotalGrenade");
        weapons.WeaponNameText = texts[0];
        weapons.WeaponPriceText = texts[1];
        weapons.WeaponDamageText = texts[2];
        weapons.WeaponAccuracyText = texts[3];
        weapons.WeaponReloadText = texts[4];
        weapons.WeaponFireRateText = texts[5];
        weapons.GrenadePriceText = texts[6];
        weapons.GrenadeCountText = texts[7];
        weapons.TotalGrenadeText = texts[8];
        weapons.WeaponPurchaseButton = Node<Button>("BuyButton", weapons.transform);
        // There is one child object per weapon name, in WeaponNames order.
        weapons.AlWeapons = WeaponNames.Select(n => Node(n, weapons.transform)).ToArray();
        CashPackUI cash = Node<CashPackUI>("CashStore", canvas);
        cash.TotalCashText = Node<Text>("CashStoreCash", cash.transform);
        canvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the gameplay scene: UI, tutorial, player, level manager and three levels, each level
    /// a child held inactive. The scene root is switched on only when everything is set.
    /// </summary>
    static void GamePlay()
    {
        Transform root = SceneRoot("GamePlay");
        root.gameObject.AddComponent<InGameController>();
        InGameUIController ui = Node<InGameUIController>("InGameUI", root);
        ui.PopUp = PopUpPrefab();
        ui.TapToStartPanel = Node("TapToStart", ui.transform, false);
        Node<Text>("TapText", ui.TapToStartPanel.transform).text = "TAP TO START";
        ui.VideoSuccessPanel = Node("VideoReward", ui.transform, false);
        ui.GrenadeCountText = Node<Text>("RewardGrenades", ui.VideoSuccessPanel.transform);
        InGameTutorial tutorial = Node<InGameTutorial>("Tutorial", root);
        tutorial.PanelRoot = Node("TutorialPanels", tutorial.transform);
        // There are two tutorial panels, each with one hint label.
        tutorial.TutorialPanels = new[] { Node("MoveForward", tutorial.PanelRoot.transform), Node("Grenade", tutorial.PanelRoot.transform) };
        Node<Text>("Hint", tutorial.TutorialPanels[0].transform).text = "TAP THE ARROW TO MOVE FORWARD";
        Node<Text>("Hint", tutorial.TutorialPanels[1].transform).text = "TAP THE GRENADE TO THROW IT";
        GameObject player = Node("Player", root);
        // The player moves by NavMeshAgent, and the InputControl added below on the same object
        // drives that agent.
        player.AddComponent<NavMeshAgent>();
        Level_Manager levels = Node<Level_Manager>("LevelManager", root);
        levels.PlayerObject = player;
        // The level manager gets the player, its input script, the enemy count label, the move
        // arrow and the in-game UI.
        levels.PlayerInput = player.AddComponent<InputControl>();
        levels.EnemyLeftText = Node<Text>("EnemyLeft", root);
        levels.MoveArrowButton = Node<Button>("MoveArrow", root).gameObject;
        levels.ref_InGameUIController = ui;
        Node<MissionSelection>("BackToMenu", root);

        // In level 1 the player walks, starting at the level's origin with covers 10 and 20 ahead
        // on z.
        Level_Manager.Level walk = Level("Level 1", root, out Transform level);
        walk.PlayerStartPos = Point("PlayerStart", level, 0, 0);
        walk.Enemies = Waves(level, level);
        walk.isPlayerMove = true;
        walk.PlayerMove = new[] { 1, 1 };
        walk.PlayerPos = new[] { Point("Cover1", level, 0, 10), Point("Cover2", level, 0, 20) };

        Level_Manager.Level convoy = Level("Level 2", root, out level);
        convoy.PlayerStartPos = Point("PlayerStart", level, 0, 0);
        convoy.isEnemyVahicleDroper = true;
        // Level 2's enemy truck follows three waypoints at x = 5, from z = 40 back to z = 20. Its
        // first wave is parented to the truck, so it rides along.
        convoy.EnemyVahilce = Node<splineMove>("EnemyTruck", level);
        convoy.EnemyVahilce.pathContainer = Path("TruckPath", level, 40, 30, 20);
        convoy.VahicleStartWaveNo = new[] { 1, 0 };
        convoy.Enemies = Waves(convoy.EnemyVahilce.transform, level);

        Level_Manager.Level escort = Level("Level 3", root, out level);
        escort.isPlayerOnVahicle = true;
        escort.VahicleMover = Node<splineMove>("PlayerTruck", level);
        // In level 3 the player's start point is a child of the player's truck, so it moves with
        // the truck along two roads, z 0 to 15 and then 15 to 30.
        escort.PlayerStartPos = Point("PlayerStart", escort.VahicleMover.transform, 0, 0);
        escort.VahilcePath = new[] { Path("Road1", level, 0, 15), Path("Road2", level, 15, 30) };
        escort.Enemies = Waves(level, level);

        // TotalLevels holds the levels in this order: walk, convoy, escort.
        levels.TotalLevels = new[] { walk, convoy, escort };
        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each level object starts inactive under the scene root, and the returned entry records it as
    /// CurrentLevel. Its transform comes back through out so children can be placed under it.
    /// </summary>
    static Level_Manager.Level Level(string name, Transform root, out Transform level)
    {
        level = Node(name, root, false).transform;
        return new Level_Manager.Level { LevelName = name, CurrentLevel = level.gameObject };
    }

    /// <summary>
    /// Makes one waypoint per z value, all at x = 5. Path("Road1", level, 0, 15) gives Waypoint0 at
    /// (5, 0, 0) and Waypoint1 at (5, 0, 15).
    /// </summary>
    static PathManager Path(string name, Transform parent, params float[] zs)
    {
        PathManager path = Node<PathManager>(name, parent);
        path.waypoints = zs.Select((z, i) => Point("Waypoint" + i, path.transform, 5, z)).ToArray();
        return path;
    }

    // Two waves of two enemies: the first walks a path, the second has a NavMeshAgent.
    static GameObject[] Waves(Transform firstWaveParent, Transform level)
    {
        // Both first-wave enemies share this one patrol path, running from z = 50 to z = 45.
        PathManager patrol = Path("Patrol", level, 50, 45);
        return new[] { firstWaveParent, level }.Select((parent, w) =>
        {
            // A wave placed on the level sits at z = 50, and a wave on any other parent sits at
            // that parent's origin. In levels 1 and 3 both waves are on the level, so both sit at
            // z = 50.
            Transform wave = Point("Wave" + (w + 1), parent, 0, parent == level ? 50 : 0);
            for (int e = 1; e <= 2; e++)
            {
                // Enemies are named by wave and number, Enemy1.1 to Enemy2.2, and sit 3 and 6
                // along x within their wave.
                GameObject enemy = Point("Enemy" + (w + 1) + "." + e, wave, 3 * e, 0).gameObject;
                // Enemy_Master is added first, so the other enemy scripts, which look it up on
                // their own object, find it.
                enemy.AddComponent<Enemy_Master>();
                if (w == 0) enemy.AddComponent<splineMove>().pathContainer = patrol;
                else enemy.AddComponent<NavMeshAgent>();
                // The Animator sits on a child named Model, not on the enemy itself.
                Node<Animator>("Model", enemy.transform).parameters = AnimatorParameters.Select(p => new AnimatorControllerParameter { name = p }).ToArray();
                enemy.AddComponent<Enemy_Animation>();
                enemy.AddComponent<Enemy_Health>();
                enemy.AddComponent<Enemy_Controller>();
            }
            return wave.gameObject;
        }).ToArray();
    }
}
