using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Wires the in-game buttons to a fade-out followed by a scene load; index 1 reloads the game scene
/// and 0 returns home.
/// </summary>
public class GameSceneTransition : MonoBehaviour
{
    public Animator animator;

    public Button endDayButton;
    public Button restartButton;
    public Button restartButtonEndofDay;
    public Button homeButton;

    public Button BackButton;

    // Passing level index
    public void FadeToLevel(int levelIndex)
    {
        // Start animation
        animator.SetTrigger("FadeOutGame");
        // Load level
        StartCoroutine(LoadLevelAfterDelay(levelIndex));
    }

    // Make delay for level loader
    IEnumerator LoadLevelAfterDelay(int levelIndex)
    {
        // This wait should match the length of the "FadeOutGame" animation so the scene changes
        // after the screen is dark.
        yield return new WaitForSeconds(1.3f);
        SceneManager.LoadSceneAsync(levelIndex);
    }

    // Start is called before the first frame update
    void Start()
        {
        // End of day button
        endDayButton.onClick.AddListener(() =>
        {
            FadeToLevel(1);
        });

        // To Refresh the Game Scene
        restartButton.onClick.AddListener(() =>
        {
            FadeToLevel(1);
        });

        // Home button
        homeButton.onClick.AddListener(() =>
        {
            FadeToLevel(0);
        });

        // To Refresh the Game Scene  
        restartButtonEndofDay.onClick.AddListener(() =>
        {
            FadeToLevel(1);
        });

        // Back button
        BackButton.onClick.AddListener(() =>
        {
            FadeToLevel(0);
        });
    }
}
