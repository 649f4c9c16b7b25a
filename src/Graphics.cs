using TMPro;
using UnityEngine;


public class Graphics : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown graphicsDropdown;
    // Start is called before the first frame update
    void Start()
    {
        // Applies the stored quality index at start. It is 0 when nothing was saved, and the
        // dropdown is synced to match.
        int quality = PlayerPrefs.GetInt("user_quality");
        QualitySettings.SetQualityLevel(quality);
        graphicsDropdown.value = quality;
    }

}
