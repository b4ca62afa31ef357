// The host's scenes: builds the objects that the first scenes hold, as the engine would load them from
// the scene files. Art and sound are blank placeholders. A scene not filled here is named and left empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>The host's setting for the FPS indicator, off by default: the scenes loaded after it is set show it or not.</summary>
    public static bool showFpsIndicator;

    /// <summary>Builds the cross-scene services and loads the first scene.</summary>
    public static void Start()
    {
        BuildServices();
        SceneManager.sceneLoaded += Fill;
        SceneManager.LoadScene(Globals.SceneName.Scene_0001_Prologue.ToString());
    }

    public static void Fill(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == Globals.SceneName.Scene_0001_Prologue.ToString())
        {
            BuildSceneBasics();
            FillPrologue();
        }
        else if (scene.name == Globals.SceneName.Scene_0002_TitleScreen.ToString())
        {
            BuildSceneBasics();
            FillTitleScreen();
        }
        else if (!FillScreen(scene.name) && !FillLevel(scene.name))
        {
            Console.WriteLine("(" + scene.name + " is not filled by the host)");
        }
    }

    /// <summary>
    /// InputMapper, Music, Sound and the store client's objects, built once: each is kept across
    /// scene loads.
    /// </summary>
    public static void BuildServices()
    {
        Service<InputMapper>("InputMapper");
        Music music = Service<Music>("Music", go => go.GetComponent<Music>().audioSource = go.AddComponent<AudioSource>());
        Placeholders(music);
        Sound sound = Service<Sound>("Sound", go => go.GetComponent<Sound>().audioSource = go.AddComponent<AudioSource>());
        Placeholders(sound);
        Service<SteamManager>("SteamManager");
        Service<SteamAchievements>("SteamAchievements");
        Service<SteamLeaderboards>("SteamLeaderboards");
        Service<SteamOverlay>("SteamOverlay");
    }

    /// <summary>
    /// The main camera, the UserInterface with its prefabs and the host's FPS setting, and the
    /// fade-in, which each scene holds: what the interface parents to the camera (a fade) goes with
    /// the scene.
    /// </summary>
    public static void BuildSceneBasics()
    {
        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.SetActive(true);

        GameObject go = Root("UserInterface");
        UserInterface ui = go.AddComponent<UserInterface>();
        ui.fadeOutPrefab = FadeOutPrefab();
        ui.notificationPrefab = NotificationPrefab();
        ui.stageLevelIndicatorPrefab = StageLevelIndicatorPrefab();
        ui.pointIndicatorPrefab = PointIndicatorPrefab();
        ui.fpsIndicatorPrefab = FpsIndicatorPrefab();
        ui.showFpsIndicator = showFpsIndicator;
        go.SetActive(true);

        GameObject fadeIn = Root("FadeIn");
        fadeIn.AddComponent<SpriteRenderer>();
        fadeIn.AddComponent<FadeIn>();
        fadeIn.SetActive(true);
    }

    static T Service<T>(string name, Action<GameObject> setUp = null) where T : MonoBehaviour
    {
        GameObject go = Root(name);
        T service = go.AddComponent<T>();
        setUp?.Invoke(go);
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.SetActive(true);
        return service;
    }

    /// <summary>
    /// Gives each unset public field of the target a blank placeholder, as the scene file's objects
    /// would fill it: a child object, transform, text mesh, sprite renderer, audio source or
    /// animator named after the field, and a blank clip. Prefab fields are left to the caller.
    /// </summary>
    public static void Placeholders(MonoBehaviour target)
    {
        foreach (FieldInfo field in target.GetType().GetFields())
        {
            if (field.IsStatic || field.Name.EndsWith("Prefab") || field.GetValue(target) is UnityEngine.Object value && value) continue;
            Type type = field.FieldType;
            if (type == typeof(AudioClip)) field.SetValue(target, new AudioClip { name = field.Name, length = 60f });
            else if (type == typeof(GameObject)) field.SetValue(target, Child(field.Name, target.gameObject));
            else if (type == typeof(Transform)) field.SetValue(target, Child(field.Name, target.gameObject).transform);
            else if (type == typeof(TextMesh)) field.SetValue(target, Text(field.Name, target.gameObject, ""));
            else if (type == typeof(SpriteRenderer) || type == typeof(AudioSource) || type == typeof(Animator))
                field.SetValue(target, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(Child(field.Name, target.gameObject), null));
        }
    }

    static FadeOut FadeOutPrefab()
    {
        GameObject go = Root("FadeOut");
        go.AddComponent<SpriteRenderer>();
        FadeOut fadeOut = go.AddComponent<FadeOut>();
        go.MakePrefab();
        return fadeOut;
    }

    static Notification NotificationPrefab()
    {
        GameObject go = Root("Notification");
        Notification notification = go.AddComponent<Notification>();
        notification.spriteRenderer = go.AddComponent<SpriteRenderer>();
        notification.textMessage = Text("Notification Text", go, "");
        go.MakePrefab();
        return notification;
    }

    static StageLevelIndicator StageLevelIndicatorPrefab()
    {
        GameObject go = Root("StageLevelIndicator");
        StageLevelIndicator indicator = go.AddComponent<StageLevelIndicator>();
        indicator.background = Child("Background", go).transform;
        indicator.textMeshLine1 = Text("Line 1", go, "");
        indicator.textLine1 = indicator.textMeshLine1.transform;
        indicator.separator1 = Child("Separator 1", go).transform;
        indicator.textMeshLine2 = Text("Line 2", go, "");
        indicator.textLine2 = indicator.textMeshLine2.transform;
        indicator.separator2 = Child("Separator 2", go).transform;
        go.MakePrefab();
        return indicator;
    }

    /// <summary>The frames-per-second text with one shadow, which UserInterface puts at the camera's corner.</summary>
    static FpsIndicator FpsIndicatorPrefab()
    {
        GameObject go = Root("FpsIndicator");
        FpsIndicator indicator = go.AddComponent<FpsIndicator>();
        indicator.textFpsIndicator = Text("Fps", go, "");
        indicator.textShadows.Add(Text("Fps Shadow", go, ""));
        go.MakePrefab();
        return indicator;
    }

    /// <summary>
    /// The prologue: the alien ship, whose entry clip removes it at 4 s while the explosions go off
    /// over it from 2 s, the caption, then the two speakers' dialog boxes and the prompts.
    /// </summary>
    public static CutscenePrologueController FillPrologue()
    {
        GameObject go = Root("Cutscene");
        CutscenePrologueController cutscene = go.AddComponent<CutscenePrologueController>();
        cutscene.backgroundHolder = Child("Background", go);
        cutscene.alienShip = Child("Alien Ship", cutscene.backgroundHolder);
        cutscene.alienShip.AddComponent<SpriteRenderer>();
        cutscene.alienShip.AddComponent<DestroyAnimation>();
        cutscene.alienShip.AddComponent<Animator>().entryClip = Clip(4f, ("Destroy", 4f));
        cutscene.explosionPrefab = Explosion<Explosion16px>().GetComponent<Explosion16px>();
        cutscene.textNewYork1985 = Text("Caption", go, "NEW YORK, 1985").gameObject;
        cutscene.fadeOutPrefab = UserInterface.instance.fadeOutPrefab;
        // The scene file's own dialog lines can't be had: two placeholder lines stand in for them.
        cutscene.dialogMessages = new List<DialogMessage>
        {
            new DialogMessage { character = DialogMessage.Character.General, dialogText = "Soldier, the aliens have landed in the city." },
            new DialogMessage { character = DialogMessage.Character.Soldier, dialogText = "Then we go in and stop them, sir." }
        };
        cutscene.generalDialog = Speaker(go, "General", out cutscene.generalText, out cutscene.generalNextIndicator);
        cutscene.soldierDialog = Speaker(go, "Soldier", out cutscene.soldierText, out cutscene.soldierNextIndicator);
        CutscenePrompts(go, out cutscene.controllerInstructionNext, out cutscene.controllerInstructionSkip);
        cutscene.audioSourceTextBlip = Sfx(go, "Text Blip");
        go.SetActive(true);
        return cutscene;
    }

    /// <summary>A cutscene's Next and Skip prompts, hidden until its dialog begins.</summary>
    static void CutscenePrompts(GameObject parent, out Transform next, out Transform skip)
    {
        next = Text("Next Prompt", parent, "NEXT").transform;
        next.gameObject.SetActive(false);
        skip = Text("Skip Prompt", parent, "SKIP").transform;
        skip.gameObject.SetActive(false);
    }

    static TextMesh DialogText(string name, GameObject parent)
    {
        TextMesh text = Text(name, parent, "");
        text.gameObject.AddComponent<TextMeshController>().maxCharCountPerRow = 24;
        return text;
    }

    /// <summary>
    /// The title screen: the falling title letters, the menu of five entries linked up and down,
    /// each calling its TitleScreen action, and the highscore line.
    /// </summary>
    public static TitleScreen FillTitleScreen()
    {
        GameObject go = Root("TitleScreen");
        TitleScreen title = go.AddComponent<TitleScreen>();
        for (int i = 1; i <= 6; i++)
        {
            title.biolabLetters.Add(Child("Letter " + i, go).transform);
        }
        title.wars = Child("Subtitle", go).transform;
        title.bump1 = go.AddComponent<AudioSource>();
        title.bump2 = go.AddComponent<AudioSource>();

        title.menu = BuildMenu(Child("Menu", go), go, "PLAY:MenuEntryPlay", "HOW TO PLAY:MenuEntryTestScene1", "LEADERBOARDS:MenuEntryLeaderboards", "OPTIONS:MenuEntryOptions", "QUIT:MenuEntryQuit");
        title.menuIndicator = title.menu.menuIndicator.transform;
        title.menuEntry1 = title.menu.menuEntries[0].transform;
        title.menuEntry2 = title.menu.menuEntries[1].transform;
        title.menuEntry3 = title.menu.menuEntries[2].transform;
        title.menuEntry4 = title.menu.menuEntries[3].transform;
        title.menuEntry5 = title.menu.menuEntries[4].transform;
        title.controllerInstructions = Child("Controller Instructions", go).transform;
        title.textCopyright = Child("Copyright", go).transform;
        title.textHighscore = Text("Highscore", go, "");
        go.SetActive(true);
        return title;
    }

    /// <summary>
    /// A menu on menuObject, with its indicator, blank move and enter sounds, and one entry per
    /// "LABEL:Action[:parameter]", one under another and linked up and down, each calling its
    /// action on actionHolder.
    /// </summary>
    public static Menu BuildMenu(GameObject menuObject, GameObject actionHolder, params string[] entries)
    {
        Menu menu = menuObject.AddComponent<Menu>();
        menu.menuIndicator = Child("Menu Indicator", menuObject);
        menu.menuMove = Sfx(menuObject, "Menu Move");
        menu.menuEnter = Sfx(menuObject, "Menu Enter");
        for (int i = 0; i < entries.Length; i++)
        {
            string[] parts = entries[i].Split(':');
            GameObject entryObject = Child("Menu Entry " + (i + 1), menuObject);
            entryObject.transform.localPosition = new Vector3(0f, -i, 0f);
            MenuEntry entry = entryObject.AddComponent<MenuEntry>();
            entry.textMesh = Text("Label", entryObject, parts[0]);
            entry.activeColor = Color.yellow;
            entry.inactiveColor = Color.white;
            entry.actionHolder = actionHolder;
            entry.actionName = parts[1];
            entry.actionParameter = parts.Length > 2 ? parts[2] : "";
            if (i > 0)
            {
                entry.menuEntryUp = menu.menuEntries[i - 1];
                menu.menuEntries[i - 1].menuEntryDown = entry;
            }
            menu.menuEntries.Add(entry);
        }
        return menu;
    }

    /// <summary>An AudioSource on its own child, with a blank clip a second long.</summary>
    public static AudioSource Sfx(GameObject parent, string name)
    {
        AudioSource source = Child(name, parent).AddComponent<AudioSource>();
        source.clip = new AudioClip { name = name, length = 1f };
        return source;
    }

    /// <summary>
    /// A blank clip of the given length, as an animator's state plays it: it calls each named method
    /// on the animator's object at its time, as the clip's animation events do.
    /// </summary>
    public static AnimationClip Clip(float length, params (string method, float time)[] events)
    {
        return new AnimationClip { length = length, events = Array.ConvertAll(events, e => new AnimationEvent { functionName = e.method, time = e.time }) };
    }

    /// <summary>A root object built inactive, so its fields are set before it wakes.</summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static TextMesh Text(string name, GameObject parent, string text)
    {
        TextMesh textMesh = Child(name, parent).AddComponent<TextMesh>();
        textMesh.text = text;
        return textMesh;
    }
}
