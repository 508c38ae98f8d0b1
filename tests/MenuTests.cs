/*
 * Covers mission progress kept in PlayerPrefs through MissionManager, objects that outlive a scene
 * load, and the mission screen's labels and objective text. It also covers the mode buttons that
 * load scenes and the sound and music switches. Tests begin from a first run with starting
 * balances, and Host.RegisterScene supplies what each named scene builds when it loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Xunit;

public class MissionProgressTests : WorldTest
{
    [Fact]
    public void FirstRunSeedsEveryMissionSelectsTheFirstAndLooksUpItsLevels()
    {
        MissionManager m = MissionManager.Instance;
        Assert.Equal("Assault Mission", m.GetSelectedMission());
        // The -1 default tells a missing key apart from a seeded one; the first run stores 0 for
        // the mission.
        Assert.Equal(0, PlayerPrefs.GetInt("Survival Mission", -1));
        Assert.Equal(0, m.SelectedLevel);
        Assert.False(m.CheckToSeeIfAnyLevelOneCleared());
        m.SetSelectedMission("Survival Mission");
        Assert.Equal("Survival Mission", m.GetMissionType());
        // Level index 1 is the second Survival level, and its objective value of 250 is seconds,
        // which the mission screen shows as 4:10.
        Assert.Equal(2, m.GetTotalLevel("Survival Mission"));
        Assert.Equal("OBJECTIVE 2", m.GetCurrentObjective("Survival Mission", 1));
        Assert.Equal(200, m.GetReward("Survival Mission", 1));
        Assert.Equal(20, m.GetXP("Survival Mission", 1));
        Assert.Equal(250, m.ObjectiveTimerOrTotalKill("Survival Mission", 1));
    }

    [Fact]
    public void AWinUnlocksTheNextLevelOnlyFromTheHighestUnlockedOneAndNeverPastTheLast()
    {
        MissionManager m = MissionManager.Instance;
        // Winning level 0 unlocks level 1 and selects it. Replaying level 0 then selects 1 again
        // but does not unlock another level.
        m.SetNextLevel();
        Assert.Equal(1, m.GetunLockedLevels("Assault Mission"));
        Assert.Equal(1, m.SelectedLevel);
        Assert.True(m.CheckToSeeIfAnyLevelOneCleared());
        m.SelectedLevel = 0;
        m.SetNextLevel();
        Assert.Equal(1, m.GetunLockedLevels("Assault Mission"));
        Assert.Equal(1, m.SelectedLevel);
        m.SelectedLevel = 0;
        // LoadNextLevel stops at the highest unlocked level, so two calls from 0 end at 1.
        m.LoadNextLevel("Assault Mission");
        m.LoadNextLevel("Assault Mission");
        Assert.Equal(1, m.SelectedLevel);
        // Bonus Mission has one level, so a win there unlocks nothing and leaves the selection at
        // 0.
        m.SetSelectedMission("Bonus Mission");
        m.SetNextLevel();
        Assert.Equal(0, m.GetunLockedLevels("Bonus Mission"));
        Assert.Equal(0, m.SelectedLevel);
    }

    [Fact]
    public void KeptObjectsOutliveASceneLoadAndTheScenesCopiesOfThemGoWithoutActing()
    {
        MissionManager kept = MissionManager.Instance;
        kept.SetNextLevel();
        // The balance becomes 1500 + 100 = 1600, which must still hold after the load.
        Store.addCoins(100);
        Host.RegisterScene("MainMenuUI", KeptObjects);
        SceneManager.LoadScene("MainMenuUI");
        Host.Run(0.2f);
        Assert.Equal(9, Host.Objects.Length);
        Assert.Equal(1, kept.GetunLockedLevels("Assault Mission"));
        Assert.Equal(1600, Store.GetTotalCoins());
        // Each service start-up is logged once, so the scene's extra copies did not start again.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Logged("Connected"), Logged("Analytics: tracking started"), Logged("Unity Ads: initialized ") });
        // With Unity Ads not ready, the MediKit reward still comes from the next network, taking 2
        // medikits to 3.
        Advertisement.Ready = false;
        UltimatePluginManager.Instance.isAnyRewardedVideoAvailable("MediKit");
        Assert.Equal(3, Store.GetMediKit());
    }
}

public class MissionScreenTests : WorldTest
{
    /// <summary>
    /// Builds the menu and then the mission screen with its labels, and steps once so it fills
    /// them.
    /// </summary>
    static MissionManagerUI Screen()
    {
        Menu();
        MissionManagerUI screen = Make<MissionManagerUI>("MissionScreen", null, GiveLabels);
        Host.Step();
        return screen;
    }

    [Fact]
    public void StartShowsTheMissionAndTypesItsObjectiveLetterByLetter()
    {
        MissionManagerUI ui = Screen();
        // Level index 0 shows as 1/10, and its reward is 100 cash and 10 XP.
        Assert.Equal(new[] { "Assault Mission", "1/10", "100", "10" }, new[] { ui.MissionNameText.text, ui.LevelNoText.text, ui.CashText.text, ui.XPText.text });
        Host.Run(0.2f);
        // After 0.2 seconds only part of the objective is typed; StartsWith checks that the text
        // so far is a prefix of OBJECTIVE 1.
        Assert.InRange(ui.MSG.text.Length, 1, 10);
        Assert.StartsWith(ui.MSG.text, "OBJECTIVE 1");
        // After switching missions and waiting 1 second, the full objective is shown.
        ui.SelectedMission("Bonus Mission");
        Host.Run(1);
        Assert.Equal("OBJECTIVE 1", ui.MSG.text);
    }

    [Fact]
    public void SurvivalReadsAsMinutesAndSecondsAndBonusAsOneOfOne()
    {
        MissionManagerUI ui = Screen();
        ui.SelectedMission("Survival Mission");
        // Survival level 0 lasts 125 seconds, shown as 2:05, and level 1 lasts 250 seconds, shown
        // as 4:10.
        Assert.Equal("SURVIVE 2:05 MIN OBJECTIVE 1", ui.ObjectiveString);
        MissionManager.Instance.SelectedLevel = 1;
        ui.UpdateCurrentMissionUI("Survival Mission");
        Assert.Equal("SURVIVE 4:10 MIN OBJECTIVE 2", ui.ObjectiveString);
        ui.SelectedMission("Bonus Mission");
        Assert.Equal("1/1", ui.LevelNoText.text);
        // Even with its key set to 1, Bonus has one level, so moving on keeps the selection at 0.
        PlayerPrefs.SetInt("Bonus Mission", 1);
        ui.SelectNextLevel();
        Assert.Equal(0, MissionManager.Instance.SelectedLevel);
    }

    [Fact]
    public void BrowsingStaysWithinTheUnlockedLevelsAndEachLevelsPopupShowsOnce()
    {
        // Eight unlocked means levels 0 to 8 can be browsed.
        PlayerPrefs.SetInt("Assault Mission", 8);
        MissionManagerUI ui = Screen();
        // Browsing clamps rather than wraps: back from 0 stays at 0, and nine steps forward stop
        // at 8, shown as 9/10.
        ui.SelectPreLevel();
        Assert.Equal(0, MissionManager.Instance.SelectedLevel);
        for (int i = 0; i < 9; i++) ui.SelectNextLevel();
        Assert.Equal(8, MissionManager.Instance.SelectedLevel);
        Assert.Equal("9/10", ui.LevelNoText.text);
        // Going back and forth again opens no popup a second time, so there are four popups in
        // all.
        for (int i = 0; i < 8; i++) ui.SelectPreLevel();
        for (int i = 0; i < 8; i++) ui.SelectNextLevel();
        Assert.Equal(new[] { "Remove Ads", "Unlock All", "RATE US", "RATE US" }, PopUpTitles());
        Assert.Equal("Pay: $1.99 to remove ads permanently!", PopUps()[0].MsgText.text);
    }

    [Fact]
    public void WithAdsRemovedLevelOneOffersNothingAndLevelTwoAsksForARating()
    {
        // With ads removed, the first step forward opens nothing and the second asks only for a
        // rating.
        PlayerPrefs.SetString("remove_ads", "true");
        PlayerPrefs.SetInt("Assault Mission", 2);
        MissionManagerUI ui = Screen();
        ui.SelectNextLevel();
        Assert.Empty(PopUps());
        ui.SelectNextLevel();
        Assert.Equal(new[] { "RATE US" }, PopUpTitles());
    }
}

public class ModeSelectionTests : WorldTest
{
    [Fact]
    public void SurvivalShowsTheLoadingBarThenTheGameplayAndTheOtherButtonsLoadTheirScenes()
    {
        // Every scene builds the same MissionSelection with a hidden loading panel holding a
        // Slider, so each button can be pressed after a load.
        foreach (string scene in new[] { "GamePlay_Final_2", "LevelSelection", "MainMenuUI" })
            Host.RegisterScene(scene, () => Make<MissionSelection>("Modes", null, s =>
            {
                s.loadingPanel = Child("Loading", s.transform, false);
                s.LoadingBar = Child("Bar", s.loadingPanel.transform).AddComponent<Slider>();
            }));
        SceneManager.LoadScene("MainMenuUI");
        Host.Step();
        // Looked up after each load, since a load replaces the scene's objects.
        MissionSelection modes = Object.FindObjectOfType<MissionSelection>();
        modes.LoadSurvivalMode();
        Assert.True(modes.loadingPanel.activeSelf);
        // Two steps into loading, the bar shows partial progress; 0.3 seconds later the gameplay
        // scene is active.
        Host.Step();
        Host.Step();
        Assert.InRange(modes.LoadingBar.value, 0.1f, 0.9f);
        Host.Run(0.3f);
        Assert.Equal("GamePlay_Final_2", SceneManager.GetActiveScene().name);
        Object.FindObjectOfType<MissionSelection>().LoadLevelMode();
        Host.Step();
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
        Object.FindObjectOfType<MissionSelection>().BackClicked();
        Host.Step();
        Assert.Equal("MainMenuUI", SceneManager.GetActiveScene().name);
    }
}

public class SoundTests : WorldTest
{
    [Fact]
    public void SoundAndMusicAreOnUntilSetOffAndAClickPlaysOnlyWithSound()
    {
        // Both switches start on.
        Assert.True(SoundManager.isSoundOn() && SoundManager.isMusicOn());
        MainUIController menu = Menu();
        menu.SetCustomPopUp("T", "M", "OK", "OK");
        // With sound on, this OK click plays the click sound and closes the popup after a step.
        PopUps()[0].PopUpAction();
        Host.Step();
        // Passing 1 turns each switch off.
        SoundManager.setSound(1);
        SoundManager.setMusic(1);
        Assert.False(SoundManager.isSoundOn() || SoundManager.isMusicOn());
        menu.SetCustomPopUp("T", "M", "OK", "OK");
        // The second click, with sound off, adds no entry, so one click is logged in all.
        PopUps()[0].PopUpAction();
        Assert.Equal(1, Logged("PlayOneShot ButtonClick"));
    }
}
