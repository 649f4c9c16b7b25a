using UnityEngine;
using Proyecto26;
using FullSerializer;
using TMPro;


public class Thanks : MonoBehaviour
{
    [SerializeField] private TMP_Text DayText;
    [SerializeField] private TMP_Text usernameText;

    // Start is called before the first frame update
    void Start()
    {
        int day = PlayerPrefs.GetInt("user_day");
        // Shows the last day stored by the day loader. The value is 0 if that key was never
        // written.
        DayText.text = "You have completed the game in Day#"+day;
        
        usernameText.text = "Dear Player " + PlayerPrefs.GetString("user_username") + ",";
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
