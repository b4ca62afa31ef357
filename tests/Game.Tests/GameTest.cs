using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, with PlayerPrefs in a folder of its own, and drives the
/// game by frames and key presses as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float FrameTime = 1f / 60f;
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(folder);
        PlayerPrefs.path = Path.Combine(folder, "PlayerPrefs.txt");
        Globals.fading = false;
        PersistentData.isDataInitialized = false;
        Globals.selectedChar = 1;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }

    /// <summary>Builds the cross-scene services and loads the scene as the host fills it.</summary>
    protected static void Load(Globals.SceneName scene)
    {
        Scenes.BuildServices();
        SceneManager.sceneLoaded += Scenes.Fill;
        SceneManager.LoadScene(scene.ToString());
        Engine.Step(FrameTime);
    }

    /// <summary>Loads the scene and waits for its fade-in, which holds menus, the timer and the player's input.</summary>
    protected static void Open(Globals.SceneName scene)
    {
        Load(scene);
        Run(1.6f);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Forgets the progress held in memory and loads it from PlayerPrefs' file, as after a restart of the program.</summary>
    protected static void LoadAfterRestart()
    {
        PersistentData.InitializeData();
        Globals.highscore_arcade = 0;
        PlayerPrefs.path = PlayerPrefs.path;    // read the file again
        Persistence.Load("test");
    }

    protected static int Count<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Length;
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++) Engine.Step(FrameTime);
    }

    protected static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(FrameTime);
        Input.ReleaseKey(key);
    }

    protected static string TextOf(string objectName)
    {
        return UnityEngine.Object.FindObjectsOfType<TextMesh>().Single(t => t.name == objectName).text;
    }
}
