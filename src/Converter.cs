/*
 * Converts coins into RP. Typing in the input field previews the RP that value would give.
 * CheckCoins then checks the typed amount against the displayed coin total, moves coins to RP by
 * rewriting both displayed totals, and reports the result with a log line and a sound. The RP that
 * gets credited is read back from the preview text, so conversion relies on OnCoinInputChanged
 * having run for the current input.
 */
using UnityEngine;
using TMPro;

public class Converter : MonoBehaviour
{
    [SerializeField] private float conversionRate = 0.1f;

    [SerializeField] private TMP_InputField coinInputField;
    [SerializeField] private TMP_Text rpAmountText;
    [SerializeField] private TMP_Text coinText;
    [SerializeField] private TMP_Text rpText;
    [SerializeField] private TMP_Text loggerResult;

    private AudioManager audioManager;

    private void Start()
    {
        coinInputField.onValueChanged.AddListener(OnCoinInputChanged);
        audioManager =  GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
    }

    private void OnCoinInputChanged(string input)
    {
        if (float.TryParse(input, out float coins))
        {
            // Rounds down: at rate 0.1, 25 coins give 2 RP, 9 coins give 0 and hide the preview,
            // and 12345 coins show "1,234".
            int rpAmount = Mathf.FloorToInt(coins * conversionRate);
            rpAmountText.text = rpAmount.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            rpAmountText.text = "0";
        }
        if (rpAmountText.text == "0"){
            rpAmountText.gameObject.SetActive(false);
        }else{
            rpAmountText.gameObject.SetActive(true);
        }
    }

    public void CheckCoins(){

        string cleanedText = System.Text.RegularExpressions.Regex.Replace(coinText.text, ",", "");
        int currentCoins = int.Parse(cleanedText);

        string cleanedTextRP = System.Text.RegularExpressions.Regex.Replace(rpText.text, ",", "");
        int currentRP = int.Parse(cleanedTextRP);

        int coinsToDeduct = 0;
        // Only integers parse here, so an empty or decimal entry such as "15.5" leaves the amount
        // at 0 and gets the minimum-conversion message.
        if (!string.IsNullOrEmpty(coinInputField.text) && int.TryParse(coinInputField.text, out int parsedCoins)){
            coinsToDeduct = parsedCoins;
        }

        // Both limits are inclusive: with 10 coins shown, entering 10 converts them into 1 RP.
        if (currentCoins >= coinsToDeduct && coinsToDeduct >= 10){
            // Kurangi Coin
            currentCoins -= int.Parse(coinInputField.text);

            // Bersihkan dan ubah rpAmountText menjadi RP
            string cleanedRpText = System.Text.RegularExpressions.Regex.Replace(rpAmountText.text, ",", "");
            // The preview text carries N0 commas, so they are removed before the credited RP is
            // added.
            currentRP += int.Parse(cleanedRpText);

            
            // Update the text fields
            coinText.text = currentCoins.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            rpText.text = currentRP.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);

            loggerResult.text = "Log: Coins converted successfully!";
            loggerResult.gameObject.SetActive(true);
            audioManager.PlayCorrectSound(audioManager.Correct);
        }else{
            if (coinsToDeduct < 10){
                loggerResult.text = "Log: The minimum conversion is 10 coins";
                loggerResult.gameObject.SetActive(true);
                audioManager.PlayWrongSound(audioManager.Wrong);
            }else{
                loggerResult.text = "Log: You don’t have enough coins to convert at the moment";
                loggerResult.gameObject.SetActive(true);
                audioManager.PlayWrongSound(audioManager.Wrong);
            }
        }
    }
}
