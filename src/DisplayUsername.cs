/*
 * Loads the signed-in player's profile from a remote JSON database and fills TextMeshPro labels
 * with the day, character, username, coins, reputation, and skill levels with upgrade costs, then
 * applies the saved graphics quality. Awake starts every load. Each network method reads the user
 * id and token from PlayerPrefs, sends its own GET to the user's record or its Items or Skills
 * child, and parses the reply into a User through the shared fsSerializer. It then writes labels
 * and caches values back into PlayerPrefs. Replies arrive asynchronously, so labels fill in
 * whatever order the server answers, and most missing-data or request failures log and load scene
 * 0 or 1.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Proyecto26;
using FullSerializer;
using Cinemachine;

public class DisplayUsername : MonoBehaviour
{
    [SerializeField] private TMP_Text playerDay;
    [SerializeField] private TMP_Text playerName;
    [SerializeField] private TMP_Text playerCoins;
    [SerializeField] private TMP_Text playerReps;
    [SerializeField] private TMP_Text speedLvl, speedLvlcost;
    [SerializeField] private TMP_Text dashLvl, dashLvlcost;
    [SerializeField] private TMP_Text staminaLvl, staminaLvlcost;
    [SerializeField] private TMP_Text coinUpgradeLvl, coinUpgradeBuy;
    [SerializeField] private TMP_Dropdown qualityDropdown;
    /// <summary>
    /// Character models indexed by the number in the user's character field; GetCharacter shows
    /// only the entry at that index and hides all others.
    /// </summary>
    [SerializeField] private GameObject[] characters = new GameObject[6];

    /// <summary>
    /// Base of every request path; each request appends the user id, an optional Items or Skills
    /// child, and .json, with the token passed as the auth query parameter.
    /// </summary>
    private string databaseURL = "https://game-records.example";
    /// <summary>
    /// Static, so one fsSerializer is shared by every instance and every response callback below.
    /// </summary>
    public static fsSerializer serializer = new fsSerializer();

    /// <summary>
    /// Every call here except GetQuality only starts a request and returns. Nothing waits, so no
    /// load can depend on another's result, and several failing replies may each request a scene
    /// load.
    /// </summary>
    private void Awake() {
        GetDay();
        GetCharacter();
        GetUsername();
        GetCoins();
        GetReputation();
        GetMovementSpeed();
        GetDash();
        GetStamina();
        GetCoinLvl();
        GetQuality();
    }

    private void GetUsername()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");

        // The same record is also fetched separately by GetCharacter and GetDay. There is no Catch
        // here, so a failed request leaves the username label as it is.
        RestClient.Get($"{databaseURL}/{userId}.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                // An empty or unparsable reply leaves user null, and then the label stays as it is.
                if (user != null && user.username != "") 
                {
                    string username = user.username;
                    playerName.text = "Username: " + username;
                }
            });
    }

    private void GetCharacter()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");
            
        // Local handler passed to this request's Catch: a rejected request logs the error and
        // loads scene 0.
        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Character: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        RestClient.Get($"{databaseURL}/{userId}.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    // The character field is text and must parse as an integer; it selects which
                    // array index stays visible.
                    int character = int.Parse(user.character);
                    for (int i = 0; i < characters.Length; i++)
                    {
                        if (i == character) 
                        {
                            characters[i].SetActive(true);
                        } 
                        else 
                        {
                            characters[i].SetActive(false);
                        }
                    }
                    // True when the index matched no slot, e.g. character 6 or -1 with six
                    // entries, so nothing is visible and scene 1 is loaded instead.
                    if (AreAllCharactersInactive())
                    {
                        SceneManager.LoadScene(1);
                    }
                }
                else
                {
                    Debug.LogWarning("Deserialization failed. User data is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => { HandleError(error);});
    }

    /// <summary>
    /// Checks each object's own activeSelf flag and skips null entries. It returns true for an
    /// empty array as well.
    /// </summary>
    public bool AreAllCharactersInactive()
    {
        foreach (GameObject p in characters)
        {
            if (p != null && p.activeSelf)
            {
                return false; // Found an active character
            }
        }
        return true; // All characters are inactive
    }

    private void GetDay()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");

        RestClient.Get($"{databaseURL}/{userId}.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                
                if (user != null)
                {
                    int day = int.Parse(user.day);
                    // Days start at 1. A stored day of zero or below is shown and cached as day 1,
                    // and the player is sent to scene 1.
                    if (day<=0)
                    {
                        Debug.LogWarning("Deserialization failed or invalid day value. Setting default day.");
                        playerDay.text = "Day #" + 1;
                        PlayerPrefs.SetInt("user_day", 1);
                        SceneManager.LoadScene(1);
                    }
                    else
                    {
                        playerDay.text = "Day #" + day;
                        // Cached so the Catch branch below and the Thanks screen, which reads
                        // user_day, have the last good value.
                        PlayerPrefs.SetInt("user_day", day);
                    }
                }
                else
                {
                    Debug.LogWarning("Deserialization failed or invalid day value. Setting default day.");
                    int day = 1;
                    playerDay.text = "Day #" + day;
                    PlayerPrefs.SetInt("user_day", day);
                    SceneManager.LoadScene(1);
                }
            })
            .Catch(error =>
            {
                Debug.Log("Failed to get Day: " + error);
                // Falls back to the day cached by an earlier successful load; PlayerPrefs.GetInt
                // returns 0 when none was stored, giving "Day #0".
                int day = PlayerPrefs.GetInt("user_day");
                playerDay.text = "Day #" + day;
            });
    }

    private void GetCoins()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");
    
        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Coins: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        // Coins and reputation are read from the Items child of the record, deserialized into the
        // same User type as the main record.
        RestClient.Get($"{databaseURL}/{userId}/Items.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    // The displayed and cached balance is the stored value plus 500: a stored
                    // "734" becomes 1234 and shows as "1,234" with the invariant-culture N0
                    // format.
                    int coins = int.Parse(user.coins)+500;
                    playerCoins.text = coins.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                    PlayerPrefs.SetInt("user_coins", coins);
                    // Both keys receive the same starting balance.
                    PlayerPrefs.SetInt("user_coinsStatic", coins);
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    private void GetReputation()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");

        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Reputation Points: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }
        RestClient.Get($"{databaseURL}/{userId}/Items.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    int reputation = int.Parse(user.reputation);
                    playerReps.text = reputation.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                    // Reputation is cached only under the Static key, whereas coins also set
                    // user_coins.
                    PlayerPrefs.SetInt("user_reputationStatic", reputation);
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    private void GetMovementSpeed()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");

        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Movement Speed: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        // Speed, dash, stamina and coin level each send their own request to the same Skills
        // child.
        RestClient.Get($"{databaseURL}/{userId}/Skills.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    int speedlvl = int.Parse(user.speed);
                    // Level 20 or above counts as maxed: the cost shows as dashes and the level
                    // text turns white.
                    if (speedlvl >= 20)
                    {
                        speedLvl.text = "Level " + speedlvl.ToString("N0") + "[MAX]";
                        speedLvlcost.text = "Cost: ---";
                        speedLvl.color = new Color(1, 1, 1);
                    }
                    else
                    {
                        speedLvl.text = "Level " + speedlvl.ToString("N0");
                        // Cost rises 10 coins per level from a base of 20: level 3 costs 20 + 30 =
                        // 50 coins, and level 19 costs 210.
                        int speedlvlcost = 20 + (speedlvl * 10);
                        speedLvlcost.text = "Cost: " + speedlvlcost.ToString() + " coins";
                    }
                    // Runs in both branches, so a maxed level is cached too.
                    PlayerPrefs.SetInt("user_speed", speedlvl);
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    private void GetCoinLvl()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");

        void HandleError(Exception error) 
        {
            Debug.Log("Failed to get Coin Lvl: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        RestClient.Get($"{databaseURL}/{userId}/Skills.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    int coinlvl = int.Parse(user.coinLevel);
                    if (coinlvl >= 20)
                    {
                        coinUpgradeLvl.text = "Level "+coinlvl.ToString("N0")+"[MAX]";
                        coinUpgradeBuy.text = "Cost: ---";
                        coinUpgradeLvl.color = new Color(1, 1, 1);
                    }
                    else
                    {
                        coinUpgradeLvl.text = "Level " + coinlvl.ToString("N0");
                        // Paid in reputation points rather than coins: base 2 plus 3 per level, so
                        // level 4 costs 2 + 12 = 14.
                        int coinlvlcost = 2 + (coinlvl * 3);
                        coinUpgradeBuy.text = "Cost: " + coinlvlcost.ToString()+ " Rep. Pts.";
                    }
                    PlayerPrefs.SetInt("user_coinUpgrade", coinlvl);
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    private void GetStamina()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");
        
        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Movement Speed: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        RestClient.Get($"{databaseURL}/{userId}/Skills.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    int stamlvl = int.Parse(user.stamina);
                    if (stamlvl >= 20)
                    {
                        staminaLvl.text = "Level " + stamlvl.ToString("N0") + "[MAX]";
                        staminaLvlcost.text = "Cost: ---";
                        staminaLvl.color = new Color(1,1,1);
                    }
                    else
                    {
                        staminaLvl.text = "Level " + stamlvl.ToString("N0");
                        // Base 15 plus 10 per level: level 2 costs 15 + 20 = 35 coins.
                        int stamlvlcost = 15 + stamlvl*10;
                        staminaLvlcost.text = "Cost: " + stamlvlcost.ToString() + " coins";
                    }
                    PlayerPrefs.SetInt("user_stamina", stamlvl);
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    private void GetDash()
    {
        string userId = PlayerPrefs.GetString("user_localId");
        string token = PlayerPrefs.GetString("user_idToken");
        
        void HandleError(Exception error)
        {
            Debug.Log("Failed to get Dash: " + error + "\nReturning to Main Menu");
            SceneManager.LoadScene(0);
        }

        RestClient.Get($"{databaseURL}/{userId}/Skills.json?auth={token}")
            .Then(response =>
            {
                fsData data = fsJsonParser.Parse(response.Text);
                User user = null;
                serializer.TryDeserialize(data, ref user);
                if (user != null)
                {
                    // Dash is a flag stored as text and cached as-is. Only the exact string "True"
                    // switches the labels to the unlocked state; any other value leaves them as
                    // set in the scene.
                    string dash = user.dash;
                    PlayerPrefs.SetString("user_dash", dash);
                    if (dash == "True")
                    {
                        dashLvl.color = new Color(1,1,1);
                        dashLvl.text = "Unlocked";
                        dashLvlcost.text = "Cost: ---";
                    }
                }
                else
                {
                    Debug.Log("Deserialization failed. User is null.");
                    SceneManager.LoadScene(1);
                }

            }).Catch(error => {HandleError(error);});
    }

    /// <summary>
    /// Reads the index saved by MenuButton.SetQuality, which is 0 when nothing was saved, and
    /// mirrors it in the dropdown. Only 0, 1 and 2 are applied to QualitySettings; any other value
    /// changes just the dropdown.
    /// </summary>
    public void GetQuality()
    {
        int quality = PlayerPrefs.GetInt("user_quality");
        qualityDropdown.value = quality;
        if (quality == 0)
        {
            QualitySettings.SetQualityLevel(0);
        }
        else if (quality == 1)
        {
            QualitySettings.SetQualityLevel(1);
        }
        else if (quality == 2)
        {
            QualitySettings.SetQualityLevel(2);
        }
    }
}
