// Scene 1 opening: DisplayUsername loads the player's record, and its quality.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadTests
{
    /// <summary>
    /// Builds a one-user database as JSON under uid1 with the character, day and skills a test may
    /// override; coins are stored as 120 and reputation as 40.
    /// </summary>
    private static string Record(string character = "2", string day = "3", string skills = @"""speed"": ""1"", ""dash"": ""False"", ""stamina"": ""2"", ""coinLevel"": ""1""") =>
        $@"{{""uid1"": {{""username"": ""ana"", ""character"": ""{character}"", ""day"": ""{day}"",
            ""Items"": {{""coins"": ""120"", ""reputation"": ""40""}}, ""Skills"": {{{skills}}}}}}}";

    [Fact]
    public void ProgressLoadsIntoTheGameScene()
    {
        using var play = new Play(1);
        play.Settle();
        // The stored 120 coins show as 620, and the day and these coins are copied into
        // PlayerPrefs.
        Assert.Equal(new[] { "Day #3", "Username: ana", "620", "40" }, new[] { Play.Text("Day"), Play.Text("PlayerName"), Play.Text("Coins"), Play.Text("RP") });
        // Each cost follows the loaded level: speed 1 costs 30, stamina 2 costs 35, coin level 1
        // costs 5 reputation points, and a false dash shows "Locked".
        Assert.Equal(new[] { "Level 1", "Cost: 30 coins", "Level 2", "Cost: 35 coins", "Level 1", "Cost: 5 Rep. Pts.", "Locked" },
            new[] { "SpeedLevel", "SpeedCost", "StaminaLevel", "StaminaCost", "CoinLevel", "CoinCost", "DashLevel" }.Select(Play.Text));
        // Only the model of the stored character, number 2, is shown.
        Assert.True(Play.Shown("Character2"));
        Assert.False(Play.Shown("Character0") || Play.Shown("Character3"));
        Assert.Equal((3, 620), (PlayerPrefs.GetInt("user_day"), PlayerPrefs.GetInt("user_coinsStatic")));
    }

    [Fact]
    public void SkillsAtTwentyShowMaxAndTheDashUnlocked()
    {
        using var play = new Play(1, Record(skills: @"""speed"": ""20"", ""dash"": ""True"", ""stamina"": ""25"", ""coinLevel"": ""20"""));
        play.Settle();
        // Levels at their caps, 20 for speed and coins and 25 for stamina, get a "[MAX]" tag, and
        // every cost reads "---".
        Assert.Equal(new[] { "Level 20[MAX]", "Cost: ---", "Level 25[MAX]", "Cost: ---", "Level 20[MAX]", "Cost: ---", "Unlocked", "Cost: ---" },
            new[] { "SpeedLevel", "SpeedCost", "StaminaLevel", "StaminaCost", "CoinLevel", "CoinCost", "DashLevel", "DashCost" }.Select(Play.Text));
    }

    [Fact]
    public void AFailedRequestReturnsToTheMenuShowingTheStoredDay()
    {
        // A null database makes the request fail: the failure is logged and scene 0 loads, and the
        // Day label, fetched before Settle, shows day 7 from the prefs.
        using var play = new Play(1, null, @"{""Int"": {""user_day"": 7}}");
        TMP_Text day = Play.Get<TMP_Text>("Day");
        play.Settle();
        Assert.Equal("Day #7", day.text);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("Failed to get Coins", play.Output);
    }

    [Fact]
    public void NoRecordABadDayOrACharacterOutOfRangeReloadsTheGame()
    {
        // An empty database, day 0 and character 9 each make scene 1 load again; the first two
        // also set the stored day to 1.
        foreach (string database in new[] { "{}", Record(day: "0"), Record(character: "9") })
        {
            using var play = new Play(1, database);
            GameObject before = Play.Object("Coins");
            play.Settle();
            Assert.True(before == null);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            if (!database.Contains(@"""9"""))
                Assert.Equal(1, PlayerPrefs.GetInt("user_day"));
        }
    }

    [Fact]
    public void OnlyStoredQualities0To2AreApplied()
    {
        // Quality 2 from the prefs is applied; 5 is out of range and leaves level 0.
        using (new Play(1, prefs: @"{""Int"": {""user_quality"": 2}}"))
            Assert.Equal(2, QualitySettings.GetQualityLevel());
        using (new Play(1, prefs: @"{""Int"": {""user_quality"": 5}}"))
            Assert.Equal(0, QualitySettings.GetQualityLevel());
    }
}
