using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class InventoryInteraction : MonoBehaviour
{
    public float interactionDistance = 2f; // Public variable for interaction range
    public LayerMask interactableLayer;
    public GameObject customerPanel;
    public GameObject interactionPrompt; // Drag the text panel here via Inspector
    private TextMeshProUGUI promptText;
    private GameObject currentInteractable;
    private CustomerPrescription customerPrescription;
    [SerializeField]
    public Button SeedDialogue;
    private AudioManager audioManager;

    void Start()
    {
        if (interactionPrompt != null)
        {
            promptText = interactionPrompt.GetComponentInChildren<TextMeshProUGUI>();
            interactionPrompt.SetActive(false); // Initially disabled, but not locked
        }

        customerPrescription = GetComponent<CustomerPrescription>();
        // This throws if no object is tagged "Audio", because it has no null check unlike the menu
        // script.
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
    }

    void Update()
    {
        CheckForInteractable();
        UpdateInteractionPrompt();

        // Check for key press to interact with the object
        if (currentInteractable != null && Input.GetKeyDown(KeyCode.E))
        {
            audioManager.PlayClickSound(audioManager.Click);
            InteractWithObject();
        }
    }

    void CheckForInteractable()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, interactionDistance, interactableLayer);
        if (colliders.Length > 0)
        {
            // OverlapSphere gives no distance order, so with several objects in range the chosen
            // one is not necessarily the nearest.
            currentInteractable = colliders[0].gameObject; // Select the first collider found
        }
        else
        {
            currentInteractable = null; // No interactables in range
        }
    }

    void UpdateInteractionPrompt()
    {
        if (currentInteractable != null && interactionPrompt != null)
        {
            // The prompt is kept hidden while the panel is open. The text is still rewritten every
            // frame, which needs promptText to have been found in Start.
            if(customerPanel.activeSelf == false)
            {
                interactionPrompt.SetActive(true); // Enable prompt temporarily
            }
            promptText.text = "Press E to interact with Inventory"; // Update prompt text
        }
        else if (interactionPrompt != null && interactionPrompt.activeSelf)
        {
            interactionPrompt.SetActive(false); // Disable prompt
        }
    }

    void InteractWithObject()
    {
        if (customerPanel != null)
        {
            customerPanel.SetActive(true); // Enable the custom panel
            // interactionPrompt is used without a null check here, unlike in
            // UpdateInteractionPrompt.
            interactionPrompt.SetActive(false); // Hide the interaction prompt
        }
    }

    public void CloseCustomerPanel()
    {
        if (customerPanel != null)
        {
            customerPanel.SetActive(false); // Hide the custom panel
            interactionPrompt.SetActive(true); // Show the interaction prompt
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, interactionDistance); // Show interaction range
    }
}
