using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Same proximity and E-key pattern as the library, but it opens the converter panel within a 6
/// unit radius.
/// </summary>
public class ConverterInteraction : MonoBehaviour
{
    public LayerMask interactableLayer; // Layer for interactable objects
    public float interactionDistance = 6f; // Interaction radius
    public GameObject ConverterPanel;// Reference to the Converter Panel UI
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
            // The prompt is not shown again while the converter panel is open.
            if (ConverterPanel.activeSelf == false){
                interactionPrompt.SetActive(true); // Show prompt
            }
            promptText.text = "Press E to Convert Coins to RP";
        }
        else
        {
            if (interactionPrompt != null && interactionPrompt.activeSelf == true)
                interactionPrompt.SetActive(false); // Hide prompt
        }
    }

    void InteractWithObject()
    {
        if (ConverterPanel != null)
        {
            ConverterPanel.SetActive(true); // Show the Converter Panel
            interactionPrompt.SetActive(false);
        }
    }
    /// <summary>
    /// Closing brings the prompt back at once, without waiting for the next range check.
    /// </summary>
    public void CloseCustomerPanel(){
        if (ConverterPanel != null)
        {
            ConverterPanel.SetActive(false); // Hide the Converter Panel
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
