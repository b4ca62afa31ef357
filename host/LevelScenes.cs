// The host's level scenes: one plain placeholder level each, since the maps can't be had.
public static partial class Scenes
{
    static bool FillLevel(string name)
    {
        return false;
    }
}
