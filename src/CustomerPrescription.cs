using TMPro; // Import TextMeshPro namespace
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI; // Import Unity UI namespace
 
/// <summary>
/// Drives one customer order at a time: picks a dialogue not used before, shows its prescription,
/// then compares the medicines in the slots against it and pays coins on a full match.
/// </summary>
public class CustomerPrescription : MonoBehaviour
{
    [SerializeField] private List<GameObject> itemSlots = new List<GameObject>();

    public List<DialogueData> dialogueDataList = new List<DialogueData>(); 
    [SerializeField] private TMP_Text dialogueTextUI; // Use TMP_Text for TextMeshPro
    [SerializeField, TextArea] private TMP_Text prescriptionUI; // Serialized prescription UI
    [SerializeField] private TMP_Text rxUI;
    [SerializeField] private Image prescriptionCheck;
    private List<int> usedIndices = new List<int>();
    public bool orderInProgress = false; // New flag to track if an order is in progress
    [SerializeField] private int randomIndex;
    [SerializeField] private Button showPrescription; 
    private CircularTimer circularTimer;

    public bool correctTransaction;

    public string[] itemNames = new string[15]; // Array to store item names
    public string[] arrayMedsNeeded = new string[20];
    [SerializeField] private GameObject showOrderPanel;
    [SerializeField] private GameObject customerInteractionPanel;
    [SerializeField] private Button showOrderButton;
    [SerializeField] private Button giveOrderButton;
    [SerializeField] private Button acceptOrderButton;
    [SerializeField] private TMP_Text wrongOrderText;
    [SerializeField] private TMP_Text coinText;
    [SerializeField] private GameObject floatingTextCoins;
    


    /// <summary>
    /// Starts an order only when no order is in progress and some dialogue is still unused. Each
    /// index is used at most once, so once every entry has been shown no further orders start.
    /// </summary>
    public void ShowNextDialogue()
    {
        // Check if there are remaining dialogues and if no order is in progress

        if (usedIndices.Count < dialogueDataList.Count && !orderInProgress)
        {
            randomIndex = UnityEngine.Random.Range(0, dialogueDataList.Count);
            // Find a random index that hasn't been used yet

            do
            {
                // Random.Range with ints excludes the upper bound, so indices run 0 to Count - 1.
                // The loop always ends because the outer check guarantees at least one unused
                // index.
                randomIndex = UnityEngine.Random.Range(0, dialogueDataList.Count);
            } while (usedIndices.Contains(randomIndex));

            // Record the used index
            usedIndices.Add(randomIndex);

            // Update the UI with the selected dialogue
            dialogueTextUI.text = dialogueDataList[randomIndex].dialogueText;
            prescriptionUI.text = dialogueDataList[randomIndex].prescriptionDetails;
            rxUI.text = dialogueDataList[randomIndex].rxLabel;
            prescriptionCheck.sprite = dialogueDataList[randomIndex].image.sprite;

            // The comparison is exact and case sensitive; any other label, however close, shows
            // the prescription button.
            if (rxUI.text != "No Prescription Needed"){
                showPrescription.gameObject.SetActive(true);
            }else{
                showPrescription.gameObject.SetActive(false);
            }

            // Set the flag to true as an order is now in progress
            orderInProgress = true;
        }
        else if (orderInProgress)
        {
            Debug.Log("Order is already in progress!");
        }
        else
        {
            Debug.Log("All dialogues have been shown!");
        }
    }

    /// <summary>
    /// Clearing the flag lets ShowNextDialogue start a new order. The timer goes back to 61 and the
    /// order counts as failed for the end-of-day summary.
    /// </summary>
    public void RejectOrder()
    {
        // Set the flag to false as an order was rejected

        orderInProgress = false;
        circularTimer = FindObjectOfType<CircularTimer>();

        if(circularTimer != null){
            circularTimer.time = 61.0f;
        }

        // GetInt returns 0 for a missing key, so the first failure stores 1.
        // EndOfDay.DisplayDayInfo sets this counter back to 0.
        int failedOrders = PlayerPrefs.GetInt("user_failedOrder");

        // Increase the failed order count
        PlayerPrefs.SetInt("user_failedOrder", failedOrders + 1);
    }

    /// <summary>
    /// CustomerSpawner, CustomerMovement and AudioManager are used without null checks, so each
    /// must exist in the scene when an order completes.
    /// </summary>
    public void CompletedOrder()
    {
        // Set the flag to false as an order was completed

        orderInProgress = false;
        circularTimer = FindObjectOfType<CircularTimer>();

        if(circularTimer != null){
            circularTimer.time = 61.0f;
        }

        // Delete the SpawnedCustomer object
        CustomerSpawner customerSpawner = FindObjectOfType<CustomerSpawner>();
        customerSpawner.DeleteSpawnedCustomer();

        CustomerMovement customerMovement = FindObjectOfType<CustomerMovement>();
        customerMovement.OnCompletedOrderClicked();

        AudioManager audioManager = FindObjectOfType<AudioManager>();
        audioManager.PlayCorrectSound(audioManager.Correct);

        if (showOrderButton != null)
        {
            showOrderButton.gameObject.SetActive(true);
        }

        if(giveOrderButton != null){
            giveOrderButton.gameObject.SetActive(false);
        }

        if(showOrderPanel != null)
        {
            showOrderPanel.SetActive(false);
        }

        if (acceptOrderButton != null)
        {
            acceptOrderButton.gameObject.SetActive(true);
        }

        if(customerInteractionPanel !=null){
            customerInteractionPanel.SetActive(false);
        }

        int completedOrders = PlayerPrefs.GetInt("user_completedOrder");

        // Increase the completed order count
        PlayerPrefs.SetInt("user_completedOrder", completedOrders + 1);

    }

    /// <summary>
    /// Copies item names by slot position, leaving null where a slot or its ItemSlot is missing.
    /// itemNames holds 15 entries, so more than 15 slots would index past its end.
    /// </summary>
    public void PrintItemNames()
    {
        for (int i = 0; i < itemSlots.Count; i++)
        {
            if (itemSlots[i] != null)
            {
                // Get the ItemSlot script from the slot
                ItemSlot itemSlot = itemSlots[i].GetComponent<ItemSlot>();
                if (itemSlot != null)
                {
                    string itemName = itemSlot.itemName;
                    itemNames[i] = itemName;
                }
                else
                {
                    Debug.Log($"Slot {i + 1}: No ItemSlot script found");
                    itemNames[i] = null;
                }
            }
            else
            {
                Debug.Log($"Slot {i + 1}: Slot is empty");
                itemNames[i] = null;
            }
        }
    }

    /// <summary>
    /// Splits medicineNameNeeded on ", " into arrayMedsNeeded. Repeats count separately, so "A, A,
    /// B" gives three entries and A is needed twice. quantityNeeded is only logged.
    /// </summary>
    public void PrintMedicineDetails()
    {
        if (randomIndex >= 0 && randomIndex < dialogueDataList.Count)
        {
            // Get the details from dialogueDataList
            string medicineName = dialogueDataList[randomIndex].medicineNameNeeded;
            int quantity = dialogueDataList[randomIndex].quantityNeeded;

            // Print the details
            Debug.Log($"Seed {randomIndex + 1}: Medicine Needed = {medicineName}, Quantity Needed = {quantity}");

            // Split the medicineNameNeeded into an array using ", " as the delimiter
            arrayMedsNeeded = medicineName.Split(new string[] { ", " }, System.StringSplitOptions.None);

            Debug.Log("ArrayMedsNeeded: " + string.Join(", ", arrayMedsNeeded));
        }
        else
        {
            Debug.LogWarning($"Invalid index {randomIndex} for dialogueDataList.");
        }
    }

    /// <summary>
    /// Passes only when every needed entry is matched by a separate slot item; extra items in slots
    /// are ignored. Example: needed A, A, B with slots A, B, C leaves one A unmatched, so the order
    /// fails.
    /// </summary>
    public void ValidateMedications()
    {
        Debug.Log("Entered ValidateMedications");
        if (arrayMedsNeeded == null || itemNames == null)
        {
            Debug.LogError("ArrayMedsNeeded or ItemNames is null");
            return;
        }

        Debug.Log("Medicines Needed: " + string.Join(", ", arrayMedsNeeded));
        Debug.Log("Items in Slots: " + string.Join(", ", itemNames));

        // Filter out null or undefined values
        List<string> filteredMedsNeeded = arrayMedsNeeded.Where(med => !string.IsNullOrEmpty(med)).ToList();
        // Null and empty entries drop out on both sides, so empty slots never count as items.
        List<string> filteredItemNames = itemNames.Where(item => !string.IsNullOrEmpty(item)).ToList();

        Debug.Log("Filtered Medicines Needed: " + string.Join(", ", filteredMedsNeeded));
        Debug.Log("Filtered Items in Slots: " + string.Join(", ", filteredItemNames));

        // Create a copy of the filtered medication array to track remaining items
        List<string> remainingMedsNeeded = new List<string>(filteredMedsNeeded);

        // Iterate through itemNames and remove matching medications
        foreach (string item in filteredItemNames)
        {
            // Remove takes out only the first match, so one slot item covers one needed entry.
            if (remainingMedsNeeded.Contains(item))
            {
                remainingMedsNeeded.Remove(item);
            }
        }

        // Check if all medications were matched
        if (remainingMedsNeeded.Count == 0)
        {
            Debug.Log("All medications are valid!");
            correctTransaction = true;
            // Slots are cleared before CompletedOrder. CoinReward runs while randomIndex still
            // refers to this order's dialogue.
            ResetNeededItemSlot();
            CompletedOrder();
            CoinReward();
            if (wrongOrderText != null)
            {
                wrongOrderText.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.LogWarning("Some medications are missing or insufficient in item names.");
            Debug.Log("Missing medications: " + string.Join(", ", remainingMedsNeeded));

            if (wrongOrderText != null)
            {
                wrongOrderText.gameObject.SetActive(true);
            }
            AudioManager audioManager = FindObjectOfType<AudioManager>();
            audioManager.PlayWrongSound(audioManager.Wrong);
        }

        Debug.Log("Exited ValidateMedications");
    }

    /// <summary>
    /// Clears one slot per needed entry and leaves extra items in place. Example: needed A, A, B
    /// with slots A, A, A, B clears the first two A slots and the B slot, and the third A stays.
    /// </summary>
    private void ResetNeededItemSlot()
    {
        if (arrayMedsNeeded == null || arrayMedsNeeded.Length == 0)
        {
            Debug.LogWarning("No medicines needed to reset.");
            return;
        }

        // Dictionary to track the number of items needed for each medicine
        Dictionary<string, int> requiredMeds = new Dictionary<string, int>();

        // Populate the dictionary with counts of medicines needed
        foreach (string med in arrayMedsNeeded)
        {
            if (!string.IsNullOrEmpty(med))
            {
                if (requiredMeds.ContainsKey(med))
                {
                    requiredMeds[med]++;
                }
                else
                {
                    requiredMeds.Add(med, 1);
                }
            }
        }

        // Iterate through all item slots
        foreach (GameObject slot in itemSlots)
        {
            if (slot != null)
            {
                ItemSlot itemSlot = slot.GetComponent<ItemSlot>();
                if (itemSlot != null && !string.IsNullOrEmpty(itemSlot.itemName))
                {
                    string itemInSlot = itemSlot.itemName;

                    // Check if the item matches something in requiredMeds
                    if (requiredMeds.ContainsKey(itemInSlot) && requiredMeds[itemInSlot] > 0)
                    {
                        // Clear the item from the slot
                        itemSlot.ClearSlot();

                        // Decrement the required medicine count
                        requiredMeds[itemInSlot]--;
                        Debug.Log($"Cleared one {itemInSlot} from slot. Remaining to clear: {requiredMeds[itemInSlot]}");

                        // Remove the key if no longer needed
                        if (requiredMeds[itemInSlot] == 0)
                        {
                            requiredMeds.Remove(itemInSlot);
                        }
                    }
                }
            }
        }

        // Log if there are any remaining medications not cleared
        foreach (var kvp in requiredMeds)
        {
            Debug.LogWarning($"Could not clear {kvp.Value} instances of {kvp.Key}.");
        }

        Debug.Log("Reset needed item slots.");
    }

    /// <summary>
    /// Slot names and needed medicines must both be refreshed before ValidateMedications compares
    /// them.
    /// </summary>
    public void CheckOrder()
    {
        PrintItemNames();
        PrintMedicineDetails();
        ValidateMedications();
    }

    /// <summary>
    /// The coin text is itself the running total. Example: "1,250" with reward 50 and upgrade level
    /// 2 gives 1,250 + 50 + 40 = "1,340".
    /// </summary>
    private void CoinReward(){
        if(coinText != null){
            
            int coinUpgradeLevel = PlayerPrefs.GetInt("user_coinUpgrade");
            // int.Parse throws unless the text is a whole number once commas are removed.
            int coinTextCount = int.Parse(System.Text.RegularExpressions.Regex.Replace(coinText.text, ",", ""));
            coinTextCount = coinTextCount + dialogueDataList[randomIndex].coinToReward + (coinUpgradeLevel * 20); 
            coinText.text = coinTextCount.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);

            if(floatingTextCoins != null){
                showFloatingCoins();
                Debug.Log("Floating Text Coins is assigned.");
            }else{
                Debug.LogWarning("Floating Text Coins is not assigned.");
            }

        }
    }

    private void showFloatingCoins(){
        // Parented to this object so the floating text follows it.
        Instantiate(floatingTextCoins, transform.position, Quaternion.identity, transform);
    }
}
