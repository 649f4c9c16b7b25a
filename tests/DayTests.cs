// Scene 1's day: TimeController's clock, lights and rewind, CountdownTimer, EndOfDay, GameSceneTransition.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DayTests
{
    /// <summary>
    /// The clock label parsed as a 12-hour time such as "08:30 AM" and reduced to its time of day.
    /// </summary>
    private static TimeSpan Clock => DateTime.ParseExact(Play.Text("Clock"), "hh:mm tt", CultureInfo.InvariantCulture).TimeOfDay;

    [Fact]
    public void TheClockRunsFromSevenOnceTheCountdownIsOverAndTheLightsFollow()
    {
        using var play = new Play(1);
        play.Do("wait 4.8");
        // The clock holds at 7:00 while the countdown runs, which ends about 5 s in; 37.5 s later
        // it reads about 8:30, so each real second is about 2.4 game minutes.
        Assert.Equal(TimeSpan.FromHours(7), Clock);
        play.Do("wait 37.7");
        Assert.InRange(Clock, new TimeSpan(8, 29, 0), new TimeSpan(8, 31, 0));
        // The sun has turned 37.5 of its 180 degrees: the curve gives (sin 37.5° + 1) / 2.
        Assert.Equal(0.80f, Play.Get<Light>("Sun").intensity, 0.01f);
        Assert.Equal(0.10f, Play.Get<Light>("Moon").intensity, 0.01f);
        Assert.Equal(0.8f * 0.80f + 0.1f * 0.20f, RenderSettings.ambientLight.r, 0.01f);
    }

    [Fact]
    public void TheCountdownShowsFiveSecondsRoundedUpThenHides()
    {
        using var play = new Play(1);
        // The countdown label rounds the time left up: 4.9 s shows 5, 0.9 s shows 1, and the panel
        // is hidden once the time runs out.
        play.Do("wait 0.1");
        Assert.Equal("5", Play.Text("CountdownText"));
        play.Do("wait 4");
        Assert.Equal("1", Play.Text("CountdownText"));
        play.Do("wait 1.1");
        Assert.False(Play.Shown("CountdownPanel"));
    }

    [Fact]
    public void RewindGoesTwoHoursBackOnceWithTwoHundredCoins()
    {
        using var play = new Play(1);
        // Settle loads the record first; after 60 s at about 2.4 minutes a second the clock is
        // past 9:00, which leaves room to go back two hours.
        play.Settle();
        play.Do("wait 60");
        TimeSpan before = Clock;
        play.Do("click Rewind");
        // Rewind puts the clock back by just under two hours, since the frame that passes adds
        // time, and marks the rewind as used; a second press is refused and time keeps going.
        Assert.InRange(before - Clock, new TimeSpan(1, 59, 0), new TimeSpan(2, 0, 0));
        Assert.Equal("Rewinded", Play.Text("Marker"));
        before = Clock;
        play.Do("click Rewind");
        Assert.True(Clock >= before);
    }

    [Fact]
    public void RewindIsRefusedUnderTwoHundredCoins()
    {
        // Stored coins of -350 leave fewer than the 200 a rewind costs, so the clock is not moved
        // back and the marker reads "Once a Day".
        using var play = new Play(1, Play.Record.Replace(@"""120""", @"""-350"""));
        play.Settle();
        play.Do("wait 30");
        TimeSpan before = Clock;
        play.Do("click Rewind");
        Assert.True(Clock >= before);
        Assert.Equal("Once a Day", Play.Text("Marker"));
    }

    [Fact]
    public void AtSevenPmTheSummaryShowsTheDayAndNextDaySavesProgress()
    {
        using var play = new Play(1);
        play.Settle();
        // Serve and reject one customer, convert 100 coins at the converter 16 units to the left,
        // then wait until 7 pm ends the day.
        play.Do("move Player 0 0 2", "key E", "click Reject", "move Player -16 0 0", "key E", "type CoinInput 100", "click Convert", "wait 305");
        Assert.True(Play.Shown("DaySummaryPanel"));
        // Converting 100 coins counts as -100 coins earned and 10 RP earned; the failed-order
        // count in PlayerPrefs is reset to 0 once the summary shows.
        Assert.Equal(new[] { "Day 3 Completed!", "Coins Earned: -100", "RP Earned: 10", "Orders Delivered: 0", "Orders Failed/Rejected: 1" },
            new[] { "DayCompleted", "CoinsEarned", "RPEarned", "OrdersDelivered", "OrdersFailed" }.Select(Play.Text));
        Assert.Equal(0, PlayerPrefs.GetInt("user_failedOrder"));
        play.Do("click Next Day", "wait 0.5");
        // Next Day saves the record: coins lower by the 100 converted, reputation higher by the 10
        // RP gained, the day advanced from 3 to 4, and the skills as they were loaded.
        var user = play.Database["uid1"];
        Assert.Equal(new[] { "520", "50", "4", "1", "False", "2", "1" },
            new[] { user["Items"]["coins"], user["Items"]["reputation"], user["day"], user["Skills"]["speed"], user["Skills"]["dash"],
                user["Skills"]["stamina"], user["Skills"]["coinLevel"] }.Select(node => (string)node));
        play.Do("wait 1");
        Assert.False(Play.Shown("DaySummaryPanel"));
    }

    [Fact]
    public void SceneButtonsFadeAndReloadTheGameOrGoHome()
    {
        using var play = new Play(1);
        GameObject before = Play.Object("Coins");
        // Restart fades out first: the scene's objects still exist 1.1 s after the click and are
        // gone 0.3 s later, with scene 1 loaded again; Home leads to scene 0 within 1.5 s.
        play.Do("click Restart", "wait 1.1");
        Assert.False(before == null);
        play.Do("wait 0.3");
        Assert.True(before == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        play.Do("click Home", "wait 1.5");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
