// The host's level scenes: one plain placeholder level each, since the maps can't be had: the main
// camera following the player, the HUD, a GameController that spawns the chosen character, a floor
// and walls on the ground layer, a boss level's boss or stage script, and a level exit that shows the
// mission summary.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>The layers that the level's colliders are on, as the project's layer settings name them.</summary>
    public const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, ThroughLayer = 12;

    static bool FillLevel(string name)
    {
        if (!name.StartsWith("Level_") && name != Globals.SceneName.Scene_0003_HowToPlay.ToString()) return false;
        BuildSceneBasics();
        FillLevel();
        return true;
    }

    /// <summary>
    /// The level's own objects: the camera's follow within the level's bounds and its Activator
    /// box, the HUD, the ground (a floor from x -15 to 65 with its top at y 0, walls at both ends;
    /// Level_02's lies 8 lower, on the row its bikes and Boss 02 ride), the GameController with the
    /// scene's next scene, music and prefabs (Level_02's player on the bike), a boss level's boss,
    /// and the level exit 4 metres right of the spawn; the how-to-play scene also holds an info sign.
    /// </summary>
    public static GameController FillLevel()
    {
        Globals.SceneName scene = Enum.Parse<Globals.SceneName>(SceneManager.GetActiveScene().name);
        float ground = scene == Globals.SceneName.Level_02 ? -8f : 0f;
        GameObject camera = Camera.main.gameObject;
        camera.transform.position = new Vector3(0f, ground + 6f, -10f);
        camera.GetComponent<Camera>().orthographicSize = 8f;
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.minPosition = new Vector2(-15f, ground - 2f);
        follow.maxPosition = new Vector2(65f, 14f);
        BoxCollider2D activator = Part("Activator", camera).AddComponent<BoxCollider2D>();
        activator.gameObject.tag = "Activator";
        activator.isTrigger = true;
        activator.size = new Vector2(30f, 18f);

        GameObject hud = Root("HUD");
        HudController hudController = hud.AddComponent<HudController>();
        Placeholders(hudController);
        for (int i = 0; i < 4; i++)
        {
            if (i < 3) hudController.playerPortrait.Add(new Sprite { name = "Portrait " + (i + 1) });
            hudController.weaponSprites.Add(new Sprite { name = "Weapon " + (i + 1) });
        }
        hud.SetActive(true);

        Box("Floor", new Vector2(25f, ground - 1f), new Vector2(80f, 2f));
        Box("Left Wall", new Vector2(-15.5f, ground + 7f), new Vector2(1f, 14f));
        Box("Right Wall", new Vector2(65.5f, ground + 7f), new Vector2(1f, 14f));

        GameObject go = Root("GameController");
        GameController controller = go.AddComponent<GameController>();
        controller.spawnPlayer = true;
        // Level_02's player rides the bike.
        bool onBike = scene == Globals.SceneName.Level_02;
        controller.playerChar01Prefab = PlayerPrefab(1, onBike);
        controller.playerChar02Prefab = PlayerPrefab(2, onBike);
        controller.playerChar03Prefab = PlayerPrefab(3, onBike);
        controller.playerSpawnPosition = new Vector2(0f, ground + 1f);
        controller.sceneToLoad = NextScene(scene);
        // The stage's track; a boss level's is the boss fight.
        string[] parts = scene.ToString().Split('_');
        controller.musicToPlay = scene == Globals.SceneName.Level_07_03 || parts[^1] == "04" ? Music.AudioClipType.BossFight
            : Enum.Parse<Music.AudioClipType>("Stage" + (parts[0] == "Level" ? parts[1] : "01"));
        controller.menuPausePrefab = MenuPausePrefab();
        controller.missionSummaryPrefab = MissionSummaryPrefab();
        GameObject gameOver = Root("Game Over");
        Text("Game Over Text", gameOver, "GAME OVER");
        controller.gameOverPrefab = gameOver.MakePrefab();
        go.SetActive(true);

        // A boss's death ends its level, but where the level ends at its exit.
        if (PlaceBoss(scene) && scene != Globals.SceneName.Level_01_04 && scene != Globals.SceneName.Level_07_01 && scene != Globals.SceneName.Level_07_02) return controller;

        // How to play's exit is tagged "Level Exit": the player loads the next scene at once there. A
        // level's is not: it shows the mission summary first.
        bool howToPlay = scene == Globals.SceneName.Scene_0003_HowToPlay;
        BoxCollider2D exitBox = Area(howToPlay ? "Level Exit" : "Untagged", new Vector2(4f, 1.5f), new Vector2(1f, 3f));
        exitBox.name = "Level Exit";
        if (howToPlay)
        {
            InfoSign(new Vector2(2f, 1f), InfoSignTrigger.WhosTalking.General, "Placeholder line: press [[jump]] to jump.");
            return controller;
        }
        GameObject flash = Root("Screen Flash");
        flash.AddComponent<SpriteRenderer>();
        flash.AddComponent<ScreenFlash>();
        SpawnObjectOnTriggerEnter exit = exitBox.gameObject.AddComponent<SpawnObjectOnTriggerEnter>();
        exit.tagToTrigger = "Player";
        exit.objectToSpawnPrefab = flash.MakePrefab();
        exit.useTransformPosition = true;
        exit.showMissionSummary = true;
        return controller;
    }

    /// <summary>The boss or stage script that a boss or stage level's scene holds, placed in it; else null.</summary>
    static MonoBehaviour PlaceBoss(Globals.SceneName scene)
    {
        switch (scene)
        {
            case Globals.SceneName.Level_01_04: return Boss01();
            case Globals.SceneName.Level_02: return Level02();
            case Globals.SceneName.Level_03_04: return Boss03();
            case Globals.SceneName.Level_04_04: return Level0404();
            case Globals.SceneName.Level_05_04: return Boss05();
            case Globals.SceneName.Level_06_04: return Boss06();
            case Globals.SceneName.Level_07_01: return MiniBoss02(new Vector2(6f, 1.5f));
            case Globals.SceneName.Level_07_02: return Cannon0702();
            case Globals.SceneName.Level_07_03: return MiniBoss01();
            case Globals.SceneName.Level_07_04: return Boss07();
            default: return null;
        }
    }

    /// <summary>
    /// The scene that follows: the next level of the list, the epilogue after the last one, the
    /// title after how to play.
    /// </summary>
    static Globals.SceneName NextScene(Globals.SceneName scene)
    {
        if (scene == Globals.SceneName.Scene_0003_HowToPlay) return Globals.SceneName.Scene_0002_TitleScreen;
        if (scene == Globals.SceneName.Level_07_04) return Globals.SceneName.Scene_0010_Epilogue;
        Globals.SceneName[] scenes = Enum.GetValues<Globals.SceneName>();
        return scenes[Array.IndexOf(scenes, scene) + 1];
    }

    /// <summary>The pause menu: its title and the Resume, Restart and Exit entries, linked up and down.</summary>
    static MenuPause MenuPausePrefab()
    {
        GameObject go = Root("MenuPause");
        MenuPause pause = go.AddComponent<MenuPause>();
        pause.spriteRenderer = go.AddComponent<SpriteRenderer>();
        pause.textTitle = Text("Pause Title", go, "PAUSE");
        foreach (MenuEntry entry in BuildMenu(go, go, "RESUME:MenuResume", "RESTART:MenuRestart", "EXIT:MenuExit").menuEntries)
        {
            pause.textMenuEntries.Add(entry.textMesh);
        }
        go.MakePrefab();
        return pause;
    }

    /// <summary>
    /// The mission summary: the title with the stage number's {X}, then one row a value (time,
    /// health, ammo, grenade and boss bonus, score, highscore), each a moving transform with its
    /// value text; no shadows.
    /// </summary>
    static MissionSummary MissionSummaryPrefab()
    {
        GameObject go = Root("MissionSummary");
        MissionSummary summary = go.AddComponent<MissionSummary>();
        summary.spriteRenderer = go.AddComponent<SpriteRenderer>();
        summary.spriteRenderers = new SpriteRenderer[0];
        summary.textTitle = Text("Summary Title", go, "STAGE {X} CLEAR");
        string[] rows = { "TimeBonus", "HealthBonus", "AmmoBonus", "GrenadeBonus", "BossBonus", "Score", "Highscore" };
        for (int i = 0; i < rows.Length; i++)
        {
            GameObject row = Child(rows[i], go);
            row.transform.localPosition = new Vector3(0f, 3f - i, 0f);
            typeof(MissionSummary).GetField(char.ToLower(rows[i][0]) + rows[i].Substring(1) + "Transform").SetValue(summary, row.transform);
            typeof(MissionSummary).GetField("text" + rows[i] + "Value").SetValue(summary, Text(rows[i] + " Value", row, ""));
        }
        foreach (FieldInfo field in typeof(MissionSummary).GetFields())
        {
            if (field.FieldType == typeof(TextMesh[])) field.SetValue(summary, new TextMesh[0]);
        }
        summary.timeBeforeCountScore = 0.5f;
        summary.scoreUpdateStep1 = 500;
        summary.scoreUpdateStep2 = 2500;
        summary.scoreUpdateFrequency = 20f;
        summary.timeToLoadNextLevel = 1f;
        go.MakePrefab();
        return summary;
    }

    /// <summary>A box of solid ground on the ground layer, centred at position.</summary>
    public static BoxCollider2D Box(string name, Vector2 position, Vector2 size)
    {
        GameObject go = Root(name);
        go.layer = GroundLayer;
        go.transform.position = position;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        go.SetActive(true);
        return box;
    }
}
