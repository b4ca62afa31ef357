/*
 * Plays the player in the placeholder level with the bound keys and checks landing, jumping,
 * platforms, belts and ice, weapons, damage and death, pickups, the companion, info signs and the
 * camera. StartLevel resets the player's static data before every load and applies the test's
 * gear. It also removes the level exit, so running right never ends the level, and waits out the
 * fade-in. Hold and Highest drive and measure the player over a set time, and the asserts then
 * read positions, statics and HUD texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The player's jobs (J18-J24) in the host's placeholder level: floor top at y 0, the player
/// spawned at (0, 1), driven by the bound keys.
/// </summary>
public class PlayerTests : GameTest
{
    static InputType Keys => Globals.keyboardInput;

    /// <summary>
    /// Loads the level with fresh player data (set the statics the test needs in gear) and waits
    /// for the fade-in, during which the player takes no input.
    /// </summary>
    static Player StartLevel(System.Action gear = null, Globals.SceneName scene = Globals.SceneName.Level_01_01)
    {
        // Cleared and reset before gear runs, so the values set in gear are the ones the level
        // sees.
        Player.restarting = false;
        Player.ResetPlayerStaticData(true);
        Player.lifeCount = 0;
        Companion.healthCount = 0;
        Globals.selectedChar = 1;
        gear?.Invoke();
        Load(scene);
        Object.Destroy(GameObject.Find("Level Exit"));
        Run(1.6f);
        return Player.instance;
    }

    static void Hold(KeyCode key, float seconds)
    {
        Input.PressKey(key);
        Run(seconds);
        Input.ReleaseKey(key);
    }

    /// <summary>Runs for the given time and gives the player's highest y in it.</summary>
    static float Highest(Player player, float seconds)
    {
        float top = player.transform.position.y;
        // The frame count is seconds ÷ FrameTime rounded. The starting height counts too, so a
        // player who only falls reports where he began.
        for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
        {
            Engine.Step(FrameTime);
            top = System.Math.Max(top, player.transform.position.y);
        }
        return top;
    }

    // J18
    [Fact]
    public void PlayerLandsRunsToAWallAndStopsThereAndAJumpRisesAndComesDown()
    {
        Player player = StartLevel();
        // Dropped from y 4, the player lands on the floor top at 0 and stands at y 1.
        player.transform.position = new Vector3(0f, 4f, 0f);
        Run(1f);
        Assert.Equal(1f, player.transform.position.y, 3);
        Assert.True(player.grounded);

        // A wall one unit wide centred at x 4 has its face at 3.5, and the running player stops at
        // x 3.
        Scenes.Box("Wall", new Vector2(4f, 1f), new Vector2(1f, 2f));
        Hold(Keys.keyArrowRight, 1f);
        Assert.Equal(3f, player.transform.position.x, 2);

        Input.PressKey(Keys.keyJump);
        // A full jump from 1 peaks near 5, checked to one decimal, and ends on the floor again.
        Assert.Equal(5f, Highest(player, 1.5f), 1);
        Assert.Equal(1f, player.transform.position.y, 3);
    }

    [Fact]
    public void ReleasingJumpEarlyGivesAShortHopAndDownCrouchesInPlace()
    {
        Player player = StartLevel();
        Input.PressKey(Keys.keyJump);
        // Jump held for three frames only, so the peak stays between 2.5 and 3.5, below a full
        // jump's 5. Down pressed first then makes the run key do nothing: the player crouches and
        // stays at x 0.
        Run(3 * FrameTime);
        Input.ReleaseKey(Keys.keyJump);
        float top = Highest(player, 1f);
        Assert.InRange(top, 2.5f, 3.5f);

        Input.PressKey(Keys.keyArrowDown);
        Run(FrameTime);
        Hold(Keys.keyArrowRight, 0.5f);
        Assert.True(player.crouched);
        Assert.Equal(0f, player.transform.position.x, 3);
    }

    [Fact]
    public void OneWayPlatformIsPassedRisingStoodOnAndLeftWithDownAndJump()
    {
        Player player = StartLevel();
        // A through-layer platform at y 3, half a unit thick, so its top is at 3.25. The jump
        // passes up through it and the player then stands at 3.25 + 1 = 4.25.
        Scenes.Area("Through", new Vector2(0f, 3f), new Vector2(6f, 0.5f), Scenes.ThroughLayer);
        Hold(Keys.keyJump, 0.5f);
        Run(1f);
        Assert.Equal(4.25f, player.transform.position.y, 2);

        // Down together with jump drops him through to the floor, y 1.
        Input.PressKey(Keys.keyArrowDown);
        Press(Keys.keyJump);
        Run(1f);
        Assert.Equal(1f, player.transform.position.y, 2);
    }

    [Fact]
    public void ConveyorBeltCarriesThePlayerOffItAndIceKeepsTheRunGoing()
    {
        Player player = StartLevel();
        // A belt 4 wide under the player, and frozen ground from x 10 to 30. The belt carries the
        // idle player off its end to about x 2.6.
        Scenes.Area("Conveyor Belt", new Vector2(0f, -0.25f), new Vector2(4f, 0.5f), Scenes.ThroughLayer);
        Scenes.Area("Frozen Ground", new Vector2(20f, -0.25f), new Vector2(20f, 0.5f), Scenes.GroundLayer);
        Run(0.1f);
        Assert.True(player.onEsteira);
        Run(1f);
        Assert.False(player.onEsteira);
        Assert.InRange(player.transform.position.x, 2.5f, 2.7f);

        Hold(Keys.keyArrowRight, 1.5f);
        Assert.True(player.onIce);
        float released = player.transform.position.x;
        Run(2f);
        // After running onto the ice and letting go, he slides a further 7.5 × 7.5 ÷ 10 = 5.625,
        // checked to whole units.
        Assert.Equal(released + 7.5f * 7.5f / 10f, player.transform.position.x, 0);
    }

    [Fact]
    public void TwoAdjacentBeltsCarryThePlayerAndACapsuleAcrossBoth()
    {
        Player player = StartLevel();
        Scenes.Area("Conveyor Belt", new Vector2(0f, -0.25f), new Vector2(4f, 0.5f), Scenes.ThroughLayer);
        // The second belt spans 1.5 to 5.5 and overlaps the first, which spans −2 to 2. Player and
        // capsule both end near x 6, past the first belt's end, so the first hands them on to the
        // second.
        Scenes.Area("Conveyor Belt", new Vector2(3.5f, -0.25f), new Vector2(4f, 0.5f), Scenes.ThroughLayer);
        GameObject capsule = Object.Instantiate(Scenes.GameObjectSpawnerPrefab().capsulePrefab, new Vector3(-1f, 0.5f), Quaternion.identity);
        Run(0.6f);
        Assert.True(player.onEsteira);
        Run(2f);
        Assert.False(player.onEsteira);
        Assert.InRange(player.transform.position.x, 6f, 6.2f);
        Assert.InRange(capsule.transform.position.x, 6f, 6.2f);
    }

    [Fact]
    public void ABoxNarrowerThanTwoRaySpacingsStillLandsOnTheFloor()
    {
        StartLevel();
        GameObject capsule = Object.Instantiate(Scenes.GameObjectSpawnerPrefab().capsulePrefab, new Vector3(-3f, 3f), Quaternion.identity);
        capsule.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        Run(2f);
        // A 0.3 box resting on the floor at 0 has its centre at half its height, 0.15.
        Assert.Equal(0.15f, capsule.transform.position.y, 2);
    }

    // J19
    [Fact]
    public void BulletHitsAnEnemyAndAGrenadeFliesExplodesAndFinishesIt()
    {
        Player player = StartLevel(() => Player.grenadeAmount = 1);
        Enemy enemy = Scenes.Enemy(new Vector2(5f, 1f));
        Assert.Equal(" 1", TextOf("textGrenadeAmount"));

        // One shot makes one PlayerBullet and one FallingObject. Half a second later the bullet is
        // gone and the enemy has 3 lives left.
        Press(Keys.keyFire);
        Assert.Equal(1, Count<PlayerBullet>());
        Assert.Equal(1, Count<FallingObject>());
        Run(0.5f);
        Assert.Equal(3, enemy.lifeCount);
        Assert.Equal(0, Count<PlayerBullet>());

        // The throw empties the count and its HUD text. Within 0.7 seconds the grenade and the
        // enemy are destroyed, and the score is 100.
        Press(Keys.keyGrenade);
        Assert.Equal(0, Player.grenadeAmount);
        Assert.Equal("", TextOf("textGrenadeAmount"));
        PlayerGrenade grenade = Object.FindObjectOfType<PlayerGrenade>();
        Run(0.7f);
        Assert.False(grenade);
        Assert.False(enemy);
        Assert.Equal(100, GameController.score);
    }

    [Fact]
    public void SpecialGunUsesOneRoundAShotAndFallsBackToTheFirstGunAtZero()
    {
        Player player = StartLevel(() => { Player.bulletType = Player.BulletType.Triple; Player.bulletAmount = 2; });
        Assert.Equal("  2", TextOf("textBulletAmount"));
        // Triple fires three bullets for one round. The second shot uses the last round, and at
        // zero the gun is Normal again, with ∞ shown and the first weapon icon.
        Press(Keys.keyFire);
        Assert.Equal(3, Count<PlayerBullet>());
        Assert.Equal(1, Player.bulletAmount);
        Run(0.3f);
        Press(Keys.keyFire);
        Assert.Equal(Player.BulletType.Normal, Player.bulletType);
        Assert.Equal("∞", TextOf("textBulletAmount"));
        Assert.Equal("Weapon 1", Object.FindObjectOfType<HudController>().selectedWeapon.sprite.name);
    }

    [Fact]
    public void BulletBouncesOffAShieldWithoutHurtingAndGoesWhenItLeavesTheCameraBox()
    {
        StartLevel();
        Enemy shield = Scenes.Enemy(new Vector2(5f, 1f));
        // Under this name the enemy turns the bullet back upward. The bullet stays between −2 and
        // 4.5 and rises above 1.5, the shield keeps 4 lives, and the bullet is gone once it is off
        // camera.
        shield.name = "Enemy Shield";
        Press(Keys.keyFire);
        Run(0.3f);
        PlayerBullet bullet = Object.FindObjectOfType<PlayerBullet>();
        Assert.InRange(bullet.transform.position.x, -2f, 4.5f);
        Assert.True(bullet.transform.position.y > 1.5f);
        Assert.Equal(4, shield.lifeCount);
        Run(1f);
        Assert.False(bullet);
    }

    // J20
    [Fact]
    public void EnemyBulletCostsHealthWithKnockbackThenABlinkingRecovery()
    {
        Player player = StartLevel();
        // A bullet from x 8 takes health from 8 to 7 and knocks the player left past x −1.
        Scenes.EnemyBullet(new Vector2(8f, 1f), Vector2.left);
        Run(0.8f);
        Assert.Equal(7, Player.healthCount);
        Assert.True(player.takingDamage || player.recovering);
        Assert.True(player.transform.position.x < -1f);

        Run(0.4f);
        Assert.True(player.recovering);
        SpriteRenderer sprite = player.GetComponent<SpriteRenderer>();
        // While he recovers, a second bullet is removed without cost and the sprite blinks. Two
        // seconds later the recovery is over and the sprite is shown.
        Scenes.EnemyBullet(player.transform.position + new Vector3(2f, 0f, 0f), Vector2.left);
        bool hidden = false;
        for (int i = 0; i < 15; i++)
        {
            Engine.Step(FrameTime);
            hidden |= !sprite.enabled;
        }
        Assert.True(hidden);
        Assert.Equal(0, Count<EnemyBullet>());
        Assert.Equal(7, Player.healthCount);
        Run(2f);
        Assert.False(player.recovering);
        Assert.True(sprite.enabled);
    }

    [Fact]
    public void OnLevel02sBikeThePlayerKilledByAHitExplodesAndHisObjectIsGone()
    {
        // currentLevel 1 before loading Level_02. With one health, one hit leaves no player
        // object, only an explosion maker and a death effect.
        Player player = StartLevel(() => Level02.currentLevel = 1, Globals.SceneName.Level_02);
        Player.healthCount = 1;
        Scenes.EnemyBullet(player.transform.position + new Vector3(2f, 0f, 0f), Vector2.left);
        Run(0.3f);
        Assert.False(player);
        Assert.NotNull(GameObject.Find("Explosion Maker(Clone)"));
        Assert.NotNull(GameObject.Find("Player Death(Clone)"));
    }

    [Fact]
    public void FallBelowTheLevelCostsALifeAndTheLevelStartsAgainWithoutTheGear()
    {
        Player player = StartLevel(() => Player.grenadeAmount = 3);
        // Without the floor the player falls out of the level: his object is destroyed and the
        // life count drops to 2. Three seconds later the same level starts again with health 8,
        // the three grenades gone and lifeCountRestart at 2.
        GameObject.Find("Floor").SetActive(false);
        Run(1f);
        Assert.False(player);
        Assert.Equal(2, Player.lifeCount);
        Assert.Equal("2", TextOf("textLifeCount"));

        Run(3f);
        Assert.Equal("Level_01_01", SceneManager.GetActiveScene().name);
        Assert.True(Player.instance && Player.instance.isAlive);
        Assert.Equal(1f, Player.instance.transform.position.y, 2);
        Assert.Equal(8, Player.healthCount);
        Assert.Equal(0, Player.grenadeAmount);
        Assert.Equal(2, Player.lifeCountRestart);
    }

    [Fact]
    public void LaserOnTheLastLifeLeavesTheBodyThenGameOverThenTheTitle()
    {
        Player player = StartLevel(() => Player.lifeCount = 1);
        // A Kill All area over the player kills him at once on his last life and leaves the body
        // with the Death material. Game Over appears within two seconds, and the title four
        // seconds after that.
        Scenes.Area("Kill All", new Vector2(0f, 1f), new Vector2(1f, 4f));
        Run(0.1f);
        Assert.False(player.isAlive);
        Assert.Equal("Death", player.GetComponent<SpriteRenderer>().material.name);

        Run(2f);
        Assert.NotNull(GameObject.Find("Game Over(Clone)"));
        Run(4f);
        Assert.Equal("Scene_0002_TitleScreen", SceneManager.GetActiveScene().name);
    }

    // J21
    [Fact]
    public void PickupsChangeWhatTheyShouldAndTheHud()
    {
        StartLevel(() => Player.healthCount = 7);
        // Seven pickups two units apart on the running path, 100 points each, giving 700. Ice is
        // the last gun taken, so it is the one held.
        Collectable.CollectableType[] kinds =
        {
            Collectable.CollectableType.BulletMagazine, Collectable.CollectableType.Grenade, Collectable.CollectableType.HealthBox,
            Collectable.CollectableType.ExtraLife, Collectable.CollectableType.BulletTypeTripleVertical,
            Collectable.CollectableType.BulletMagazine, Collectable.CollectableType.BulletTypeIce
        };
        for (int i = 0; i < kinds.Length; i++) Scenes.Collectable(kinds[i], new Vector2(2f + 2f * i, 0.5f));
        Hold(Keys.keyArrowRight, 2.5f);
        Assert.Equal(0, Count<Collectable>());
        Assert.Equal(700, GameController.score);
        Assert.Equal(5, Player.grenadeAmount);
        Assert.Equal(8, Player.healthCount);
        Assert.Equal(4, Player.lifeCount);
        Assert.Equal(Player.BulletType.Ice, Player.bulletType);
        Assert.Equal(60, Player.bulletAmount);
        Assert.Equal(new[] { " 5", "4", " 60", "     700" }, new[] { "textGrenadeAmount", "textLifeCount", "textBulletAmount", "textScore" }.Select(TextOf));
    }

    [Fact]
    public void OnlyOnePickupIsTakenInAFrame()
    {
        StartLevel();
        // Two grenade pickups in the same spot: the frame that takes one leaves the other in
        // place.
        Scenes.Collectable(Collectable.CollectableType.Grenade, new Vector2(2f, 0.5f));
        Scenes.Collectable(Collectable.CollectableType.Grenade, new Vector2(2f, 0.5f));
        Hold(Keys.keyArrowRight, 0.5f);
        Assert.Equal(5, Player.grenadeAmount);
        Assert.Equal(1, Count<Collectable>());
    }

    // J22
    [Fact]
    public void CompanionFollowsFiresWithThePlayerKeepsItsHealthInTheNextLevelAndDiesOfHits()
    {
        Player player = StartLevel();
        // The cat pickup starts the companion with 4 health, floating near (−1.5, 2.5), behind and
        // above the player.
        Scenes.Collectable(Collectable.CollectableType.CompanionCat, new Vector2(1f, 0.5f));
        Run(2f);
        Companion companion = Object.FindObjectOfType<Companion>();
        Assert.True(Vector2.Distance(companion.transform.position, new Vector2(-1.5f, 2.5f)) < 0.3f);
        Assert.Equal(4, Companion.healthCount);

        // One fire press makes two bullets, the player's and the companion's. A bullet from the
        // left at the companion's height costs it one health and costs the player none.
        Press(Keys.keyFire);
        Assert.Equal(2, Count<PlayerBullet>());
        Scenes.EnemyBullet(new Vector2(-10f, 2.5f), Vector2.right);
        Run(1f);
        Assert.Equal(3, Companion.healthCount);
        Assert.Equal(8, Player.healthCount);

        // The companion's health of 3 carries into Level_01_02. There an enemy placed just above
        // it destroys it and clears companionActive.
        SceneManager.LoadScene("Level_01_02");
        Run(2f);
        companion = Object.FindObjectOfType<Companion>();
        Assert.Equal(3, Companion.healthCount);

        Scenes.Enemy(companion.transform.position + new Vector3(0f, 1.2f, 0f));
        Run(3f);
        Assert.False(companion);
        Assert.False(Player.companionActive);
    }

    // J23
    [Fact]
    public void InfoSignTypesItsTextWithTheBoundKeyNameAndLeavingClosesIt()
    {
        // The jump binding saved as Space is the key name the sign shows. Line breaks in the
        // sign's text are flattened before the compare, and walking back left closes the dialog.
        PlayerPrefs.SetString("KeyboardInput.jump", "Space");
        StartLevel(scene: Globals.SceneName.Scene_0003_HowToPlay);
        Hold(Keys.keyArrowRight, 0.2f);
        Run(1.5f);
        Assert.Equal("GENERAL:", TextOf("Whos Talking"));
        Assert.Equal("Placeholder line: press [<color=\"red\">Space</color>] to jump.", TextOf("Info Sign Text").Replace("\n", " "));

        Hold(Keys.keyArrowLeft, 1f);
        Assert.Equal(0, Count<InfoSignDialog>());
    }

    // J24
    [Fact]
    public void CameraFollowsThePlayerWithinTheLevelBoundsAndShakes()
    {
        Player player = StartLevel(() => Player.grenadeAmount = 1);
        Transform camera = Camera.main.transform;
        // While running right the camera centres on the player at height 6. Running left, it stops
        // at −15 + 14.222222, keeping the view's left edge on −15.
        Hold(Keys.keyArrowRight, 1f);
        Assert.Equal(player.transform.position.x, camera.position.x, 3);
        Assert.Equal(6f, camera.position.y, 3);

        Hold(Keys.keyArrowLeft, 2f);
        Assert.Equal(-15f + 14.222222f, camera.position.x, 3);

        // The grenade's shake moves the camera off CameraFollow.cameraPosition, and it is back
        // there 0.6 seconds later.
        Press(Keys.keyGrenade);
        Run(0.6f);
        Assert.NotEqual(CameraFollow.cameraPosition, camera.position);
        Run(0.6f);
        Assert.Equal(CameraFollow.cameraPosition, camera.position);
    }

    [Fact]
    public void NarrowScreenKeepsTheWidthWithBarsAboveAndBelowAndTheBackgroundScrollsAtItsSpeed()
    {
        StartLevel();
        // At 4:3 the half width of 14.2222 is kept, so the half height becomes 14.2222 ÷ 4/3 =
        // 10.6667. Each bar is then 10.6667 − 8 = 2.6667 high, and there are no side bars.
        Camera.main.aspect = 4f / 3f;
        ParallaxHorizontal background = Scenes.CameraFit();
        Run(0.1f);
        Assert.Equal(10.6667f, Camera.main.orthographicSize, 3);
        BlackBars bars = Object.FindObjectOfType<BlackBars>();
        Assert.Equal(2.6667f, bars.blackBarTop.size.y, 3);
        Assert.False(bars.blackBarLeft);

        float cameraX = Camera.main.transform.position.x;
        Hold(Keys.keyArrowRight, 1f);
        // The background moves half as far as the camera.
        Assert.Equal((Camera.main.transform.position.x - cameraX) * 0.5f, background.transform.position.x, 3);
    }
}
