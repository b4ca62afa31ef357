/*
 * Drives whole boss fights through the engine stubs by loading a stage, stepping frames and
 * pressing keys, then asserts on boss states, the boss health bar, bullets, score and the stage's
 * end. Fight resets the static player, bonus and enemy state before each load so that no test
 * inherits another's. Until only steps time, while Play also fires, jumps and throws grenades;
 * both check a condition each frame and assert it at the end, so a fight that never reaches the
 * expected state fails rather than passing silently. Face and Seen always return true, so they can
 * lead an && chain inside a Play condition and run once per frame as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Loads the level as a stage started afresh (no stored bonuses, a fresh player with the first
    /// gun, full health and three lives), and takes the boss or stage script that it holds.
    /// </summary>
    static T Fight<T>(Globals.SceneName scene) where T : UnityEngine.Object
    {
        // Static fields survive from one test to the next in the same process, so the stage bonus,
        // the player's data and the enemy count are cleared before the scene loads.
        GameController.ResetStageBonus();
        Player.ResetPlayerStaticData(true);
        Enemy.enemyCount = 0;
        Load(scene);
        // Gives the first active object of type T, or null if the scene holds none.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Runs frames until the condition holds, within the time given.</summary>
    static void Until(Func<bool> condition, float seconds = 30f)
    {
        // The condition is checked before each step; once time runs out it is checked again by the
        // assert, so the test fails if it still does not hold.
        for (float t = 0f; t < seconds && !condition(); t += FrameTime) Engine.Step(FrameTime);
        Assert.True(condition());
    }

    /// <summary>
    /// Plays by keys until the condition holds, within the time given: fire pressed every 0.15 s, a
    /// full jump every 2 s and a grenade thrown every 2 s while the player has any.
    /// </summary>
    static void Play(Func<bool> condition, float seconds = 150f)
    {
        KeyCode fire = Globals.keyboardInput.keyFire, jump = Globals.keyboardInput.keyJump, grenade = Globals.keyboardInput.keyGrenade;
        // With frames of 1/60 s, the 150 s default allows 9000 frames; the loop stops as soon as
        // the condition holds.
        for (int frame = 0; frame < seconds / FrameTime && !condition(); frame++)
        {
            // Fire goes down on every ninth frame and up on the frames between, so each press is a
            // fresh one.
            if (frame % 9 == 0) Input.PressKey(fire); else Input.ReleaseKey(fire);
            // Jump goes down on frame 60 of each 120-frame cycle and stays held until frame 80, a
            // third of a second, for a full jump.
            if (frame % 120 == 60) Input.PressKey(jump); else if (frame % 120 == 80) Input.ReleaseKey(jump);
            // The grenade key is held for one frame in 120; with no grenades left the press does
            // nothing.
            if (frame % 120 == 0) Input.PressKey(grenade); else Input.ReleaseKey(grenade);
            Engine.Step(FrameTime);
        }
        // Releases the keys so that none stays held into the steps that follow.
        foreach (KeyCode key in new[] { fire, jump, grenade }) Input.ReleaseKey(key);
        Assert.True(condition());
    }

    /// <summary>
    /// Turns the player towards the nearest T while it faces away, and walks towards it while it is
    /// over 10 m away, the arrow held for a frame, as a player turns to shoot and keeps in range;
    /// true, so that it runs within a Play condition.
    /// </summary>
    static bool Face<T>() where T : Component
    {
        KeyCode left = Globals.keyboardInput.keyArrowLeft, right = Globals.keyboardInput.keyArrowRight;
        // Both arrows are released on every call, so an arrow is never held for longer than the
        // frame after the call that pressed it.
        Input.ReleaseKey(left);
        Input.ReleaseKey(right);
        Player player = Player.instance;
        // Returns true without a player, so that a Play condition goes on to its other terms.
        if (!player) return true;
        float x = player.transform.position.x;
        // Picks the T with the smallest horizontal distance to the player; FirstOrDefault gives
        // null when there is none, which the next line treats as false.
        T target = UnityEngine.Object.FindObjectsOfType<T>().OrderBy(t => Mathf.Abs(t.transform.position.x - x)).FirstOrDefault();
        // Presses towards the target when the side it is on does not match flipX, or when it is
        // more than 10 m away; for example, with flipX false and the target on the left, the left
        // arrow is pressed.
        if (target && (target.transform.position.x < x != player.flipX || Mathf.Abs(target.transform.position.x - x) > 10f)) Input.PressKey(target.transform.position.x < x ? left : right);
        return true;
    }

    /// <summary>Adds the enemy bullets now alive to those seen; true, so that it runs within a Play condition.</summary>
    static bool Seen(HashSet<EnemyBullet> seen)
    {
        seen.UnionWith(UnityEngine.Object.FindObjectsOfType<EnemyBullet>());
        return true;
    }

    static Component Relay(Component boss)
    {
        // Hits in these tests are sent to the boss's child EnemySendMessageHitParent component
        // rather than to the boss object itself.
        return boss.GetComponentInChildren<EnemySendMessageHitParent>();
    }

    /// <summary>What a grenade leaves where it explodes: its impact, tagged "Grenade Impact", for 0.35 s.</summary>
    static void Grenade(Component target)
    {
        GameObject impact = new GameObject("Grenade Impact");
        impact.tag = "Grenade Impact";
        impact.transform.position = target.transform.position;
        // A trigger collider is what lets the impact reach the object it is placed on.
        impact.AddComponent<BoxCollider2D>().isTrigger = true;
        // The destroy is queued for 0.35 s later, so the impact acts over several frames; the
        // single step below lets it take effect before the caller checks.
        UnityEngine.Object.Destroy(impact, 0.35f);
        Engine.Step(FrameTime);
    }

    static float BossBar()
    {
        // Lets the bar settle for a second before its x scale is read, as 0 for empty and 1 for
        // full.
        Run(1f);
        return HudController.instance.bossHealthBarTransform.localScale.x;
    }

    static bool GrenadeKillAchieved()
    {
        // Reads whether the achievement at index 2 of SteamAchievements has been set through the
        // Steamworks user stats.
        Steamworks.SteamUserStats.GetAchievement(SteamAchievements.instance.GetAchievement(2).apiName, out bool achieved);
        return achieved;
    }

    static void AssertFightEnds(int bossBonus)
    {
        // Runs 2.1 s after the fight so that the bonus, the completed flag and the mission summary
        // are all in place before they are checked.
        Run(2.1f);
        Assert.Equal(bossBonus, GameController.bossBonus);
        Assert.True(GameController.levelCompleted);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MissionSummary>());
    }

    [Fact]
    public void Boss01SpawnsWormsThatCrawlAtThePlayerAndHurtHimTakesHitsOnItsBarAndTheLevelsExitEndsTheLevel()
    {
        Boss01 boss = Fight<Boss01>(Globals.SceneName.Level_01_04);
        // Waits for the first worm to spawn, then keeps that one to measure where it stood when it
        // hurt the player.
        Until(() => Count<Enemy01>() > 0);
        Enemy01 worm = UnityEngine.Object.FindObjectOfType<Enemy01>();
        Until(() => Player.healthCount < Player.maxHealthCount, 10f);
        // The worm must be 0 to 1.5 m to the player's right when the hit lands, so it reached him
        // by crawling.
        Assert.InRange(worm.transform.position.x - Player.instance.transform.position.x, 0f, 1.5f);
        KeyCode fire = Globals.keyboardInput.keyFire;
        Input.PressKey(fire);
        // Fire stays held without release here, unlike in Play; the bar is then expected to be
        // empty and every worm to be gone with the boss.
        Until(() => !boss, 60f);
        Input.ReleaseKey(fire);
        Assert.Equal(0f, BossBar(), 2);
        Assert.Equal(0, Count<Enemy01>());
        // Walking right takes the player to the level's exit, which completes the level.
        Input.PressKey(Globals.keyboardInput.keyArrowRight);
        Until(() => GameController.levelCompleted, 5f);
        Input.ReleaseKey(Globals.keyboardInput.keyArrowRight);
        AssertFightEnds(1000);
    }

    [Fact]
    public void Boss02DrivesInFiresNineShotsThatHitThePlayerChargesUnhurtRunningOverTheBikeForTwoHealthAndDrivesOffToEndTheLevel()
    {
        // Setting the level to 4 starts the stage at its boss wave, so Boss02 appears after 2.1 s
        // without the bike waves.
        Level02.currentLevel = 4;
        Fight<Level02>(Globals.SceneName.Level_02);
        Run(2.1f);
        Boss02 boss = UnityEngine.Object.FindObjectOfType<Boss02>();
        // Bullets are compared by reference, because a destroyed Object equals null and every
        // other destroyed Object under the stub's equality, which could merge distinct shots
        // already gone.
        HashSet<EnemyBullet> shots = new HashSet<EnemyBullet>(ReferenceEqualityComparer.Instance);
        // Collects shots from the first frame until one of them has hurt the player.
        Until(() => Seen(shots) && Player.healthCount < Player.maxHealthCount);
        Assert.False(boss.runningOver);
        // Keeps facing and shooting the boss until it starts running over the player, still
        // recording shots; exactly nine distinct bullets must have appeared by then.
        Play(() => Face<Boss02>() && Seen(shots) && boss.runningOver);
        Assert.Equal(9, shots.Count);
        Assert.False(boss.canTakeDamage);
        int health = Player.healthCount;
        float speed = 0f;
        // The condition records the boss's speed each frame until the player is first hurt, so
        // speed holds its value from the frame before the hit.
        Play(() =>
        {
            Face<Boss02>();
            if (Player.healthCount < health) return true;
            speed = boss.currentXVelocity;
            return false;
        }, 5f);
        Assert.Equal(health - 2, Player.healthCount);
        // The player is thrown at twice the boss's speed: a boss at 6 m/s gives the player 12 m/s.
        Assert.Equal(2f * speed, Player.instance.velocity.x, 3);
        Assert.InRange(BossBar(), 0.05f, 0.95f);
        Play(() => Face<Boss02>() && !boss);
        AssertFightEnds(1000);
        Assert.Equal("STAGE <color=\"yellow\">02</color> CLEAR", TextOf("Summary Title"));
        // After the summary the game moves to the first part of stage 3, which must be unlocked by
        // then.
        Until(() => Scene == "Level_03_01", 10f);
        Assert.False(LevelUtils.IsLevelLocked(3));
    }

    [Fact]
    public void Level02RunsItsThreeWavesFromTheFilesWithTheirBannersAndPickupsThenBringsBoss02WithBossMusic()
    {
        Level02.currentLevel = 1;
        Level02 level = Fight<Level02>(Globals.SceneName.Level_02);
        // The wave timings come from the scene's spawn settings, checked before any wave runs.
        Assert.Equal(new[] { 1f, 2f, 4f }, level.spawnObjectSettingsLevel1.Select(s => s.timeToSpawn));
        for (int wave = 2; wave <= 4; wave++)
        {
            // Each wave is cleared by shooting the bikes until the level counter moves on; the
            // banner of the newest indicator then shows the next wave, or "Fight!" once the
            // counter reaches 4.
            Play(() => Face<EnemyBike01>() && Level02.currentLevel == wave);
            Assert.Equal(wave < 4 ? "Level 0" + wave : "Fight!", UnityEngine.Object.FindObjectsOfType<StageLevelIndicator>().Last().textMeshLine2.text);
            // Only after wave 2 is a grenade pickup expected, which the player walks right to
            // collect.
            if (wave != 2) continue;
            Until(() => UnityEngine.Object.FindObjectsOfType<Collectable>().Any(c => c.collectableType == Collectable.CollectableType.Grenade), 3f);
            int grenades = Player.grenadeAmount;
            Input.PressKey(Globals.keyboardInput.keyArrowRight);
            Play(() => Player.grenadeAmount > grenades, 15f);
            Input.ReleaseKey(Globals.keyboardInput.keyArrowRight);
        }
        Assert.Equal(6 * 100 + 100, GameController.score); // the six bikes and the grenade pickup
        Run(2.1f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Boss02>());
        Assert.Equal(Music.AudioClipType.BossFight, Music.instance.audioClipType);
    }

    [Fact]
    public void Boss03BlastsTheGroundThenInItsSecondPhaseShootsAndReturnsToItsPlaceToDie()
    {
        Boss03 boss = Fight<Boss03>(Globals.SceneName.Level_03_04);
        // Plays until the ground attack has been spawned; the boss must be in its attack state
        // with no bullets yet, since it shoots only in phase two.
        Play(() => GameObject.Find("attackPrefab(Clone)"));
        Assert.Equal(Boss03.BossState.Attack, boss.bossState);
        Assert.Equal(0, Count<EnemyBullet>());
        Play(() => boss.attackPhase == Boss03.AttackPhase.PhaseTwo);
        // When phase two starts, the bar reads empty.
        Assert.Equal(0f, BossBar(), 2);
        // Two bullets at once show the phase-two shot.
        Play(() => Count<EnemyBullet>() == 2);
        Assert.Equal(Boss03.BossState.Attack, boss.bossState);
        Play(() => !boss);
        AssertFightEnds(1000);
    }

    [Fact]
    public void Level0404BoatCarriesThePlayerToTheMiddleStartsTheSceneryThenWakesBoss04()
    {
        Level0404 level = Fight<Level0404>(Globals.SceneName.Level_04_04);
        BoatLevel0404Controller boat = level.boat;
        // One second after the load the boat is moving; it stops at x 0 with the player carried to
        // x 3.
        Run(1f);
        Assert.True(boat.isActive);
        Until(() => !boat.isActive);
        Assert.Equal(0f, boat.transform.position.x);
        Assert.Equal(3f, Player.instance.transform.position.x, 2);
        // The water starts 0.1 s after the boat stops, and the boss wakes between 4.9 and 5.1 s
        // after that, with a full bar.
        Run(0.1f);
        Assert.True(level.water.isActive);
        Run(4.8f);
        Assert.False(level.boss04.isActive);
        Run(0.2f);
        Assert.True(level.boss04.isActive);
        Assert.Equal(1f, BossBar(), 2);
    }

    [Fact]
    public void Boss04RisesFiresItsFlamesChangesPhaseUnderwaterAndSinksToDie()
    {
        Boss04 boss = Fight<Level0404>(Globals.SceneName.Level_04_04).boss04;
        // Plays until the boss takes its right-hand attack position, by which time all its flames
        // are turning on and its laser has been triggered.
        Play(() => boss.bossState == Boss04.BossState.PosAttackRight);
        Assert.All(boss.flames3, flame => Assert.Equal(Flame.FlameState.TurningOn, flame.flameState));
        Assert.True(boss.laserAnimator.WasTriggered("Attack"));
        Play(() => boss.attackPhase == Boss04.AttackPhase.PhaseTwo);
        // After the change of phase the boss is hit-proof until it can take damage again, and its
        // bar then reads full.
        Until(() => boss.canTakeDamage);
        Assert.True(boss.pilotAnimator.WasTriggered("Phase 02"));
        Assert.Equal(1f, BossBar(), 2);
        Play(() => !boss);
        AssertFightEnds(1000);
    }

    [Fact]
    public void Boss05CallsACompanionThatDiesOfFireForNoPointsThrowsItsHarpoonsWarnsOnItsMonitorFiresItsBeakLaserInPhaseTwoAndRisesToDie()
    {
        Boss05 boss = Fight<Boss05>(Globals.SceneName.Level_05_04);
        // The companion is already there when the first attack warning shows.
        Play(() => boss.showingAttackWarning);
        Assert.Equal(1, Count<Boss05Companion>());
        Boss05Companion companion = UnityEngine.Object.FindObjectOfType<Boss05Companion>();
        int score = GameController.score;
        // The companion dies without the player's help; its life count must be zero and the score
        // unchanged, so no points are given for it.
        Play(() => !companion);
        Assert.Equal(0, companion.lifeCount);
        Assert.Equal(score, GameController.score);
        Play(() => boss.bossState == Boss05.BossState.ShootBothHarpoon);
        // Partway through the fight the bar is neither full nor empty.
        Assert.InRange(BossBar(), 0.1f, 0.9f);
        Play(() => boss.attackPhase == Boss05.AttackPhase.PhaseTwo);
        Assert.Equal(0, Count<Boss05Companion>());
        // After its change of phase the boss goes idle with a full bar before firing its beak
        // laser.
        Play(() => boss.bossState == Boss05.BossState.Idle);
        Assert.Equal(1f, BossBar(), 2);
        Play(() => GameObject.Find("laserAttackPrefab(Clone)"));
        Play(() => !boss);
        AssertFightEnds(1000);
    }

    [Fact]
    public void Boss06RaisesSpikesShootsAndInPhaseTwoDropsTheIceColumnsThenBlinksToDeath()
    {
        Boss06 boss = Fight<Boss06>(Globals.SceneName.Level_06_04);
        Play(() => Count<EnemyBullet>() > 0);
        // Every spike animator under Spikes must have been triggered to show by the time the first
        // shots appear, and those shots come in a pair.
        Assert.All(GameObject.Find("Spikes").GetComponentsInChildren<Animator>(), spike => Assert.True(spike.WasTriggered("Show")));
        Assert.Equal(2, Count<EnemyBullet>());
        Assert.InRange(BossBar(), 0.1f, 0.9f);
        Play(() => boss.phase == Boss06.Phase.Two);
        Until(() => boss.state == Boss06.State.Attack3);
        // Within a second of its third attack the boss has a bullet more than 3.5 m above itself.
        Until(() => UnityEngine.Object.FindObjectsOfType<EnemyBullet>().Any(bullet => bullet.transform.position.y > boss.transform.position.y + 3.5f), 1f);
        Assert.Equal(1f, BossBar(), 2);
        // At least one column under Columns has dropped below its local origin.
        Assert.Contains(GameObject.Find("Columns").GetComponentsInChildren<Transform>(), column => column.localPosition.y < 0f);
        Play(() => !boss);
        AssertFightEnds(1000);
    }

    [Fact]
    public void Boss07SweepsItsLaserThenInPhaseTwoOpensItsEyeToShootBringsWormsAndCratesAndExplodesKillingTheWorms()
    {
        Boss07 boss = Fight<Boss07>(Globals.SceneName.Level_07_04);
        // One second into the attack the laser is on and its hit effect has spawned.
        Until(() => boss.statePhaseOne == Boss07.StatePhaseOne.Attack);
        Run(1f);
        Assert.True(boss.bossLaser.activeSelf);
        Assert.NotNull(GameObject.Find("laserHitFxPrefab(Clone)"));
        Play(() => boss.phase == Boss07.Phase.Two);
        Play(() => boss.statePhaseTwo == Boss07.StatePhaseTwo.Idle);
        Assert.Equal(1f, BossBar(), 2);
        Play(() => Count<EnemyBullet>() > 0);
        Assert.True(boss.eyeOpened);
        Enemy01[] worms = null;
        // Worms must come from both sides: one left of -10 moving right and one right of 10 moving
        // left; the assignment keeps the array for the second test.
        Play(() => (worms = UnityEngine.Object.FindObjectsOfType<Enemy01>()).Any(worm => worm.transform.position.x < -10f && worm.moveSpeed > 0f)
            && worms.Any(worm => worm.transform.position.x > 10f && worm.moveSpeed < 0f));
        // Waits until a crate exists and has come down below y 1, then checks that it holds a
        // health pickup.
        Play(() => Count<RigidbodyContainer>() > 0 && UnityEngine.Object.FindObjectOfType<RigidbodyContainer>().transform.position.y < 1f);
        RigidbodyContainer crate = UnityEngine.Object.FindObjectOfType<RigidbodyContainer>();
        Collectable pickup = crate.GetComponentInChildren<Collectable>();
        Assert.Equal(Collectable.CollectableType.HealthBox, pickup.collectableType);
        Input.PressKey(Globals.keyboardInput.keyArrowRight);
        // Walking right picks the health up; 0.1 s later the crate is gone too.
        Until(() => !pickup, 3f);
        Input.ReleaseKey(Globals.keyboardInput.keyArrowRight);
        Run(0.1f);
        Assert.False(crate);
        // The worms alive on the frame before its death are gone with it.
        Play(() => boss.statePhaseTwo == Boss07.StatePhaseTwo.Die || (worms = UnityEngine.Object.FindObjectsOfType<Enemy01>()) == null);
        Assert.NotEmpty(worms);
        Assert.All(worms, worm => Assert.False(worm));
        Until(() => GameController.levelCompleted, 6f);
        AssertFightEnds(1000);
    }

    [Fact]
    public void ABoss07BulletRisesHoversHalfASecondThenDivesAtWhereThePlayerStoodLeavingFadingCopiesAndHitsHim()
    {
        Boss07 boss = Fight<Boss07>(Globals.SceneName.Level_07_04);
        // The bullet is made directly from the boss's prefab at (-4, 2), so only the bullet's own
        // motion is tested.
        EnemyBullet bullet = UnityEngine.Object.Instantiate(boss.enemyBulletPrefab, new Vector3(-4f, 2f), Quaternion.identity);
        bullet.SetBulletDirection(Vector2.up);
        Vector2 top = bullet.transform.position;
        // The assignment records the bullet's position on each frame while it rises; the loop ends
        // when it falls below the last recorded point, which leaves top at the peak.
        Until(() => bullet.transform.position.y < top.y || (top = bullet.transform.position) == default, 3f);
        Assert.InRange(top.y, 9f, 11f);
        // After 0.45 s the bullet must have moved down by less than 0.05 m and left no fading
        // copies, so it is still hovering.
        Run(0.45f);
        Assert.InRange(top.y - bullet.transform.position.y, 0f, 0.05f);
        Assert.Equal(0, Count<FadeOutAndDestroy>());
        // Records where the player stands before the dive, which is what the bullet aims at.
        Vector2 stood = Player.instance.transform.position;
        Until(() => Vector2.Distance(bullet.transform.position, top) > 1f, 0.2f);
        Vector2 from = bullet.transform.position;
        Engine.Step(FrameTime);
        // One frame of the dive covers 20 m/s times the frame time, about 0.333 m at 60 frames per
        // second.
        Assert.Equal(20f * FrameTime, Vector2.Distance(from, bullet.transform.position), 3);
        // The dive runs within 0.1 degrees of the line from the peak to where the player stood.
        Assert.InRange(Vector2.Angle(stood - top, (Vector2)bullet.transform.position - from), 0f, 0.1f);
        // A fading copy has appeared and is partly transparent.
        Assert.InRange(UnityEngine.Object.FindObjectOfType<FadeOutAndDestroy>().GetComponent<SpriteRenderer>().color.a, 0.5f, 0.95f);
        Until(() => !bullet, 1f);
        // The hit costs the player exactly one health; 0.6 s later every fading copy has gone.
        Assert.Equal(Player.maxHealthCount - 1, Player.healthCount);
        Run(0.6f);
        Assert.Equal(0, Count<FadeOutAndDestroy>());
    }

    [Fact]
    public void MiniBoss01DashesIntoTheWallThenFliesAndSlamsInPhaseTwoAndFallsThenFadesOutToTheNextLevel()
    {
        MiniBoss01 boss = Fight<MiniBoss01>(Globals.SceneName.Level_07_03);
        Play(() => boss.state == MiniBoss01.State.Attack1);
        Play(() => boss.state == MiniBoss01.State.Idle);
        // The dash ends at the wall, near x -11.
        Assert.Equal(-11f, boss.transform.position.x, 1);
        Play(() => boss.phase == MiniBoss01.Phase.Two);
        // Plays until the second-phase attack reaches its target position, where the slam effect
        // is spawned.
        Play(() => boss.state == MiniBoss01.State.Attack2 && boss.transform.position == boss.targetAttack2Position);
        Assert.NotNull(GameObject.Find("attack2EffectPrefab(Clone)"));
        Play(() => !boss.isAlive);
        // Its score bonus is the only score in the level, so the total must equal it.
        Assert.Equal(boss.scoreBonus, GameController.score);
        // A fade-out appears within 16 s of the death.
        Until(() => UnityEngine.Object.FindObjectOfType<FadeOut>(), 16f);
    }

    [Fact]
    public void MiniBoss02WalksItsStepsFiresBothGunsAndDiesWithItsScore()
    {
        MiniBoss02 boss = Fight<MiniBoss02>(Globals.SceneName.Level_07_01);
        Play(() => boss.state == MiniBoss02.State.Attack);
        // The boss stops its walk near x 10 before attacking, and its first volley holds two
        // bullets, one from each gun.
        Assert.Equal(10f, boss.transform.position.x, 1);
        Play(() => Count<EnemyBullet>() > 0);
        Assert.Equal(2, Count<EnemyBullet>());
        Play(() => !boss.isAlive);
        Assert.Equal(boss.scoreBonus, GameController.score);
    }

    [Fact]
    public void Cannon0702KeepsPastTheRightEdgeOfTheViewWarnsThenFires()
    {
        CannonLevel0702Controller cannon = Fight<CannonLevel0702Controller>(Globals.SceneName.Level_07_02);
        // Once the next laser attack is less than 2.5 s away, the cannon must sit 14.222222 + 2 m
        // right of the camera's x.
        Until(() => cannon.timeForNextLaserAttack < 2.5f);
        Assert.Equal(CameraFollow.cameraPosition.x + 14.222222f + 2f, cannon.transform.position.x, 3);
        Assert.False(cannon.audioSourceAlarmSound.isPlaying);
        // Half a second later the alarm is playing, but the shot only comes after another 2.1 s.
        Run(0.5f);
        Assert.True(cannon.audioSourceAlarmSound.isPlaying);
        Assert.False(cannon.cannonAnimator.WasTriggered("Shoot"));
        Run(2.1f);
        Assert.True(cannon.cannonAnimator.WasTriggered("Shoot"));
        // Moving the player far to the right makes the cannon follow; it must be at x 65 three
        // seconds later.
        Player.instance.transform.position = new Vector3(60f, 1f, 0f);
        Run(3f);
        Assert.Equal(65f, cannon.transform.position.x);
    }

    [Fact]
    public void ABossIgnoresHitsUntilItWakesAndOnlyThenFillsItsBar()
    {
        Boss01 boss = Fight<Boss01>(Globals.SceneName.Level_01_04);
        // A hit before the boss wakes is ignored; the bar stays empty until the boss is awake 3.1
        // s later and then reads full.
        Relay(boss).gameObject.SendMessage("Hit", 1);
        Assert.Equal(0f, BossBar(), 2);
        Run(3.1f);
        Assert.Equal(1f, BossBar(), 2);
    }

    [Fact]
    public void ABossFlashesOnAHitAndCountsOneHitAFrame()
    {
        Boss01 boss = Fight<Boss01>(Globals.SceneName.Level_01_04);
        Run(4.1f);
        // Two hits in one frame: the flash material shows at once and the usual "Sprite" material
        // is back 0.1 s later.
        Relay(boss).gameObject.SendMessage("Hit", 1);
        Relay(boss).gameObject.SendMessage("Hit", 1);
        Assert.Same(boss.flashMaterial, boss.spriteRenderer.material);
        Run(0.1f);
        Assert.Equal("Sprite", boss.spriteRenderer.material.name);
        // The two hits count once, so the bar drops a single step, from 35/35 to 34/35.
        Assert.Equal(34f / 35f, BossBar(), 3);
    }

    [Fact]
    public void AGrenadeImpactDealsThreeAndAKillByGrenadeGivesItsAchievement()
    {
        Boss01 boss = Fight<Boss01>(Globals.SceneName.Level_01_04);
        Run(4.1f);
        Grenade(Relay(boss));
        // A grenade impact counts as three hits, taking the bar from 35/35 to 32/35.
        Assert.Equal(32f / 35f, BossBar(), 3);
        // Twenty-nine more single hits, one a frame, leave three: the boss lives and no grenade
        // kill is recorded yet.
        for (int i = 0; i < 29; i++)
        {
            Relay(boss).gameObject.SendMessage("Hit", 1);
            Engine.Step(FrameTime);
        }
        Assert.True(boss);
        Assert.False(GrenadeKillAchieved());
        // The last three come from a second grenade, so the kill is by grenade and its achievement
        // gets set.
        Grenade(Relay(boss));
        Run(0.1f);
        Assert.False(boss);
        Assert.True(GrenadeKillAchieved());
    }
}
