using UnityEngine;

/// <summary>
/// Saves and loads the player's progress in PlayerPrefs: which stages are unlocked and the arcade
/// highscore. The caller's name is only used for the log line.
/// </summary>
public static class Persistence
{
    public static void Save(string caller)
    {
        for (int i = 0; i < Globals.levels.Count; i++)
        {
            PlayerPrefs.SetInt(LevelKey(i), Globals.levels[i].unlocked ? 1 : 0);
        }

        PlayerPrefs.SetInt("highscore_arcade", Globals.highscore_arcade);

        Debug.Log("Persistence.Save() called by " + caller);
    }

    /// <summary>
    /// A missing key keeps the value already held, so stage 1 stays unlocked on a first run.
    /// </summary>
    public static void Load(string caller)
    {
        for (int i = 0; i < Globals.levels.Count; i++)
        {
            Globals.levels[i].unlocked = PlayerPrefs.GetInt(LevelKey(i), Globals.levels[i].unlocked ? 1 : 0) == 1;
        }

        Globals.highscore_arcade = PlayerPrefs.GetInt("highscore_arcade", Globals.highscore_arcade);

        Debug.Log("Persistence.Load() called by " + caller);
    }

    private static string LevelKey(int index)
    {
        return "Level" + (index + 1).ToString("00") + ".unlocked";
    }
}
