using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start-menu transitions, plus a cover image that is removed once it has stayed fully opaque for
/// five seconds.
/// </summary>
public class LevelChanger : MonoBehaviour
{

    public Animator animator;

    public Button playButton;
    public Button savePlayButton;
    public TMPro.TMP_InputField Username;
    public GameObject BlackImage;
    public Button resetProgress;
    private int retry = 1;
    private FirebaseController firebaseController;

    // Passing level index
    public void FadeToLevel(int levelIndex)
    {
        // Start animation
        animator.SetTrigger("FadeOut");
        StartCoroutine(LoadLevelAfterDelay(levelIndex));
    }

    /// <summary>
    /// Same as FadeToLevel: it fades and then loads the scene, after a 1.8 second wait.
    /// </summary>
    public void FadeBack(int levelIndex)
    {
        animator.SetTrigger("FadeOut");
        
        // Load level
        StartCoroutine(LoadLevelAfterDelay(levelIndex));
    }

    // Make delay for level loader
    IEnumerator LoadLevelAfterDelay(int levelIndex)
    {
        yield return new WaitForSeconds(1.8f);
        SceneManager.LoadSceneAsync(levelIndex);
    }

    // Start is called before the first frame update
    void Start()
    {
        firebaseController = GameObject.Find("FirebaseController").GetComponent<FirebaseController>();
        StartCoroutine(CheckBlackImageOpacityForFiveSeconds());

        resetProgress.onClick.AddListener(() =>
        {
            FadeBack(0);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so each time a condition holds the button's listener is set again; the
        // old one is removed first, so a click fades once.
        string username = PlayerPrefs.GetString("user_username");
        string refreshUser = PlayerPrefs.GetString("user_needRefresh");
        string usernameDuplicate = PlayerPrefs.GetString("user_usernameDuplicate");
        Debug.Log("duplicate status: " + usernameDuplicate);

        Debug.Log("user_username: " + username);
        // Play is wired only for a stored username that is flagged as not duplicate.
        if (username != "" && usernameDuplicate == "false") {
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() =>
            {
                FadeToLevel(1);
            });
            PlayerPrefs.SetString("user_needRefresh", "");
            
        }

        if (Username.text.Trim() != "" && firebaseController.characterSelected > 0 && usernameDuplicate != "true"){
            savePlayButton.onClick.RemoveAllListeners();
            savePlayButton.onClick.AddListener(() =>
            {
                FadeToLevel(1);
            });
            PlayerPrefs.SetString("user_usernameDuplicate", "false");
        }
    }

    /// <summary>
    /// The timer counts only while alpha is at least 1 and resets whenever it drops, so five
    /// continuous seconds are needed.
    /// </summary>
    public IEnumerator CheckBlackImageOpacityForFiveSeconds()
    {

        Image blackImageComponent = BlackImage.GetComponent<Image>();

        if (blackImageComponent == null)
        {
            Debug.LogError("BlackImage does not have an Image component!");
            yield break;
        }

        float elapsedTime = 0f;
        bool isFullOpacity = false;

        while (elapsedTime < 5f)
        {
            if (blackImageComponent.color.a >= 1f) // Fully opaque
            {
                isFullOpacity = true;
                elapsedTime += Time.deltaTime;
            }
            else
            {
                isFullOpacity = false;
                elapsedTime = 0f; // Reset the timer if opacity is not maxed
            }
            yield return null; // Wait until the next frame
        }
        if (isFullOpacity)
        {
            Debug.Log("BlackImage has been at full opacity for 5 seconds!");

            Color imageColor = blackImageComponent.color;
            imageColor.a = 0f; // Set opacity to 0 (fully transparent)
            blackImageComponent.color = imageColor;
            BlackImage.SetActive(false);
        }
    }
}
