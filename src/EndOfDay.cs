/*
 * Shows the end-of-day summary and, on NextDay, pushes the player's progress to a remote database.
 * DisplayDayInfo computes the day's profits by subtracting stored start-of-day values from the
 * coin and reputation texts currently shown, shows the order counters and then zeroes them.
 * SaveProgress starts seven independent PATCH requests. Each request reads one value from
 * PlayerPrefs or a text label and sends a one-field JSON object to a path under the stored user
 * id, with the stored id token as the auth query. Nothing waits on the requests, so they can
 * finish in any order, and a failure is only logged.
 */
using System;
using System.Text.RegularExpressions;
using FullSerializer;
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EndOfDay : MonoBehaviour
{
    [SerializeField] private TMP_Text coins;
    [SerializeField] private TMP_Text reputations;
    [SerializeField] private TMP_Text dayCompleted;
    [SerializeField] private TMP_Text coinProfitText;
    [SerializeField] private TMP_Text reputationProfitText;
    [SerializeField] private TMP_Text completedOrderText;
    [SerializeField] private TMP_Text failedOrderText;

    public static fsSerializer serializer = new fsSerializer();
    private string AuthKey = "YOUR_API_KEY";
    private string databaseURL = "https://game-records.example";

    void Start(){
        DisplayDayInfo();
    }

    /// <summary>
    /// Button entry point that only delegates to SaveProgress.
    /// </summary>
    public void NextDay(){
        SaveProgress();
    }

    private void SaveCoins()
    {
        // Strips the thousands separators written by N0 formatting, e.g. "1,250" becomes 1250; any
        // other non-digit text makes int.Parse throw before a request is sent.
        int coinText = int.Parse(Regex.Replace(coins.text, ",", ""));
        // The number is sent as a JSON string value, e.g. {"coins": "1250"}, to the user's Items
        // node.
        string JsonData = "{\"coins\": \"" + coinText.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Items.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Coins Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating coins: {error}");
            });
    }

    private void SaveReputation()
    {
        // Same parsing and payload shape as SaveCoins, sent to the same Items node under the
        // reputation key.
        int reputationText = int.Parse(Regex.Replace(reputations.text, ",", ""));
        string JsonData = "{\"reputation\": \"" + reputationText.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Items.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Reputation Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating reputation: {error}");
            });
    }

    private void SaveMovementSpeed()
    {
        // Speed, dash, stamina and coin level go to the Skills node instead of Items, each read
        // straight from PlayerPrefs.
        int moveSpeed = PlayerPrefs.GetInt("user_speed");
        string JsonData = "{\"speed\": \"" + moveSpeed.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Skills.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Speed Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating speed: {error}");
            });
    }

    private void SaveDash()
    {
        string dash = PlayerPrefs.GetString("user_dash");
        // Dash is kept in PlayerPrefs as a string and inserted verbatim between the quotes.
        string JsonData = "{\"dash\": \"" + dash + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Skills.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Dash Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating dash: {error}");
            });
    }

    private void SaveDay()
    {
        // The local day is incremented before the request, so PlayerPrefs advances even if the
        // PATCH fails, and each call adds another day.
        int dayProgress = PlayerPrefs.GetInt("user_day") + 1;

        // Increase the PlayerPref day
        PlayerPrefs.SetInt("user_day", dayProgress);

        string JsonData = "{\"day\": \"" + dayProgress.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + ".json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Day Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating day: {error}");
            });
    }

    private void SaveStamina()
    {
        int stamina = PlayerPrefs.GetInt("user_stamina");
        string JsonData = "{\"stamina\": \"" + stamina.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Skills.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Stamina Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating stamina: {error}");
            });
    }

    private void SaveCoinLvl()
    {
        int coinLvl = PlayerPrefs.GetInt("user_coinUpgrade");
        string JsonData = "{\"coinLevel\": \"" + coinLvl.ToString() + "\"}";

        // Retrieve user info from PlayerPrefs
        string localId = PlayerPrefs.GetString("user_localId");
        string idToken = PlayerPrefs.GetString("user_idToken");

        // Update database.
        RestClient.Patch(databaseURL + "/" + localId + "/Skills.json?auth=" + idToken, JsonData)
            .Then(response =>
            {
                Debug.Log($"Coin Lvl Updated!");
            })
            .Catch(error =>
            {
                Debug.Log($"Error updating Coin Lvl: {error}");
            });
    }

    /// <summary>
    /// The order only decides when each request starts, because none waits for the one before it.
    /// SaveDay is the only call here that writes PlayerPrefs.
    /// </summary>
    public void SaveProgress(){
        SaveCoins();
        SaveReputation();
        SaveMovementSpeed();
        SaveDash();
        SaveDay();
        SaveStamina();
        SaveCoinLvl();
    }

    public void DisplayDayInfo(){
        // This runs from Start, before NextDay increments user_day, so it shows the number of the
        // day just finished.
        dayCompleted.text = "Day " + PlayerPrefs.GetInt("user_day").ToString() + " Completed!";

        // Profit coins display
        int coinsStatic = PlayerPrefs.GetInt("user_coinsStatic");
        int coinText = int.Parse(Regex.Replace(coins.text, ",", ""));
        // For example, 1,450 shown and 1200 stored gives "Coins Earned: 1,250"-style output of
        // 250; a lower balance than stored shows a negative number.
        int difference = coinText - coinsStatic;

        coinProfitText.text = "Coins Earned: " + difference.ToString("N0");

        // Profit reputation display
        int reputationsStatic = PlayerPrefs.GetInt("user_reputationStatic");
        int reputationText = int.Parse(Regex.Replace(reputations.text, ",", ""));
        int difference2 = reputationText - reputationsStatic;

        reputationProfitText.text = "RP Earned: " + difference2.ToString("N0");

        // Orders complete and failed display
        int completeOrder = PlayerPrefs.GetInt("user_completedOrder");
        int failedOrder = PlayerPrefs.GetInt("user_failedOrder");

        completedOrderText.text = "Orders Delivered: " + completeOrder.ToString();
        failedOrderText.text = "Orders Failed/Rejected: " + failedOrder.ToString();

        // The counters are zeroed once shown, so the order increments made during the next day
        // start from zero.
        PlayerPrefs.SetInt("user_completedOrder", 0);
        PlayerPrefs.SetInt("user_failedOrder", 0);
    }
}
