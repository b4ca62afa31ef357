/// <summary>
/// Stage lock helpers over Globals.levels. Stage numbers count from 1.
/// </summary>
public static class LevelUtils
{
    /// <summary>
    /// A stage outside Globals.levels is ignored.
    /// </summary>
    public static void UnlockLevel(int stage)
    {
        if (stage >= 1 && stage <= Globals.levels.Count)
        {
            Globals.levels[stage - 1].unlocked = true;
        }
    }

    /// <summary>
    /// Only a stage held in Globals.levels can be locked; any other number returns false.
    /// </summary>
    public static bool IsLevelLocked(int stage)
    {
        if (stage >= 1 && stage <= Globals.levels.Count)
        {
            return !Globals.levels[stage - 1].unlocked;
        }

        return false;
    }
}
