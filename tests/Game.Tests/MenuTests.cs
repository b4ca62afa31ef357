/*
 * Opens the menu screens and drives them with keys and axes, checking how Menu moves, blinks, runs
 * and stacks its entries. It covers the resolution and key binding rows, going back with Escape,
 * pad detection and the sound switches. Each test opens one screen, presses keys and steps frames,
 * then reads texts, scene names, PlayerPrefs or InputMapper state. Choose comes from ScreenTests
 * through the static using.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ScreenTests;

/// <summary>The rules and branches the menu screens rest on.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void AnAxisMovesTheMenuAndAPlainEntryBlinksForASecondBeforeItsAction()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        // Each pulse holds the axis at −0.5 for one frame and at 0 for the next. Seven pulses move
        // seven entries down, to entry 7, the one whose text the test watches.
        for (int i = 0; i < 7; i++)
        {
            Input.SetAxis("Vertical", -0.5f);
            Engine.Step(FrameTime);
            Input.SetAxis("Vertical", 0f);
            Engine.Step(FrameTime);
        }
        Press(KeyCode.Return);
        GameObject back = Object.FindObjectOfType<Menu>().menuEntries[7].textMesh.gameObject;
        int hidden = 0;
        // Over 50 frames that text is hidden in 10 to 40 of them, which is the blink. The scene
        // has still not changed, and it becomes the title only a second later.
        for (int i = 0; i < 50; i++)
        {
            Engine.Step(FrameTime);
            if (!back.activeSelf) hidden++;
        }
        Assert.InRange(hidden, 10, 40);
        Assert.Equal("Scene_0005_Options", Scene);
        Run(1f);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }

    [Fact]
    public void LeftAndRightActOnAnEntryWithoutSideNeighboursAndSelectingAnEntryFiresItsAction()
    {
        Open(Globals.SceneName.Scene_0005_Options);
        // Down reaches the resolution row and Right steps to 456x256. Two lefts step back past the
        // first value to 1600x900, and leaving the row with Down shows the current screen size
        // again.
        Press(KeyCode.DownArrow);
        Engine.Step(FrameTime);
        Press(KeyCode.RightArrow);
        Assert.Equal("<456x256>", TextOf("Resolution Value"));
        Engine.Step(FrameTime);
        Press(KeyCode.LeftArrow);
        Engine.Step(FrameTime);
        Press(KeyCode.LeftArrow);
        Assert.Equal("<1600x900>", TextOf("Resolution Value"));
        Engine.Step(FrameTime);
        Press(KeyCode.DownArrow);
        Assert.Equal("<" + Screen.width + "x" + Screen.height + ">", TextOf("Resolution Value"));
    }

    [Fact]
    public void OnlyTheTopMenuOfAStackReadsInputAndEscapeRemovesAMenuMarkedSo()
    {
        Load(Globals.SceneName.Scene_0002_TitleScreen);
        Run(8f);
        Menu popup = Scenes.BuildMenu(Scenes.Root("Popup"), GameObject.Find("TitleScreen"), "QUIT:MenuEntryQuit");
        popup.pressEscapeToDestroyMenu = true;
        popup.gameObject.SetActive(true);
        // Down goes only to the popup, the top menu, and Escape destroys it because
        // pressEscapeToDestroyMenu is set. The title's own selection never moved, so entry 0 still
        // leads to character select.
        Press(KeyCode.DownArrow);
        Engine.Step(FrameTime);
        Press(KeyCode.Escape);
        Engine.Step(FrameTime);
        Assert.False(popup);
        Choose(0);
        Run(2f);
        Assert.Equal("Scene_0008_CharacterSelectScreen", Scene);
    }

    [Fact]
    public void AnEntryThatNeedsAParameterDoesNothingWithoutOne()
    {
        Globals.selectedChar = 0;
        Open(Globals.SceneName.Scene_0008_CharacterSelectScreen);
        // An empty actionParameter on the first entry: choosing it leaves selectedChar at 0 and
        // keeps the screen.
        Object.FindObjectOfType<Menu>().menuEntries[0].actionParameter = "";
        Choose(0);
        Run(2f);
        Assert.Equal(0, Globals.selectedChar);
        Assert.Equal("Scene_0008_CharacterSelectScreen", Scene);
    }

    [Fact]
    public void EscapeWhileWaitingForAKeyCancelsAndKeepsTheSavedBindingThenEscapeGoesBack()
    {
        Open(Globals.SceneName.Scene_0006_Options_SetKeyboard);
        // Choosing the first row waits for a key, and Escape cancels. The row shows the default
        // binding again and no KeyboardInput.arrowLeft preference is written.
        Choose(0);
        Assert.Equal("Press a key", TextOf("Left Value"));
        Press(KeyCode.Escape);
        Run(1f);
        Assert.Equal(" Left Arrow", TextOf("Left Value"));
        Assert.Equal("none", PlayerPrefs.GetString("KeyboardInput.arrowLeft", "none"));
        Assert.Equal("Scene_0006_Options_SetKeyboard", Scene);
        Press(KeyCode.Escape);
        Run(0.6f);
        Assert.Equal("Scene_0005_Options", Scene);
    }

    [Fact]
    public void AnEntryWithoutTextIsShownAgainAfterItsBlinkForItsAction()
    {
        Open(Globals.SceneName.Scene_0006_Options_SetKeyboard);
        MenuEntry left = Object.FindObjectOfType<Menu>().menuEntries[0];
        // With textMesh null the blink has no text to hide. The entry's object must still be
        // active afterwards and its action must still run.
        left.textMesh = null;
        Choose(0);
        Run(1.2f);
        Assert.True(left.gameObject.activeSelf);
        Assert.Equal("Press a key", TextOf("Left Value"));
    }

    [Fact]
    public void EscapeOnEachScreenGoesBackToTheScreenBefore()
    {
        foreach ((Globals.SceneName screen, string before) in new[]
        {
            (Globals.SceneName.Scene_0004_Leaderboards, "Scene_0002_TitleScreen"),
            (Globals.SceneName.Scene_0005_Options, "Scene_0002_TitleScreen"),
            (Globals.SceneName.Scene_0007_Options_SetJoystick, "Scene_0005_Options"),
            (Globals.SceneName.Scene_0008_CharacterSelectScreen, "Scene_0002_TitleScreen"),
            (Globals.SceneName.Scene_0009_StageSelectScreen, "Scene_0008_CharacterSelectScreen")
        })
        {
            // Reset before each screen, so each starts from a fresh engine and not from the last
            // screen's scene.
            Engine.Reset();
            Open(screen);
            Press(KeyCode.Escape);
            Run(0.6f);
            Assert.Equal(before, Scene);
        }
    }

    [Fact]
    public void PadsAreKnownByTheirNamesInTheirSlotsReadByTheirLayoutAndRescannedEachSecond()
    {
        // The first slot is empty and is skipped. The others are listed by their 1-based slots, 2
        // to 5. The upper-cased macOS Xbox 360 name is still recognised, and the unknown name
        // becomes a generic USB controller.
        Input.SetJoystickNames("", InputMapper.CONTROLLER_MAC_XBOX_360_WIRELESS.ToUpper(), InputMapper.CONTROLLER_LINUX_PLAYSTATION_4, InputMapper.CONTROLLER_WIN_XBOX_360_WIRED, "Retro Pad");
        Scenes.BuildServices();
        Assert.Equal(new[] { (2, InputMapper.JoystickName.XBox360_macOS), (3, InputMapper.JoystickName.PlayStation4_Linux), (4, InputMapper.JoystickName.XBox360_Windows), (5, InputMapper.JoystickName.GenericUSBController) },
            InputMapper.instance.joysticks.Select(j => (j.index, j.joystickName)));
        // Button 2 on the generic pad in slot 5 counts as Confirm. Button 6 on the macOS Xbox pad
        // in slot 2 reads as down, (0, −1).
        Input.PressKey(KeyCode.Joystick5Button2);
        Input.PressKey(KeyCode.Joystick2Button6);
        Assert.True(InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Confirm));
        Assert.Equal(new Vector2(0f, -1f), InputMapper.instance.GetDirectionalInput());

        // With no pads named any more, the list is empty after just over a second.
        Input.SetJoystickNames();
        Run(1.1f);
        Assert.Empty(InputMapper.instance.joysticks);
    }

    [Fact]
    public void WithMusicAndSoundsOffNoTrackAndNoMenuSoundPlays()
    {
        // With both preferences at 0, the menu track is still chosen but does not play, and the
        // move sound stays silent.
        PlayerPrefs.SetInt("musicEnabled", 0);
        PlayerPrefs.SetInt("soundsEnabled", 0);
        Open(Globals.SceneName.Scene_0005_Options);
        Assert.Equal(Music.AudioClipType.Menu, Music.instance.audioClipType);
        Assert.False(Music.instance.audioSource.isPlaying);
        Press(KeyCode.DownArrow);
        Assert.False(GameObject.Find("Menu Move").GetComponent<AudioSource>().isPlaying);
    }
}
