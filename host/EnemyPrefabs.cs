// The host's enemy prefabs, as the engine keeps them among the game's assets: each kind with its
// colliders, its hit relay, and blank placeholder bullets, effects and explosions (16 and 48 px).
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    const int EnemyGround = 1 << GroundLayer, EnemyTargets = (1 << GroundLayer) | (1 << PlayerLayer);

    /// <summary>A walker that turns at walls and ledges.</summary>
    public static Enemy01 Enemy01Prefab()
    {
        return EnemyPrefab<Enemy01>("Enemy01", new Vector2(1f, 2f), e => e.collisionMask = EnemyGround);
    }

    /// <summary>A gunner whose attack clip fires one bullet from its muzzle (Enemy04's code).</summary>
    public static Enemy02 Enemy02Prefab()
    {
        return EnemyPrefab<Enemy02>("Enemy02", new Vector2(1f, 2f), e => Gunner(e, new Vector3(0.75f, 0.75f)));
    }

    /// <summary>A ceiling turret whose attack clip fires three bullets downwards.</summary>
    public static Enemy03 Enemy03Prefab()
    {
        return EnemyPrefab<Enemy03>("Enemy03", new Vector2(1f, 1f), e =>
        {
            e.animator = e.localAnimator;
            e.animator.AddClip("attack", Clip(0.5f, ("Attack", 0.25f)));
            e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
            e.bulletSpawnPositionOffset = new Vector2(0f, -0.5f);
        });
    }

    /// <summary>A gunner whose attack clip fires from two muzzles.</summary>
    public static Enemy04 Enemy04Prefab()
    {
        return EnemyPrefab<Enemy04>("Enemy04", new Vector2(1f, 2f), e => Gunner(e, new Vector3(0.75f, 1.25f), new Vector3(0.75f, 0.75f)));
    }

    /// <summary>A mortar that lobs bursts of three falling shells, each fired by its attack clip.</summary>
    public static Enemy05 Enemy05Prefab()
    {
        return EnemyPrefab<Enemy05>("Enemy05", new Vector2(1f, 2f), Mortar);
    }

    /// <summary>A soldier that fires on its own timer, with a muzzle flash.</summary>
    public static Enemy06 Enemy06Prefab()
    {
        return EnemyPrefab<Enemy06>("Enemy06", new Vector2(1f, 2f), Shooter);
    }

    /// <summary>Enemy06 on a PingPong, whose travel a map's "magnitude" sets.</summary>
    public static Enemy07 Enemy07Prefab()
    {
        return EnemyPrefab<Enemy07>("Enemy07", new Vector2(1f, 1f), e =>
        {
            Shooter(e);
            PingPong pingPong = e.gameObject.AddComponent<PingPong>();
            pingPong.pos1 = new Vector3(-2f, 0f);
            pingPong.pos2 = new Vector3(2f, 0f);
        });
    }

    /// <summary>The flier that sweeps across the top of the screen.</summary>
    public static Enemy08 Enemy08Prefab()
    {
        return EnemyPrefab<Enemy08>("Enemy08", new Vector2(2f, 1f));
    }

    /// <summary>The trigger that, once in view, sends an Enemy08 in on its approach.</summary>
    public static Enemy08Spawner Enemy08SpawnerPrefab()
    {
        GameObject approach = Root("Enemy08 Aproach");
        approach.AddComponent<SpriteRenderer>();
        approach.AddComponent<Enemy08Aproach>().enemy08Prefab = Enemy08Prefab().gameObject;
        GameObject go = Root("Enemy08 Spawner");
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Enemy08Spawner>().enemy08AproachPrefab = approach.MakePrefab();
        go.MakePrefab();
        return go.GetComponent<Enemy08Spawner>();
    }

    /// <summary>A floating head that wobbles on a sine wave and homes in on the player it sees.</summary>
    public static Enemy10 Enemy10Prefab()
    {
        return EnemyPrefab<Enemy10>("Enemy10", new Vector2(1f, 1f), e =>
        {
            e.collisionMask = EnemyTargets;
            Child("Wobble", e.gameObject).AddComponent<SineWave>();
        });
    }

    /// <summary>
    /// A patrolling soldier that stops to fire pairs of shots at the player in sight, the second at
    /// the end of its attack clip.
    /// </summary>
    public static Enemy11 Enemy11Prefab()
    {
        return EnemyPrefab<Enemy11>("Enemy11", new Vector2(1f, 2f), e =>
        {
            e.collisionMask = EnemyGround;
            e.sightMask = EnemyTargets;
            e.localAnimator.AddClip("Attacking", Clip(0.4f, ("SetAttackingOff", 0.4f)));
            e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
            e.bulletSpawnPositionOffset = new Vector3(0.75f, 0.5f);
            e.bulletSpawnPositionCrouchedOffset = new Vector3(0.75f, -0.25f);
            EnemyPart<EnemySendMessageChangeStateParent>("Sight", e.gameObject, new Vector2(8f, 2f));
        });
    }

    /// <summary>A fish that jumps out of the water, splashing as it crosses the water line.</summary>
    public static Enemy12 Enemy12Prefab()
    {
        return EnemyPrefab<Enemy12>("Enemy12", new Vector2(1f, 1f), e => e.waterSplashPrefab = Effect("Water Splash"));
    }

    /// <summary>Enemy06 with straight shots whose sprite mirrors with it.</summary>
    public static Enemy13 Enemy13Prefab()
    {
        return EnemyPrefab<Enemy13>("Enemy13", new Vector2(1f, 2f), Shooter);
    }

    /// <summary>A biker that keeps beside the player and fires ahead or back.</summary>
    public static EnemyBike01 EnemyBike01Prefab()
    {
        return EnemyPrefab<EnemyBike01>("EnemyBike01", new Vector2(3f, 2f), e =>
        {
            e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
            e.enemyBulletFirePrefab = Effect("Bullet Fire");
            e.bulletSpawnPositionsOffsetLeft = new Vector3(-1.5f, 1f);
            e.bulletSpawnPositionsOffsetRight = new Vector3(1.5f, 1f);
        });
    }

    /// <summary>A jeep with a frontal gun (three-shot fans) and a rear gunner (an Enemy05).</summary>
    public static EnemyJeep01 EnemyJeep01Prefab()
    {
        return EnemyPrefab<EnemyJeep01>("EnemyJeep01", new Vector2(4f, 2f), e =>
        {
            e.scoreBonus = 500;
            e.frontalGun = EnemyPrefab<EnemyJeep01FrontalGun>("Frontal Gun", new Vector2(1f, 1f), gun =>
            {
                gun.transform.localPosition = new Vector3(1.5f, 1.5f);
                gun.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
                gun.enemyBulletFirePrefab = Effect("Bullet Fire");
            }, e.gameObject);
            e.rearGunner = EnemyPrefab<Enemy05>("Rear Gunner", new Vector2(1f, 2f), gunner =>
            {
                gunner.transform.localPosition = new Vector3(-1.5f, 2f);
                Mortar(gunner);
            }, e.gameObject);
        });
    }

    /// <summary>
    /// The boat that brings an EnemyFlyer01 in: it crosses the screen and leaves the flyer, with
    /// its soldier aboard, at its spawn position.
    /// </summary>
    public static EnemyFlyer01Arrive EnemyFlyer01ArrivePrefab()
    {
        EnemyFlyer01 flyer = EnemyPrefab<EnemyFlyer01>("EnemyFlyer01", new Vector2(3f, 1.5f), e =>
        {
            EnemyOutline(e, new Vector2(3f, 1.5f));
            e.gravity = -25f;
            e.maxFallSpeed = -15f;
            e.scoreBonus = 300;
            Child("Hover", e.gameObject).AddComponent<PingPong>().pos2 = new Vector3(0f, 0.25f);
            EnemyPrefab<EnemyFlyer01Soldier>("Soldier", new Vector2(1f, 2f), soldier =>
            {
                soldier.transform.localPosition = new Vector3(0f, 1.5f);
                EnemyOutline(soldier, new Vector2(1f, 2f));
                soldier.gravity = -25f;
                soldier.maxFallSpeed = -15f;
                soldier.bulletPrefab = EnemyBulletPrefab("Enemy Bullet");
                soldier.bulletFirePrefab = Effect("Bullet Fire");
            }, e.gameObject);
        });
        GameObject go = Root("EnemyFlyer01 Arrive");
        go.AddComponent<SpriteRenderer>();
        EnemyFlyer01Arrive arrive = go.AddComponent<EnemyFlyer01Arrive>();
        arrive.enemyFlyer01Prefab = flyer;
        arrive.enemyFlyer01SpawnPosition = new Vector3(-10f, 5f);
        GameObject wake = Root("Water Effect");
        arrive.waterEffectPrefab = wake.AddComponent<MoveObject>();
        wake.MakePrefab();
        go.MakePrefab();
        return arrive;
    }

    /// <summary>
    /// The spawner that sends non-scoring Enemy01s from its spot, and a capsule once there are
    /// enough of them; the capsule falls and, landed deep enough, leaves its content.
    /// </summary>
    public static GameObjectSpawner GameObjectSpawnerPrefab()
    {
        GameObject capsule = Root("EnemyCapsule");
        capsule.AddComponent<BoxCollider2D>();
        capsule.AddComponent<SpriteRenderer>();
        capsule.AddComponent<EnemyCapsule>().gameObjectToSpawn = Effect("Capsule Content");
        capsule.GetComponent<Controller2D>().collisionMask = EnemyGround;
        GameObject go = Root("GameObjectSpawner");
        GameObjectSpawner spawner = go.AddComponent<GameObjectSpawner>();
        spawner.enemyPrefab = Enemy01Prefab();
        spawner.capsulePrefab = capsule.MakePrefab();
        go.MakePrefab();
        return spawner;
    }

    /// <summary>The rain that falls from the top of the screen; its drops don't hurt.</summary>
    public static RainGenerator RainGeneratorPrefab()
    {
        GameObject go = Root("RainGenerator");
        RainGenerator rain = go.AddComponent<RainGenerator>();
        rain.rainDropPrefab = EnemyBulletPrefab("Rain Drop");
        rain.rainDropPrefab.hurtPlayer = false;
        go.MakePrefab();
        return rain;
    }

    /// <summary>What UserInterface.ShowPointIndicator shows: a text that it fills with the points, rising 1.5 m.</summary>
    static GameObject PointIndicatorPrefab()
    {
        GameObject go = Root("Point Indicator");
        Text("Points", go, "");
        go.AddComponent<LerpAndDestroy>();
        return go.MakePrefab();
    }

    /// <summary>
    /// The one builder of every kind: the root tagged "Enemy" on the enemy layer with its box (which
    /// the camera's Activator meets, and a Controller2D walks on), animator and sprite with its
    /// materials, blank explosions and fragments, and a child "Hit Box" trigger with the hit relay
    /// that player bullets meet. A part (parent given) stays in its parent's prefab.
    /// </summary>
    static T EnemyPrefab<T>(string name, Vector2 size, Action<T> setUp = null, GameObject parent = null) where T : Enemy
    {
        GameObject go = parent ? Child(name, parent) : Root(name);
        go.tag = "Enemy";
        go.layer = EnemyLayer;
        go.AddComponent<BoxCollider2D>().size = size;
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        sprite.material = new Material("Sprite");
        T enemy = go.AddComponent<T>();
        enemy.spriteRenderer = sprite;
        enemy.localAnimator = go.AddComponent<Animator>();
        enemy.flashMaterial = new Material("Flash");
        enemy.explosionPrefab1 = Explosion<Explosion16px>();
        enemy.explosionPrefab2 = Explosion<Explosion48px>();
        enemy.deathMaterial = new Material("Death");
        enemy.explosionFragmentPrefab = EnemyFragment();
        if (go.GetComponent<Controller2D>()) go.GetComponent<Controller2D>().collisionMask = EnemyGround;
        EnemyPart<EnemySendMessageHitParent>("Hit Box", go, size).gameObject.tag = "Enemy";
        setUp?.Invoke(enemy);
        Placeholders(enemy);
        if (!parent) go.MakePrefab();
        return enemy;
    }

    /// <summary>A child trigger box on the enemy layer with the given component.</summary>
    static T EnemyPart<T>(string name, GameObject parent, Vector2 size) where T : Component
    {
        GameObject go = Child(name, parent);
        go.layer = EnemyLayer;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return go.AddComponent<T>();
    }

    static void Gunner(Enemy04 e, params Vector3[] muzzles)
    {
        e.animator = e.localAnimator;
        e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
        e.bulletSpawnPositionsOffset = muzzles;
        e.animator.AddClip("attack", Clip(0.5f, ("PlayAttackSound", 0.25f), ("Attack", 0.25f)));
    }

    static void Mortar(Enemy05 e)
    {
        e.animator = e.localAnimator;
        e.animator.AddClip("attack", Clip(0.2f, ("Attack", 0.1f)));
        e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Shell");
        e.enemyBulletPrefab.moveSpeed = 1f;
        typeof(EnemyBullet).GetField("useGravity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(e.enemyBulletPrefab, true);
        e.bulletFirePrefab = Effect("Bullet Fire");
        e.bulletSpawnPositionOffset = new Vector2(0.5f, 1.5f);
        e.bullet01Velocity = new Vector2(4f, 8f);
        e.bullet02Velocity = new Vector2(6f, 8f);
        e.bullet03Velocity = new Vector2(8f, 8f);
    }

    static void Shooter(Enemy06 e)
    {
        e.enemyBulletPrefab = EnemyBulletPrefab("Enemy Bullet");
        e.bulletFirePrefab = Effect("Bullet Fire");
        e.bulletSpawnPositionOffset = e.bulletFireSpawnPositionOffset = new Vector2(0.75f, 0.5f);
    }

    /// <summary>A sprite of the given box and a polygon collider kept fitted to it.</summary>
    static void EnemyOutline(Enemy e, Vector2 size)
    {
        e.spriteRenderer.sprite = new Sprite { name = e.name, bounds = new Bounds(Vector3.zero, size) };
        e.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
        e.gameObject.AddComponent<UpdatePolygonCollider2DSpriteShape>();
    }

    static EnemyBullet EnemyBulletPrefab(string name)
    {
        return EnemyBulletPrefab<EnemyBullet>(name);
    }

    /// <summary>An enemy bullet (of the script T) that hits the ground and the player, with a blank impact.</summary>
    static T EnemyBulletPrefab<T>(string name) where T : EnemyBullet
    {
        GameObject go = Root(name);
        go.AddComponent<SpriteRenderer>();
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.25f, 0.25f);
        box.isTrigger = true;
        T bullet = go.AddComponent<T>();
        bullet.mainCollisionMask = EnemyTargets;
        bullet.bulletImpactPrefab = Effect("Bullet Impact");
        go.MakePrefab();
        return bullet;
    }

    /// <summary>An explosion of the kind T (16 or 48 px), with its blank sound.</summary>
    static GameObject Explosion<T>() where T : PlayAudioSource
    {
        GameObject go = Root(typeof(T).Name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>().clip = new AudioClip { name = "Explosion", length = 1f };
        go.AddComponent<T>();
        return go.MakePrefab();
    }

    /// <summary>A fragment that flies off and lands: a box of half a metre, so that its Controller2D casts two rays a side.</summary>
    static ExplosionFragment EnemyFragment()
    {
        GameObject go = Root("Explosion Fragment");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        ExplosionFragment fragment = go.AddComponent<ExplosionFragment>();
        fragment.GetComponent<Controller2D>().collisionMask = EnemyGround;
        go.MakePrefab();
        return fragment;
    }
}
