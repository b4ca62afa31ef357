// The host's menu screens and the epilogue, as their scene files would hold them.
public static partial class Scenes
{
    static bool FillScreen(string name)
    {
        return false;
    }
}
