using UnityEngine;

/// <summary>
/// Plays the game's one-shot sound effects on the SFX source. It sits on the object tagged "Audio",
/// where the other scripts find it by that tag or by type.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [Header("Audio Source")]
    [SerializeField] private AudioSource SFXSource;

    [Header("Audio Clips")]
    public AudioClip Click;
    public AudioClip Correct;
    public AudioClip Wrong;
    public AudioClip Buy;
    public AudioClip NotBuy;

    public void PlayClickSound(AudioClip clip)
    {
        SFXSource.PlayOneShot(clip);
    }

    public void PlayCorrectSound(AudioClip clip)
    {
        SFXSource.PlayOneShot(clip);
    }

    public void PlayWrongSound(AudioClip clip)
    {
        SFXSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Plays the clip it is handed, so the shop passes Buy for a purchase and NotBuy for a refusal.
    /// </summary>
    public void PlayBuySound(AudioClip clip)
    {
        SFXSource.PlayOneShot(clip);
    }
}
