/*
 * Drives the in-game clock from 7:00, advancing it by timeMultiplier game seconds per real second
 * and pausing while the countdown panel is active. Each frame it also rotates the sun and blends
 * sun, moon and ambient light from the sun's angle. Once the hour reaches 19 the clock stops
 * updating and the day summary panel opens a single time. A button can rewind the clock two hours
 * when the marker reads "Once a Day" and at least 200 coins are shown, after which the marker text
 * no longer matches.
 */
using System;
using TMPro;
using UnityEngine;

public class TimeController : MonoBehaviour
{
    [SerializeField] private float startHour;
    [SerializeField] private TMP_Text timeText;
    [SerializeField] private Light sunLight;
    [SerializeField] private float sunriseHour;
    [SerializeField] private float sunsetHour;
    [SerializeField] private Color dayAmbientLight;
    [SerializeField] private Color nightAmbientLight;
    [SerializeField] private AnimationCurve lightChangeCurve;
    [SerializeField] private float maxSunLightIntensity;
    [SerializeField] private Light moonLight;
    [SerializeField] private float maxMoonLightIntensity;
    [SerializeField] private TMP_Text coins;
    [SerializeField] private TMP_Text marker;
    [SerializeField] private GameObject DaySummaryPanel;
    [SerializeField] private GameObject CountdownPanel;
    /// <summary>
    /// At 144, one real second advances 2.4 game minutes, so 7:00 to 19:00 takes 43200 / 144 = 300
    /// real seconds.
    /// </summary>
    [SerializeField] private float timeMultiplier = 144f;

    private TimeSpan sunriseTime;
    private TimeSpan sunsetTime;
    private DateTime currentTime;
    private float duration = 10f;

    public UnityEngine.UI.Button myButton; // Assign this in the Inspector

    private int saveProgress;
    private bool isReversingTime = false;
    private float elapsedTime;
    private EndOfDay endOfDay;

    private void Start()
    {
        currentTime = DateTime.Today.AddHours(7);

        sunriseTime = TimeSpan.FromHours(sunriseHour);
        sunsetTime = TimeSpan.FromHours(sunsetHour);

        // Add listener for button click
        if (myButton != null)
        {
            myButton.onClick.AddListener(ReverseTime);
        }
        else
        {
            Debug.LogError("Button is not assigned!");
        }

        saveProgress = 0;
    }

    private void Update()
    {
        // Time, sun and lights all freeze on the first frame at or past 19:00 and keep that
        // frame's state.
        if (currentTime.Hour < 19)
        {
            UpdateTimeOfDay();
            RotateSun();
            UpdateLightSettings();
        }
        else if (currentTime.Hour >= 19 && saveProgress <= 0)
        {
            DaySummaryPanel.SetActive(true);
            saveProgress++;
        }
    }

    private void UpdateTimeOfDay()
    {
        if (CountdownPanel.activeSelf != true)
        {
            currentTime = currentTime.AddSeconds(Time.deltaTime * timeMultiplier);
            if (timeText != null)
            {
                timeText.text = currentTime.ToString("hh:mm tt");
            }
            
        }
    }

    private TimeSpan CalculateTimeDifference(TimeSpan fromTime, TimeSpan toTime)
    {
        TimeSpan difference = toTime - fromTime;

        // Wraps spans that cross midnight, e.g. 18:00 to 06:00 gives -12h + 24h = 12h.
        if (difference.TotalSeconds < 0)
        {
            difference += TimeSpan.FromHours(24);
        }

        return difference;
    }

    private void RotateSun()
    {
        float sunLightRotation;

        // In daytime the sun sweeps 0 to 180 degrees, e.g. sunrise 6, sunset 18 and a current time
        // of 12 give 6 / 12 = 0.5, which is 90 degrees.
        if (currentTime.TimeOfDay > sunriseTime && currentTime.TimeOfDay < sunsetTime)
        {
            TimeSpan sunriseToSunsetDuration = CalculateTimeDifference(sunriseTime, sunsetTime);
            TimeSpan timeSinceSunrise = CalculateTimeDifference(sunriseTime, currentTime.TimeOfDay);

            double percentage = timeSinceSunrise.TotalMinutes / sunriseToSunsetDuration.TotalMinutes;

            sunLightRotation = Mathf.Lerp(0, 180, (float)percentage);
        }
        else
        {
            // At night the rotation sweeps 180 to 360 over the span from sunset to the next
            // sunrise, wrapping past midnight.
            TimeSpan sunsetToSunriseDuration = CalculateTimeDifference(sunsetTime, sunriseTime);
            TimeSpan timeSinceSunset = CalculateTimeDifference(sunsetTime, currentTime.TimeOfDay);

            double percentage = timeSinceSunset.TotalMinutes / sunsetToSunriseDuration.TotalMinutes;

            sunLightRotation = Mathf.Lerp(180, 360, (float)percentage);
        }

        sunLight.transform.rotation = Quaternion.AngleAxis(sunLightRotation, Vector3.right);
    }

    private void UpdateLightSettings()
    {
        // The dot product is 1 when the light points straight down and negative below the horizon.
        // The curve's output is the blend factor, so sun intensity and day ambient rise as moon
        // intensity falls.
        float dotProduct = Vector3.Dot(sunLight.transform.forward, Vector3.down);
        sunLight.intensity = Mathf.Lerp(0, maxSunLightIntensity, lightChangeCurve.Evaluate(dotProduct));
        moonLight.intensity = Mathf.Lerp(maxMoonLightIntensity, 0, lightChangeCurve.Evaluate(dotProduct));

        RenderSettings.ambientLight = Color.Lerp(nightAmbientLight, dayAmbientLight, lightChangeCurve.Evaluate(dotProduct));
    }

    public void ReverseTime()
    {
        // Commas are stripped before parsing to match the grouped N0 coin text.
        int coinCount = int.Parse(System.Text.RegularExpressions.Regex.Replace(coins.text, ",", ""));
        if(marker.text == "Once a Day" && coinCount >= 200){
            // The coins only gate the rewind, since this method leaves the coin text unchanged,
            // and a rewind before 9:00 moves the clock earlier than the 7:00 start.
            currentTime = currentTime.AddHours(-2);
            timeText.text = currentTime.ToString("hh:mm tt");
            marker.text = "Rewinded";
            Color textColor = new Color(101f / 255f, 240f / 255f, 114f / 255f); // Light green
            marker.color = textColor;
        }
    }
}
