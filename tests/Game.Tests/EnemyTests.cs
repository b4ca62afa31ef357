using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each kind of enemy, built as its prefab holds it, put in view of the camera's Activator in the
/// first level with the player at (0, 1); player bullets' hits are the "Hit" message they send to
/// the enemy's hit relay.
/// </summary>
public class EnemyTests : GameTest
{
    /// <summary>Loads the level, lets its fade-in end and puts a copy of the prefab at the position.</summary>
    static T Place<T>(T prefab, Vector2 position, float facing = 1f) where T : Component
    {
        Load(Globals.SceneName.Level_01_01);
        Run(1.6f);
        UserInterface.instance.pointIndicatorPrefab = Scenes.PointIndicatorPrefab();
        GameController.score = 0;
        GameController.levelCompleted = false;
        Enemy.enemyCount = 0;
        T copy = Object.Instantiate(prefab, position, Quaternion.identity);
        copy.transform.localScale = new Vector3(facing, 1f, 1f);
        Engine.Step(FrameTime);
        return copy;
    }

    /// <summary>Hits the enemy's relay as often as its life, as player bullets would, then a frame.</summary>
    static void Kill(Enemy enemy)
    {
        EnemySendMessageHitParent relay = enemy.GetComponentInChildren<EnemySendMessageHitParent>();
        for (int i = enemy.lifeCount; i > 0; i--) relay.SendMessage("Hit", 1);
        Engine.Step(FrameTime);
    }

    /// <summary>The enemy is gone, the player has the score, the point indicators and an explosion show.</summary>
    static void AssertDied(Enemy enemy, int score, params string[] points)
    {
        Assert.False(enemy);
        Assert.Equal(score, GameController.score);
        Assert.Equal(points, Object.FindObjectsOfType<TextMesh>().Where(t => t.name == "Points").Select(t => t.text).OrderBy(t => t));
        Assert.NotEmpty(Object.FindObjectsOfType<Explosion16px>());
    }

    /// <summary>Calls the method that the enemy's clip names in an animation event, as the clip would.</summary>
    static void ClipEvent(Component enemy, string method)
    {
        enemy.SendMessage(method, null);
    }

    static EnemyBullet[] Bullets()
    {
        return Object.FindObjectsOfType<EnemyBullet>().OrderBy(b => b.transform.position.x).ToArray();
    }

    static int Count(string prefabName)
    {
        return Object.FindObjectsOfType<GameObject>().Count(g => g.name == prefabName + "(Clone)");
    }

    [Fact]
    public void Enemy01WalksTurnsAtTheWallAndDiesWithItsScore()
    {
        Enemy01 enemy = Place(Scenes.Enemy01Prefab(), new Vector2(-13f, 1f));
        Run(2f);
        Assert.True(enemy.isActive);
        Assert.InRange(enemy.transform.position.x, -13f, -12f);
        Assert.Equal(1f, enemy.transform.localScale.x);
        Kill(enemy);
        AssertDied(enemy, 100, "100");
    }

    [Fact]
    public void Enemy02FacingLeftFiresLeftFromItsClipAndDies()
    {
        Enemy02 enemy = Place(Scenes.Enemy02Prefab(), new Vector2(8f, 1f), -1f);
        Run(0.5f);
        Assert.True(enemy.animator.WasTriggered("attack"));
        ClipEvent(enemy, "Attack");
        Run(0.2f);
        Assert.InRange(Bullets().Single().transform.position.x, 4f, 5f);
        Kill(enemy);
        AssertDied(enemy, 100, "100");
    }
}
