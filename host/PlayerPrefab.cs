// The host's player prefabs, as the engine keeps them among the game's assets: the player with its
// bullets, casing, muzzle flashes, grenade, companions, info sign dialog and death effects. Art and
// sound are blank placeholders.
using UnityEngine;

public static partial class Scenes
{
    static readonly Player[] players = new Player[4], bikePlayers = new Player[4];

    /// <summary>
    /// The player as the character's prefab holds it (built once): Player with its Controller2D on
    /// the ground layers, a box of 1 by 2, PlayerRenderer with its animator and sprite, PlayerSfx,
    /// the weapon hitbox, the companion's follow point and every prefab the player spawns. The
    /// character's bike prefab (also built once) is the same player on the bike, with the wheels'
    /// sprite on a child of its own.
    /// </summary>
    public static Player PlayerPrefab(int character, bool onBike = false)
    {
        Player[] built = onBike ? bikePlayers : players;
        if (built[character]) return built[character];
        GameObject go = Root("Player " + character + (onBike ? " Bike" : ""));
        go.tag = "Player";
        go.layer = PlayerLayer;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        Player player = go.AddComponent<Player>();
        player.GetComponent<Controller2D>().collisionMask = (1 << GroundLayer) | (1 << ThroughLayer);
        go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>();
        PlayerRenderer playerRenderer = go.AddComponent<PlayerRenderer>();
        player.onBike = onBike;
        if (onBike) playerRenderer.bikeWheelsRenderer = Child("Bike Wheels", go).AddComponent<SpriteRenderer>();
        Placeholders(Child("Sfx", go).AddComponent<PlayerSfx>());

        player.playerBullet01Prefab = BulletPrefab("Player Bullet 01");
        player.playerBullet02Prefab = BulletPrefab("Player Bullet 02");
        player.playerBullet03Prefab = BulletPrefab("Player Bullet 03");
        player.playerBullet04Prefab = BulletPrefab("Player Bullet 04");
        player.bulletCapsulePrefab = Effect("Bullet Casing").AddComponent<FallingObject>();
        player.bulletFire01Prefab = Effect("Bullet Fire 01");
        player.bulletFire02Prefab = Effect("Bullet Fire 02");
        player.playerGrenadePrefab = GrenadePrefab();
        player.grenadeLaunchSmokePrefab = Effect("Grenade Launch Smoke");
        player.companionCatPrefab = CompanionPrefab("Companion Cat", "Cat Bullet");
        player.companionChickenPrefab = CompanionPrefab("Companion Chicken", "Chicken Bullet");
        player.companionTarget = Child("Companion Target", go).transform;
        player.companionTargetPosition = new Vector3(1.5f, 1.5f, 0f);
        player.companionCollisionMask = 1 << GroundLayer;
        player.infoSignDialogPrefab = InfoSignDialogPrefab();

        GameObject weapon = Child("Weapon Collider", go);
        weapon.transform.localPosition = new Vector3(0.75f, 0f, 0f);
        player.weaponCollider = weapon.AddComponent<BoxCollider2D>();
        player.weaponCollider.isTrigger = true;
        ExplosionMaker explosions = Effect("Explosion Maker").AddComponent<ExplosionMaker>();
        explosions.explosionPrefab = Effect("Explosion");
        explosions.explosionsCount = 3;
        explosions.timeBetweenExplosions = 0.1f;
        player.explosionMakerPrefab = explosions;
        player.deathPrefab = Effect("Player Death");
        player.deathMaterial = new Material("Death");
        player.playerGunPrefab = Falling(Effect("Player Gun"), 1f, 0.5f).AddComponent<FallingObjectRaycast>();
        player.playerGunPrefab.gravity = -50f;
        player.playerGunPrefab.maxFallSpeed = -30f;
        player.playerGunPrefab.velocity = new Vector2(5f, 10f);
        Placeholders(player);
        go.MakePrefab();
        return built[character] = player;
    }

    /// <summary>A bullet of the player's or a companion's: it hits the ground and enemy layers.</summary>
    static PlayerBullet BulletPrefab(string name)
    {
        GameObject go = Effect(name);
        go.tag = "Player Bullet";
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 0.25f);
        box.isTrigger = true;
        PlayerBullet bullet = go.AddComponent<PlayerBullet>();
        bullet.mainCollisionMask = (1 << GroundLayer) | (1 << EnemyLayer);
        bullet.bulletImpactPrefab = Effect("Bullet Impact");
        return bullet;
    }

    /// <summary>
    /// The grenade, thrown forward and up: on its timer or on touching something solid it leaves
    /// its explosion, four fragments and an impact box tagged "Grenade Impact" that hurts what it
    /// overlaps.
    /// </summary>
    static PlayerGrenade GrenadePrefab()
    {
        GameObject go = Effect("Player Grenade");
        go.tag = "Grenade";
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 0.5f);
        box.isTrigger = true;
        PlayerGrenade grenade = go.AddComponent<PlayerGrenade>();
        grenade.velocity = new Vector3(8f, 12f, 0f);
        grenade.explosionPrefab = Effect("Grenade Explosion");
        grenade.impactPrefab = Effect("Grenade Impact");
        grenade.impactPrefab.tag = "Grenade Impact";
        BoxCollider2D impact = grenade.impactPrefab.AddComponent<BoxCollider2D>();
        impact.size = new Vector2(3f, 3f);
        impact.isTrigger = true;
        GameObject fragment = Falling(Effect("Explosion Fragment"), 0.5f, 0.5f);
        fragment.tag = "Explosion Fragment Spawner";
        grenade.explosionFragmentSpawnerPrefab = fragment.AddComponent<ExplosionFragment>();
        return grenade;
    }

    /// <summary>A companion: it follows the player's follow point and fires its own bullet.</summary>
    static Companion CompanionPrefab(string name, string bulletName)
    {
        GameObject go = Root(name);
        Companion companion = go.AddComponent<Companion>();
        GameObject renderer = Child("Renderer", go);
        companion.rendererTranform = renderer.transform;
        companion.spriteRenderer = renderer.AddComponent<SpriteRenderer>();
        renderer.AddComponent<Animator>();
        GameObject hitbox = Child("Hitbox", go);
        hitbox.tag = "Companion";
        hitbox.layer = PlayerLayer;
        hitbox.AddComponent<BoxCollider2D>().isTrigger = true;
        hitbox.AddComponent<CompanionSendMessageHitParent>();
        companion.companionBulletPrefab = BulletPrefab(bulletName);
        companion.bulletSpawnPositionOffset = new Vector3(0.5f, 0f, 0f);
        companion.flashMaterial = new Material("Flash");
        companion.deathMaterial = new Material("Death");
        companion.companionDeathPrefab = Effect(name + " Death");
        go.MakePrefab();
        return companion;
    }

    /// <summary>The dialog box an info sign opens: who talks, the wrapped message and its blip.</summary>
    static InfoSignDialog InfoSignDialogPrefab()
    {
        GameObject go = Effect("Info Sign Dialog");
        InfoSignDialog dialog = go.AddComponent<InfoSignDialog>();
        dialog.textWhosTalking = Text("Whos Talking", go, "");
        dialog.textDialogMessage = DialogText("Info Sign Text", go);
        Placeholders(dialog);
        return dialog;
    }

    /// <summary>A blank effect prefab: an object with an empty sprite.</summary>
    static GameObject Effect(string name)
    {
        GameObject go = Root(name);
        go.AddComponent<SpriteRenderer>();
        return go.MakePrefab();
    }

    /// <summary>Gives an object the box and Controller2D that its falling script needs, on the ground layers.</summary>
    static GameObject Falling(GameObject go, float width, float height)
    {
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        go.AddComponent<Controller2D>().collisionMask = (1 << GroundLayer) | (1 << ThroughLayer);
        return go;
    }
}
