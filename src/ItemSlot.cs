/*
 * Backs one inventory or shop slot. It stacks items up to a per-slot cap, shows the highlight and
 * description panel when clicked, buys one unit on right-click while the shop panel is open, and
 * removes units one at a time. Coin totals live only in on-screen text, which is parsed after
 * stripping commas and rewritten with N0 grouping. The inventory-wide full flag sits on
 * InventoryManager, which is looked up when needed. Buying is refused while that flag is set, and
 * the removal methods reset it under their own conditions. Selection is kept exclusive by
 * switching off the other slots' highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ItemSlot : MonoBehaviour, IPointerClickHandler
{
    [Header("Item Variables")]
    [SerializeField] private int maxNumberOfItems;
    public string itemName;
    public int quantity;
    public Sprite itemSprite;
    /// <summary>
    /// Once true, AddItem accepts nothing and returns the whole request as leftover; only emptying
    /// the slot resets it.
    /// </summary>
    public bool isFull;
    [TextArea] public string itemDescription;
    public Sprite emptySprite;
    public int costToBuy;

    [Header("UI Variables")]
    [SerializeField] private TMP_Text quantityText;
    [SerializeField] private Image itemImage;
    [SerializeField] private Button[] DropButton;

    public Image itemDescriptionImage;
    public TMP_Text itemDescriptionNameText;
    public TMP_Text itemDescriptionText;
    public GameObject selectedShader;
    /// <summary>
    /// Set only by OnLeftClick and cleared when another slot is clicked; DropItem and DeleteItem do
    /// nothing without it.
    /// </summary>
    public bool thisItemSelected;

    private InventoryManager inventoryManager;
    [SerializeField] private GameObject shopPanel;
    [SerializeField] private TMP_Text coins;
    /// <summary>
    /// Warning shown when a purchase is refused because the inventory is full; a successful
    /// purchase or a removal hides it.
    /// </summary>
    [SerializeField] private TMP_Text fullCapacity;
    /// <summary>
    /// Warning shown when coins are short; only a successful purchase hides it again.
    /// </summary>
    [SerializeField] private TMP_Text LowCoins;
    private AudioManager audioManager;
    /// <summary>
    /// Filled from this GameObject's Item component on each right-click purchase.
    /// </summary>
    public Item item;

    private void Start()
    {
       audioManager =  GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
    }

    /// <summary>
    /// Returns how many units did not fit. With a cap of 5 and 3 held, adding 4 gives 7, shows 5,
    /// marks the slot full and returns 2. A full slot returns the whole request untouched;
    /// otherwise 0 is returned. The name, sprite and description are overwritten before counting,
    /// even when the slot already holds units.
    /// </summary>
    public int AddItem(string itemName, int quantity, Sprite itemSprite, string itemDescription)
    {
        if (isFull)
            return quantity;
    
        this.itemName = itemName;
        this.itemSprite = itemSprite;
        itemImage.sprite = itemSprite;
        this.itemDescription = itemDescription;

        this.quantity += quantity;
        if (this.quantity >= maxNumberOfItems)
        {
            quantityText.text = maxNumberOfItems.ToString();
            quantityText.enabled = true;
            isFull = true;

            int extraItems = this.quantity - maxNumberOfItems;
            this.quantity = maxNumberOfItems;
            return extraItems;
        }

        quantityText.text = this.quantity.ToString();
        quantityText.enabled = true;
        return 0;
    }

    /// <summary>
    /// A left click always selects; a right click buys only while the shop panel is active, and its
    /// handler selects the slot itself.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnLeftClick();
        }
        if (eventData.button == PointerEventData.InputButton.Right && shopPanel.activeSelf)
        {
            OnRightClick();
        }
    }

    public void OnLeftClick()
    {
        // All drop buttons are hidden first and are shown again below only when the slot has a
        // sprite.
        foreach (Button button in DropButton) {
            if (button != null) {
                button.gameObject.SetActive(false);
            }
            else {
                Debug.LogWarning("Button in DropButton is null!");
            }
        }
        Debug.Log("Left click on " + itemName);

        // Selection is exclusive across every ItemSlot the search returns: any other highlighted
        // slot is switched off and deselected.
        ItemSlot[] itemSlots = FindObjectsOfType<ItemSlot>();
        foreach (ItemSlot slot in itemSlots)
        {
            if (slot != this && slot.selectedShader.activeSelf)
            {
                slot.selectedShader.SetActive(false);
                slot.thisItemSelected = false;
            }
        }

        selectedShader.SetActive(true);
        thisItemSelected = true;

        itemDescriptionNameText.text = itemName;
        itemDescriptionText.text = itemDescription;
        itemDescriptionImage.sprite = itemSprite;

         // An empty slot has a null sprite, so the description panel shows emptySprite and the
         // drop buttons stay hidden.
         if (itemDescriptionImage.sprite == null)
        {
            itemDescriptionImage.sprite = emptySprite;

            foreach (Button button in DropButton)
            {
                if (button != null)
                {
                    button.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            foreach (Button button in DropButton)
            {
                if (button != null)
                {
                    button.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Buys one unit: selects the slot, parses the on-screen coin total, hands off to
    /// Item.AddtoInventory, then deducts the cost once the item has found a place.
    /// </summary>
    public void OnRightClick(){
        Debug.Log("Right click on " + itemName);
        if (shopPanel != null && shopPanel.activeSelf)
        {
            OnLeftClick();

            item = gameObject.GetComponent<Item>();
            if (item != null)
            {
                // Coins come from the display text with commas removed, so "1,250" becomes 1250.
                string cleanedText = System.Text.RegularExpressions.Regex.Replace(coins.text, ",", "");
                int currentCoins = int.Parse(cleanedText);
                // Looked up on each purchase; if the type search returns null, the object named
                // InventoryPanel is tried next.
                inventoryManager = FindObjectOfType<InventoryManager>();
               

                if (inventoryManager == null)
                {
                    GameObject inventoryPanel = GameObject.Find("InventoryPanel");
                    if (inventoryPanel != null)
                    {
                        inventoryManager = inventoryPanel.GetComponent<InventoryManager>();
                    }
                }
                if (inventoryManager == null)
                {
                    Debug.LogWarning("InventoryManager could not be found. Ensure it is attached to the correct GameObject.");
                }
                // The purchase needs both enough coins and a not-full inventory; equal coins and
                // cost is enough. The item is placed before paying, so a purchase that finds no free
                // slot sets the full flag and is refused below without taking coins.
                if (currentCoins >= costToBuy && inventoryManager.fullCapacity == false)
                {
                    item.AddtoInventory();
                }
                if (currentCoins >= costToBuy && inventoryManager.fullCapacity == false)
                {   
                    currentCoins -= costToBuy;
                    // Rewritten with N0 grouping so the next parse sees the same format: 1250
                    // minus a cost of 300 shows "950".
                    coins.text = currentCoins.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                    Debug.Log("Coins: " + currentCoins);
                    audioManager.PlayBuySound(audioManager.Buy);
                    fullCapacity.gameObject.SetActive(false);
                    LowCoins.gameObject.SetActive(false);
                }
                else
                {
                    // A full inventory takes precedence: if coins are also short, only the
                    // full-capacity warning shows and the low-coins warning is left as it was.
                    if (inventoryManager.fullCapacity == true){
                        Debug.Log("Full Inventory Capacity");
                        fullCapacity.gameObject.SetActive(true);
                        audioManager.PlayBuySound(audioManager.NotBuy);
                        return;
                    }
                    else{
                        // Falls through to the shared not-enough-coins log and sound below.
                        LowCoins.gameObject.SetActive(true);
                    }
                    Debug.Log("Not enough coins!");
                    audioManager.PlayBuySound(audioManager.NotBuy);
                    return;
                }
                // Reached only after the item was placed and coins were deducted; every failure
                // path above returns first.
                Debug.Log("Added " + itemName + " to inventory.");
            }
            else
            {
                Debug.LogError("Item component is missing on this GameObject!");
            }
        }
    }

    /// <summary>
    /// Removes one unit from the selected slot through ClearSlot, which also clears the
    /// inventory-full flag and its warning, and empties the slot at zero.
    /// </summary>
    public void DropItem()
    {
        if (!thisItemSelected) return;

        Debug.Log("Dropping " + itemName);

        // Mengurangi jumlah item di slot
        ClearSlot();
    }
    /// <summary>
    /// Removes one unit with no selection check of its own. At zero it resets the slot's data and
    /// UI to empty, and a slot already at zero only logs a warning.
    /// </summary>
    public void ClearSlot()
    {
        // Mengurangi quantity satu per satu
        if (quantity > 0)
        {
            quantity--;

            // Update UI quantity
            quantityText.text = quantity.ToString();

            // Jika quantity menjadi 0, bersihkan slot sepenuhnya
            if (quantity <= 0)
            {
                itemName = string.Empty;
                itemSprite = null;
                itemDescription = string.Empty;
                isFull = false;

                // Clear UI components
                if (itemImage != null)
                    itemImage.sprite = emptySprite;

                if (quantityText != null)
                {
                    quantityText.text = string.Empty;
                    quantityText.enabled = false;
                }

                if (itemDescriptionNameText != null)
                    itemDescriptionNameText.text = string.Empty;

                if (itemDescriptionText != null)
                    itemDescriptionText.text = string.Empty;

                if (itemDescriptionImage != null)
                    itemDescriptionImage.sprite = emptySprite;

                foreach (Button button in DropButton)
                {
                    if (button != null)
                    {
                        button.gameObject.SetActive(false);
                    }
                }
            }
            Debug.Log("Cleared one item from slot.");
            // This runs after every single-unit removal, not just when the slot empties, so
            // freeing one unit is enough to clear the inventory-full flag and hide its warning.
            inventoryManager = FindObjectOfType<InventoryManager>();
            if (inventoryManager == null)
            {
                GameObject inventoryPanel = GameObject.Find("InventoryPanel");
                if (inventoryPanel != null)
                {
                    inventoryManager = inventoryPanel.GetComponent<InventoryManager>();
                }
            }
            if (inventoryManager == null)
            {
                Debug.LogWarning("InventoryManager could not be found. Ensure it is attached to the correct GameObject.");
            }
            if (inventoryManager == null)
            {
                Debug.LogError("InventoryManager is missing on this GameObject!");
                return;
            }
            inventoryManager.fullCapacity = false;
            fullCapacity.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Slot is already empty.");
        }
    }
    /// <summary>
    /// Same per-unit removal as DropItem, but done here instead of in ClearSlot, and it clears the
    /// inventory-full flag only when the slot empties.
    /// </summary>
    public void DeleteItem()
    {
        if (!thisItemSelected) return;

        Debug.Log("Dropping " + itemName);
        
        quantity--;
        quantityText.text = quantity.ToString();

        if (quantity <= 0)
        {
            // Same empty-slot reset as ClearSlot, written out directly.
            itemImage.sprite = emptySprite;
            quantityText.enabled = false;
            isFull = false;
            itemDescription = "";
            itemName = "";
            itemDescriptionNameText.text = "";
            itemDescriptionText.text = "";
            itemDescriptionImage.sprite = emptySprite;
            itemSprite = null;
            foreach (Button button in DropButton) {
                if (button != null) {
                    Debug.Log("Deactivating button: " + button.name);
                    button.gameObject.SetActive(false);
                }
                else {
                    Debug.LogWarning("Button in DropButton is null!");
                }
            }
            // InventoryManager is located only at this point, with the same fallback to the
            // InventoryPanel object that the purchase path uses.
            inventoryManager = FindObjectOfType<InventoryManager>();
            if (inventoryManager == null)
            {
                GameObject inventoryPanel = GameObject.Find("InventoryPanel");
                if (inventoryPanel != null)
                {
                    inventoryManager = inventoryPanel.GetComponent<InventoryManager>();
                }
            }
            if (inventoryManager == null)
            {
                Debug.LogWarning("InventoryManager could not be found. Ensure it is attached to the correct GameObject.");
            }
            if (inventoryManager == null)
            {
                Debug.LogError("InventoryManager is missing on this GameObject!");
                return;
            }
            inventoryManager.fullCapacity = false;
            fullCapacity.gameObject.SetActive(false);
        }
    }
}
