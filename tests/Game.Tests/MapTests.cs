/*
 * Builds small maps by hand in the placeholder level and checks what the spawner makes of them and
 * how the placed platforms, enemies and doors then behave. LoadMap loads the level and waits out
 * its fade-in, then runs each At action to place a map object, then the spawner and one frame. At
 * only captures an object's name, type, pixel position and custom properties until that moment.
 * Positions go in as map pixels and come back as world units, 16 pixels to a unit, so 320 becomes
 * 20. Drop, Track and Find then set the player on a platform and read values frame by frame.
 */
using System;
using System.Linq;
using SuperTiled2Unity;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    public MapTests()
    {
        Globals.selectedChar = 1;
    }

    /// <summary>
    /// The placeholder level once its fade-in is over, with the map's objects placed by the
    /// spawner; gives the number of objects that the spawner made.
    /// </summary>
    static int LoadMap(params Action[] objects)
    {
        Load(Globals.SceneName.Level_01_01);
        Run(1.5f);
        foreach (Action placeObject in objects) placeObject();
        int before = Roots();
        Scenes.MapSpawner();
        Engine.Step(FrameTime);
        // Counts root transforms before and after the spawner's frame, less one root that is not
        // taken as a map object. Three objects, one of them an unknown name, give 2.
        return Roots() - before - 1;
    }

    static int Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.parent == null);
    }

    static Action At(string name, string type, float x, float y, params CustomProperty[] properties)
    {
        // Deferred, so the object is placed only once LoadMap has loaded the level.
        return () => Scenes.MapObject(name, type, x, y, properties);
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Puts the player a quarter unit above the height y at which it will stand, and lets it land.</summary>
    static Player Drop(float x, float y)
    {
        Player.instance.transform.position = new Vector3(x, y + 0.25f, 0f);
        Run(0.2f);
        return Player.instance;
    }

    /// <summary>The lowest and highest value over the given seconds, read each frame.</summary>
    static (float, float) Track(float seconds, Func<float> value)
    {
        float min = float.MaxValue, max = float.MinValue;
        // The frame count is seconds ÷ FrameTime rounded. The value is read only after each step,
        // never before the first.
        for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
        {
            Engine.Step(FrameTime);
            min = Math.Min(min, value());
            max = Math.Max(max, value());
        }
        return (min, max);
    }

    [Fact]
    public void SpawnerPlacesTheChosenCharacterTheEnemysSwingAndThePlatformsPathFromTheMap()
    {
        // At 16 pixels a unit, 480 becomes 30, and a magnitude of 2.5 swings Enemy07 between 27.5
        // and 32.5. The platform's second waypoint spans (224 − 160) ÷ 16 = 4 across, and the
        // floating platform at 640 sits at 40.
        Globals.selectedChar = 2;
        LoadMap(At("Player", "", 320f, -64f),
            At("Enemy07", "", 480f, -96f, new CustomProperty { m_Name = "magnitude", m_Type = "float", m_Value = "2.5" }),
            At("Moving Platform", "mp01_1_start", 160f, -48f), At("Moving Platform", "mp01_1_finish", 224f, -80f),
            At("Floating Platform 01", "", 640f, -48f));

        Assert.Equal("Player 2(Clone)", Player.instance.name);
        Assert.Equal(new Vector3(20f, 5.5f, 0f), Player.instance.transform.position);
        Assert.Equal(new Vector3(40f, 3f, 0f), Find<FloatingPlatform01>().transform.position);
        Assert.Equal(new Vector3(4f, 2f, 0f), Find<PlatformController>().localWaypoints[1]);
        Enemy07 enemy = Find<Enemy07>();
        Assert.Equal((27.5f, 32.5f), Track(2f, () => (float)Math.Round(enemy.transform.position.x, 2)));
    }

    [Fact]
    public void SpawnerSkipsAnUnknownNameKeepsThePrefabPathWithoutAFinishAndMirrorsALeftFacingEnemy()
    {
        // The Sign is skipped, so three objects yield two roots. With no mp01_2_finish the
        // platform keeps its prefab waypoint (0, 3), and the left type gives Enemy06 an x scale of
        // −1.
        Assert.Equal(2, LoadMap(At("Sign", "", 0f, 0f), At("Moving Platform", "mp01_2_start", 160f, -48f), At("Enemy06", "left", 320f, -16f)));

        Assert.Equal(new Vector3(0f, 3f, 0f), Find<PlatformController>().localWaypoints[1]);
        Assert.Equal(new Vector3(18.5f, 1f, 0f), Find<Enemy06>().transform.position);
        Assert.Equal(-1f, Find<Enemy06>().transform.localScale.x);
    }

    [Fact]
    public void MovingPlatformGoesToItsFinishAndBackCarryingThePlayer()
    {
        // Start at 160 and finish at 224 pixels become 10 and 14 units, so over eight seconds the
        // platform reaches both ends. The player's offset from it stays constant over a further
        // second and his height stays 4.25, so he rides along.
        LoadMap(At("Moving Platform", "mp01_1_start", 160f, -48f), At("Moving Platform", "mp01_1_finish", 224f, -48f));
        PlatformController platform = Find<PlatformController>();
        Player player = Drop(platform.transform.position.x, 4.25f);

        float offset = player.transform.position.x - platform.transform.position.x;
        Assert.Equal((10f, 14f), Track(8f, () => (float)Math.Round(platform.transform.position.x, 2)));
        Assert.Equal((offset, offset), Track(1f, () => player.transform.position.x - platform.transform.position.x));
        Assert.Equal(4.25f, player.transform.position.y, 3);
    }

    [Fact]
    public void FloatingPlatformSinksUnderThePlayerAndRisesAfterThePlayerLeaves()
    {
        // The platform at 160 pixels sits at x 10, so Drop(10, 4.25) lands the player on it.
        // Standing turns it Drowning, sunk to between 1.5 and 2.4 with the underwater sprite and
        // the player 1.25 above. A jump makes it Submerging, and half a second later it is Idle
        // back at (10, 3) with its normal sprite.
        LoadMap(At("Floating Platform 01", "", 160f, -48f));
        FloatingPlatform01 platform = Find<FloatingPlatform01>();
        Player player = Drop(10f, 4.25f);
        Run(0.1f);
        Assert.Equal(FloatingPlatform01.PlatformState.Drowning, platform.platformState);
        Assert.InRange(platform.transform.position.y, 1.5f, 2.4f);
        Assert.Equal(1.25f, player.transform.position.y - platform.transform.position.y, 3);
        Assert.Equal(platform.spriteUnderwater, platform.spriteRenderer.sprite);

        Input.PressKey(Globals.keyboardInput.keyJump);
        Run(0.1f);
        Assert.Equal(FloatingPlatform01.PlatformState.Submerging, platform.platformState);
        Run(0.5f);
        Assert.Equal(FloatingPlatform01.PlatformState.Idle, platform.platformState);
        Assert.Equal(new Vector3(10f, 3f, 0f), platform.transform.position);
        Assert.Equal(platform.spriteNormal, platform.spriteRenderer.sprite);
    }

    [Fact]
    public void UnstablePlatformGivesWayToAFallingPieceThatLandsAndIsGone()
    {
        LoadMap(At("Unstable Platform", "", 160f, -48f));
        // Landing replaces the UnstablePlatform with a FallingObjectRaycast piece. Half a second
        // later the piece is destroyed and the player stands on the floor at y 1.
        Player player = Drop(10f, 4.25f);
        Assert.Null(Find<UnstablePlatform>());
        FallingObjectRaycast piece = Find<FallingObjectRaycast>();
        Assert.InRange(piece.transform.position.y, 0.25f, 3f);

        Run(0.5f);
        Assert.False(piece);
        Assert.Equal(1f, player.transform.position.y, 3);
    }

    [Fact]
    public void SecondUnstablePlatformFallsWithThePlayerOnItAndSinksBelowTheWaterLine()
    {
        LoadMap(At("Unstable Platform 02", "", 160f, -48f));
        UnstablePlatform02 platform = Find<UnstablePlatform02>();
        // The platform falls with the player standing 1.5 above it and makes a water splash. Five
        // seconds on, the platform is destroyed and the player is back at y 1.
        Player player = Drop(10f, 4.5f);
        Run(1f);
        Assert.InRange(platform.transform.position.y, 1.8f, 2.2f);
        Assert.Equal(1.5f, player.transform.position.y - platform.transform.position.y, 2);
        Assert.NotNull(GameObject.Find("Water Splash(Clone)"));

        Run(5f);
        Assert.False(platform);
        Assert.Equal(1f, player.transform.position.y, 3);
    }

    [Fact]
    public void DoorTakesHitsOneGrenadeAFrameShowsItsDamageAndBreaksForItsScore()
    {
        LoadMap(At("Door - Bio-07", "", 320f, 0f));
        GameController.score = 0;
        DestructibleDoor door = Find<DestructibleDoor>();
        SpriteRenderer sprite = door.GetComponent<SpriteRenderer>();
        // Two grenade impact triggers overlap the door in the same frame, yet the door ends that
        // frame with 7 lives. It shows the Flash material, and Default again a tenth of a second
        // later.
        for (int i = 0; i < 2; i++)
        {
            BoxCollider2D impact = Scenes.Box("Grenade Impact", new Vector2(20f, 1f), new Vector2(2f, 2f));
            impact.isTrigger = true;
            impact.gameObject.tag = "Grenade Impact";
        }
        Engine.Step(FrameTime);
        Assert.Equal(7, door.lifeCount);
        Assert.Equal("Flash", sprite.material.name);
        Run(0.1f);
        Assert.Equal("Default", sprite.material.name);

        // Two more points of damage leave 5 and the sprite unchanged. Five more take it to 0, and
        // the next frame the door is gone, the score is 100 and four explosions of each size
        // exist.
        door.SendMessage("Hit", 2);
        Assert.Equal(door.sprite, sprite.sprite);
        door.SendMessage("Hit", 5);
        Engine.Step(FrameTime);
        Assert.False(door);
        Assert.Equal(100, GameController.score);
        Assert.Equal((4, 4), (Count<Explosion16px>(), Count<Explosion48px>()));
    }
}
