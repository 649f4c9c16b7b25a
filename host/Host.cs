// The console host: it does the Unity player's part. It registers the two scenes, loads the one named
// on the command line, and plays the player's actions read from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>The project's audio mixer asset, shared by the scenes like an asset.</summary>
    public static AudioMixer Mixer;

    /// <summary>Registers the scenes as build indexes 0 ("MainMenu") and 1 ("Game").</summary>
    public static void Register()
    {
        Mixer = new AudioMixer { name = "AudioMixer" };
        Engine.RegisterScene(0, "MainMenu", MenuScene.Build);
        Engine.RegisterScene(1, "Game", GameScene.Build);
    }

    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = Invariant;
        int scene = 0;
        if (args.Length > 0 && !(int.TryParse(args[0], out scene) && scene >= 0 && scene <= 1))
        {
            Console.Error.WriteLine("usage: Host [SCENE]   (SCENE: 0 = MainMenu, the default, or 1 = Game)");
            return 2;
        }
        Register();
        Engine.LoadScene(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
            Do(line);
        Debug.Flush();
        return 0;
    }

    /// <summary>Host output, after the console's pending repeat count so the transcript stays in order.</summary>
    internal static void Print(string line)
    {
        Debug.Flush();
        Console.WriteLine(line);
    }

    /// <summary>Runs one action line: wait, key, click, rclick, type, set, move or show; empty and # lines are skipped.</summary>
    public static void Do(string line)
    {
        line = line?.Trim() ?? "";
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        Print("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ')).Trim() : "";
        switch (words[0])
        {
            case "wait":
                if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, Invariant, out float seconds) && seconds >= 0)
                    Engine.Run(seconds);
                else
                    Print("Usage: wait SECONDS");
                break;
            case "key":
                Key(words.Skip(1).ToArray());
                break;
            case "click":
                Click(rest, PointerEventData.InputButton.Left);
                break;
            case "rclick":
                Click(rest, PointerEventData.InputButton.Right);
                break;
            case "type":
            {
                string[] parts = rest.Split(' ', 2);
                if (Active(parts[0]) is GameObject go)
                {
                    if (go.GetComponent<TMP_InputField>() is TMP_InputField input)
                        Act(go, () => input.text = parts.Length > 1 ? parts[1] : "");
                    else
                        Print($"{go.name} is not an input field");
                }
                break;
            }
            case "set":
                if (words.Length != 3)
                    Print("Usage: set NAME VALUE");
                else if (Active(words[1]) is GameObject target)
                {
                    if (target.GetComponent<Slider>() is Slider slider && float.TryParse(words[2], NumberStyles.Float, Invariant, out float f))
                        Act(target, () => slider.value = f);
                    else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown && int.TryParse(words[2], NumberStyles.Integer, Invariant, out int i))
                        Act(target, () => dropdown.value = i);
                    else
                        Print($"{target.name} has no slider or dropdown that takes {words[2]}");
                }
                break;
            case "move":
                float x = 0, y = 0, z = 0;
                if (words.Length != 5 || !float.TryParse(words[2], NumberStyles.Float, Invariant, out x)
                    || !float.TryParse(words[3], NumberStyles.Float, Invariant, out y) || !float.TryParse(words[4], NumberStyles.Float, Invariant, out z))
                    Print("Usage: move NAME X Y Z");
                else if (Active(words[1]) is GameObject moved)
                    Act(moved, () => moved.transform.position = new Vector3(x, y, z));
                break;
            case "show":
                Show();
                break;
            default:
                Print($"Unknown action: {words[0]} (actions: wait, key, click, rclick, type, set, move, show)");
                break;
        }
    }

    /// <summary>The active object of that name, or null after saying so.</summary>
    private static GameObject Active(string name)
    {
        GameObject go = name.Length > 0 ? GameObject.Find(name) : null;
        if (go == null)
            Print($"No active object named {name}");
        return go;
    }

    /// <summary>
    /// Does what the player did on an object, then one frame. As in Unity, the scene's EventSystem
    /// delivers it during that frame, after the Start of scripts that became active (a panel just
    /// opened) and before the other scripts' Update; an exception is logged and play goes on.
    /// </summary>
    private static void Act(GameObject target, Action action)
    {
        Dispatch.pending = () =>
        {
            if (target == null || !target.activeInHierarchy)
                Print($"No active object named {target?.name}");
            else
                action();
        };
        Engine.Frame();
        if (Dispatch.pending != null)
        {
            Dispatch.pending = null;
            Print("No EventSystem in the scene: nothing done");
        }
    }

    /// <summary>The host's part of the scene's "EventSystem" object: it delivers the player's action.</summary>
    internal sealed class Dispatch : MonoBehaviour
    {
        internal static Action pending;

        private void Update()
        {
            Action action = pending;
            pending = null;
            action?.Invoke();
        }
    }

    private static void Key(string[] names)
    {
        if (names.Length == 0)
        {
            Print("Usage: key NAME [NAME...]");
            return;
        }
        var keys = new KeyCode[names.Length];
        for (int i = 0; i < names.Length; i++)
            if (names[i].Any(char.IsLetter) is false || !Enum.TryParse(names[i], true, out keys[i]) || !Enum.IsDefined(keys[i]))
            {
                Print($"Unknown key {names[i]}");
                return;
            }
        foreach (KeyCode key in keys)
            Input.PressKey(key);
        Engine.Frame();
        // The keys stay held until the next frame, so the player's movement input reads them now.
        GameInput input = UnityEngine.Object.FindObjectOfType<GameInput>();
        Vector2 move = input != null ? input.GetMovementVectorNormalized() : Vector2.zero;
        if (move.x != 0 || move.y != 0)
            Print($"Player input: move ({move.x.ToString("0.00", Invariant)}, {move.y.ToString("0.00", Invariant)})");
    }

    private static void Click(string name, PointerEventData.InputButton button)
    {
        if (Active(name) is not GameObject go)
            return;
        if (button == PointerEventData.InputButton.Left && go.GetComponent<Button>() is Button b)
            Act(go, () => b.onClick.Invoke());
        else if (go.GetComponent<IPointerClickHandler>() is IPointerClickHandler handler)
            Act(go, () => handler.OnPointerClick(new PointerEventData(null) { button = button }));
        else
            Print($"{go.name} takes no {(button == PointerEventData.InputButton.Left ? "click" : "right click")}");
    }

    /// <summary>The scene's active objects with what they show, then the settings and the animators' triggers.</summary>
    private static void Show()
    {
        var inScene = new System.Collections.Generic.HashSet<GameObject>(Engine.Objects);
        foreach (GameObject go in Engine.Objects.Where(go => go.transform.parent == null))
            ShowTree(go, 0, go.name != "Canvas", inScene);
        Print("Quality: " + QualitySettings.GetQualityLevel());
        Print($"Mixer: Music {Volume("Music")}, SFX {Volume("SFX")}");
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
            if (go.GetComponent<Animator>() is Animator animator)
                Print($"Animator {go.name}: " + (animator.triggers.Count == 0 ? "no triggers"
                    : string.Join(", ", animator.triggers.GroupBy(t => t).Select(g => g.Count() == 1 ? g.Key : $"{g.Key} x{g.Count()}"))));
    }

    /// <summary>An active object on a line indented by its depth, with what it shows, then its children.</summary>
    private static void ShowTree(GameObject go, int depth, bool world, System.Collections.Generic.HashSet<GameObject> inScene)
    {
        if (!go.activeSelf || !inScene.Contains(go))
            return;
        string line = new string(' ', 2 * depth) + go.name;
        if (go.GetComponent<TMP_Text>() is TMP_Text text && text.enabled)
            line += $" \"{text.text}\"";
        if (go.GetComponent<TMP_InputField>() is TMP_InputField input)
            line += $" input \"{input.text}\"";
        if (go.GetComponent<Slider>() is Slider slider)
            line += " slider " + Number(slider.value);
        if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            line += $" dropdown {dropdown.value}"
                + (dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? $" ({dropdown.options[dropdown.value].text})" : "");
        if (go.GetComponent<Image>() is Image image)
            line += " image " + (image.sprite != null ? image.sprite.name : "none") + (image.color.a < 1 ? " alpha " + Number(image.color.a) : "");
        if (world)
        {
            Vector3 p = go.transform.position;
            line += $" @({Number(p.x)}, {Number(p.y)}, {Number(p.z)})";
        }
        Print(line);
        foreach (Transform child in go.transform)
            ShowTree(child.gameObject, depth + 1, world, inScene);
    }

    private static string Volume(string name) =>
        Mixer != null && Mixer.GetFloat(name, out float db) ? Number(db) + " dB" : "not set";

    private static string Number(float value)
    {
        string s = Math.Round(value, 2).ToString("0.##", Invariant);
        return s == "-0" ? "0" : s;
    }
}
