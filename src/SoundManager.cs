/*
 * Reads and writes the sound and music on/off flags in PlayerPrefs. A stored 0 means enabled, so a
 * key that was never set also reads as 0 and counts as on.
 */
using UnityEngine;

public static class SoundManager
{
    public static bool isSoundOn()
    {
        if (PlayerPrefs.GetInt("sound")==0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool isMusicOn()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    public static void setMusic(int val)
    {
        PlayerPrefs.SetInt("music", val);
    }

    public static void setSound(int val)
    {
        PlayerPrefs.SetInt("sound", val);
    }


}
