/*
 * Drives the mission-selection panel. Start, the mission buttons and the next and previous buttons
 * all lead to UpdateCurrentMissionUI. That method reads the shared
 * MissionManager.Instance.SelectedLevel, fills the labels and builds an objective string, which a
 * coroutine types out letter by letter with an optional click sound. Each refresh can also raise
 * one-time upsell or rating popups at certain level indexes, using PlayerPrefs keys as "already
 * shown" flags. The next and previous buttons change SelectedLevel directly, between 0 and the
 * unlocked count, except for "Bonus Mission".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class MissionManagerUI : MonoBehaviour {

    public Text MissionNameText;
    public Text MSG;
    public Text LevelNoText;
    public Text CashText;
    public Text XPText;
    /// <summary>
    /// Both are cached from the last refresh. SelectNextLevel compares against UnLockedLevels, so a
    /// stale value limits browsing until the next refresh.
    /// </summary>
    public int TotalLevels = 1;
    public int UnLockedLevels = 1;
    public string ObjectiveString = string.Empty;
    public string Mission = string.Empty;

    //RateUs Section
    public MainUIController ref_MainUIController;

    //For text typeing animation
    public AudioClip Typesound;
    public float letterPause = 0.02f;
    /// <summary>
    /// Added in Start. TypeMsg skips the sound while this is still null.
    /// </summary>
    AudioSource TypeSource;

    // Use this for initialization
    void Start()
    {
        if (ref_MainUIController == null)
        {
            ref_MainUIController = FindObjectOfType<MainUIController>();
        }
        TypeSource = gameObject.AddComponent<AudioSource>();
        // Shows the persisted selection as soon as the panel starts.
        UpdateCurrentMissionUI(MissionManager.Instance.GetSelectedMission());
    }
    public void SelectedMission(string MissionName)
    {
        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }

        // SetSelectedMission resets SelectedLevel, so it must run before the refresh reads that
        // value.
        MissionManager.Instance.SetSelectedMission(MissionName);
        UpdateCurrentMissionUI(MissionName);
        
    }

    public void UpdateCurrentMissionUI(string MissionName)
    {
        Mission = MissionName;

        // The zero-based index is shown plus one: index 2 of 10 levels displays "3/10".
        int selectedLevel = MissionManager.Instance.SelectedLevel;


        TotalLevels = MissionManager.Instance.GetTotalLevel(MissionName);
        UnLockedLevels = MissionManager.Instance.GetunLockedLevels(MissionName);

        MissionNameText.text = MissionName;
        LevelNoText.text = (selectedLevel + 1) + "/" + TotalLevels;
        XPText.text = MissionManager.Instance.GetXP(MissionName, selectedLevel).ToString();
        CashText.text = MissionManager.Instance.GetReward(MissionName, selectedLevel).ToString();

        if (Mission.Equals("Survival Mission"))
        {
            // Survival values are seconds, shown as whole minutes and the remaining seconds:
            // 125 → "2:05 MIN ", 600 → "10:00 MIN ".
            float obj = MissionManager.Instance.ObjectiveTimerOrTotalKill(Mission, selectedLevel);
            float minutes = Mathf.Floor(obj / 60);
            float seconds = obj % 60;

            string time = minutes + "";

            if (seconds < 10)
            {
                time = time + ":0" + seconds + " MIN ";
            }
            else
            {
                time = time + ":" + seconds + " MIN ";
            }
            ObjectiveString = "SURVIVE " + time + MissionManager.Instance.GetCurrentObjective(MissionName, selectedLevel);

        }
        else if (Mission.Equals("Bonus Mission"))
        {
            // The Bonus Mission label is fixed at "1/1" whatever the index, matching the next and
            // previous buttons ignoring this mission.
            LevelNoText.text = 1 + "/" + 1;
            ObjectiveString = MissionManager.Instance.GetCurrentObjective(MissionName, selectedLevel);

        }
        else
        {
            ObjectiveString = MissionManager.Instance.GetCurrentObjective(MissionName, selectedLevel);
        }

        MSG.text = string.Empty;
        // Stopping by name before restarting keeps two typing runs from appending to MSG at once.
        // Stopping by name only works because the coroutine is also started by its string name.
        StopCoroutine("TypeMsg");
        StartCoroutine("TypeMsg");

        // Runs on every refresh, including plain browsing, so the PlayerPrefs flags are what keep
        // each popup from repeating.
        ShowPopUpAfterLevelUp(selectedLevel);
        
    }


    void RateUsPop()
    {
        // Passing false to SetParent keeps the prefab's local layout under the MainUIController's
        // transform instead of its world position.
        GameObject ConfirmationBox = Instantiate(ref_MainUIController.PopUp);
        ConfirmationBox.transform.SetParent(ref_MainUIController.transform, false);
        ConfirmationBox.GetComponent<GenericPopUp>().SetPopUp("RATE US", "IF YOU LIKE OUR GAME PLEASE RATE US 5 STAR THANKS...", "RATE US", "RATEUS",true);
    }

    void UnlockAll()
    {
        GameObject ConfirmationBox = Instantiate(ref_MainUIController.PopUp);
        ConfirmationBox.transform.SetParent(ref_MainUIController.transform, false);
        ConfirmationBox.GetComponent<GenericPopUp>().SetPopUp("Unlock All", "Pay " + InAppPurchasesHandler.Instance.GetLocalPrice("unlock_all") + " to unlock all the weapons and remove ads for life time!", "UNLOCK ALL", "unlock_all",true);
    }
    void RemoveAdsPop()
    {
        GameObject ConfirmationBox = Instantiate(ref_MainUIController.PopUp);
        ConfirmationBox.transform.SetParent(ref_MainUIController.transform, false);
        ConfirmationBox.GetComponent<GenericPopUp>().SetPopUp("Remove Ads", "Pay: "+InAppPurchasesHandler.Instance.GetLocalPrice("remove_ads")+" to remove ads permanently!", "REMOVE ADS","RemoveAds",true);
    }
    /// <summary>
    /// Checks indexes 1, 2, 5 and 8, shown as levels 2, 3, 6 and 9. Each flag is written before its
    /// popup, so the popup shows once. At index 1 an ad-free player returns before the flag is
    /// written. At index 2 players who are not ad-free get the unlock-all offer and the others get
    /// the rating popup.
    /// </summary>
    void ShowPopUpAfterLevelUp(int level)//only happens once when max level updates
    {
        if(level==1)
        {
            if (PlayerPrefs.GetString("remove_ads").Equals("true"))
                return;
            if (!PlayerPrefs.HasKey("Level1_RemoveAds") && (!PlayerPrefs.GetString("remove_ads").Equals("true")))
            {
                PlayerPrefs.SetInt("Level1_RemoveAds", 0);
                RemoveAdsPop();
            }
        }

        else if(level==2)
        {
            if (!PlayerPrefs.HasKey("Level2_RateUs"))
            {
                PlayerPrefs.SetInt("Level2_RateUs", 0);
                if (!PlayerPrefs.GetString("remove_ads").Equals("true"))
                {
                    UnlockAll();
                }
                else
                {
                    RateUsPop();
                }

            }
        }
        else if (level == 5)
        {
            if (!PlayerPrefs.HasKey("Level5_RateUs"))
            {
                PlayerPrefs.SetInt("Level5_RateUs", 0);
                RateUsPop();
            }
        }
        else if (level == 8)
        {
            if (!PlayerPrefs.HasKey("Level8_RateUs"))
            {
                PlayerPrefs.SetInt("Level8_RateUs", 0);
                RateUsPop();
            }
        }

    }

    IEnumerator TypeMsg()
    {

        // A short delay before the first letter appears.
        yield return new WaitForSeconds(0.1f);


        // Each letter waits letterPause: 50 characters at 0.02 seconds take about one second, plus
        // the initial 0.1.
        foreach (char letter in ObjectiveString.ToCharArray())
        {
            MSG.text += letter;

            if ((TypeSource != null) && (Typesound))
                TypeSource.PlayOneShot(Typesound);

            yield return new WaitForSeconds(letterPause);
        }
    }
    //buttons for next and previous level
    public void SelectNextLevel()
    {
        if (!MissionManager.Instance.GetSelectedMission().Equals("Bonus Mission"))
        {


            // Since the test is less-than, the highest reachable index equals UnLockedLevels, the
            // highest unlocked level.
            if (MissionManager.Instance.SelectedLevel < UnLockedLevels)
            {

                if (SoundManager.isSoundOn() && (SoundController.Instance != null))
                {
                    SoundController.Instance.PlayButtonClick();
                }

                MissionManager.Instance.SelectedLevel++;

                UpdateCurrentMissionUI(MissionManager.Instance.GetSelectedMission());
            }
        }
    }

    public void SelectPreLevel()
    {
        if (!MissionManager.Instance.GetSelectedMission().Equals("Bonus Mission"))
        {
            // Index 0 is the floor, so the first level cannot be passed going backwards.
            if (MissionManager.Instance.SelectedLevel > 0)
            {
                if (SoundManager.isSoundOn() && (SoundController.Instance != null))
                {
                    SoundController.Instance.PlayButtonClick();
                }
                MissionManager.Instance.SelectedLevel--;
                UpdateCurrentMissionUI(MissionManager.Instance.GetSelectedMission());
            }
        }
    }


}
