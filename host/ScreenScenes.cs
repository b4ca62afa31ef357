// The host's menu screens and the epilogue, as their scene files would hold them. Art and sound are
// blank placeholders, the epilogue's dialog lines placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Action> screens = new Dictionary<string, Action>
    {
        { Globals.SceneName.Scene_0004_Leaderboards.ToString(), FillLeaderboards },
        { Globals.SceneName.Scene_0005_Options.ToString(), FillOptions },
        { Globals.SceneName.Scene_0006_Options_SetKeyboard.ToString(), FillSetKeyboard },
        { Globals.SceneName.Scene_0007_Options_SetJoystick.ToString(), FillSetJoystick },
        { Globals.SceneName.Scene_0008_CharacterSelectScreen.ToString(), FillCharacterSelect },
        { Globals.SceneName.Scene_0009_StageSelectScreen.ToString(), FillStageSelect },
        { Globals.SceneName.Scene_0010_Epilogue.ToString(), FillEpilogue }
    };

    static bool FillScreen(string name)
    {
        if (!screens.TryGetValue(name, out Action fill)) return false;
        BuildSceneBasics();
        fill();
        return true;
    }

    /// <summary>Ten rows of rank, portrait, name and zero-padded score, and the Back prompt.</summary>
    static void FillLeaderboards()
    {
        GameObject go = Root("Leaderboards");
        LeaderboardScreen screen = go.AddComponent<LeaderboardScreen>();
        for (int i = 1; i <= 10; i++)
        {
            GameObject row = Child("Row " + i, go);
            row.transform.localPosition = new Vector3(0f, -i, 0f);
            LeaderboardEntry entry = row.AddComponent<LeaderboardEntry>();
            entry.portraitRenderer = Child("Portrait", row).AddComponent<SpriteRenderer>();
            entry.playerPortraits.AddRange(new[] { Icon("Portrait 1"), Icon("Portrait 2"), Icon("Portrait 3") });
            entry.textPlayerName = Text("Name " + i, row, "");
            entry.textPlayerScoreDark = Text("Zeros " + i, row, "");
            entry.textPlayerScore = Text("Score " + i, row, "");
            screen.leaderboardEntries.Add(entry);
        }
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>
    /// The options menu: the toggles and the resolution (left/right to choose) act in place, then
    /// the key and pad screens and Back.
    /// </summary>
    static void FillOptions()
    {
        GameObject go = Root("Options");
        MenuOptions options = go.AddComponent<MenuOptions>();
        Menu menu = BuildMenu(go, go, "FULLSCREEN:MenuEntryToggleFullscreen", "RESOLUTION:MenuEntryChangeResolution", "VSYNC:MenuEntryToggleVSync", "SOUNDS:MenuEntryToggleSounds", "MUSIC:MenuEntryToggleMusic", "KEYBOARD:MenuEntrySetKeyboard", "JOYSTICK:MenuEntrySetJoystick", "BACK:Back");
        List<MenuEntry> entries = menu.menuEntries;
        options.textFullscreenValue = Value(entries[0], "Fullscreen");
        options.textResolutionValue = Value(entries[1], "Resolution");
        options.textVSyncValue = Value(entries[2], "VSync");
        options.textSoundsValue = Value(entries[3], "Sounds");
        options.textMusicValue = Value(entries[4], "Music");
        Toggles(menu, 5);
        entries[1].leftRightActionHolder = go;
        entries[1].leftActionName = "SelectPreviousResolution";
        entries[1].rightActionName = "SelectNextResolution";
        // Leaving the resolution entry unapplied puts its label back.
        foreach (MenuEntry neighbour in new[] { entries[0], entries[2] })
        {
            neighbour.onSelectActionHolder = go;
            neighbour.onSelectActionName = "MenuEntryCheckResolution";
        }
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>The keyboard screen: one entry a key, each showing its binding; restore defaults; Back.</summary>
    static void FillSetKeyboard()
    {
        GameObject go = Root("SetKeyboard");
        MenuOptionsSetKeyboard keys = go.AddComponent<MenuOptionsSetKeyboard>();
        Menu menu = BuildMenu(go, go, "LEFT:MenuEntryMapKeyLeft", "RIGHT:MenuEntryMapKeyRight", "DOWN:MenuEntryMapKeyDown", "GRENADE:MenuEntryMapKeyGrenade", "FIRE:MenuEntryMapKeyFire", "JUMP:MenuEntryMapKeyJump", "RESTORE DEFAULTS:MenuEntryRestoreDeafults", "BACK:Back");
        List<MenuEntry> entries = menu.menuEntries;
        keys.textArrowLeftValue = Value(entries[0], "Left");
        keys.textArrowRightValue = Value(entries[1], "Right");
        keys.textArrowDownValue = Value(entries[2], "Down");
        keys.textGrenadeValue = Value(entries[3], "Grenade");
        keys.textFireValue = Value(entries[4], "Fire");
        keys.textJumpValue = Value(entries[5], "Jump");
        Toggles(menu, 7);
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>The pad screen: grenade, fire and jump buttons; restore defaults; Back.</summary>
    static void FillSetJoystick()
    {
        GameObject go = Root("SetJoystick");
        MenuOptionsSetJoystick buttons = go.AddComponent<MenuOptionsSetJoystick>();
        Menu menu = BuildMenu(go, go, "GRENADE:MenuEntryMapKeyGrenade", "FIRE:MenuEntryMapKeyFire", "JUMP:MenuEntryMapKeyJump", "RESTORE DEFAULTS:MenuEntryRestoreDeafults", "BACK:Back");
        buttons.textGrenadeValue = Value(menu.menuEntries[0], "Grenade");
        buttons.textFireValue = Value(menu.menuEntries[1], "Fire");
        buttons.textJumpValue = Value(menu.menuEntries[2], "Jump");
        Toggles(menu, 4);
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>The three characters, each passing its number to SelectPlayer.</summary>
    static void FillCharacterSelect()
    {
        GameObject go = Root("CharacterSelect");
        go.AddComponent<CharacterSelect>();
        go.AddComponent<MenuSelectPlayer>();
        Menu menu = BuildMenu(go, go, "CHARACTER 1:SelectPlayer:1", "CHARACTER 2:SelectPlayer:2", "CHARACTER 3:SelectPlayer:3");
        foreach (MenuEntry entry in menu.menuEntries) entry.loadOnlyWithParameterSet = true;
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>
    /// The seven stages, each with its lock icon, showing its status when selected; the chosen
    /// character in the helicopter.
    /// </summary>
    static void FillStageSelect()
    {
        GameObject go = Root("StageSelect");
        StageSelect stageSelect = go.AddComponent<StageSelect>();
        stageSelect.helicopterContainer = Child("Helicopter", go).transform;
        for (int i = 1; i <= 3; i++)
        {
            stageSelect.players.Add(Child("Character " + i, stageSelect.helicopterContainer.gameObject));
        }
        MenuSelectStage selectStage = go.AddComponent<MenuSelectStage>();
        selectStage.textLevelStatus = Text("Stage Status", go, "");
        string[] stages = new string[7];
        for (int i = 0; i < stages.Length; i++) stages[i] = "STAGE " + (i + 1) + ":SelectStage:" + (i + 1);
        Menu menu = BuildMenu(go, go, stages);
        foreach (MenuEntry entry in menu.menuEntries)
        {
            entry.onSelectActionHolder = go;
            entry.onSelectActionName = "GetLevelStatus";
            entry.onSelectActionParameter = entry.actionParameter;
            GameObject lockIcon = Child("Lock", entry.gameObject);
            lockIcon.AddComponent<SpriteRenderer>();
            lockIcon.AddComponent<IsStageLocked>().stage = int.Parse(entry.actionParameter);
        }
        Prompt(go, "BACK");
        go.SetActive(true);
    }

    /// <summary>
    /// The epilogue: the characters walk in over two background layers that scroll left and loop,
    /// the three speakers' dialog boxes, the credits titles that scroll up, the logo and the prompts.
    /// </summary>
    static void FillEpilogue()
    {
        GameObject go = Root("Epilogue");
        CutsceneEpilogueController cutscene = go.AddComponent<CutsceneEpilogueController>();
        cutscene.chars = Child("Characters", go).transform;
        ScrollerLayered scroller = Child("Background", go).AddComponent<ScrollerLayered>();
        scroller.scrollDirection = ScrollerLayered.ScrollDirection.Left;
        scroller.scrollSpeed = 2f;
        for (int i = 1; i <= 2; i++)
        {
            Transform layer = Child("Layer " + i, scroller.gameObject).transform;
            layer.gameObject.AddComponent<SpriteRenderer>();
            scroller.scrollerLayers.Add(new ScrollerLayer { transform = layer, limitPosition = -32f, jumpToPosition = 32f, speedMultiplier = i });
        }
        cutscene.scrollerLayered = scroller;
        // The scene file's own dialog lines can't be had: three placeholder lines stand in for them.
        cutscene.dialogMessages = new List<DialogMessage>
        {
            new DialogMessage { character = DialogMessage.Character.Finn, dialogText = "(placeholder) The city is safe again." },
            new DialogMessage { character = DialogMessage.Character.Becca, dialogText = "(placeholder) Not a single alien left." },
            new DialogMessage { character = DialogMessage.Character.Teddy, dialogText = "(placeholder) Then let's go home." }
        };
        cutscene.finnDialog = Speaker(go, "Finn", out cutscene.finnText, out cutscene.finnNextIndicator);
        cutscene.beccaDialog = Speaker(go, "Becca", out cutscene.beccaText, out cutscene.beccaNextIndicator);
        cutscene.teddyDialog = Speaker(go, "Teddy", out cutscene.teddyText, out cutscene.teddyNextIndicator);
        cutscene.fadeOutPrefab = UserInterface.instance.fadeOutPrefab;
        GameObject credits = Child("Credits", go);
        credits.transform.position = new Vector3(-8f, -12f, 0f);
        cutscene.creditsContainer = credits.transform;
        cutscene.textTitles = Text("Credits Titles", credits, "[CREATED_BY]\n\n[GAME_DESIGN]\n\n[PROGRAMMER]\n\n[ARTIST]\n\n[MUSIC_BY]");
        Text("Credits Names", credits, "\n(name)\n\n(name)\n\n(name)\n\n(name)\n\n(name)");
        cutscene.logo = Child("Logo", go).AddComponent<SpriteRenderer>();
        CutscenePrompts(go, out cutscene.controllerInstructionNext, out cutscene.controllerInstructionSkip);
        cutscene.audioSourceTextBlip = Sfx(go, "Text Blip");
        go.SetActive(true);
    }

    static Transform Speaker(GameObject parent, string name, out TextMesh text, out TextMesh next)
    {
        GameObject dialog = Child(name + " Dialog", parent);
        text = DialogText(name + " Text", dialog);
        next = Text(name + " Next", dialog, ">");
        return dialog.transform;
    }

    /// <summary>The text showing an entry's setting, to the right of its label.</summary>
    static TextMesh Value(MenuEntry entry, string name)
    {
        TextMesh text = Text(name + " Value", entry.gameObject, "");
        text.transform.localPosition = new Vector3(6f, 0f, 0f);
        return text;
    }

    /// <summary>The first count entries act in place, at once.</summary>
    static void Toggles(Menu menu, int count)
    {
        for (int i = 0; i < count; i++) menu.menuEntries[i].isToggle = true;
    }

    /// <summary>A control prompt at the screen's right edge: the icon of the first pad (or the keyboard's) and its label.</summary>
    static ControllerInstruction Prompt(GameObject parent, string label)
    {
        GameObject go = Child("Prompt", parent);
        ControllerInstruction prompt = go.AddComponent<ControllerInstruction>();
        Child("Icon", go).AddComponent<SpriteRenderer>();
        prompt.keyboardControl = Icon("keyboardControl");
        prompt.genericUsbController = Icon("genericUsbController");
        prompt.xbox360Controller = Icon("xbox360Controller");
        prompt.xboxOneController = Icon("xboxOneController");
        prompt.wirelessController = Icon("wirelessController");
        prompt.textLabel = Text(label + " Prompt", go, label);
        prompt.alignment = ControllerInstruction.Alignment.Right;
        return prompt;
    }

    /// <summary>A blank sprite, one unit square.</summary>
    static Sprite Icon(string name)
    {
        return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)) };
    }
}
