using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Shows an "E" prompt whenever any collider on the interactable layer is within range, and opens
/// the guide panel on press.
/// </summary>
public class LibraryInteraction : MonoBehaviour
{
    public LayerMask interactableLayer; // Layer for interactable objects
    public float interactionDistance = 4f; // Interaction radius
    public GameObject GuidePanel;// Reference to the Guide Panel UI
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

        // Only whether something is in range matters, so the first hit is enough.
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
            // The prompt is kept hidden while the panel is open so the two never overlap.
            if (GuidePanel.activeSelf == false){
                interactionPrompt.SetActive(true); // Show prompt
            }
            promptText.text = "Press E to Open Library";
        }
        else
        {
            if (interactionPrompt != null && interactionPrompt.activeSelf == true)
                interactionPrompt.SetActive(false); // Hide prompt
        }
    }

    void InteractWithObject()
    {
        if (GuidePanel != null)
        {
            GuidePanel.SetActive(true); // Show the Guide Panel
            interactionPrompt.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the guide panel and brings the prompt back, since the player is still in range.
    /// </summary>
    public void CloseCustomerPanel(){
        if (GuidePanel != null)
        {
            GuidePanel.SetActive(false); // Hide the Guide Panel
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
