/*
 * Plays the game's scenes end to end under xunit. The tests step the engine by frames, press keys,
 * and check what each screen shows, which scene follows and what gets saved. Choose is the shared
 * menu helper: it moves down by relative steps from the current entry and then confirms. Several
 * tests reset statics such as Globals.highscore_arcade or PersistentData.isDataInitialized, so the
 * values shown must come from storage. The last test runs Program.Main with redirected console
 * streams to check the text host.
 */
using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>Moves down the menu, one press a step, and presses Return on the entry reached.</summary>
    internal static void Choose(int steps, KeyCode confirm = KeyCode.Return)
    {
        // One frame step after each press lets the menu read that press before the next one.
        // Choose(0) only confirms the entry already selected.
        for (int i = 0; i < steps; i++)
        {
            Press(KeyCode.DownArrow);
            Engine.Step(FrameTime);
        }
        Press(confirm);
        Engine.Step(FrameTime);
    }

    [Fact]
    public void PrologueTypesEachLineWrappedGoesOnWithConfirmAndEndsOnTheTitle()
    {
        Load(Globals.SceneName.Scene_0001_Prologue);
        CutscenePrologueController cutscene = UnityEngine.Object.FindObjectOfType<CutscenePrologueController>();
        // 18 s lets the first line finish typing. The shown text must equal that line wrapped at
        // width 24, and the newline check proves the wrap really split it.
        Run(18f);
        Assert.Equal(TextMeshController.ResolveTextSize(cutscene.dialogMessages[0].dialogText, 24), TextOf("General Text"));
        Assert.Contains("\n", TextOf("General Text"));

        // Return moves on to the next speaker's line. Return after the last line leaves for the
        // title screen.
        Press(KeyCode.Return);
        Run(4f);
        Assert.Equal(TextMeshController.ResolveTextSize(cutscene.dialogMessages[1].dialogText, 24), TextOf("Soldier Text"));

        Press(KeyCode.Return);
        Run(1f);
        Assert.Equal("Scene_0002_TitleScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PrologueShipExplodesThenGoesThenTheCaptionShows()
    {
        Load(Globals.SceneName.Scene_0001_Prologue);
        CutscenePrologueController cutscene = UnityEngine.Object.FindObjectOfType<CutscenePrologueController>();
        GameObject ship = cutscene.alienShip;
        // At 1.9 s no explosion exists. By 3.8 s between 3 and 10 exist while the ship is still
        // alive, and by 4.1 s the ship is destroyed. A destroyed Unity object compares false,
        // which Assert.False(ship) relies on.
        Run(1.9f);
        Assert.Equal(0, Count<Explosion16px>());
        Run(1.9f);
        Assert.True(ship);
        Assert.InRange(Count<Explosion16px>(), 3, 10);
        Run(0.3f);
        Assert.False(ship);
        // The explosion count is taken once the ship is gone, so the end can check that none are
        // added. The caption turns on between 5.8 s and 6.1 s.
        int explosions = Count<Explosion16px>();
        Run(1.7f);
        Assert.False(cutscene.textNewYork1985.activeSelf);
        Run(0.3f);
        Assert.True(cutscene.textNewYork1985.activeSelf);
        Assert.Equal(explosions, Count<Explosion16px>());
    }

    [Fact]
    public void WithTheHostsSettingOnTheFpsTextUnderTheCameraReadsSixtyAtSixtyFramesASecondAndOffItIsNotMade()
    {
        // The flag is cleared right after the load, yet the indicator created during that load
        // stays under the camera. The Options scene loaded afterwards creates none.
        Scenes.showFpsIndicator = true;
        Load(Globals.SceneName.Scene_0002_TitleScreen);
        Scenes.showFpsIndicator = false;
        Run(3f);
        FpsIndicator fps = Camera.main.GetComponentInChildren<FpsIndicator>();
        // At sixty frames a second the count reads zero-padded to three digits, and its single
        // shadow text matches it.
        Assert.Equal(("060", "060"), (fps.textFpsIndicator.text, fps.textShadows.Single().text));
        SceneManager.LoadScene(Globals.SceneName.Scene_0005_Options.ToString());
        Run(0.1f);
        Assert.Equal(0, Count<FpsIndicator>());
    }

    [Fact]
    public void TitleScreenShowsTheSavedHighscoreAndTheChosenEntryLoadsItsScene()
    {
        // 1234 is saved, then both the in-memory score and the initialized flag are cleared. The
        // title must therefore load the saved data and show it padded to eight digits.
        PersistentData.InitializeData();
        Globals.highscore_arcade = 1234;
        Persistence.Save("test");
        PersistentData.isDataInitialized = false;
        Globals.highscore_arcade = 0;

        Load(Globals.SceneName.Scene_0002_TitleScreen);
        Run(8f);
        Assert.Equal("HIGHSCORE: 00001234", TextOf("Highscore"));
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<MenuEntry>().Length);

        // One step down from the first of the five entries reaches How To Play.
        Press(KeyCode.DownArrow);
        Run(0.1f);
        Press(KeyCode.Return);
        Run(2f);
        Assert.Equal("Scene_0003_HowToPlay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuRepeatsAHeldArrowEveryFifthOfASecondAndAToggleActsAtOnce()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        // Three moves from Fullscreen, the first entry, land on Sounds. Return then toggles it off
        // in the same frame.
        Input.PressKey(KeyCode.DownArrow);
        Run(0.45f);    // moves at once, then at 0.2 s and 0.4 s: to SOUNDS
        Input.ReleaseKey(KeyCode.DownArrow);
        Engine.Step(FrameTime);
        Press(KeyCode.Return);
        Engine.Step(FrameTime);
        Assert.Equal("Off", TextOf("Sounds Value"));
    }

    [Fact]
    public void OptionsShowEachToggledSettingAndKeepItInPlayerPrefsAcrossARestart()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        bool fullScreen = Screen.fullScreen;
        // Steps are relative to the current entry. Choose(0) toggles Fullscreen, Choose(2) moves
        // to VSync, and each Choose(1) moves one further, first to Sounds and then to Music.
        Choose(0);
        Assert.Equal(!fullScreen, Screen.fullScreen);
        Assert.Equal(Screen.fullScreen ? "On" : "Off", TextOf("Fullscreen Value"));
        Choose(2);
        Choose(1);
        Choose(1);
        Assert.Equal(("On", "Off", "Off"), (TextOf("VSync Value"), TextOf("Sounds Value"), TextOf("Music Value")));
        Assert.False(Music.instance.IsPlaying());

        Engine.Reset();
        PlayerPrefs.path = PlayerPrefs.path;    // read the file again, as after a restart
        Open(Globals.SceneName.Scene_0005_Options);
        Assert.Equal(("On", "Off", "Off"), (TextOf("VSync Value"), TextOf("Sounds Value"), TextOf("Music Value")));
        // The defaults given to GetInt differ from the expected values, so a key that was never
        // written would fail this check.
        Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt("vSyncCount", 0), PlayerPrefs.GetInt("soundsEnabled", 1), PlayerPrefs.GetInt("musicEnabled", 1)));
    }

    [Fact]
    public void KeyboardScreenFromOptionsBindsThePressedKeyForThePlayerAndRestoresDefaults()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        // Entry 5 opens the keyboard screen after a transition that 3.2 s covers. On that screen,
        // five steps down is Jump, which then waits for a key.
        Choose(5);
        Run(3.2f);
        Assert.Equal("Scene_0006_Options_SetKeyboard", Scene);
        Choose(5);
        Assert.Equal("Press a key", TextOf("Jump Value"));
        Press(KeyCode.Space);
        Engine.Step(FrameTime);
        Assert.Equal(" Space", TextOf("Jump Value"));
        Globals.InitializePlayerInput();    // as the player does when it wakes
        Assert.Equal(KeyCode.Space, Globals.keyboardInput.keyJump);

        // One step down from Jump is the restore entry. It puts C back on Jump, both on screen and
        // in PlayerPrefs.
        Choose(1);
        Assert.Equal(" C", TextOf("Jump Value"));
        Assert.Equal("C", PlayerPrefs.GetString("KeyboardInput.jump", ""));
    }

    [Fact]
    public void PadScreenFromOptionsIgnoresKeysAndSavesThePressedButton()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        // Entry 6 opens the pad screen. There, one step down is Fire, which waits for a button.
        Choose(6);
        Run(3.2f);
        Assert.Equal("Scene_0007_Options_SetJoystick", Scene);
        Choose(1);
        Assert.Equal("Press a button", TextOf("Fire Value"));
        // X is pressed first to show that keys are ignored while a button is awaited. Only the
        // joystick button is stored, under its KeyCode name.
        Press(KeyCode.X);
        Press(KeyCode.Joystick1Button5);
        Assert.Equal("Button5", TextOf("Fire Value"));
        Assert.Equal("JoystickButton5", PlayerPrefs.GetString("JoystickInput.fire", ""));
    }

    [Fact]
    public void CharacterSelectSetsTheChosenCharacterWhomStageSelectThenShows()
    {
        Open(Globals.SceneName.Scene_0008_CharacterSelectScreen);
        Choose(1);
        Run(3.2f);
        Assert.Equal(2, Globals.selectedChar);
        Assert.Equal("Scene_0009_StageSelectScreen", Scene);
        // Only the chosen character's object, Character 2, exists on stage select.
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Character " + i) != null));
    }

    [Fact]
    public void StageSelectRefusesALockedStageWithANoticeAndStartsAnUnlockedOne()
    {
        // A nonzero time bonus is set so the test can see that starting a stage resets it to 0.
        GameController.timeBonus = 500;
        Open(Globals.SceneName.Scene_0009_StageSelectScreen);
        // Six stage markers exist. One step down is stage 2, which stays locked on a first run, so
        // the notice appears and the scene does not change.
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<IsStageLocked>().Length);
        Choose(1);
        Assert.Equal("Stage locked", TextOf("Stage Status"));
        Run(1.5f);
        Assert.Equal("Stage locked", TextOf("Notification Text"));
        Assert.Equal("Scene_0009_StageSelectScreen", Scene);

        // Moving off the locked stage clears its status text before stage 1 is started.
        Press(KeyCode.UpArrow);
        Assert.Equal("", TextOf("Stage Status"));
        Choose(0);
        Run(1.6f);
        Assert.Equal("Level_01_01", Scene);
        Assert.Equal(0, GameController.timeBonus);
    }

    [Fact]
    public void LeaderboardShowsTheUploadedScoresBestFirstWithNamePaddedScoreAndPortrait()
    {
        Open(Globals.SceneName.Scene_0004_Leaderboards);
        // Ann uploads twice, 5000 and then 3000. The board still holds a single row for her with
        // 5000 and portrait 2, so the later lower score does not replace her better one.
        foreach ((ulong id, string name, int character, int score) in new[] { (601UL, "Ann", 2, 5000), (602UL, "Bob", 3, 12000), (601UL, "Ann", 1, 3000) })
        {
            (SteamAPI.userId, SteamAPI.userName, Globals.selectedChar) = (id, name, character);
            SteamLeaderboards.instance.UploadScore(score);
            Run(0.1f);
        }
        (SteamAPI.userId, SteamAPI.userName) = (1, "Player");
        // Reloading the scene as a different user makes the screen read the stored board again.
        SceneManager.LoadScene("Scene_0004_Leaderboards");
        Run(0.1f);

        LeaderboardEntry[] rows = UnityEngine.Object.FindObjectOfType<LeaderboardScreen>().leaderboardEntries.ToArray();
        LeaderboardEntry bob = rows.Single(r => r.playerName == "Bob");
        LeaderboardEntry ann = rows.Single(r => r.playerName == "Ann");
        Assert.True(bob.position < ann.position);
        // The dark text pads each score to eight characters: 12000 gets "000" and 5000 gets
        // "0000".
        Assert.Equal(("000", "12000", "Portrait 3"), (bob.textPlayerScoreDark.text, bob.textPlayerScore.text, bob.portraitRenderer.sprite.name));
        Assert.Equal(("0000", "5000", "Portrait 2"), (ann.textPlayerScoreDark.text, ann.textPlayerScore.text, ann.portraitRenderer.sprite.name));
    }

    [Fact]
    public void EpilogueTypesEachSpeakersLineThenRollsTheCreditsAndEndsOnTheTitle()
    {
        Load(Globals.SceneName.Scene_0010_Epilogue);
        CutsceneEpilogueController cutscene = UnityEngine.Object.FindObjectOfType<CutsceneEpilogueController>();
        // By 13 s the epilogue track is playing and Finn's line is typed. Each Return plus 3.5 s
        // brings the next speaker, and after Teddy the credits begin.
        Run(13f);
        Assert.Equal(Music.AudioClipType.Epilogue, Music.instance.audioClipType);
        foreach ((string speaker, int line) in new[] { ("Finn", 0), ("Becca", 1), ("Teddy", 2) })
        {
            Assert.Equal(TextMeshController.ResolveTextSize(cutscene.dialogMessages[line].dialogText, 24), TextOf(speaker + " Text"));
            Press(KeyCode.Return);
            Run(3.5f);
        }
        Assert.StartsWith("CREATED BY\n\nGAME DESIGN", TextOf("Credits Titles"));
        // Within 30 s the credits finish and the scene returns to the title.
        Run(30f);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }

    [Fact]
    public void EpilogueBackgroundScrollsLeftUntilTheCharactersArriveThenStays()
    {
        Load(Globals.SceneName.Scene_0010_Epilogue);
        CutsceneEpilogueController cutscene = UnityEngine.Object.FindObjectOfType<CutsceneEpilogueController>();
        Transform layer1 = cutscene.scrollerLayered.scrollerLayers[0].transform, layer2 = cutscene.scrollerLayered.scrollerLayers[1].transform;
        // After 1 s the first layer is near x -2 and the second near -4, so the second scrolls
        // twice as fast. By 9 s the characters sit at the origin and the layers stop moving.
        Run(1f);
        Assert.InRange(layer1.localPosition.x, -2.1f, -1.9f);
        Assert.InRange(layer2.localPosition.x, -4.2f, -3.8f);
        Run(8f);
        Assert.Equal(Vector3.zero, cutscene.chars.position);
        float x = layer1.localPosition.x;
        Run(1f);
        Assert.Equal(x, layer1.localPosition.x);
    }

    [Fact]
    public void APadIsKnownByItsNameShownByItsIconAndDrivesTheMenuWithItsDpadAndButtons()
    {
        // The PS4 controller name selects the wirelessController icon.
        Input.SetJoystickNames(InputMapper.CONTROLLER_WIN_PLAYSTATION_4);
        Open(Globals.SceneName.Scene_0005_Options);
        Assert.Equal("wirelessController", UnityEngine.Object.FindObjectOfType<ControllerInstruction>().GetComponentInChildren<SpriteRenderer>().sprite.name);
        for (int i = 0; i < 2; i++)
        {
            // Pushing the 8th axis to -1 and releasing it counts as one step down. Two such steps
            // reach VSync, Button1 toggles it, and Button2 goes back to the title.
            Input.SetAxis("8th Axis", -1f);
            Engine.Step(FrameTime);
            Input.SetAxis("8th Axis", 0f);
            Engine.Step(FrameTime);
        }
        Press(KeyCode.Joystick1Button1);
        Engine.Step(FrameTime);
        Assert.Equal("On", TextOf("VSync Value"));
        Press(KeyCode.Joystick1Button2);
        Run(0.6f);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }

    [Fact]
    public void APromptThatWaitsForAnotherStandsPastItAtItsOwnOffsetHeight()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        ControllerInstruction back = UnityEngine.Object.FindObjectOfType<ControllerInstruction>();
        ControllerInstruction next = UnityEngine.Object.Instantiate(back, back.transform.parent);
        next.transform.localPosition = Vector3.zero;
        next.offSet = new Vector2(0f, 1f);
        next.waitForThisController = back;
        next.enabled = true;
        Run(0.1f);
        Assert.True(next.isDone);
        Assert.Equal(1f, next.transform.localPosition.y);
        // With offSet (0, 1) the copy sits at y 1. Its x is one unit left of back's x, minus a
        // further (4 + 1) * 0.5 = 2.5, so 3.5 units left in all.
        Assert.Equal(back.transform.localPosition.x - 1f - (4 + 1) * 0.5f, next.transform.localPosition.x, 3);
    }

    [Fact]
    public void TheSceneTrackPlaysAndFadesWhenAStageStartsAndMenuMovesSound()
    {
        Open(Globals.SceneName.Scene_0009_StageSelectScreen);
        // Stage select plays the menu track, and an arrow press starts the Menu Move sound in the
        // same frame.
        Assert.Equal("audioClipMenu", Music.instance.audioSource.clip.name);
        Assert.True(Music.instance.IsPlaying());
        Press(KeyCode.DownArrow);
        Assert.True(GameObject.Find("Menu Move").GetComponent<AudioSource>().isPlaying);
        Engine.Step(FrameTime);
        Press(KeyCode.UpArrow);
        Engine.Step(FrameTime);
        Choose(0);
        // 1.1 s after a stage is chosen the music is fading. By 1.6 s the level has loaded with a
        // different clip.
        Run(1.1f);
        Assert.True(Music.instance.IsFadingOut());
        Run(0.5f);
        Assert.Equal("Level_01_01", Scene);
        Assert.NotEqual("audioClipMenu", Music.instance.audioSource.clip.name);
    }

    [Fact]
    public void NoticesShowOneAfterAnotherTheBannerShowsTwoLinesAndAFadeSavesAndLoads()
    {
        Open(Globals.SceneName.Scene_0004_Leaderboards);
        // The two notices queue: "second" shows only after the first notice's 1 s ends, while the
        // banner shows both lines at once. By 6.1 s both notices and the banner are gone.
        UserInterface.instance.ShowNotification("first", 1f);
        UserInterface.instance.ShowNotification("second", 1f);
        UserInterface.instance.ShowStageLevelIndicator("STAGE 01", "LEVEL 01");
        Engine.Step(FrameTime);
        Assert.Equal(("first", "STAGE 01", "LEVEL 01"), (TextOf("Notification Text"), TextOf("Line 1"), TextOf("Line 2")));
        Run(1.1f);
        Assert.Equal("second", TextOf("Notification Text"));
        Run(5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Notification>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<StageLevelIndicator>());

        Globals.highscore_arcade = 777;
        // With both flags true the fade is expected to save, so 777 must be in PlayerPrefs by the
        // time the title has loaded.
        UserInterface.instance.FadeOut("Scene_0002_TitleScreen", true, true);
        Run(0.6f);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
        Assert.Equal(777, PlayerPrefs.GetInt("highscore_arcade", 0));
    }

    [Fact]
    public void HostStartsAtThePrologueAndTypedKeysReachTheTitleMenuAndQuit()
    {
        // The input is four empty lines, Escape, sixteen empty lines, then four DownArrow lines
        // each followed by an empty line, then Return and empty lines. Four steps down from the
        // first of five title entries reach QUIT, and the output must end with "== quit".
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
            // The console streams are restored in finally so that a failing Main cannot leave
            // later tests reading from or writing to the substitutes.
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
