/*
 * Keeps one object across scenes that plays the button click, and later copies destroy their
 * objects. Awake adds the AudioSource, and PlayButtonClick plays ButtonClick on it.
 */
using UnityEngine;

/// <summary>
/// Single persistent player of the UI sounds. Callers check SoundManager.isSoundOn() first.
/// </summary>
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads, and only the first Awake passes.
    /// </summary>
    private static bool isCreated = false;

    public static SoundController _Instance;
    public static SoundController Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(SoundController)) as SoundController;
            }
            return _Instance;
        }
    }

    public AudioClip ButtonClick;
    AudioSource ButtonSource;

    void Awake()
    {
        // Same persistent singleton pattern as StoreManager.
        if (!isCreated)
        {
            if (_Instance == null)
            {
                _Instance = this;
            }
            isCreated = true;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        ButtonSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayButtonClick()
    {
        // PlayOneShot lets quick clicks overlap instead of cutting each other off.
        ButtonSource.PlayOneShot(ButtonClick);
    }
}
