// The host's player prefabs, as the engine keeps them among the game's assets.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The player as the character's prefab holds it: Player with its Controller2D on the ground
    /// layers, a box of 1 by 2, PlayerRenderer with its animator and sprite, and PlayerSfx.
    /// </summary>
    public static Player PlayerPrefab(int character)
    {
        GameObject go = Root("Player " + character);
        go.tag = "Player";
        go.layer = PlayerLayer;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        Player player = go.AddComponent<Player>();
        player.GetComponent<Controller2D>().collisionMask = (1 << GroundLayer) | (1 << ThroughLayer);
        go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<PlayerRenderer>();
        Placeholders(Child("Sfx", go).AddComponent<PlayerSfx>());
        go.MakePrefab();
        return player;
    }
}
