// The host: does the engine's part to start the game. It runs the frame loop at 60 frames per second of
// game time, turns each line of standard input into a key press, and prints each scene load and each
// TextMesh text that changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float FrameTime = 1f / 60f;
    static bool sceneLoaded;
    static readonly Dictionary<TextMesh, string> shownTexts = new Dictionary<TextMesh, string>(ReferenceEqualityComparer.Instance);

    public static int Main()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("== " + scene.name);
            sceneLoaded = true;
        };
        Scenes.Start();
        Run(1);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "")
            {
                Run(30);
            }
            else if (Enum.TryParse(line, out KeyCode key))
            {
                Input.PressKey(key);
                Run(1);
                Input.ReleaseKey(key);
            }
            else
            {
                Console.WriteLine("(unknown key: " + line + ")");
            }
        }
        Console.WriteLine(Application.quitRequested ? "== quit" : "== end of input");
        return 0;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Step(FrameTime);
        }
        // A new scene's objects are shown after their first frame, once their Start has run.
        if (sceneLoaded && !Application.quitRequested)
        {
            sceneLoaded = false;
            Engine.Step(FrameTime);
        }
        foreach (TextMesh textMesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            if (!shownTexts.TryGetValue(textMesh, out string shown) || shown != textMesh.text)
            {
                shownTexts[textMesh] = textMesh.text;
                if (textMesh.text != "") Console.WriteLine("[" + textMesh.name + "] " + textMesh.text);
            }
        }
    }
}
