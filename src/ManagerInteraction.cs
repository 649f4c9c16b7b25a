using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Same proximity pattern for the manager panel, with a tighter 2 unit radius.
/// </summary>
public class ManagerInteraction : MonoBehaviour
{
    public LayerMask interactableLayer; // Layer for interactable objects
    public float interactionDistance = 2f; // Interaction radius
    public GameObject ManagerPanel;// Reference to the Manager Panel UI
    public GameObject interactionPrompt; // Reference to the interaction prompt UI

    private TextMeshProUGUI promptText; // Component for the prompt text

    private GameObject currentInteractable; // Holds the current object in interaction range

    private AudioManager audioManager;

    void Start()
    {
        // Ensure the prompt is hidden initially
        if (interactionPrompt != null)
        {
            promptText = interactionPrompt.GetComponentInChildren<TextMeshProUGUI>();
            interactionPrompt.SetActive(false);
        }
        // Needs a scene object tagged "Audio" that carries an AudioManager, or Start throws.
        audioManager =  GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
    }

    void Update()
    {
        // Detect nearby interactable object
        CheckForInteractable();

        // Show or hide the interaction prompt
        UpdateInteractionPrompt();

        // Handle interaction input
        if (currentInteractable != null && Input.GetKeyDown(KeyCode.E))
        {
            audioManager.PlayClickSound(audioManager.Click);
            InteractWithObject();
        }
    }

    void CheckForInteractable()
    {
        // Use OverlapSphere to detect nearby interactable objects
        Collider[] colliders = Physics.OverlapSphere(transform.position, interactionDistance, interactableLayer);

        // Only whether something is in range matters, so the first collider found is taken.
        if (colliders.Length > 0)
        {
            // Use the first collider
            currentInteractable = colliders[0].gameObject;
        }
        else
        {
            currentInteractable = null;
        }
    }

    void UpdateInteractionPrompt()
    {
        if (currentInteractable != null && interactionPrompt != null)
        {
            // The prompt stays hidden while the manager panel is open.
            if (ManagerPanel.activeSelf == false){
                interactionPrompt.SetActive(true); // Show prompt
            }
            promptText.text = "Press E to interact with Manager";
        }
        else
        {
            if (interactionPrompt != null && interactionPrompt.activeSelf == true)
                interactionPrompt.SetActive(false); // Hide prompt
        }
    }

    void InteractWithObject()
    {
        if (ManagerPanel != null)
        {
            ManagerPanel.SetActive(true); // Show the Manager Panel
            interactionPrompt.SetActive(false);
        }
    }
    /// <summary>
    /// Closing brings the prompt back at once, without waiting for the next range check.
    /// </summary>
    public void CloseCustomerPanel(){
        if (ManagerPanel != null)
        {
            ManagerPanel.SetActive(false); // Hide the Manager Panel
            interactionPrompt.SetActive(true);
        }
    }
    // Visualize interaction range in Editor
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, interactionDistance);
    }
}
