using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>Loads the level with the statics its fight reads cleared, and places the boss in it.</summary>
    static T Fight<T>(Globals.SceneName scene, Func<T> place)
    {
        GameController.bossBonus = 0;
        GameController.score = 0;
        Enemy.enemyCount = 0;
        Load(scene);
        if (!GameController.instance.missionSummaryPrefab)
        {
            GameObject summary = Scenes.Root("Mission Summary");
            summary.AddComponent<MissionSummary>().enabled = false;
            GameController.instance.missionSummaryPrefab = summary.MakePrefab().GetComponent<MissionSummary>();
        }
        return place();
    }

    /// <summary>Runs frames until the condition holds, within the time given.</summary>
    static void Until(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0f; t < seconds && !condition(); t += FrameTime) Engine.Step(FrameTime);
        Assert.True(condition());
    }

    /// <summary>A player bullet's hit on the part each frame until the condition holds.</summary>
    static void HitUntil(Component part, Func<bool> condition)
    {
        Until(() =>
        {
            if (part) part.gameObject.SendMessage("Hit", 1);
            return condition();
        });
    }

    static Component Relay(Component boss)
    {
        return boss.GetComponentInChildren<EnemySendMessageHitParent>();
    }

    /// <summary>What a grenade leaves where it explodes: its impact, tagged "Grenade Impact", for 0.35 s.</summary>
    static void Grenade(Component target)
    {
        GameObject impact = new GameObject("Grenade Impact");
        impact.tag = "Grenade Impact";
        impact.transform.position = target.transform.position;
        impact.AddComponent<BoxCollider2D>().isTrigger = true;
        UnityEngine.Object.Destroy(impact, 0.35f);
        Engine.Step(FrameTime);
    }

    static float BossBar()
    {
        Run(1f);
        return HudController.instance.bossHealthBarTransform.localScale.x;
    }

    static int Count<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Length;
    }

    static void AssertFightEnds(int bossBonus)
    {
        Run(2.1f);
        Assert.Equal(bossBonus, GameController.bossBonus);
        Assert.True(GameController.levelCompleted);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MissionSummary>());
    }

    [Fact]
    public void Boss01SpawnsWormsTakesHitsOnItsBarAndItsRemainsEndTheLevel()
    {
        Boss01 boss = Fight(Globals.SceneName.Level_01_04, Scenes.Boss01);
        Run(6f);
        Assert.True(Count<Enemy01>() > 0);
        HitUntil(Relay(boss), () => !boss);
        Assert.Equal(0f, BossBar());
        Assert.Equal(0, Count<Enemy01>());
        Input.PressKey(Globals.keyboardInput.keyArrowRight);
        Until(() => GameController.levelCompleted, 5f);
        Input.ReleaseKey(Globals.keyboardInput.keyArrowRight);
        AssertFightEnds(1000);
    }
}
