// The host's level scenes: one plain placeholder level each, since the maps can't be had: the main
// camera following the player, the HUD, a GameController that spawns the chosen character, and a
// floor and walls on the ground layer.
using UnityEngine;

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
    /// box, the HUD, the ground (a floor from x -15 to 65 with its top at y 0, walls at both ends)
    /// and the GameController.
    /// </summary>
    public static GameController FillLevel()
    {
        GameObject camera = Camera.main.gameObject;
        camera.transform.position = new Vector3(0f, 6f, -10f);
        camera.GetComponent<Camera>().orthographicSize = 8f;
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.minPosition = new Vector2(-15f, -2f);
        follow.maxPosition = new Vector2(65f, 14f);
        BoxCollider2D activator = Child("Activator", camera).AddComponent<BoxCollider2D>();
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

        Box("Floor", new Vector2(25f, -1f), new Vector2(80f, 2f));
        Box("Left Wall", new Vector2(-15.5f, 7f), new Vector2(1f, 14f));
        Box("Right Wall", new Vector2(65.5f, 7f), new Vector2(1f, 14f));

        GameObject go = Root("GameController");
        GameController controller = go.AddComponent<GameController>();
        controller.spawnPlayer = true;
        controller.playerChar01Prefab = PlayerPrefab(1);
        controller.playerChar02Prefab = PlayerPrefab(2);
        controller.playerChar03Prefab = PlayerPrefab(3);
        controller.playerSpawnPosition = new Vector2(0f, 1f);
        go.SetActive(true);
        return controller;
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
