// The host's level objects that the player meets, as a level's map would place them: tagged ground and
// areas, pickups, info signs, a plain enemy and an enemy's bullet, and the camera's screen fit with
// its black bars and a parallax background. Art and sound are blank placeholders.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// A box tagged as the level's map tags it, on the given layer: a trigger for the player's
    /// areas ("Conveyor Belt", "Frozen Ground", "Suspend", ...), and on a collision layer also
    /// ground that rays hit ("Through" for a one-way platform).
    /// </summary>
    public static BoxCollider2D Area(string tag, Vector2 position, Vector2 size, int layer = 0)
    {
        BoxCollider2D box = Box(tag, position, size);
        box.gameObject.tag = tag;
        box.gameObject.layer = layer;
        box.isTrigger = true;
        return box;
    }

    /// <summary>A pickup of the given kind, worth 100 points, with its blank pick-up effect.</summary>
    public static Collectable Collectable(Collectable.CollectableType type, Vector2 position)
    {
        GameObject go = Area("Collectable", position, new Vector2(1f, 1f)).gameObject;
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>();
        Collectable collectable = go.AddComponent<Collectable>();
        collectable.collectableType = type;
        collectable.destroyAnimationPrefab = Effect("Collectable Taken");
        go.SetActive(true);
        return collectable;
    }

    /// <summary>An info sign: standing at it opens the player's dialog with its message.</summary>
    public static InfoSignTrigger InfoSign(Vector2 position, InfoSignTrigger.WhosTalking whosTalking, string message)
    {
        GameObject go = Area("Info Sign", position, new Vector2(2f, 3f)).gameObject;
        go.SetActive(false);
        InfoSignTrigger sign = go.AddComponent<InfoSignTrigger>();
        sign.whosTalking = whosTalking;
        sign.dialogMessage = message;
        sign.dialogPositionOffset = new Vector2(0f, 3f);
        go.SetActive(true);
        return sign;
    }

    /// <summary>A plain enemy of 4 lives on the enemy layer, its box a trigger as enemies' are.</summary>
    public static Enemy Enemy(Vector2 position)
    {
        GameObject go = Area("Enemy", position, new Vector2(1f, 2f), EnemyLayer).gameObject;
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>();
        Enemy enemy = go.AddComponent<Enemy>();
        go.SetActive(true);
        return enemy;
    }

    /// <summary>An enemy's bullet fired from position along direction; it hits the ground and the player's layer.</summary>
    public static EnemyBullet EnemyBullet(Vector2 position, Vector2 direction)
    {
        GameObject go = Area("Enemy Bullet", position, new Vector2(0.25f, 0.25f)).gameObject;
        go.SetActive(false);
        EnemyBullet bullet = go.AddComponent<EnemyBullet>();
        bullet.mainCollisionMask = (1 << GroundLayer) | (1 << PlayerLayer);
        bullet.SetBulletDirection(direction);
        go.SetActive(true);
        return bullet;
    }

    /// <summary>
    /// The main camera's screen fit (CameraOrtographicSize), its black bars and a parallax
    /// background of three 20-unit tiles that follows the camera at half its speed.
    /// </summary>
    public static ParallaxHorizontal CameraFit()
    {
        GameObject camera = Camera.main.gameObject;
        camera.AddComponent<CameraOrtographicSize>();
        GameObject bars = Child("Black Bars", camera);
        bars.SetActive(false);
        Placeholders(bars.AddComponent<BlackBars>());
        bars.SetActive(true);

        GameObject go = Root("Background");
        ParallaxHorizontal parallax = go.AddComponent<ParallaxHorizontal>();
        parallax.backgroundSize = 20f;
        parallax.paralaxSpeed = 0.5f;
        parallax.layers = new[] { Child("Tile 1", go).transform, Child("Tile 2", go).transform, Child("Tile 3", go).transform };
        go.SetActive(true);
        return parallax;
    }
}
