/*
 * Keeps mission progress in PlayerPrefs. Each mission name is a key whose int value is that
 * mission's highest unlocked level index, and "CurrentUnLockedMission" holds the selected mission
 * name. TotalMissions, filled in the inspector, supplies per-level objective text, cash, XP and
 * targets as parallel arrays indexed by level. The first instance survives scene loads and later
 * copies destroy themselves. SelectedLevel is in-memory browsing state: SetSelectedMission resets
 * it to the unlocked level, and SetNextLevel advances it and the stored progress after a level is
 * played.
 */
using System;
using UnityEngine;

public class MissionManager : MonoBehaviour
{

    /// <summary>
    /// Awake resets this to "MainMenu" on every load, so its value is never restored from a
    /// previous session.
    /// </summary>
    public string CurrentMenu = "MainMenu";

    public int SelectedLevel = 0;

    [Serializable]
    public class Mission
    {
        public string MissionName;
        /// <summary>
        /// reward, Xp, MSG and ObjectiveTimeOrKill are read with the same level index. The length
        /// of MSG counts as the level total, so the other arrays need at least that many entries.
        /// </summary>
        public int[] reward;
        public int[] Xp;
        public string[] MSG;
        public int[] ObjectiveTimeOrKill;

    }

    public static MissionManager _Instance = null;

    public static MissionManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(MissionManager)) as MissionManager;
            }
            return _Instance;
        }
    }

    public Mission[] TotalMissions;


    /// <summary>
    /// Static, so it stays set across scene loads. Any MissionManager that wakes after the first
    /// one sees true and removes itself.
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
            // Destroy is deferred to the end of the frame, so this duplicate still runs the rest
            // of Awake, including seeding PlayerPrefs.
            Destroy(gameObject);
        }

        CurrentMenu = "MainMenu";
        SetInitialReference();
        // SetInitialReference must run first so the selected-mission key exists. Browsing then
        // starts at the highest unlocked level of that mission.
        SelectedLevel = GetunLockedLevels(GetSelectedMission());

    }


    public void SetSelectedMission(string MissionName)
    {
        PlayerPrefs.SetString("CurrentUnLockedMission", MissionName);
        // Switching missions jumps SelectedLevel to the new mission's highest unlocked index.
        SelectedLevel = GetunLockedLevels(GetSelectedMission());
    }

    public string GetSelectedMission()
    {
        return PlayerPrefs.GetString("CurrentUnLockedMission");
    }


    /// <summary>
    /// Returns the selected name only if TotalMissions contains it, otherwise an empty string.
    /// </summary>
    public string GetMissionType()
    {
        string MissionType = string.Empty;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(GetSelectedMission()))
            {
                MissionType = _Mission.MissionName;
            }
        }

        return MissionType;
    }

    void SetInitialReference()
    {

        foreach (Mission _Mission in TotalMissions)
        {
            // Only missing keys are written, so saved progress survives restarts and a newly added
            // mission starts at level 0.
            if (!PlayerPrefs.HasKey(_Mission.MissionName))
            {
                PlayerPrefs.SetInt(_Mission.MissionName, 0);
            }
        }

        if (!PlayerPrefs.HasKey("CurrentUnLockedMission"))
        {
            // Runs on first launch only. TotalMissions must hold at least one mission or this
            // indexing throws.
            SetSelectedMission(TotalMissions[0].MissionName);
        }



    }


    /// <summary>
    /// Returns 0 for an unknown name. The per-level getters below also return their default on an
    /// unknown name, but they throw when levelNo is past the end of the matching array.
    /// </summary>
    public int GetTotalLevel(string MissionName)
    {
        int TotalLevels = 0;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(MissionName))
            {
                TotalLevels = _Mission.MSG.Length;
            }
        }
        return TotalLevels;
    }

    public string GetCurrentObjective(string MissionName, int levelNo)
    {
        string Objective = string.Empty;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(MissionName))
            {
                Objective = _Mission.MSG[levelNo];
            }
        }

        return Objective;
    }

    public int GetReward(string MissionName, int levelNo)
    {
        int reward = 0;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(MissionName))
            {
                reward = _Mission.reward[levelNo];
            }
        }
        return reward;
    }

    public int GetXP(string MissionName, int levelNo)
    {
        int xp = 0;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(MissionName))
            {
                xp = _Mission.Xp[levelNo];
            }
        }
        return xp;
    }

    public int ObjectiveTimerOrTotalKill(string MissionName, int levelNo)
    {
        int obj = 0;

        foreach (Mission _Mission in TotalMissions)
        {
            if (_Mission.MissionName.Equals(MissionName))
            {
                obj = _Mission.ObjectiveTimeOrKill[levelNo];
            }
        }
        return obj;
    }

    public int GetunLockedLevels(string MissionName)
    {
        // PlayerPrefs.GetInt yields 0 for a missing key, so an unknown mission reads as level 0
        // unlocked.
        return PlayerPrefs.GetInt(MissionName);
    }


    /// <summary>
    /// True as soon as any mission has stored progress of 1 or more, meaning at least one first
    /// level was cleared.
    /// </summary>
    public bool CheckToSeeIfAnyLevelOneCleared()
    {
        foreach (Mission _Mission in TotalMissions)
        {
            int unlockedLevel = GetunLockedLevels(_Mission.MissionName);

            if (unlockedLevel >=1)
                return true;
        }

        return false;

    }

    public void SetNextLevel()
    {
        string MissionName = GetSelectedMission();
        int levelToChange = GetunLockedLevels(MissionName);

        int maxLevels = GetTotalLevel(MissionName);


        // Stored progress grows only when the highest unlocked level was the one played and it is
        // not the last. Example with 5 levels: unlocked 2 and SelectedLevel 2 both become 3, and 3
        // is saved. At unlocked 4 nothing changes. Replaying level 1 with 2 unlocked only moves
        // SelectedLevel to 2.
        if ((levelToChange == SelectedLevel) && (levelToChange < maxLevels-1))
        {
            levelToChange++;
            SelectedLevel++;
            PlayerPrefs.SetInt(MissionName, levelToChange);
        }

        else if (SelectedLevel < GetunLockedLevels(MissionName))
        {
            SelectedLevel++;

        }

        
    }

    /// <summary>
    /// Only moves the selection up to an already unlocked level and never writes PlayerPrefs.
    /// </summary>
    public void LoadNextLevel(string MissionName)
    {
        if (SelectedLevel < GetunLockedLevels(MissionName))
        {
            SelectedLevel++;

        }
    }






}
