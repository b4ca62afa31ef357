// The host's bosses and stage controllers, as the boss scenes and prefabs hold them: each boss with its
// parts and hit relays, its bullets and effects as blank placeholder prefabs, and the stage scripts that
// bring a boss in. A level is loaded first; these place the boss in it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using CollectableType = Collectable.CollectableType;

public static partial class Scenes
{
    /// <summary>
    /// Boss 01 standing on the floor of Level_01_04, its 4 m hit box 2 m above its root, spawning
    /// worms that land just in front of it; it leaves its remains when it dies.
    /// </summary>
    public static Boss01 Boss01()
    {
        Boss01 boss = BossRoot<Boss01>("Boss 01", new Vector2(8f, 0f));
        boss.enemyWormPrefab = EnemyPrefab<Enemy01>("Worm", new Vector2(1f, 1f), e => e.collisionMask = EnemyGround);
        boss.bossDeathPrefab = Effect("Boss 01 Remains");
        GameObject hitBox = Part("Boss Hit Box", boss.gameObject);
        hitBox.transform.localPosition = new Vector2(0f, 2f);
        HitRelay(hitBox, BossCanTakeDamage.Boss.Boss01, boss, new Vector2(4f, 4f));
        return Wake(boss);
    }

    /// <summary>
    /// The Boss 02 prefab that Level02 brings in from the left; it drives to x -5 on y -7.5 and takes
    /// hits once there. Its box is on its own object, which the player's run-over check reads.
    /// </summary>
    public static Boss02 Boss02Prefab()
    {
        Boss02 boss = BossRoot<Boss02>("Boss 02", new Vector2(-30f, -7.5f));
        boss.canTakeDamage = false;
        boss.jumpingWheelPrefab = FallingPrefab("Jumping Wheel");
        BoxCollider2D box = boss.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(6f, 4f);
        CanTakeDamage(boss.gameObject, BossCanTakeDamage.Boss.Boss02, boss);
        Fill(boss).gameObject.MakePrefab();
        return boss;
    }

    /// <summary>
    /// Stage 2's controller as Level_02 holds it: its three waves read from the wave files, the
    /// item and enemy prefabs they name, and the Boss 02 prefab.
    /// </summary>
    public static Level02 Level02()
    {
        GameObject go = Root("Level 02");
        Level02 level = go.AddComponent<Level02>();
        level.loadObjectsFromFile = true;
        level.itemWeapon2 = Pickup(CollectableType.BulletTypeTriple);
        level.itemWeapon3 = Pickup(CollectableType.BulletTypeIce);
        level.itemWeapon4 = Pickup(CollectableType.BulletTypeTripleVertical);
        level.itemAmmo = Pickup(CollectableType.BulletMagazine);
        level.itemGrenade = Pickup(CollectableType.Grenade);
        level.itemHealth = Pickup(CollectableType.HealthBox);
        level.itemLife = Pickup(CollectableType.ExtraLife);
        level.enemyBike01Prefab = EnemyBike01Prefab();
        level.enemyJeep01Prefab = EnemyJeep01Prefab();
        level.enemyFlyer01ArrivePrefab = EnemyFlyer01ArrivePrefab();
        level.boss02Prefab = Boss02Prefab();
        go.SetActive(true);
        return level;
    }

    /// <summary>
    /// Boss 03 over Level_03_04 on its base: it fades in, takes hits once arrived, sways from x 4 to 20 at
    /// the height of the player's fire, charges a ground blast (its clip's Attack event), and in its
    /// second phase flies and shoots (the Attacking clip's Shoot events).
    /// </summary>
    public static Boss03 Boss03()
    {
        Boss03 boss = BossRoot<Boss03>("Boss 03", new Vector2(12f, 2.5f));
        boss.timeBeforeArrive = boss.timeAfterArrive = boss.timeBeforeCharge = boss.timeAfterAttack = boss.timeBeforeChangePhase = 1f;
        boss.arriveTime = boss.attackTime = boss.timeAfterChangePhase = boss.maxMoveSpeed = 2f;
        boss.timeBeforeMove = boss.timeAfterMove = boss.timeBeforeAttack = 0.5f;
        boss.moveTime = 4f;
        boss.healthCountToChangePhase = 15;
        boss.canTakeDamage = false;
        Animator animator = boss.GetComponent<Animator>();
        animator.AddClip("Charging", Clip(1f, ("Attack", 1f)));
        animator.AddClip("Attacking", Clip(0.5f, ("Shoot", 0.5f)), "Phase", 2);
        boss.bossBase = Part("Base", boss.gameObject).transform;
        boss.bossBaseRenderers = new[] { Sprite(boss.bossBase.gameObject) };
        HitRelay(Part("Boss Hit Box", boss.gameObject), BossCanTakeDamage.Boss.Boss03, boss, new Vector2(6f, 4f));
        return Wake(boss);
    }

    /// <summary>
    /// Stage 4-4's controller: the boat that carries the player to x 0, the scenery it starts, and
    /// Boss 04 under the water, with its three rows of flames.
    /// </summary>
    public static Level0404 Level0404()
    {
        GameObject go = Root("Level 04-04");
        Level0404 level = go.AddComponent<Level0404>();
        level.boss04 = BossRoot<Boss04>("Boss 04", new Vector2(11f, -10f));
        level.boss04.healthCountToChangePhase = 15;
        level.boss04.flames1 = Flames(-8f);
        level.boss04.flames2 = Flames(0f);
        level.boss04.flames3 = Flames(8f);
        Part("Body", level.boss04.gameObject).AddComponent<Boss04Body>().waterSplashPrefab = Effect("Water Splash");
        HitRelay(Part("Boss Hit Box", level.boss04.gameObject), BossCanTakeDamage.Boss.Boss04, level.boss04, new Vector2(4f, 6f));
        Wake(level.boss04);

        GameObject boat = Part("Boat", go);
        boat.transform.position = new Vector2(-3f, 0f);
        BoxCollider2D deck = boat.AddComponent<BoxCollider2D>();
        deck.isTrigger = true;
        deck.size = new Vector2(6f, 1f);
        level.boat = boat.AddComponent<BoatLevel0404Controller>();
        level.boat.maxMoveSpeed = 4f;
        Placeholders(level.boat);
        level.boat.playerDelimiter.SetActive(false);
        level.clouds = Part("Clouds", go).AddComponent<Scroller>();
        level.platform = Part("Platform", go).AddComponent<Scroller>();
        level.sun = Part("Sun", go).AddComponent<Scroller>();
        level.water = Part("Water", go).AddComponent<Scroller>();
        foreach (Scroller scroller in new[] { level.clouds, level.platform, level.sun, level.water })
        {
            scroller.scrollDirection = Scroller.ScrollDirection.Left;
            scroller.scrollSpeed = 1f;
            scroller.isActive = scroller == level.clouds;
        }
        go.SetActive(true);
        return level;
    }

    static List<Flame> Flames(float x)
    {
        GameObject row = Root("Flames");
        for (int i = 0; i < 5; i++)
        {
            GameObject flame = Part("Flame", row);
            flame.transform.position = new Vector2(x + i - 2f, -6f);
            flame.AddComponent<Animator>();
            flame.AddComponent<Flame>();
        }
        row.SetActive(true);
        return new List<Flame>(row.GetComponentsInChildren<Flame>());
    }

    /// <summary>
    /// Boss 05 over Level_05_04: it comes down to (8, 4.5), where the player's fire from the top of a
    /// jump reaches its monitor, throws its two harpoons to the left wall, has a monitor (its hit part
    /// and warning, whose clip ends in the double throw) and a beak whose clip fires the laser, and
    /// calls in companions.
    /// </summary>
    public static Boss05 Boss05()
    {
        Boss05 boss = BossRoot<Boss05>("Boss 05", new Vector2(8f, 16f));
        boss.arriveSpeed = 4f;
        boss.bossTargetPosition = new Vector2(8f, 4.5f);
        boss.idleTime = 2f;
        boss.timeBeforeShootHarpoon = boss.timeBeforeRetractHarpoon = 0.5f;
        boss.timeBeforeChangePhase = boss.timeAfterChangePhase = boss.timeBeforeLaserShoot = 1f;
        boss.healthCountToChangePhase = 15;
        boss.shootSpeed = 20f;
        boss.retractionSpeed = 10f;
        boss.topHarpoon = Harpoon(boss, 1f, out boss.topHarpoonTargetAttackPosition, out boss.topHarpoonTargetRetractPosition);
        boss.bottomHarpoon = Harpoon(boss, -1f, out boss.bottomHarpoonTargetAttackPosition, out boss.bottomHarpoonTargetRetractPosition);
        GameObject monitor = Part("Monitor", boss.gameObject);
        boss.monitorAnimator = monitor.AddComponent<Animator>();
        boss.monitorAnimator.AddClip("Attack Warning", Clip(1.5f, ("AttackWithBothArpoon", 1.5f)));
        monitor.AddComponent<Boss05Monitor>().boss05 = boss;
        HitRelay(monitor, BossCanTakeDamage.Boss.Boss05Monitor, monitor.GetComponent<Boss05Monitor>(), new Vector2(3f, 3f));
        GameObject beak = Part("Beak", boss.gameObject);
        boss.beakAnimator = beak.AddComponent<Animator>();
        boss.beakAnimator.AddClip("Attack", Clip(3f, ("StartAttack", 0.25f), ("CreateLaserAttackInstance", 1f), ("DestroyLaserAttackInstance", 2.5f), ("FinishAttack", 3f)));
        beak.AddComponent<Boss05Beak>().boss05 = boss;
        boss.boss05CompanionPrefab = EnemyPrefab<Boss05Companion>("Companion", new Vector2(1f, 1f));
        return Wake(boss);
    }

    static GameObject Harpoon(Boss05 boss, float y, out Vector2 attackPosition, out Vector2 retractPosition)
    {
        GameObject harpoon = Part(y > 0 ? "Top Harpoon" : "Bottom Harpoon", boss.gameObject);
        harpoon.transform.localPosition = new Vector2(-2f, y);
        retractPosition = boss.bossTargetPosition + new Vector2(-2f, y);
        attackPosition = retractPosition + Vector2.left * 20f;
        return harpoon;
    }

    /// <summary>
    /// Boss 06 walking on the floor of Level_06_04 (its body is the hit part), with the scene's
    /// spikes, ice columns and their effects that its attacks raise, and the clips that call its
    /// steps, attacks and their ends.
    /// </summary>
    public static Boss06 Boss06()
    {
        Boss06 boss = BossRoot<Boss06>("Boss 06", new Vector2(5f, 2f));
        boss.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 4f);
        boss.gameObject.AddComponent<Controller2D>().collisionMask = 1 << GroundLayer;
        boss.gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1.5f, -2f), new Vector2(1.5f, 2f) };
        CanTakeDamage(boss.gameObject, BossCanTakeDamage.Boss.Boss06, boss);
        boss.healthCountToChangePhase = 15;
        boss.bulletSpawnPositionsOffset = new[] { new Vector2(1.5f, 1f), new Vector2(1.5f, 2.5f) };
        boss.bulletSpawnPositionsOffset2 = new[] { new Vector2(0f, 4f) };
        Animator animator = boss.GetComponent<Animator>();
        animator.AddClip("Walk", Clip(0.5f, ("PlayStepSound", 0.25f), ("PlayStepSound", 0.5f)));
        animator.AddClip("Attack1", Clip(1f, ("Attack1", 0.25f), ("FinishAttack1", 1f)));
        animator.AddClip("Attack2", Clip(0.75f, ("Attack2", 0.25f), ("FinishAttack2", 0.75f)));
        animator.AddClip("Attack3", Clip(2f, ("Attack3", 0.25f), ("Attack3Shot", 0.5f), ("FinishAttack3", 2f)));
        boss.enemyBulletPrefab2 = EnemyBulletPrefab("Enemy Bullet 2");
        Row("Spikes", 6).ForEach(spike => spike.AddComponent<Animator>());
        Row("Columns", 3);
        Row("Column FX", 6);
        return Wake(boss);
    }

    static List<GameObject> Row(string name, int count)
    {
        GameObject row = Root(name);
        List<GameObject> parts = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            parts.Add(Part(name + " " + (i + 1), row));
            parts[i].transform.position = new Vector2(-10f + 20f * i / (count - 1), 0f);
        }
        row.SetActive(true);
        return parts;
    }

    /// <summary>
    /// Boss 07 at the right of Level_07_04, low enough that the player's fire reaches its head (the
    /// first phase's hit part) with the laser it sweeps across the floor, and its eye (the second
    /// phase's hit part), whose clips open it to shoot its diving Boss07Bullets (their trail idle
    /// until the dive) and close it; the level's two worm spawners and its item spawner wait for its
    /// second phase.
    /// </summary>
    public static Boss07 Boss07()
    {
        Boss07 boss = BossRoot<Boss07>("Boss 07", new Vector2(8f, 2f));
        boss.healthCountToChangePhase = 15;
        boss.minHeadPosition = new Vector2(-1f, -1f);
        boss.maxHeadPosition = new Vector2(1f, 1f);
        boss.laserHitMask = 1 << GroundLayer;
        Boss07Head head = Boss07Part<Boss07Head>(boss, "Boss Head", BossCanTakeDamage.Boss.Boss07Head, out boss.bossHeadRenderer, out boss.bossHeadCollider, out boss.bossHeadAnimator);
        head.boss07 = boss;
        boss.bossHead = head.gameObject;
        Boss07Eye eye = Boss07Part<Boss07Eye>(boss, "Boss Eye", BossCanTakeDamage.Boss.Boss07Eye, out boss.bossEyeRenderer, out boss.bossEyeCollider, out boss.bossEyeAnimator);
        eye.boss07 = boss;
        boss.bossEyeAnimator.AddClip("Open", Clip(0.5f, ("EyeOpened", 0.5f)));
        boss.bossEyeAnimator.AddClip("Close", Clip(0.5f, ("EyeClosed", 0.5f)));
        boss.bossEye = eye.gameObject;
        boss.bossLaser = Part("Laser", boss.bossHead);
        boss.bossLaser.transform.localPosition = Vector2.down;
        boss.bossLaser.transform.eulerAngles = new Vector3(0f, 0f, 45f);
        boss.bossLaserTarget = Part("Laser Target", boss.bossLaser).transform;
        boss.bossLaserTarget.localPosition = Vector2.down * 20f;
        Boss07Bullet bullet = EnemyBulletPrefab<Boss07Bullet>("Boss07 Bullet");
        bullet.spriteTrail = bullet.gameObject.AddComponent<SpriteTrailStandAlone>();
        bullet.spriteTrail.active = false;
        boss.enemyBulletPrefab = bullet;
        boss.gameObjectSpawnerLeft = Boss07Spawner(-13f, true);
        boss.gameObjectSpawnerRight = Boss07Spawner(13f, false);
        boss.itemsSpawner = ItemsSpawner();
        return Wake(boss);
    }

    /// <summary>A worm spawner as the host's prefab builds one, on the floor at x, disabled until Boss 07's phase two enables it.</summary>
    static GameObjectSpawner Boss07Spawner(float x, bool invertMoveSpeed)
    {
        GameObjectSpawner spawner = Object.Instantiate(GameObjectSpawnerPrefab(), new Vector2(x, 1f), Quaternion.identity);
        spawner.enabled = false;
        spawner.invertMoveSpeedForEnemy = invertMoveSpeed;
        return spawner;
    }

    /// <summary>
    /// Level_07_04's item spawner: crates that fall from its top corners, each holding a pickup and
    /// going once the pickup has been taken.
    /// </summary>
    static GameObjectSpawner2 ItemsSpawner()
    {
        GameObject crate = Root("Crate");
        crate.AddComponent<SpriteRenderer>();
        crate.AddComponent<BoxCollider2D>();
        RigidbodyContainer container = crate.AddComponent<RigidbodyContainer>();
        container.boxColliderSize = new Vector2(1f, 1f);
        container.GetComponent<Controller2D>().collisionMask = EnemyGround;
        crate.MakePrefab();
        GameObject go = Root("Items Spawner");
        GameObjectSpawner2 spawner = go.AddComponent<GameObjectSpawner2>();
        spawner.rigidbodyContainerPrefab = container;
        foreach ((CollectableType type, SpawnObjectSettings.SpawnPosition corner, float time) in new[] {
            (CollectableType.HealthBox, SpawnObjectSettings.SpawnPosition.TopLeft, 1f),
            (CollectableType.Grenade, SpawnObjectSettings.SpawnPosition.TopRight, 3f),
            (CollectableType.HealthBox, SpawnObjectSettings.SpawnPosition.TopRight, 6f) })
        {
            spawner.spawnObjectSettingsPhase1.Add(new SpawnObjectSettings { timeToSpawn = time, objectToSpawn = Pickup(type).gameObject, spawnPosition = corner });
        }
        go.SetActive(true);
        return spawner;
    }

    static T Boss07Part<T>(Boss07 boss, string name, BossCanTakeDamage.Boss kind, out SpriteRenderer renderer, out PolygonCollider2D collider, out Animator animator) where T : MonoBehaviour
    {
        GameObject go = Part(name, boss.gameObject);
        renderer = Sprite(go);
        collider = go.AddComponent<PolygonCollider2D>();
        collider.points = new[] { new Vector2(-2f, -1.5f), new Vector2(2f, 1.5f) };
        animator = go.AddComponent<Animator>();
        T part = go.AddComponent<T>();
        HitRelay(go, kind, part, Vector2.zero);
        return part;
    }

    /// <summary>
    /// Mini Boss 01 in its arena of Level_07_03, walls at x -12 and 12: it starts right of the
    /// player, in its fire, facing the left wall that it walks its three steps toward and dashes into.
    /// </summary>
    public static MiniBoss01 MiniBoss01()
    {
        Box("Arena Left Wall", new Vector2(-12.5f, 7f), new Vector2(1f, 14f));
        Box("Arena Right Wall", new Vector2(12.5f, 7f), new Vector2(1f, 14f));
        MiniBoss01 boss = BossRoot<MiniBoss01>("Mini Boss 01", new Vector2(8f, 1.5f));
        boss.transform.localScale = new Vector3(-1f, 1f, 1f);
        boss.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
        boss.gameObject.AddComponent<Controller2D>().collisionMask = 1 << GroundLayer;
        CanTakeDamage(boss.gameObject, BossCanTakeDamage.Boss.MiniBoss01, boss);
        boss.maxLifeCount = 30;
        boss.dashTrailSpawnRate = 10f;
        boss.targetPreAttackPosition = new Vector3(0f, 8f, 0f);
        boss.targetAttack2Position = new Vector3(0f, 1.5f, 0f);
        for (int i = 0; i < 3; i++) boss.debrisPrefab.Add(FallingPrefab("Debris " + (i + 1)));
        Animator animator = boss.GetComponent<Animator>();
        animator.AddClip("Walk", Clip(0.75f, ("DecreaseStepsLeft", 0.25f), ("DecreaseStepsLeft", 0.5f), ("DecreaseStepsLeft", 0.75f)));
        // The dash's clip ends the walk's, so that a walk of fewer steps calls no more.
        animator.AddClip("Attack1", Clip(0.5f));
        return Wake(boss);
    }

    /// <summary>Mini Boss 02 where a map places it: it walks its four steps, stops and fires its two guns.</summary>
    public static MiniBoss02 MiniBoss02(Vector2 position)
    {
        MiniBoss02 boss = BossRoot<MiniBoss02>("Mini Boss 02", position);
        boss.gameObject.tag = "Enemy";
        boss.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
        boss.GetComponent<Controller2D>().collisionMask = 1 << GroundLayer;
        boss.maxLifeCount = 20;
        boss.bulletSpawnPositionsOffset = new[] { new Vector3(1f, 1f, 0f), new Vector3(1f, 2f, 0f) };
        Animator animator = boss.GetComponent<Animator>();
        animator.AddClip("Walk", Clip(2f, ("DecreaseStepsLeft", 0.5f), ("DecreaseStepsLeft", 1f), ("DecreaseStepsLeft", 1.5f), ("DecreaseStepsLeft", 2f)));
        animator.AddClip("Attack", Clip(1f, ("Attack", 0.5f), ("SetStateIdle", 1f)));
        return Wake(boss);
    }

    /// <summary>Stage 7-2's laser cannon, which keeps two units past the right edge of the view.</summary>
    public static CannonLevel0702Controller Cannon0702()
    {
        CannonLevel0702Controller cannon = BossRoot<CannonLevel0702Controller>("Cannon", new Vector2(20f, 4f));
        cannon.gameObject.tag = "Enemy";
        cannon.positionsOffset = 2f;
        cannon.timeForNextLaserAttack = 5f;
        cannon.maxLifeCount = 40;
        return Wake(cannon);
    }

    /// <summary>
    /// A boss's root, built inactive at position: tagged "Boss" on the enemy layer, with its
    /// sprite (default, flash and death materials), an animator and its script. The HUD gets the
    /// portraits that its boss bar shows.
    /// </summary>
    static T BossRoot<T>(string name, Vector2 position) where T : MonoBehaviour
    {
        GameObject go = Root(name);
        go.tag = "Boss";
        go.layer = EnemyLayer;
        go.transform.position = position;
        SpriteRenderer renderer = Sprite(go);
        go.AddComponent<Animator>();
        T boss = go.AddComponent<T>();
        if (boss is Boss b)
        {
            b.spriteRenderer = renderer;
            b.flashMaterial = new Material("Flash");
            b.deathMaterial = new Material("Death");
        }
        else if (boss is Enemy e)
        {
            e.spriteRenderer = renderer;
            e.flashMaterial = new Material("Flash");
            e.deathMaterial = new Material("Death");
        }
        HudController hud = HudController.instance;
        for (int i = hud.bossPortrait.Count; i < Globals.bossName.Count; i++) hud.bossPortrait.Add(new Sprite { name = "Boss Portrait " + (i + 1) });
        if (hud.miniBossPortrait.Count == 0) hud.miniBossPortrait.Add(new Sprite { name = "Mini Boss Portrait 1" });
        return boss;
    }

    /// <summary>A part of a boss, placed at its parent's position.</summary>
    static GameObject Part(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.material = new Material("Sprite");
        return renderer;
    }

    /// <summary>
    /// Gives the boss's remaining parts placeholders, its sounds a blank clip a second long, and
    /// its bullet, explosion maker and effect prefabs blank ones.
    /// </summary>
    static T Fill<T>(T boss) where T : MonoBehaviour
    {
        Placeholders(boss);
        foreach (FieldInfo field in boss.GetType().GetFields())
        {
            if (field.GetValue(boss) is AudioSource source && !source.clip) source.clip = new AudioClip { name = field.Name, length = 1f };
            if (!field.Name.EndsWith("Prefab") || field.GetValue(boss) is Object value && value) continue;
            if (field.FieldType == typeof(GameObject)) field.SetValue(boss, Effect(field.Name));
            else if (field.FieldType == typeof(EnemyBullet)) field.SetValue(boss, EnemyBulletPrefab(field.Name));
            else if (field.FieldType == typeof(ExplosionMaker)) field.SetValue(boss, BlankPrefab<ExplosionMaker>(field.Name));
        }
        return boss;
    }

    static T Wake<T>(T boss) where T : MonoBehaviour
    {
        Fill(boss).gameObject.SetActive(true);
        return boss;
    }

    /// <summary>A blank prefab: an empty sprite with the script T (a bullet that hits nothing, an explosion maker that makes none).</summary>
    static T BlankPrefab<T>(string name) where T : Component
    {
        GameObject go = Root(name);
        T script = go.AddComponent<SpriteRenderer>() as T ?? go.AddComponent<T>();
        go.MakePrefab();
        return script;
    }

    /// <summary>The host's pickup of the given kind, as a prefab.</summary>
    static Collectable Pickup(CollectableType type)
    {
        Collectable pickup = Collectable(type, Vector2.zero);
        pickup.gameObject.MakePrefab();
        return pickup;
    }

    /// <summary>A blank falling piece (debris, a wheel): a box that drops onto the ground and goes.</summary>
    static FallingObjectRaycast FallingPrefab(string name)
    {
        FallingObjectRaycast piece = BlankPrefab<BoxCollider2D>(name).gameObject.AddComponent<FallingObjectRaycast>();
        piece.gravity = -20f;
        piece.maxFallSpeed = -20f;
        piece.GetComponent<Controller2D>().collisionMask = 1 << GroundLayer;
        return piece;
    }

    /// <summary>
    /// A hit relay, as a boss's parts hold them: a trigger box that passes bullet hits and grenade
    /// impacts on to its parent boss.
    /// </summary>
    static void HitRelay(GameObject go, BossCanTakeDamage.Boss kind, MonoBehaviour part, Vector2 size)
    {
        if (size != Vector2.zero)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
        }
        go.AddComponent<EnemySendMessageHitParent>().enemyType = EnemySendMessageHitParent.EnemyType.Boss;
        CanTakeDamage(go, kind, part);
    }

    /// <summary>Makes go a part that bullets hit: tagged "Boss" on the enemy layer, answering through BossCanTakeDamage for the given boss part.</summary>
    static void CanTakeDamage(GameObject go, BossCanTakeDamage.Boss kind, MonoBehaviour part)
    {
        go.tag = "Boss";
        go.layer = EnemyLayer;
        BossCanTakeDamage check = go.AddComponent<BossCanTakeDamage>();
        check.boss = kind;
        string name = kind.ToString();
        typeof(BossCanTakeDamage).GetField(char.ToLower(name[0]) + name.Substring(1)).SetValue(check, part);
    }
}
