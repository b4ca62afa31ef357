/// <summary>
/// The player's progress held for the run. InitializeData sets it up once; Persistence then reads
/// and writes it.
/// </summary>
public static class PersistentData
{
    public static bool isDataInitialized;

    /// <summary>
    /// Fills Globals.levels with the 7 stages, only stage 1 unlocked.
    /// </summary>
    public static void InitializeData()
    {
        Globals.levels.Clear();

        for (int i = 0; i < 7; i++)
        {
            Globals.levels.Add(new Level { unlocked = i == 0 });
        }

        isDataInitialized = true;
    }

    public class Level
    {
        public bool unlocked;
    }
}
