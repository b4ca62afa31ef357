// The host's map objects and their prefabs, as the map importer and the game's assets would give
// them: a Tiled object, the ObjectSpawner with the prefabs it places, and the platforms and doors.
// Art and sound are blank placeholders.
using SuperTiled2Unity;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// One object of the Tiled map as the importer places it: its name, type (empty when it has
    /// none) and position in Tiled pixels (y down), with its custom properties.
    /// </summary>
    public static SuperObject MapObject(string tiledName, string type, float x, float y, params CustomProperty[] properties)
    {
        GameObject go = Root(tiledName);
        go.transform.position = new Vector3(x / 16f, -y / 16f, 0f);
        SuperObject superObject = go.AddComponent<SuperObject>();
        superObject.m_TiledName = tiledName;
        superObject.m_Type = type;
        superObject.m_X = x;
        superObject.m_Y = y;
        if (properties.Length > 0) go.AddComponent<SuperCustomProperties>().m_Properties.AddRange(properties);
        go.SetActive(true);
        return superObject;
    }

    /// <summary>The level's ObjectSpawner with the prefabs of the players, enemies, door and platforms.</summary>
    public static ObjectSpawner MapSpawner()
    {
        GameObject go = Root("ObjectSpawner");
        ObjectSpawner spawner = go.AddComponent<ObjectSpawner>();
        spawner.playerChar01Prefab = PlayerPrefab(1);
        spawner.playerChar02Prefab = PlayerPrefab(2);
        spawner.playerChar03Prefab = PlayerPrefab(3);
        spawner.enemy06Prefab = Enemy06Prefab();
        spawner.enemy07Prefab = Enemy07Prefab();
        spawner.doorBio07Prefab = DoorPrefab().gameObject;
        spawner.floatingPlatform01Prefab = FloatingPlatformPrefab();
        spawner.movingPlatform01Prefab = MovingPlatformPrefab("Moving Platform 01");
        spawner.movingPlatform02Prefab = MovingPlatformPrefab("Moving Platform 02");
        spawner.movingPlatform02BPrefab = MovingPlatformPrefab("Moving Platform 02B");
        spawner.unstablePlatformPrefab = UnstablePlatformPrefab();
        spawner.unstablePlatform02Prefab = UnstablePlatform02Prefab();
        go.SetActive(true);
        return spawner;
    }

    /// <summary>
    /// A root on the ground layer with a box of the given size (a trigger if asked), the piece of
    /// ground that a platform or door stands for.
    /// </summary>
    static T Solid<T>(string name, Vector2 size, bool trigger) where T : MonoBehaviour
    {
        GameObject go = Root(name);
        go.layer = GroundLayer;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A moving platform 3 by 0.5 that carries the player: by its prefab waypoints it goes 3 units
    /// up, each leg in 4 seconds.
    /// </summary>
    public static PlatformController MovingPlatformPrefab(string name)
    {
        PlatformController platform = Solid<PlatformController>(name, new Vector2(3f, 0.5f), false);
        platform.localWaypoints = new Vector3[] { Vector3.zero, new Vector3(0f, 3f, 0f) };
        platform.speed = 0.25f;
        platform.useSineWave = false;
        platform.passengerMask = 1 << PlayerLayer;
        platform.gameObject.MakePrefab();
        return platform;
    }

    /// <summary>A floating platform 3 by 0.5, tagged so that the player landing on it sinks it.</summary>
    public static FloatingPlatform01 FloatingPlatformPrefab()
    {
        FloatingPlatform01 platform = Solid<FloatingPlatform01>("Floating Platform 01", new Vector2(3f, 0.5f), true);
        platform.gameObject.tag = "Floating Platform";
        platform.passengerMask = 1 << PlayerLayer;
        platform.spriteRenderer = platform.gameObject.AddComponent<SpriteRenderer>();
        platform.spriteNormal = new Sprite { name = "Floating Platform" };
        platform.spriteUnderwater = new Sprite { name = "Floating Platform Underwater" };
        platform.gameObject.MakePrefab();
        return platform;
    }

    /// <summary>
    /// An unstable platform 2 by 0.5 that the player's touch turns into its falling piece: a box
    /// off the ground layers that falls until it lands and is gone.
    /// </summary>
    public static UnstablePlatform UnstablePlatformPrefab()
    {
        GameObject falling = Root("Unstable Platform Falling");
        falling.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.5f);
        falling.AddComponent<SpriteRenderer>();
        FallingObjectRaycast fall = falling.AddComponent<FallingObjectRaycast>();
        fall.GetComponent<Controller2D>().collisionMask = 1 << GroundLayer;
        fall.gravity = -50f;
        fall.maxFallSpeed = -20f;
        falling.MakePrefab();

        UnstablePlatform platform = Solid<UnstablePlatform>("Unstable Platform", new Vector2(2f, 0.5f), true);
        platform.gameObject.AddComponent<SpriteRenderer>();
        platform.unstablePlatformFallingPrefab = falling;
        platform.gameObject.MakePrefab();
        return platform;
    }

    /// <summary>
    /// The second unstable platform, 3 by 1: it falls with the player standing on it, its sprite
    /// on a child that shakes, and sinks into the water.
    /// </summary>
    public static UnstablePlatform02 UnstablePlatform02Prefab()
    {
        UnstablePlatform02 platform = Solid<UnstablePlatform02>("Unstable Platform 02", new Vector2(3f, 1f), true);
        platform.passengerMask = 1 << PlayerLayer;
        platform.waterSplashPrefab = Effect("Water Splash");
        Placeholders(platform);
        platform.gameObject.MakePrefab();
        return platform;
    }

    /// <summary>A door 1 by 6 standing on its position, with a flash, a damaged sprite and the enemies' explosions.</summary>
    public static DestructibleDoor DoorPrefab()
    {
        DestructibleDoor door = Solid<DestructibleDoor>("Door - Bio-07", new Vector2(1f, 6f), false);
        door.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 3f);
        door.gameObject.AddComponent<SpriteRenderer>().material = new Material("Default");
        door.flashMaterial = new Material("Flash");
        door.sprite = new Sprite { name = "Door Damaged" };
        door.explosionPrefab1 = Explosion<Explosion16px>();
        door.explosionPrefab2 = Explosion<Explosion48px>();
        door.gameObject.MakePrefab();
        return door;
    }
}
