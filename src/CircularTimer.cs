using UnityEngine;
using TMPro;

/// <summary>
/// The customer's patience timer. It counts down from 61 seconds and shows the whole seconds left;
/// CustomerPrescription sets it back to 61 when an order ends.
/// </summary>
public class CircularTimer : MonoBehaviour
{
    [SerializeField] private TMP_Text timerText;
    public float time = 61.0f; // Seconds left

    // Update is called once per frame
    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            // The count never shows below 0, even when the last frame steps past it.
            if (time < 0)
            {
                time = 0;
            }
            // Rounded down, so 61 shows 60 after the first frame.
            timerText.text = Mathf.FloorToInt(time).ToString();
        }
    }
}
