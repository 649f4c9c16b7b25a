/*
 * Each time the object is enabled, shows the countdown panel and counts five seconds down, showing
 * whole seconds left, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CountdownTimer : MonoBehaviour
{
    [SerializeField] private GameObject CountdownPanel;
    [SerializeField] private TMP_Text CountdownTime;
    private float countdownDuration = 5.0f;
    private float countdownTimer;

    private void OnEnable()
    {
        countdownTimer = countdownDuration;
        CountdownPanel.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if(countdownTimer > 0){
            countdownTimer -= Time.deltaTime;
            // Rounding up shows 5 at the start, and shows 1 until the timer drops below 0, e.g.
            // 0.3 left still displays 1.
            CountdownTime.text = Mathf.CeilToInt(countdownTimer).ToString();
        }else{
            CountdownPanel.SetActive(false);
        }
    }
}
