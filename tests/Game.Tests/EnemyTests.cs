/*
 * Exercises enemy behaviour in the running first level, advancing the engine frame by frame. Place
 * opens that level and resets the static score, level-completed flag and enemy count, because
 * statics outlive a test. It then adds one prefab copy and steps one frame. Tests make any extra
 * objects only after Place. Kill deals damage by sending "Hit" to the enemy's hit relay, and
 * AssertDied checks the outcome. Bullets, Points and Count read the live scene in a fixed order so
 * the assertions are stable.
 */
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
        Open(Globals.SceneName.Level_01_01);
        GameController.score = 0;
        GameController.levelCompleted = false;
        Enemy.enemyCount = 0;
        T copy = Object.Instantiate(prefab, position, Quaternion.identity);
        // The sign of the x scale sets facing: 1 faces right, -1 faces left. Tests placed with -1
        // expect their bullets to end up at lower x than the enemy.
        copy.transform.localScale = new Vector3(facing, 1f, 1f);
        // One frame lets the copy's start-up run before the test asserts on it or runs further.
        Engine.Step(FrameTime);
        return copy;
    }

    /// <summary>Hits the enemy's relay as often as its life, as player bullets would, then a frame.</summary>
    static void Kill(Enemy enemy)
    {
        EnemySendMessageHitParent relay = enemy.GetComponentInChildren<EnemySendMessageHitParent>();
        // lifeCount is read once, before any hit lands, so each remaining life gets exactly one
        // 1-damage message. For example, the Enemy04 below is left at 1 after a 3-damage hit, so
        // this sends one more.
        for (int i = enemy.lifeCount; i > 0; i--) relay.SendMessage("Hit", 1);
        // One frame so the effects of the death show before any checks.
        Engine.Step(FrameTime);
    }

    /// <summary>Kills the enemy by hits, and it dies as AssertDied checks, with the small explosion too.</summary>
    static void Kill(Enemy enemy, int score, params string[] points)
    {
        Kill(enemy);
        AssertDied(enemy, score, points);
        // The small explosion is checked only here, not in AssertDied, which also serves the trap
        // and flyer deaths.
        Assert.NotEmpty(Object.FindObjectsOfType<Explosion16px>());
    }

    /// <summary>The enemy is gone, the player has the score, the point indicators and the big explosion show.</summary>
    static void AssertDied(Enemy enemy, int score, params string[] points)
    {
        // A Unity object converts to false once destroyed, so this proves the enemy object is gone
        // and not just inactive.
        Assert.False(enemy);
        Assert.Equal(score, GameController.score);
        // Points() is sorted, so callers list the expected strings in sorted order, such as "100",
        // "100", "500". Passing none means no indicator may remain.
        Assert.Equal(points, Points());
        Assert.NotEmpty(Object.FindObjectsOfType<Explosion48px>());
    }

    static string[] Points()
    {
        // Sorting removes any dependence on the order FindObjectsOfType returns.
        return Object.FindObjectsOfType<TextMesh>().Where(t => t.name == "Points").Select(t => t.text).OrderBy(t => t).ToArray();
    }

    static EnemyBullet[] Bullets()
    {
        // Sorted by x, so index 0 is the leftmost bullet; tests that need vertical order re-sort.
        return Object.FindObjectsOfType<EnemyBullet>().OrderBy(b => b.transform.position.x).ToArray();
    }

    static int Count(string prefabName)
    {
        // Instantiated copies are named with "(Clone)" appended, so this counts live copies of one
        // prefab. FindObjectsOfType skips inactive objects.
        return Object.FindObjectsOfType<GameObject>().Count(g => g.name == prefabName + "(Clone)");
    }

    [Fact]
    public void Enemy01WalksTurnsAtTheWallAndDiesWithItsScore()
    {
        Enemy01 enemy = Place(Scenes.Enemy01Prefab(), new Vector2(-13f, 1f));
        Run(2f);
        Assert.True(enemy.isActive);
        // After 2 s the enemy is still within one unit of x -13 and its scale is back at 1. The
        // test reads this as a turn at the wall.
        Assert.InRange(enemy.transform.position.x, -13f, -12f);
        Assert.Equal(1f, enemy.transform.localScale.x);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void AnEnemyShotDeadShowsItsPointsWhereItDiedAndTheyRiseThenGo()
    {
        Enemy01 enemy = Place(Scenes.Enemy01Prefab(), new Vector2(8f, 1f));
        KeyCode fire = Globals.keyboardInput.keyFire;
        Vector3 at = enemy.transform.position;
        // The loop stops once the enemy is destroyed or after 120 frames. `at` is taken before
        // each step, so it holds the enemy's last living position.
        for (int frame = 0; enemy && frame < 120; frame++)
        {
            at = enemy.transform.position;
            // Fire is pressed on frames 0, 9, 18 and so on and released otherwise, so every shot
            // begins with a fresh press.
            if (frame % 9 == 0) Input.PressKey(fire); else Input.ReleaseKey(fire);
            Engine.Step(FrameTime);
        }
        Input.ReleaseKey(fire);
        TextMesh points = Object.FindObjectsOfType<TextMesh>().Single(t => t.name == "Points");
        Assert.Equal("100", points.text);
        // The indicator must appear within 0.1 of a point half a unit below where the enemy died.
        Assert.InRange(Vector2.Distance(at + Vector3.down * 0.5f, points.transform.position), 0f, 0.1f);
        float y = points.transform.position.y;
        Run(0.5f);
        // The indicator rises 1.2 to 1.5 units in 0.5 s, then is destroyed before 1.1 s have
        // passed in total.
        Assert.InRange(points.transform.position.y - y, 1.2f, 1.5f);
        Run(0.6f);
        Assert.False(points);
    }

    [Fact]
    public void Enemy02FacingLeftFiresLeftFromItsClipHitsTheStandingPlayerAndDies()
    {
        Enemy02 enemy = Place(Scenes.Enemy02Prefab(), new Vector2(8f, 1f), -1f);
        Run(0.2f);
        Assert.True(enemy.animator.WasTriggered("attack"));
        // At 0.2 s the attack trigger has fired but no bullet exists yet; the bullet comes later
        // from the attack clip.
        Assert.Empty(Bullets());
        Run(0.25f);
        // The bullet started near x 8 and is found at x 4 to 5, so it travelled left.
        Assert.InRange(Bullets().Single().transform.position.x, 4f, 5f);
        Run(0.5f);
        // The player standing at (0, 1) has lost exactly one health.
        Assert.Equal(Player.maxHealthCount - 1, Player.healthCount);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy03FiresThreeBulletsDownwardsFromItsClipAndDies()
    {
        Enemy03 enemy = Place(Scenes.Enemy03Prefab(), new Vector2(6f, 8f));
        Run(0.45f);
        Assert.True(enemy.animator.WasTriggered("attack"));
        EnemyBullet[] bullets = Bullets();
        Assert.Equal(3, bullets.Length);
        Assert.All(bullets, b => Assert.True(b.transform.position.y < 6f));
        // After sorting by x, the outer bullets lie more than a unit to either side of x 6, so the
        // three spread out.
        Assert.True(bullets[0].transform.position.x < 5f && bullets[2].transform.position.x > 7f);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy04FiresRightFromBothMuzzlesAndDies()
    {
        Enemy04 enemy = Place(Scenes.Enemy04Prefab(), new Vector2(-8f, 1f));
        Run(0.45f);
        Assert.True(enemy.animator.WasTriggered("attack"));
        Assert.Equal(2, Bullets().Length);
        // Both bullets started near x -8 and now lie between x -5 and -4, having travelled right.
        Assert.All(Bullets(), b => Assert.InRange(b.transform.position.x, -5f, -4f));
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy05LobsABurstOfThreeShellsAndDiesInFragments()
    {
        Enemy05 enemy = Place(Scenes.Enemy05Prefab(), new Vector2(8f, 1f), -1f);
        Run(0.05f);
        Assert.True(enemy.attacking && enemy.animator.WasTriggered("attack"));
        Run(0.8f);
        Assert.False(enemy.attacking);
        EnemyBullet[] shells = Bullets();
        Assert.Equal(3, shells.Length);
        // Each shell is left of the enemy and above y 3, so it was lobbed up and toward the facing
        // side.
        Assert.All(shells, s => Assert.True(s.transform.position.x < 8f && s.transform.position.y > 3f));
        Kill(enemy, 100, "100");
        // Eight fragments appear on top of the explosions that Kill already checks.
        Assert.Equal(8, Object.FindObjectsOfType<ExplosionFragment>().Length);
    }

    [Fact]
    public void Enemy06FacingLeftFiresLeftOnItsOwnTimerAndDies()
    {
        Enemy06 enemy = Place(Scenes.Enemy06Prefab(), new Vector2(10f, 1f), -1f);
        Run(0.2f);
        Assert.InRange(Bullets().Single().transform.position.x, 6f, 8f);
        Run(1.2f);
        // After 1.4 s in total the enemy has fired twice.
        Assert.Equal(2, Count("Bullet Fire"));
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy07SwingsOnItsPingPongFiresAndDies()
    {
        Enemy07 enemy = Place(Scenes.Enemy07Prefab(), new Vector2(8f, 4f));
        float x = enemy.transform.position.x;
        Run(0.5f);
        Assert.NotEqual(x, enemy.transform.position.x);
        // The enemy moved but stayed within two units of where it started.
        Assert.InRange(enemy.transform.position.x, 6f, 10f);
        Assert.NotEmpty(Bullets());
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy08ComesOnItsApproachWhenItsSpawnerIsInViewSweepsLeftAndDies()
    {
        Place(Scenes.Enemy08SpawnerPrefab(), new Vector2(10f, 5f));
        // On Place's single frame the spawner is already gone, replaced by the approach object at
        // (-16, 10).
        Assert.Equal(new Vector2(-16f, 10f), (Vector2)Object.FindObjectOfType<Enemy08Aproach>().transform.position);
        Assert.Null(Object.FindObjectOfType<Enemy08Spawner>());
        Run(5.2f);
        Assert.Null(Object.FindObjectOfType<Enemy08Aproach>());
        Enemy08 enemy = Object.FindObjectOfType<Enemy08>();
        Run(1f);
        // One second after the approach ends, the enemy holds a height of exactly y 11.
        Assert.Equal(11f, enemy.transform.position.y);
        Assert.InRange(enemy.transform.position.x, 4f, 10f);
        // No strings are passed, so no point indicator may show even though 100 is scored.
        Kill(enemy, 100);
    }

    [Fact]
    public void Enemy10SeesThePlayerHomesInAndDies()
    {
        Enemy10 enemy = Place(Scenes.Enemy10Prefab(), new Vector2(6f, 3f));
        Run(0.8f);
        Assert.Equal(Enemy10.EnemyState.Attack, enemy.enemyState);
        Assert.True(enemy.transform.position.x < 4.5f);
        // The enemy sits at x 6 and the player at x 0, so homing in leaves it facing left with
        // scale -1.
        Assert.Equal(-1f, enemy.transform.localScale.x);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy11SpotsThePlayerFiresAPairFromItsClipAndDies()
    {
        Enemy11 enemy = Place(Scenes.Enemy11Prefab(), new Vector2(9f, 1f));
        Run(0.3f);
        Assert.Equal(Enemy11.EnemyState.Attack, enemy.enemyState);
        Assert.True(enemy.attacking);
        // At 0.3 s one bullet is out; by 0.45 s the second has followed, attacking is over, and
        // the state stays Attack.
        Assert.True(Bullets().Single().transform.position.x < 6f);
        Run(0.15f);
        Assert.False(enemy.attacking);
        Assert.Equal(2, Bullets().Length);
        Assert.Equal(Enemy11.EnemyState.Attack, enemy.enemyState);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy12JumpsOutOfTheWaterSplashingAndDies()
    {
        Enemy12 enemy = Place(Scenes.Enemy12Prefab(), new Vector2(8f, 0.5f));
        Run(2.2f);
        Assert.True(enemy.transform.position.y > 2.5f);
        // Out of the water, the normal renderer is shown and the underwater one is hidden.
        Assert.True(enemy.rendererNormal.enabled && !enemy.rendererUnderwater.enabled);
        Assert.Equal(2, Count("Water Splash"));
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void Enemy13FacingLeftFiresMirroredBulletsLeftAndDies()
    {
        Enemy13 enemy = Place(Scenes.Enemy13Prefab(), new Vector2(10f, 1f), -1f);
        Run(0.2f);
        EnemyBullet bullet = Bullets().Single();
        Assert.InRange(bullet.transform.position.x, 6f, 8f);
        // The bullet's x scale of -1 mirrors the enemy's facing.
        Assert.Equal(-1f, bullet.transform.localScale.x);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void EnemyBike01RidesBesideThePlayerFiresAheadAndDiesInFragments()
    {
        EnemyBike01 enemy = Place(Scenes.EnemyBike01Prefab(), new Vector2(-10f, 1f));
        Run(1.2f);
        EnemyBullet bullet = Bullets().Single();
        Assert.True(bullet.transform.position.x > enemy.transform.position.x + 2f);
        Assert.InRange(enemy.transform.position.x, -10f, -5f);
        Assert.Equal(1f, enemy.transform.position.y);
        Kill(enemy, 100, "100");
        Assert.Equal(8, Object.FindObjectsOfType<ExplosionFragment>().Length);
    }

    [Fact]
    public void EnemyJeep01ParksItsFrontalGunFiresAFanAndAllThreeDieScoringOnce()
    {
        EnemyJeep01 jeep = Place(Scenes.EnemyJeep01Prefab(), new Vector2(-14f, 1f));
        Run(5.5f);
        Assert.InRange(jeep.transform.position.x, -10.5f, -7.5f);
        Assert.True(jeep.frontalGun.canAttack && !jeep.rearGunner.canAttack);
        // Re-sorted by y, so the fan's lowest bullet comes first and its highest last.
        EnemyBullet[] bullets = Bullets().OrderBy(b => b.transform.position.y).ToArray();
        Assert.Equal(3, bullets.Length);
        Assert.True(bullets[0].transform.position.y < 2f && bullets[2].transform.position.y > 3f);
        // Killing only the jeep scores 700 (100 + 100 + 500) with three indicators, and the count
        // reaching 0 shows its guns died with it.
        Kill(jeep, 700, "100", "100", "500");
        Assert.Equal(0, Enemy.enemyCount);
    }

    [Fact]
    public void EnemyFlyer01ArrivesOnItsBoatItsSoldierFiresAndBothFallAndExplode()
    {
        Place(Scenes.EnemyFlyer01ArrivePrefab(), Vector2.zero);
        Run(13f);
        EnemyFlyer01 flyer = Object.FindObjectOfType<EnemyFlyer01>();
        Assert.Null(Object.FindObjectOfType<EnemyFlyer01Arrive>());
        // Two counted enemies remain once the arrival object is gone.
        Assert.Equal(2, Enemy.enemyCount);
        Run(6f);
        Assert.Equal(EnemyFlyer01.State.Atacking, flyer.state);
        Assert.InRange(Count("Bullet Fire"), 2, 4);
        EnemyFlyer01Soldier soldier = flyer.GetComponentInChildren<EnemyFlyer01Soldier>();
        Kill(flyer);
        // Killing the flyer scores 400 (100 + 300) at once and detaches the soldier from it.
        Assert.Equal(400, GameController.score);
        Assert.Equal(new[] { "100", "300" }, Points());
        Assert.Null(soldier.transform.parent);
        Run(3f);
        // Three seconds later the indicators have expired, as the rise test shows within 1.1 s, so
        // no point strings are expected.
        AssertDied(flyer, 400);
        Assert.False(soldier);
    }

    [Fact]
    public void GameObjectSpawnerSendsNonScoringEnemy01sThenACapsuleThatLeavesItsContent()
    {
        GameObjectSpawner spawner = Place(Scenes.GameObjectSpawnerPrefab(), new Vector2(70f, 5f));
        Scenes.Box("Pit", new Vector2(70f, -10f), new Vector2(8f, 2f));
        // These three copies come straight from the prefab, so exactly one Enemy01, the spawner's
        // own, has countScore false.
        for (int i = 0; i < 3; i++) Object.Instantiate(spawner.enemyPrefab, new Vector3(50f + 2f * i, 1f), Quaternion.identity);
        Run(5.1f);
        Enemy01 spawned = Object.FindObjectsOfType<Enemy01>().Single(e => !e.countScore);
        Assert.False(spawned.detectEdges);
        Run(7f);
        Assert.NotEqual(0, Count("Capsule Content"));
        // The spawner's enemy scores 0 and leaves no indicator.
        Kill(spawned, 0);
    }

    [Fact]
    public void RainFallsFromTheTopOfTheScreenDownAndLeftAndBreaksOnTheGround()
    {
        // Set before Place so the camera height is already in effect on the generator's first
        // frame.
        Globals.mainCameraHeight = 8f;
        Place(Scenes.RainGeneratorPrefab(), Vector2.zero);
        Run(1.5f);
        // First() takes the leftmost drop; one frame later it has moved both left and down.
        EnemyBullet drop = Bullets().First();
        Vector3 from = drop.transform.position;
        Engine.Step(FrameTime);
        Assert.True(drop.transform.position.x < from.x && drop.transform.position.y < from.y);
        Assert.NotEqual(0, Count("Bullet Impact"));
        // Rain leaves the player's health untouched.
        Assert.Equal(Player.maxHealthCount, Player.healthCount);
    }

    [Fact]
    public void AnEnemyIsActiveOnlyWhileInTheCamerasActivatorAndFiresOnlyThen()
    {
        Enemy06 enemy = Place(Scenes.Enemy06Prefab(), new Vector2(40f, 1f));
        Run(1f);
        // At x 40 the enemy stays inactive and never fires.
        Assert.False(enemy.isActive);
        Assert.Empty(Bullets());
        enemy.transform.position = new Vector3(8f, 1f);
        Run(0.1f);
        // Within 0.1 s of moving to x 8 it becomes active and fires once. Moving it back
        // deactivates it within one frame.
        Assert.True(enemy.isActive);
        Assert.Single(Bullets());
        enemy.transform.position = new Vector3(40f, 1f);
        Engine.Step(FrameTime);
        Assert.False(enemy.isActive);
    }

    [Fact]
    public void TrapAllAndKillAllKillAnEnemyWithoutScore()
    {
        Enemy01 prefab = Scenes.Enemy01Prefab();
        Enemy01 trapped = Place(prefab, new Vector2(8f, 1f));
        Enemy01 burnt = Object.Instantiate(prefab, new Vector3(-8f, 1f), Quaternion.identity);
        Run(0.1f);
        Trap("Trap All", trapped.transform.position);
        Trap("Kill All", burnt.transform.position);
        Run(0.1f);
        // A trap death scores nothing and leaves no indicator, yet still shows the big explosion.
        // The burnt enemy is only checked to be gone.
        AssertDied(trapped, 0);
        Assert.False(burnt);
    }

    static void Trap(string tag, Vector3 position)
    {
        // Unity accepts only tags defined in the project, so "Trap All" and "Kill All" must exist
        // there.
        GameObject trap = new GameObject(tag);
        trap.tag = tag;
        trap.transform.position = position;
        // A trigger collider lets the enemy overlap the trap rather than bounce off it.
        trap.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    [Fact]
    public void AHitFlashesTheEnemyForItsFlashDurationAndOnlyTheLastLifeKills()
    {
        Enemy04 enemy = Place(Scenes.Enemy04Prefab(), new Vector2(8f, 1f));
        Material material = enemy.spriteRenderer.material;
        enemy.GetComponentInChildren<EnemySendMessageHitParent>().SendMessage("Hit", 3);
        // The flash material replaces the normal one as soon as the hit lands, and 3 damage leaves
        // one life.
        Assert.Same(enemy.flashMaterial, enemy.spriteRenderer.material);
        Assert.Equal(1, enemy.lifeCount);
        Run(0.1f);
        // By 0.1 s the material saved before the hit is back and the enemy lives; Kill then sends
        // the last hit.
        Assert.Same(material, enemy.spriteRenderer.material);
        Assert.True(enemy.isAlive);
        Kill(enemy, 100, "100");
    }

    [Fact]
    public void EnemyCountFollowsLiveEnemiesAndKeepsOneThatIsOnlyDisabledOnDeath()
    {
        Enemy01 prefab = Scenes.Enemy01Prefab();
        Enemy01 destroyed = Place(prefab, new Vector2(8f, 1f));
        // This changes the loaded prefab itself, so only the copy made after this line disables
        // itself on death.
        prefab.disableGameObject = true;
        Enemy01 disabled = Object.Instantiate(prefab, new Vector3(-8f, 1f), Quaternion.identity);
        Engine.Step(FrameTime);
        Assert.Equal(2, Enemy.enemyCount);
        Kill(destroyed);
        Kill(disabled);
        Assert.False(destroyed);
        Assert.False(disabled.gameObject.activeSelf);
        // The disabled enemy stays in the count while the destroyed one leaves it, so 2 falls to
        // 1.
        Assert.Equal(1, Enemy.enemyCount);
    }
}
