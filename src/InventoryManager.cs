using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public GameObject InventoryPanel;
    public ItemSlot[] itemSlot;
    public bool fullCapacity = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the amount that could not be placed. All of it is returned when there are no slots
    /// or no free or matching slot.
    /// </summary>
    public int AddItem(string itemName, int quantity, Sprite itemSprite, string itemDescription)
    {
        Debug.Log("Adding " + quantity + " " + itemName + " to inventory");
        
        if (itemSlot == null || itemSlot.Length == 0)
        {
            Debug.LogError("Item slots are not initialized!");
            return quantity;
        }

        // Find a slot to add the item
        for (int i = 0; i < itemSlot.Length; i++)
        {
            if (itemSlot[i] == null)
            {
                Debug.LogWarning($"Item slot {i} is null. Skipping.");
                continue;
            }

            // The first usable slot takes the whole request, and the slot's return value is passed
            // back as is. A leftover is not carried into later slots.
            if (!itemSlot[i].isFull && (itemSlot[i].name == this.name || itemSlot[i].quantity == 0))
            {
                return itemSlot[i].AddItem(itemName, quantity, itemSprite, itemDescription);
            }
        }

        // If inventory is full
        Debug.LogWarning("Inventory is full. Unable to add more items.");
        // This is set once and never cleared here, so it stays true after space frees up.
        fullCapacity = true;
        return quantity;
    }


    public void DeselectAllSlots()
    {
        for (int i = 0; i < itemSlot.Length; i++)
        {
            // A null slot throws here, unlike AddItem, which skips null slots.
            itemSlot[i].selectedShader.SetActive(false); //Hides the shader
        }
    }
}
