/*
 * Shared base for the test classes. Before every test the constructor clears scenes, saved prefs
 * and sent analytics events, and resets the documents folder, data path, reachability, app
 * version, ad and purchase state. After the test, Dispose ends every power-up type and unloads.
 * Parallel test runs are switched off for the whole assembly because all of this is static shared
 * state. The helpers advance frames, serve edited copies of the settings documents, open the
 * power-ups panel and look up cells, pins and bars.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Core.Ads;
using Core.Analytics;
using Kanga;
using Kanga.Market;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with nothing loaded, nothing saved and the stand-ins as the host leaves them.
/// </summary>
public abstract class TestBase : IDisposable
{
    /// <summary>
    /// This is captured once when the type loads, before any test changes Server.DocumentsPath, so
    /// every test can return to the shipped documents after ServeSettings or an empty folder
    /// replaced them.
    /// </summary>
    static readonly string s_shippedDocuments = Server.DocumentsPath;

    protected TestBase()
    {
        Host.Unload();
        PlayerPrefs.DeleteAll();
        Server.DocumentsPath = s_shippedDocuments;
        // A new temporary folder for each test keeps files saved by one test out of the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("falafel-test").FullName;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.version = "1.0.0";
        AdsManager.Instance.SetRewardAdAvailable(true);
        InventoryItemManager.Instance.SetOwnedForTest("double_revenue", false);
        Dispatcher.SentEvents.Clear();
    }

    /// <summary>
    /// Running power-ups end before the scene goes, so their static multipliers do not carry over.
    /// </summary>
    public void Dispose()
    {
        foreach (ScriptablePowerUp.Type type in Enum.GetValues<ScriptablePowerUp.Type>())
        {
            GameplayEvents.SendPowerUpActivated(type, false);
        }
        Host.Unload();
    }

    /// <summary>
    /// Advances count frames of dt seconds each; for example, Frames(30) is three seconds of game
    /// time at the default 0.1.
    /// </summary>
    protected static void Frames(int count, float dt = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(dt);
        }
    }

    /// <summary>
    /// Serves a copy of the shipped documents with the "game" settings edited.
    /// </summary>
    protected static void ServeSettings(Action<JsonNode> edit)
    {
        // Each call copies into a new temporary folder, so edits never touch the shipped files and
        // earlier edits do not stack; relative paths keep the subfolders intact.
        string folder = Directory.CreateTempSubdirectory("falafel-docs").FullName;
        foreach (string file in Directory.GetFiles(s_shippedDocuments, "*.json", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(s_shippedDocuments, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string game = Path.Combine(folder, "game.json");
        JsonNode settings = JsonNode.Parse(File.ReadAllText(game));
        // game.json holds an array, and the edit is applied to its first element.
        edit(settings[0]);
        File.WriteAllText(game, settings.ToJsonString());
        // Only the path changes here; the new values are read at the next scene build or settings
        // fetch.
        Server.DocumentsPath = folder;
    }

    protected static Scene BuildWithPowerUpsOpen()
    {
        Scene scene = Scene.Build();
        Frames(1);
        scene.powerUpsButton.onClick.Invoke();
        return scene;
    }

    protected static PowerUpCell PowerUpCell(Scene scene, ScriptablePowerUp.Type type)
    {
        return scene.Cells<PowerUpCell>(scene.powerUpsView).First(cell => cell.GetPowerUpType() == type);
    }

    protected static void HitPin(Scene scene, Ball ball)
    {
        Scene.Collide(ball.gameObject, scene.pins[0].gameObject, scene.pins[0].transform.position, new Vector2(0, 1));
    }

    protected static PowerUpBar[] Bars(Scene scene)
    {
        return scene.powerUpCounters.GetComponentsInChildren<PowerUpBar>();
    }
}
