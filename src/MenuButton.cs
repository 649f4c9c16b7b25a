/*
 * Handles menu buttons: toggling a panel, playing a click sound through the AudioManager found by
 * its Audio tag, applying graphics quality, and mapping music and SFX sliders onto an AudioMixer.
 * Start restores volumes before looking up the audio manager. Quality and both volumes persist in
 * PlayerPrefs.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Audio;


public class MenuButton : MonoBehaviour
{
    [SerializeField] private GameObject MainMenuPanel;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private Slider musicSlider, sfxSlider;
    private AudioManager audiomanager;


    public void Start()
    {
        RenderVolume();

        GameObject audioGameObject = GameObject.FindGameObjectWithTag("Audio");
        if (audioGameObject != null)
        {
            audiomanager = audioGameObject.GetComponent<AudioManager>();
        }
        if (audiomanager == null)
        {
            Debug.Log("AudioManager not found. Please ensure an AudioManager exists in the scene with the 'Audio' tag.");
        }
    }

    public void BackMainMenu()
    {
        audiomanager.PlayClickSound(audiomanager.Click);
    }

    public void OpenSettings()
    {
        audiomanager.PlayClickSound(audiomanager.Click);
        MainMenuPanel.SetActive(true);
    }
    public void CloseSettings()
    {
        audiomanager.PlayClickSound(audiomanager.Click);
        MainMenuPanel.SetActive(false);
    }

    public void Retry()
    {
        audiomanager.PlayClickSound(audiomanager.Click);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
        // Saved under the key that DisplayUsername.GetQuality and Graphics read at startup.
        PlayerPrefs.SetInt("user_quality", qualityIndex);
    }


    public void SetMusicVolume()
    {
        float volumeMusic = musicSlider.value;
        // Converts the linear slider value to decibels for the exposed mixer parameter: 1 gives 0
        // dB, 0.5 about -6 dB, and 0.1 gives -20 dB.
        audioMixer.SetFloat("Music", Mathf.Log10(volumeMusic) * 20);
        PlayerPrefs.SetFloat("user_music", volumeMusic);
    }

    public void SetSFXVolume()
    {
        float volumeSFX = sfxSlider.value;
        audioMixer.SetFloat("SFX", Mathf.Log10(volumeSFX) * 20);
        PlayerPrefs.SetFloat("user_sfx", volumeSFX);
    }


    public void LoadVolume()
    {
        // Each Set call after restoring a slider pushes that value to the mixer and saves it
        // again.
        musicSlider.value = PlayerPrefs.GetFloat("user_music");
        SetMusicVolume();
        sfxSlider.value = PlayerPrefs.GetFloat("user_sfx");
        SetSFXVolume();
    }


    public void RenderVolume()
    {
        // Only the music key is tested. On first launch the else branch applies and saves the
        // scene's slider values, after which both keys exist.
        if (PlayerPrefs.HasKey("user_music"))
        {
            LoadVolume();
        }
        else
        {
            SetMusicVolume();
            SetSFXVolume();
        }
    }

    public void SFXClick()
    {
        audiomanager.PlayClickSound(audiomanager.Click);
    }
}
