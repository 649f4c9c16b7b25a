/*
 * Charges 1000 RP to finish the game. The on-screen RP total is parsed; a shortfall shows a
 * warning and plays the error sound. Success deducts the cost, plays the success sound, shows the
 * ending credits and records completion both remotely and in PlayerPrefs.
 */
using System;
using TMPro;
using UnityEngine;
using FullSerializer;
using Proyecto26;

public class CompleteGame : MonoBehaviour
{

    [SerializeField] private TMP_Text rpText;
    [SerializeField] private GameObject shortRP;

    private AudioManager audioManager;

    [SerializeField] private GameObject EndingCredit;
    public static fsSerializer serializer = new fsSerializer();
    private string databaseURL = "https://game-records.example";
    public void CheckRPCurrency()
    {
        audioManager = FindObjectOfType<AudioManager>();
        // Commas are stripped because the total is written with N0 grouping, so "1,500" parses as
        // 1500, passes the check and is rewritten as "500".
        string cleanedText = System.Text.RegularExpressions.Regex.Replace(rpText.text, ",", "");
        int currentRP = int.Parse(cleanedText);
        if (currentRP < 1000){
            shortRP.SetActive(true);
            audioManager.PlayWrongSound(audioManager.Wrong);
        }
        else{
            shortRP.SetActive(false);
            rpText.text = (currentRP-1000).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            audioManager.PlayCorrectSound(audioManager.Correct);
            EndingCredit.SetActive(true);
            SaveComplete();
        }
    }
    private void SaveComplete()
    {
        string json = $"{{\"complete\": \"true\"}}";
        string userId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // PATCH request to update only the "complete" field
        RestClient.Patch($"{databaseURL}/{userId}.json?auth={idToken}", json)
            .Then(response =>
            {
                Debug.Log("Completed");
            })
            .Catch(error =>
            {
                Debug.Log("Error updating completion: " + error);
            });
        // This is set right after the PATCH is sent and does not wait for its result, so the local
        // flag is set even if the request fails.
        PlayerPrefs.SetString("user_complete", "true");
    }
}
