// Part of the stand-in for the Unity engine: renderers, materials, sprites, text, camera, screen, cursor and GUI (plain values, nothing drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        // Host-facing: Unity makes materials from shaders; here the host names them.
        public Material(string name)
        {
            this.name = name;
        }

        public Texture mainTexture { get; set; }
    }

    // The host may create textures (Unity's are made by subclasses such as Texture2D).
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
        // Host-facing setter: Unity's bounds is read-only and comes from the sprite asset.
        public Bounds bounds { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Camera : Behaviour
    {
        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        // Width over height of the view; the host may set it.
        public float aspect { get; set; } = 16f / 9f;

        public float orthographicSize { get; set; } = 5f;
    }

    public static class Screen
    {
        private static readonly Resolution[] s_Resolutions =
        {
            MakeResolution(1280, 720, 60),
            MakeResolution(1366, 768, 60),
            MakeResolution(1600, 900, 60),
            MakeResolution(1920, 1080, 60)
        };

        // The display's mode.
        public static Resolution currentResolution { get; } = MakeResolution(1920, 1080, 60);

        private static bool s_FullScreen = true;
        private static bool? s_PendingFullScreen;

        // As in Unity, a change takes effect when the current frame is finished.
        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_PendingFullScreen = value; }
        }

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static Resolution[] resolutions
        {
            get { return (Resolution[])s_Resolutions.Clone(); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void EndFrame()
        {
            if (s_PendingFullScreen.HasValue)
                s_FullScreen = s_PendingFullScreen.Value;
            s_PendingFullScreen = null;
        }

        private static Resolution MakeResolution(int width, int height, int refreshRate)
        {
            Resolution resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            resolution.refreshRate = refreshRate;
            return resolution;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}
