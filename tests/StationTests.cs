// Scene 1's stations: the four interactions by proximity, Converter, CompleteGame and Thanks.
using UnityEngine;
using Xunit;

public class StationTests
{
    [Fact]
    public void EachStationPromptsInRangeOpensOnEAndClosesBack()
    {
        using var play = new Play(1);
        // Each row holds the player position, the prompt's name prefix, the expected prompt text,
        // the panel and its close button.
        var stations = new[]
        {
            ("0 0 2", "Inventory", "Press E to interact with Inventory", "CustomerPanel", "Close"),
            ("18 0 0", "Library", "Press E to Open Library", "GuidePanel", "Close Guide"),
            ("-16 0 0", "Converter", "Press E to Convert Coins to RP", "ConverterPanel", "Close Converter"),
            ("0 0 29", "Manager", "Press E to interact with Manager", "ManagerPanel", "Close Manager"),
        };
        foreach (var (place, prompt, text, panel, close) in stations)
        {
            play.Do("move Player " + place);
            Assert.Equal(text, Play.Text(prompt + "PromptText"));
            play.Do("key E");
            // Opening a panel hides the station's prompt, and closing it must bring the prompt
            // back while the player is still in range.
            Assert.True(Play.Shown(panel) && !Play.Shown(prompt + "Prompt"));
            play.Do("click " + close);
            Assert.True(!Play.Shown(panel) && Play.Shown(prompt + "Prompt"));
            // z = -20 is out of range of every station, so the loop starts each station with no
            // prompt shown.
            play.Do("move Player 0 0 -20");
            Assert.False(Play.Shown(prompt + "Prompt"));
        }
        // Four clicks, one per station, since key presses play no click sound.
        Assert.Equal(4, play.Output.Split("Sound: Click").Length - 1);
    }

    [Fact]
    public void ConvertingTurnsCoinsIntoATenthInRP()
    {
        // The de-DE culture checks that numbers read back with a comma as the thousands separator
        // whatever the device's culture.
        using var play = new Play(1, Play.Record.Replace(@"""120""", @"""11000"""), culture: "de-DE");
        play.Settle();
        play.Do("move Player -16 0 0", "key E", "type CoinInput 125");
        // 125 coins preview as 12 RP, the tenth with the remainder dropped.
        Assert.Equal("12", Play.Text("RPPreview"));
        play.Do("click Convert");
        // Both tests read 500 more coins than the record holds (120 shows as 620), so 11000
        // becomes 11500, less 125 is 11375, and RP goes from 40 to 52.
        Assert.Equal(("11,375", "52", "Log: Coins converted successfully!"), (Play.Text("Coins"), Play.Text("RP"), Play.Text("ConverterLog")));
        Assert.Contains("Sound: Correct", play.Output);
        // Totals of a thousand or more read back the same whatever the device's culture.
        play.Do("type CoinInput 10000", "click Convert");
        // 11375 - 10000 = 1375 coins and 52 + 1000 = 1052 RP.
        Assert.Equal(("1,375", "1,052"), (Play.Text("Coins"), Play.Text("RP")));
    }

    [Fact]
    public void ConvertingNeedsTenCoinsAndEnoughCoins()
    {
        using var play = new Play(1);
        play.Settle();
        play.Do("move Player -16 0 0", "key E", "type CoinInput 5");
        // Under 10 coins no preview is shown at all.
        Assert.False(Play.Shown("RPPreview"));
        play.Do("click Convert");
        Assert.Equal("Log: The minimum conversion is 10 coins", Play.Text("ConverterLog"));
        play.Do("type CoinInput 1000", "click Convert");
        Assert.Equal("Log: You don’t have enough coins to convert at the moment", Play.Text("ConverterLog"));
        // Neither refused conversion changes the totals: 620 coins and 40 RP.
        Assert.Equal(("620", "40"), (Play.Text("Coins"), Play.Text("RP")));
        Assert.Contains("Sound: Wrong", play.Output);
    }

    [Fact]
    public void CompletingTheGameSpendsAThousandRPShowsTheCreditsAndSavesIt()
    {
        using var play = new Play(1, Play.Record.Replace(@"""40""", @"""2250"""), culture: "de-DE");
        play.Settle();
        play.Do("move Player 0 0 29", "key E", "click Complete Game", "wait 0.5");
        // 2250 - 1000 leaves 1250 RP.
        Assert.Equal("1,250", Play.Text("RP"));
        // Day 3 and the name come from the record loaded from the database.
        Assert.Equal(("You have completed the game in Day#3", "Dear Player ana,"), (Play.Text("ThanksDay"), Play.Text("ThanksName")));
        Assert.Equal("true", (string)play.Database["uid1"]["complete"]);
        Assert.Equal("true", PlayerPrefs.GetString("user_complete"));
        Assert.Contains("Sound: Correct", play.Output);
    }

    [Fact]
    public void CompletingIsRefusedUnderAThousandRP()
    {
        using var play = new Play(1, Play.Record.Replace(@"""40""", @"""999"""));
        play.Settle();
        play.Do("move Player 0 0 29", "key E", "click Complete Game", "wait 0.5");
        // At 999 RP the ShortRP message appears instead of the credits, and nothing is spent or
        // saved.
        Assert.True(Play.Shown("ShortRP") && !Play.Shown("EndingCredits"));
        Assert.Equal("999", Play.Text("RP"));
        Assert.Null(play.Database["uid1"]["complete"]);
        Assert.Contains("Sound: Wrong", play.Output);
    }
}
