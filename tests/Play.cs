// A game as the start plays it: a fresh PlayerPrefs file, the database stand-in on a loopback port with
// DATABASE_URL pointing at it, the host's scenes, and the player's actions; the console is captured.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test creates one instance in a using block; its Dispose undoes the process-wide changes,
/// and the assembly attribute stops tests from overlapping them.
/// </summary>
public sealed class Play : IDisposable
{
    /// <summary>
    /// One user keyed by uid1 with every value a string; tests alter it by replacing a quoted
    /// value, such as the coins "120" or the reputation "40".
    /// </summary>
    public const string Record = @"{""uid1"": {""username"": ""ana"", ""character"": ""2"", ""day"": ""3"",
        ""Items"": {""coins"": ""120"", ""reputation"": ""40""},
        ""Skills"": {""speed"": ""1"", ""dash"": ""False"", ""stamina"": ""2"", ""coinLevel"": ""1""}}}";

    /// <summary>
    /// A GUID makes the folder unique per instance, so the prefs and database files of one run
    /// never mix with another's.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter console = new StringWriter();
    private readonly TextWriter realConsole = Console.Out;
    private Process server;

    public string DatabaseFile => Path.Combine(folder, "database.json");
    public string PrefsFile => Path.Combine(folder, "PlayerPrefs.json");

    /// <summary>
    /// Signs the player in as the sign-in service would and loads the scene; database null: no server;
    /// culture: the device's ("" invariant).
    /// </summary>
    public Play(int scene, string database = Record, string prefs = null, string culture = "")
    {
        Directory.CreateDirectory(folder);
        // An empty name gives the invariant culture.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(culture);
        // Without explicit prefs the player is signed in as ana with no duplicate flag.
        File.WriteAllText(PrefsFile, prefs ?? @"{""String"": {""user_localId"": ""uid1"", ""user_idToken"": ""t"", ""user_username"": ""ana""}}");
        // The file, the environment variables and the console redirection are all set before the
        // scene loads below, so anything read or printed while it loads belongs to this instance.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        int port = FreePort();
        Environment.SetEnvironmentVariable("DATABASE_URL", $"http://127.0.0.1:{port}");
        if (database != null)
            StartServer(port, database);
        Console.SetOut(console);
        Engine.Reset();
        Host.Register();
        Engine.LoadScene(scene);
    }

    private static int FreePort()
    {
        // Binding port 0 lets the system pick a free loopback port, which is released again so the
        // server process can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private void StartServer(int port, string database)
    {
        File.WriteAllText(DatabaseFile, database);
        string dll = Path.Combine(AppContext.BaseDirectory, "DatabaseServer.dll");
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port} \"{DatabaseFile}\"") { RedirectStandardOutput = true });
        // Blocks until the server prints its first line, so the scene never loads before the
        // process has produced output.
        server.StandardOutput.ReadLine();
    }

    public void Do(params string[] actions)
    {
        // Actions run strictly in order, each finishing in Host before the next starts.
        foreach (string action in actions)
            Host.Do(action);
    }

    /// <summary>Lets the replies to the requests in flight arrive.</summary>
    public void Settle() => Engine.Run(1);

    /// <summary>
    /// Object, Get and Shown use GameObject.Find, which returns only active objects, so Get throws
    /// on a hidden one; Any scans Engine.Objects including inactive ones and throws when no name
    /// matches.
    /// </summary>
    public static GameObject Object(string name) => GameObject.Find(name);
    public static GameObject Any(string name) => System.Linq.Enumerable.First(Engine.Objects, go => go.name == name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Any(name).GetComponent<TMP_Text>().text;
    public static bool Shown(string name) => GameObject.Find(name) != null;
    public static T The<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public string Output => console.ToString();
    /// <summary>
    /// Re-parsed on every access, so it shows what the server has written since.
    /// </summary>
    public JsonNode Database => JsonNode.Parse(File.ReadAllText(DatabaseFile));
    public string Prefs => File.ReadAllText(PrefsFile);

    public void Dispose()
    {
        // The console is restored first so later output goes to the real one even if the steps
        // below throw; the server is waited for before the folder holding its database file is
        // deleted.
        Console.SetOut(realConsole);
        server?.Kill();
        server?.WaitForExit();
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
