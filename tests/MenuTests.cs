// Scene 0, the main menu: LevelChanger's buttons and cover, MenuButton's settings, Graphics' stored quality.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Builds the signed-in PlayerPrefs JSON that Play writes to disk; the doubled braces become
    /// literal braces, and the duplicate flag is inserted as given, so an empty argument stores an
    /// empty string rather than leaving the key out.
    /// </summary>
    private static string SignedIn(string duplicate) =>
        $@"{{""String"": {{""user_localId"": ""uid1"", ""user_idToken"": ""t"", ""user_username"": ""ana"", ""user_usernameDuplicate"": ""{duplicate}""}}}}";

    /// <summary>
    /// Reads the build index of the scene active right now, so it changes as soon as a load
    /// completes.
    /// </summary>
    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void PlayFadesOutAndOpensTheGame()
    {
        using var play = new Play(0, prefs: SignedIn("false"));
        // The scene is still 0 at 1.6 s after the click and is 1 at 1.9 s, so the load is expected
        // to land between those two waits, after the fade.
        play.Do("wait 0.2", "click Play", "wait 1.6");
        Assert.Equal(new[] { "FadeOut" }, Play.Get<Animator>("LevelChanger").triggers);
        Assert.Equal(0, Scene);
        play.Do("wait 0.3");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void PlayAndSaveAndPlayAreWiredOnlyWhenTheirConditionsHold()
    {
        using (var duplicate = new Play(0, prefs: SignedIn("true")))
        {
            // With the duplicate flag "true", a username and a character are both supplied and the
            // menu still must not leave scene 0.
            duplicate.Do("wait 0.2", "click Play", "type Username ana", "set Character 3", "wait 0.2", "click Save & Play", "wait 2");
            Assert.Equal(0, Scene);
        }
        using var play = new Play(0, prefs: SignedIn(""));
        // A username alone is not enough: with no character chosen the button must not start the
        // fade or the load.
        play.Do("type Username bob", "wait 0.2", "click Save & Play", "wait 2");
        Assert.Equal(0, Scene);
        play.Do("set Character 3", "wait 0.2", "click Save & Play");
        Assert.Equal(new[] { "FadeOut" }, Play.Get<Animator>("LevelChanger").triggers);
        play.Do("wait 2");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void ResetProgressReloadsTheMenuAfterTheFade()
    {
        // Database null starts no server, though DATABASE_URL still points at a port.
        using var play = new Play(0, null);
        GameObject before = Play.Object("Play");
        play.Do("click Reset Progress", "wait 1.6");
        // Unity's overloaded == reports a destroyed object as null, so the old Play button
        // surviving at 1.6 s and vanishing by 1.9 s shows the menu reloaded after the fade.
        Assert.False(before == null);
        play.Do("wait 0.3");
        Assert.True(before == null);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void TheBlackCoverGoesOnceOpaqueForFiveSecondsRunning()
    {
        using var play = new Play(0, null);
        play.Do("wait 3");
        // The half-alpha colour at 3 s must not count; only the opaque colour set at 3.2 s starts
        // the timer, so the cover is expected to hide between 8.0 s and 8.4 s.
        Play.Get<Image>("BlackImage").color = new Color(0, 0, 0, 0.5f);
        play.Do("wait 0.2");
        Play.Get<Image>("BlackImage").color = Color.black;
        play.Do("wait 4.8");
        Assert.True(Play.Shown("BlackImage"));
        play.Do("wait 0.4");
        Assert.False(Play.Shown("BlackImage"));
    }

    [Fact]
    public void SettingsOpenCloseClickAndSetTheMixerAndQuality()
    {
        using var play = new Play(0, null);
        play.Do("click Settings");
        Assert.True(Play.Shown("SettingsPanel"));
        play.Do("set MusicSlider 0.1", "set SFXSlider 0.01", "set QualityDropdown 1", "click Close", "click Back", "click Retry");
        Assert.False(Play.Shown("SettingsPanel"));
        // Splitting on the marker yields one more piece than there are matches; the four clicks
        // are Settings, Close, Back and Retry, while slider and dropdown changes play none.
        Assert.Equal(4, play.Output.Split("Sound: Click").Length - 1);
        Host.Mixer.GetFloat("Music", out float music);
        Host.Mixer.GetFloat("SFX", out float sfx);
        // The asserted decibels match 20·log10 of the slider values: 0.1 gives -20 and 0.01 gives
        // -40.
        Assert.Equal((-20f, -40f), (music, sfx));
        Assert.Equal((0.1f, 0.01f), (PlayerPrefs.GetFloat("user_music"), PlayerPrefs.GetFloat("user_sfx")));
        Assert.Equal((1, 1), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("user_quality")));
    }

    [Fact]
    public void StoredVolumesAreAppliedAtStartAndMissingOnesStored()
    {
        // The third argument replaces the default signed-in prefs, so this run starts with only
        // the two stored volumes.
        using (var play = new Play(0, null, @"{""Float"": {""user_music"": 0.1, ""user_sfx"": 0.01}}"))
        {
            play.Do("wait 0.1");
            Host.Mixer.GetFloat("Music", out float music);
            Host.Mixer.GetFloat("SFX", out float sfx);
            Assert.Equal((-20f, -40f), (music, sfx));
        }
        using (var play = new Play(0, null))
        {
            play.Do("wait 0.1");
            Host.Mixer.GetFloat("Music", out float music);
            // With nothing stored the volume defaults to 1, and 20·log10(1) is 0 dB.
            Assert.Equal(0f, music);
            // Prefs reads the file on disk, so this passes only once the default has been written
            // out.
            Assert.Contains("\"user_music\": 1", play.Prefs);
        }
    }

    [Fact]
    public void StoredQualityIsAppliedAtStartAndTheDropdownSynced()
    {
        using var play = new Play(0, null, @"{""Int"": {""user_quality"": 2}}");
        // Opening Settings first matters because GameObject.Find below sees only active objects.
        play.Do("click Settings");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(2, Play.Get<TMP_Dropdown>("QualityDropdown").value);
    }
}
