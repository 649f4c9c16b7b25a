// Build index 0, "MainMenu": the start menu with sign-up, play, reset and the settings panel.
using UnityEngine;
using UnityEngine.UI;
using B = Build;

internal static class MenuScene
{
    public static void Build()
    {
        B.Audio();
        B.EventSystem();
        var firebase = B.Add<FirebaseController>(B.Obj("FirebaseController"));

        GameObject canvas = B.Obj("Canvas");

        // Sign-up: the username, the character (sign-in and the character picker are a service this
        // project does not rebuild, so a dropdown stands in: 0 = none, 1..6), Save & Play.
        var username = B.Input("Username", canvas);
        B.Dropdown("Character", canvas, value => firebase.characterSelected = value,
            "None", "Character 1", "Character 2", "Character 3", "Character 4", "Character 5", "Character 6");
        Button savePlay = B.Button("Save & Play", canvas);
        Button play = B.Button("Play", canvas);
        Button resetProgress = B.Button("Reset Progress", canvas);

        // Settings panel, opened by "Settings".
        GameObject settingsPanel = B.Obj("SettingsPanel", canvas, active: false);
        MenuButton menu = null;
        Slider music = B.Slider("MusicSlider", settingsPanel, 0.0001f, 1f, 1f, _ => menu.SetMusicVolume());
        Slider sfx = B.Slider("SFXSlider", settingsPanel, 0.0001f, 1f, 1f, _ => menu.SetSFXVolume());
        var quality = B.Dropdown("QualityDropdown", settingsPanel, value => menu.SetQuality(value), "Low", "Medium", "High");
        GameObject menuObject = B.Obj("MenuButton", canvas);
        menu = B.Add<MenuButton>(menuObject, ("MainMenuPanel", settingsPanel), ("audioMixer", Host.Mixer),
            ("musicSlider", music), ("sfxSlider", sfx));
        B.Add<Graphics>(menuObject, ("graphicsDropdown", quality));
        B.Button("Close", settingsPanel, menu.CloseSettings);
        B.Button("Settings", canvas, menu.OpenSettings);
        B.Button("Back", canvas, menu.BackMainMenu);
        B.Button("Retry", canvas, menu.Retry);

        // The cover, on top of everything, black and opaque at start.
        Image black = B.Image("BlackImage", canvas);
        black.color = new Color(0, 0, 0, 1);

        GameObject levelChanger = B.Obj("LevelChanger", canvas);
        B.Add<LevelChanger>(levelChanger, ("animator", levelChanger.AddComponent<Animator>()),
            ("playButton", play), ("savePlayButton", savePlay), ("Username", username),
            ("BlackImage", black.gameObject), ("resetProgress", resetProgress));
    }
}
