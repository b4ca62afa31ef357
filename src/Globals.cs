/*
 * Holds game-wide static data and helpers. The data covers camera sizes, session values such as
 * the selected character and highscore, the level list, the display names, the death types and the
 * scene IDs. The helpers format times, draw debug text, and load key bindings from PlayerPrefs.
 * InitializePlayerInput must run before keyboardInput or joystickInput is read, because both stay
 * null until then.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public static class Globals
{
    public const float MAIN_CAMERA_WIDTH = 14.222222f;
    public const float MAIN_CAMERA_HEIGHT = 8f;

    public static float mainCameraAspect;
    public static float mainCameraWidth;
    public static float mainCameraHeight = -16;

    public static bool fading;
    public static int selectedChar = 1;
    public static int highscore_arcade;

    public static List<PersistentData.Level> levels = new List<PersistentData.Level>();

    /// <summary>
    /// Read once, when the class is first used.
    /// </summary>
    public static SystemLanguage systemLanguage = Application.systemLanguage;

    public static InputType keyboardInput;
    public static InputType joystickInput;

    public static List<string> playerName = new List<string>()
    {
        "Finn",
        "Becca",
        "Teddy"
    };

    public static List<string> bossName = new List<string>()
    {
        "Mama Alien",
        "Baby Trucker",
        "Skull Guardian",
        "Wer King",
        "Papa Chicken",
        "Big Boy",
        "Ubaba Omkhulu"
    };

    public static List<string> miniBossName = new List<string>()
    {
        "Basuzo"
    };

    public enum DeathType
    {
        Normal,
        Fall,
        LaserCannon,
        GrenadeExplosion
    }

    /// <summary>
    /// Menu scenes are numbered 1 to 10. Levels use world times 100 plus stage, so Level_03_02 is
    /// 302. Level_02 is the single value 200.
    /// </summary>
    public enum SceneName
    {
        None = 0,

        Scene_0001_Prologue = 1,
        Scene_0002_TitleScreen = 2,
        Scene_0003_HowToPlay = 3,
        Scene_0004_Leaderboards = 4,
        Scene_0005_Options = 5,
        Scene_0006_Options_SetKeyboard = 6,
        Scene_0007_Options_SetJoystick = 7,
        Scene_0008_CharacterSelectScreen = 8,
        Scene_0009_StageSelectScreen = 9,
        Scene_0010_Epilogue = 10,

        Level_01_01 = 101,
        Level_01_02 = 102,
        Level_01_03 = 103,
        Level_01_04 = 104,
        Level_02 = 200,
        Level_03_01 = 301,
        Level_03_02 = 302,
        Level_03_03 = 303,
        Level_03_04 = 304,
        Level_04_01 = 401,
        Level_04_02 = 402,
        Level_04_03 = 403,
        Level_04_04 = 404,
        Level_05_01 = 501,
        Level_05_02 = 502,
        Level_05_03 = 503,
        Level_05_04 = 504,
        Level_06_01 = 601,
        Level_06_02 = 602,
        Level_06_03 = 603,
        Level_06_04 = 604,
        Level_07_01 = 701,
        Level_07_02 = 702,
        Level_07_03 = 703,
        Level_07_04 = 704,
    }

    /// <summary>
    /// Only the minutes and seconds parts are used, so hours are dropped and fractions are cut off.
    /// 65.9 gives "01:05", and 3725 gives "02:05".
    /// </summary>
    public static string FormatTime(float time)
    {
        TimeSpan ts = TimeSpan.FromSeconds(time);
        return $"{ts.Minutes:D2}:{ts.Seconds:D2}";
    }

    /// <summary>
    /// GUI.Label only draws when called during OnGUI. A new style is built on every call.
    /// </summary>
    public static void DrawString(string text, Rect rect)
    {
        //Style
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.alignment = TextAnchor.UpperLeft;
        // Integer math makes the font 2 percent of the screen height, rounded down: 1080 * 2 / 100
        // = 21.
        guiStyle.fontSize = Screen.height * 2 / 100;
        guiStyle.normal.textColor = Color.white;

        //Draw text
        GUI.Label(rect, text, guiStyle);
    }

    public static void InitializePlayerInput()
    {
        keyboardInput = new InputType();
        // The default name is used when no binding is saved. A saved string that is not a KeyCode
        // name makes Enum.Parse throw.
        keyboardInput.keyArrowLeft = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.arrowLeft", "LeftArrow"));
        keyboardInput.keyArrowRight = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.arrowRight", "RightArrow"));
        keyboardInput.keyArrowDown = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.arrowDown", "DownArrow"));
        keyboardInput.keyGrenade = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.grenade", "Z"));
        keyboardInput.keyFire = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.fire", "X"));
        keyboardInput.keyJump = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("KeyboardInput.jump", "C"));

        // Only grenade, fire and jump are loaded for the joystick. Its arrow keys are not set
        // here.
        joystickInput = new InputType();
        joystickInput.keyGrenade = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("JoystickInput.grenade", "JoystickButton0"));
        joystickInput.keyFire = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("JoystickInput.fire", "JoystickButton1"));
        joystickInput.keyJump = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("JoystickInput.jump", "JoystickButton2"));
    }
}
