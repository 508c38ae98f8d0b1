/*
 * Menu screen for choosing a game mode. Each button plays a click when sound is enabled and a
 * sound controller exists, then switches scene. Survival mode first shows the loading panel, then
 * loads the gameplay scene asynchronously and feeds its progress into a slider every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour
{

    public GameObject loadingPanel;
    public Slider LoadingBar;

    void Start()
    {
    }


    public void LoadSurvivalMode()
    {

        if (SoundManager.isSoundOn() && SoundController.Instance != null)
        {
            SoundController.Instance.PlayButtonClick();
        }

        loadingPanel.SetActive(true);
        StartCoroutine(LoadingLevel());
    }

    public void LoadLevelMode()
    {
        if (SoundManager.isSoundOn() && SoundController.Instance != null)
        {
            SoundController.Instance.PlayButtonClick();
        }

        SceneManager.LoadScene("LevelSelection");
    }


    IEnumerator LoadingLevel()
    {
        var loadAsync = SceneManager.LoadSceneAsync("GamePlay_Final_2");

        // Runs once per frame until the load completes, copying the operation's progress into the
        // bar.
        while (!loadAsync.isDone)
        {
            LoadingBar.value = loadAsync.progress;
            yield return null;
        }
        yield return null;

    }

    public void BackClicked()
    {

        if (SoundManager.isSoundOn() && SoundController.Instance != null)
        {
            SoundController.Instance.PlayButtonClick();
        }

        SceneManager.LoadScene("MainMenuUI");
    }
}
