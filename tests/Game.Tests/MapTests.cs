using System;
using SuperTiled2Unity;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// The placeholder level once its fade-in is over, with the map's objects placed by the
    /// spawner; gives the number of objects that the spawner made.
    /// </summary>
    static int LoadMap(params Action[] objects)
    {
        Load(Globals.SceneName.Level_01_01);
        Run(1.5f);
        foreach (Action placeObject in objects) placeObject();
        int before = UnityEngine.Object.FindObjectsOfType<Transform>().Length;
        Scenes.MapSpawner();
        Engine.Step(FrameTime);
        return UnityEngine.Object.FindObjectsOfType<Transform>().Length - before - 1;
    }

    static Action At(string name, string type, float x, float y, params CustomProperty[] properties)
    {
        return () => Scenes.MapObject(name, type, x, y, properties);
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Puts the player just above a landing height of y and lets it land.</summary>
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
        Assert.Equal(2, LoadMap(At("Sign", "", 0f, 0f), At("Moving Platform", "mp01_2_start", 160f, -48f), At("Enemy06", "left", 320f, -16f)));

        Assert.Equal(new Vector3(0f, 3f, 0f), Find<PlatformController>().localWaypoints[1]);
        Assert.Equal(new Vector3(18.5f, 1f, 0f), Find<Enemy06>().transform.position);
        Assert.Equal(-1f, Find<Enemy06>().transform.localScale.x);
    }
}
