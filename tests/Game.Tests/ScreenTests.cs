using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void PrologueTypesEachLineWrappedGoesOnWithConfirmAndEndsOnTheTitle()
    {
        Load(Globals.SceneName.Scene_0001_Prologue);
        CutscenePrologueController cutscene = UnityEngine.Object.FindObjectOfType<CutscenePrologueController>();
        Run(14f);
        Assert.Equal(TextMeshController.ResolveTextSize(cutscene.dialogMessages[0].dialogText, 24), TextOf("General Text"));
        Assert.Contains("\n", TextOf("General Text"));

        Press(KeyCode.Return);
        Run(4f);
        Assert.Equal(TextMeshController.ResolveTextSize(cutscene.dialogMessages[1].dialogText, 24), TextOf("Soldier Text"));

        Press(KeyCode.Return);
        Run(1f);
        Assert.Equal("Scene_0002_TitleScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TitleScreenShowsTheSavedHighscoreAndTheChosenEntryLoadsItsScene()
    {
        PersistentData.InitializeData();
        Globals.highscore_arcade = 1234;
        Persistence.Save("test");
        PersistentData.isDataInitialized = false;
        Globals.highscore_arcade = 0;

        Load(Globals.SceneName.Scene_0002_TitleScreen);
        Run(8f);
        Assert.Equal("HIGHSCORE: 00001234", TextOf("Highscore"));
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<MenuEntry>().Length);

        Press(KeyCode.DownArrow);
        Run(0.1f);
        Press(KeyCode.Return);
        Run(2f);
        Assert.Equal("Scene_0003_HowToPlay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HostStartsAtThePrologueAndTypedKeysReachTheTitleMenuAndQuit()
    {
        string input = string.Join("\n", new string('\n', 4) + "Escape" + new string('\n', 16), "DownArrow", "", "DownArrow", "", "DownArrow", "", "DownArrow", "", "Return", "", "", "", "") + "\n";
        StringWriter output = new StringWriter();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
        }
        string shown = output.ToString();
        Assert.Contains("== Scene_0001_Prologue", shown);
        Assert.Contains("== Scene_0002_TitleScreen", shown);
        Assert.Contains("[Label] QUIT", shown);
        Assert.Contains("[Highscore] HIGHSCORE: 000", shown);
        Assert.EndsWith("== quit" + Environment.NewLine, shown);
    }
}
