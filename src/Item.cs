/*
 * Lets a scene object hand its item data to the inventory. Start locates an InventoryManager, and
 * AddtoInventory passes the name, quantity, sprite and description to it, keeping whatever it
 * could not place.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField]
    private string itemName;

    [SerializeField]
    private int quantity;

    [SerializeField]
    private Sprite sprite;

    [SerializeField]
    [TextArea]
    private string itemDescription;

    private InventoryManager inventoryManager;

    // Start is called before the first frame update
    private void Start()
    {
        // Takes the first active InventoryManager in the scene; the object named InventoryPanel is
        // searched only when that fails.
        inventoryManager = FindObjectOfType<InventoryManager>();
        if (inventoryManager == null)
        {
            // Try finding InventoryManager manually by checking for the correct parent GameObject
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
    }

    public void AddtoInventory()
    {
        if (inventoryManager != null)
        {
            int leftOverItems = inventoryManager.AddItem(itemName, quantity, sprite, itemDescription);
            // AddItem returns how many items were not stored. A positive remainder replaces
            // quantity, so offering 10 with 4 left over means the next call offers 4. A remainder
            // of 0 leaves quantity unchanged.
            if (leftOverItems > 0)
            {
                quantity = leftOverItems;
            }
        }
        else
        {
            Debug.LogError("Cannot add to inventory. InventoryManager is null.");
        }
    }

}
