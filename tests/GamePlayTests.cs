/*
 * Drives the gameplay scene and single enemies with Host steps, timed runs, taps and key presses,
 * then checks wave counts, which waves are active or engaging, where the player and vehicles end
 * up, tutorial panels and animator parameters. GamePlay builds the whole scene for one test and
 * fills the player, ui and tutorial fields that the level tests read afterwards. Each level test
 * passes a callback that reshapes only the level being played, before the first step. Each N press
 * is followed by checks that the next wave is engaging or that the mission has completed.
 */
using System;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class LevelPlayTests : WorldTest
{
    /// <summary>
    /// Set by GamePlay; tests that never call it leave these null.
    /// </summary>
    GameObject player;
    InGameUIController ui;
    InGameTutorial tutorial;

    // The gameplay scene with levels 0 to levelNo, each of two waves of two enemies; setLevel shapes the one played.
    Level_Manager GamePlay(int levelNo = 0, Action<Level_Manager.Level, Transform> setLevel = null)
    {
        // Set before any controller is made, so whatever reads the selected level as the scene
        // starts sees levelNo.
        MissionManager.Instance.SelectedLevel = levelNo;
        Make<InGameController>("InGame", null, null);
        ui = InGameUI();
        tutorial = Tutorial();
        // The callback shapes the new component before the first step; here the player gets a
        // NavMeshAgent, which the moving-level test needs to walk it between spots.
        player = Make<InputControl>("Player", null, p => p.gameObject.AddComponent<NavMeshAgent>()).gameObject;
        Level_Manager levels = Make<Level_Manager>("Levels", null, m =>
        {
            // Builds levelNo + 1 levels: with levelNo 1 there are levels 0 and 1, and only level 1
            // is passed to setLevel.
            m.TotalLevels = Enumerable.Range(0, levelNo + 1).Select(i =>
            {
                Transform level = Child("Level", m.transform, false).transform;
                // Every level starts the player at z 5 and holds two waves of two enemies, so an
                // unchanged level totals 4 enemies in 2 waves.
                Level_Manager.Level l = new Level_Manager.Level { CurrentLevel = level.gameObject, PlayerStartPos = Point(level, 5), Enemies = new[] { Wave(level), Wave(level) } };
                if (i == levelNo) setLevel?.Invoke(l, level);
                return l;
            }).ToArray();
            m.PlayerObject = player;
            m.EnemyLeftText = Label(m.transform);
            m.MoveArrowButton = Child("Arrow", m.transform);
        });
        // One step lets the new components run their start-up work before the test reads anything.
        Host.Step();
        return levels;
    }

    static GameObject Wave(Transform level)
    {
        GameObject wave = Child("Wave", level);
        Enemy(wave.transform);
        Enemy(wave.transform);
        return wave;
    }

    /// <summary>
    /// True only when the wave is active and every Animator found under it has Engaging set; an
    /// active wave with no Animator counts as engaged.
    /// </summary>
    static bool Engaged(GameObject wave) { return wave.activeInHierarchy && wave.GetComponentsInChildren<Animator>().All(a => a.GetBool("Engaging")); }

    [Fact]
    public void AMissionPlaysWaveByWaveToMissionComplete()
    {
        Level_Manager m = GamePlay();
        GameObject[] waves = m.TotalLevels[0].Enemies;
        // Two waves of two enemies give 4 in total, 4 left and 2 waves.
        Assert.Equal(new[] { 4, 4, 2 }, new[] { InGameController.Instance.TotalEnmey, InGameController.Instance.TotalEnemyLeft, m.TotalWave });
        Assert.Equal("4", m.EnemyLeftText.text);
        // Before the tap, only the first wave is live and it is not yet engaging; the player
        // stands at the level's start point, z 5.
        Assert.True(waves[0].activeInHierarchy && !waves[1].activeSelf && !Engaged(waves[0]));
        Assert.Equal(5, player.transform.position.z);
        Assert.True(ui.TapToStartPanel.activeSelf);
        Host.Tap();
        Assert.False(ui.TapToStartPanel.activeSelf);
        // Killing one enemy leaves 3 in the mission and 1 in the current wave.
        waves[0].GetComponentInChildren<Enemy_Health>().DestoryEnemyForTesting();
        Host.Step();
        Assert.Equal(new[] { 3, 1 }, new[] { InGameController.Instance.TotalEnemyLeft, m.CurrentWaveEnemyLeft });
        Host.PressKey(KeyCode.N);
        Assert.True(Engaged(waves[1]));
        // Clearing a wave pays nothing yet, so coins stay at the 1500 starting balance.
        Assert.Equal(1500, Store.GetTotalCoins());
        Host.PressKey(KeyCode.N);
        Assert.Equal("0", m.EnemyLeftText.text);
        // Finishing the last wave pays the level's reward: 1500 + 100 = 1600 coins and 10 XP. It
        // also unlocks level 1 of Assault Mission and selects it.
        Assert.Equal(new[] { 1600, 10, 1, 1 }, new[] { Store.GetTotalCoins(), Store.GetTotalXP(), MissionManager.Instance.GetunLockedLevels("Assault Mission"), MissionManager.Instance.SelectedLevel });
    }

    [Fact]
    public void OnAMovingLevelThePlayerWalksToItsSpotsTheTutorialShowingTheWayOnceThenTheArrow()
    {
        Transform[] spots = null;
        Level_Manager m = GamePlay(0, (l, level) =>
        {
            l.isPlayerMove = true;
            l.PlayerMove = new[] { 1, 1, 1 };
            l.PlayerPos = spots = new[] { Point(level, 10), Point(level, 20), Point(level, 30) };
            // The third wave gives three waves to match the three spots and the three PlayerMove
            // entries.
            l.Enemies = l.Enemies.Append(Wave(level)).ToArray();
        });
        InputControl input = player.GetComponent<InputControl>();
        // After 1 second the player has not left the start point; after 3 more it has reached the
        // first spot.
        Host.Run(1);
        Assert.Equal(5, player.transform.position.z);
        Host.Run(3);
        Assert.Same(spots[0], input.playerLastPos);
        // Ending a wave after the first spot opens the first tutorial panel and keeps the move
        // arrow hidden.
        Host.PressKey(KeyCode.N);
        Host.Step();
        Assert.True(tutorial.TutorialPanels[0].activeSelf);
        Assert.False(m.MoveArrowButton.activeSelf);
        tutorial.DisableTutorialPanel();
        // With the panel dismissed, M is pressed and the player is expected at the second spot 4
        // seconds later.
        Host.PressKey(KeyCode.M);
        Host.Run(4);
        Assert.Same(spots[1], input.playerLastPos);
        // The second time, no tutorial shows and the move arrow appears instead. SetPlayerDestToGo
        // hides the arrow and sends the player on to the third spot.
        Host.PressKey(KeyCode.N);
        Assert.True(m.MoveArrowButton.activeSelf);
        m.SetPlayerDestToGo();
        Assert.False(m.MoveArrowButton.activeSelf);
        Host.Run(4);
        Assert.Same(spots[2], input.playerLastPos);
        Assert.False(tutorial.PanelRoot.activeSelf);
    }

    [Fact]
    public void AVehicleBringsItsWaveUnalertedAndTheNextWaveIsAlerted()
    {
        splineMove truck = null;
        Level_Manager m = GamePlay(1, (l, level) =>
        {
            // Level 1 uses a drop vehicle, and the truck's path runs from z 30 to z 10.
            l.isEnemyVahicleDroper = true;
            l.VahicleStartWaveNo = new[] { 1, 0 };
            truck = l.EnemyVahilce = Child("Truck", level).AddComponent<splineMove>();
            truck.pathContainer = Path(level, 30, 10);
        });
        // Right after setup the truck is moving, and the first wave it carries is not engaging.
        Assert.True(truck.tween.IsPlaying());
        Assert.False(Engaged(m.TotalLevels[1].Enemies[0]));
        // Five seconds are enough for the tween to stop at the path's end, z 10. Ending that wave
        // then leaves the second wave engaging.
        Host.Run(5);
        Assert.False(truck.tween.IsPlaying());
        Assert.Equal(10, truck.transform.position.z);
        Host.PressKey(KeyCode.N);
        Assert.True(Engaged(m.TotalLevels[1].Enemies[1]));
    }

    [Fact]
    public void OnALaterEscortLevelTheFirstWaveIsAlertedAtOnceAndThePlayerRidesTheVehicleAlongEachWavesRoad()
    {
        splineMove truck = null;
        PathManager[] roads = null;
        Level_Manager m = GamePlay(1, (l, level) =>
        {
            // The player starts at a point on the truck, and the truck has one road per wave.
            l.isPlayerOnVahicle = true;
            truck = l.VahicleMover = Child("Truck", level).AddComponent<splineMove>();
            l.PlayerStartPos = Point(truck.transform, 0);
            l.VahilcePath = roads = new[] { Path(level, 0, 10), Path(level, 10, 20) };
        });
        // On this later level the first wave engages at once and the previous level's object is
        // off. The player is parented to its start point, so it rides with the truck.
        Assert.True(Engaged(m.TotalLevels[1].Enemies[0]));
        Assert.False(m.TotalLevels[0].CurrentLevel.activeSelf);
        Assert.Same(m.TotalLevels[1].PlayerStartPos, player.transform.parent);
        // Three seconds carry the player to the end of road 0, z 10, checked to 3 decimal places.
        // Ending the wave switches the truck to road 1, which ends at z 20.
        Host.Run(3);
        Assert.Equal(10, player.transform.position.z, 3);
        Host.PressKey(KeyCode.N);
        Assert.Same(roads[1], truck.pathContainer);
        Host.Run(3);
        Assert.Equal(20, player.transform.position.z, 3);
    }
}

public class TutorialTests : WorldTest
{
    [Fact]
    public void APanelShowsOncePausingTheGameAndTheGrenadePanelNeedsGrenades()
    {
        Make<InGameController>("InGame", null, null);
        InGameTutorial t = Tutorial();
        Host.Step();
        Assert.False(t.PanelRoot.activeSelf);
        // OpenThisPanel is a coroutine, so it is started here and given a step to show the panel.
        t.StartCoroutine(t.OpenThisPanel("MoveForward"));
        Host.Step();
        Assert.True(t.TutorialPanels[0].activeInHierarchy && !t.TutorialPanels[1].activeSelf);
        // An open panel pauses the game with timeScale 0; dismissing it restores 1 and hides the
        // root.
        Assert.Equal(0, Time.timeScale);
        t.DisableTutorialPanel();
        Assert.Equal(1, Time.timeScale);
        Assert.False(t.PanelRoot.activeSelf);
        // Asked a second time, MoveForward stays hidden, and the Grenade panel stays hidden while
        // InitialGrenade is 0.
        t.StartCoroutine(t.OpenThisPanel("MoveForward"));
        PlayerPrefs.SetInt("InitialGrenade", 0);
        t.StartCoroutine(t.OpenThisPanel("Grenade"));
        Host.Step();
        Assert.False(t.PanelRoot.activeSelf);
        // DeleteAll wipes every stored pref, including that 0, before one grenade is given.
        PlayerPrefs.DeleteAll();
        Store.GiveGrenade(1);
        // With a second argument of 1, the panel is still hidden at 0.5 seconds and shown by 1.5
        // seconds, with timeScale left at 1.
        t.StartCoroutine(t.OpenThisPanel("Grenade", 1));
        Host.Run(0.5f);
        Assert.False(t.PanelRoot.activeSelf);
        Host.Run(1);
        Assert.True(t.TutorialPanels[1].activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }
}

public class EnemyAnimationTests : WorldTest
{
    [Fact]
    public void TheEnemysEventsReachItsAnimator()
    {
        Enemy_Master e = Enemy(null);
        Animator a = e.GetComponentInChildren<Animator>();
        // A hit while crouching sets hitWhileCrouch instead of Hit.
        e.CallEventEnemyCrouching(true);
        e.CallEventEnemyHit("Hit");
        Assert.True(a.GetBool("Crouching") && a.GetBool("hitWhileCrouch") && !a.GetBool("Hit"));
        e.CallEventEnemyCrouching(false);
        e.CallEventEnemyHit("Hit");
        // With crouching off, each event sets its own animator bool; the list below names them in
        // call order.
        e.CallEventEnemyEngage();
        e.CallEventEnemyFire(true);
        e.CallEventEnemyRocketLauncher();
        e.CallEventEnemyReload();
        e.CallEventEnemyAttack();
        e.CallEventEnemyRunning();
        Assert.All(new[] { "Hit", "Engaging", "Fire", "RocketFire", "Reloading", "Melee", "Sprinting" }, p => Assert.True(a.GetBool(p), p));
        // Disengage and Idle together leave both Engaging and Sprinting false.
        e.CallEventSetDisengage();
        e.CallEventEnemyIdle();
        Assert.False(a.GetBool("Engaging") || a.GetBool("Sprinting"));
        Assert.True(a.enabled);
        // Dying disables the Animator itself, and the log check expects no warning or error from
        // any of these calls.
        e.CallEventEnemyDie();
        Assert.False(a.enabled);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Warning") || l.StartsWith("Error"));
    }

    [Fact]
    public void WalkingSetsForwardsAndTurnFromThePathOrTheAgentAndReachingTheTargetClearsThem()
    {
        Enemy_Master walker = Enemy(null, true);
        splineMove path = walker.GetComponent<splineMove>();
        path.pathContainer = Path(null, 0, 50);
        Animator a = walker.GetComponentInChildren<Animator>();
        // Before the spline move starts, walking reports zero forward speed.
        walker.CallEventEnemyWalking();
        Assert.Equal(0, a.GetFloat("Forwards"));
        // Once moving and turned 2 degrees about y, Forwards is expected to be 5 and Horizontal
        // 20.
        path.StartMove();
        walker.transform.rotation = Quaternion.Euler(0, 2, 0);
        walker.CallEventEnemyWalking();
        Assert.Equal(5, a.GetFloat("Forwards"));
        Assert.Equal(20, a.GetFloat("Horizontal"), 3);
        // The sum check expects both values cleared on reaching the target.
        walker.CallEventEnemyReachedNavTarget();
        Assert.Equal(0, a.GetFloat("Forwards") + a.GetFloat("Horizontal"));
        Enemy_Master agent = Enemy(null);
        // A destination at (10, 0, 10) is expected to give Horizontal 45 to two places and
        // Forwards 3.5.
        agent.GetComponent<NavMeshAgent>().SetDestination(new Vector3(10, 0, 10));
        Host.Step();
        agent.CallEventEnemyWalking();
        a = agent.GetComponentInChildren<Animator>();
        Assert.Equal(3.5, a.GetFloat("Forwards"), 3);
        Assert.Equal(45, a.GetFloat("Horizontal"), 2);
    }

}
