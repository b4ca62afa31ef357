/*
 * Drives whole levels through the engine host and checks how a level starts, pauses, restarts,
 * ends and pays out. The constructor clears the static progress, score and player counters that
 * levels carry from scene to scene, because every test opens its scenes in the same process.
 * WalkToTheExit, Choose and Die are the inputs the tests share: holding right, picking a pause
 * menu entry by its place, and taking the player's last health point. Tests that reach the store
 * also rely on the fresh user id that the constructor sets.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The constructor raises this once per test instance, so the first test runs as user 1001, the
    /// next as 1002, and so on. No test reuses an id an earlier test had.
    /// </summary>
    static ulong user = 1000;

    /// <summary>A first run's progress, a fresh player at the start of a stage, a store user of its own.</summary>
    public LevelTests()
    {
        PersistentData.isDataInitialized = false;
        Globals.highscore_arcade = 0;
        Globals.selectedChar = 1;
        // Lives, health, bullets, grenades and the companion's health all start at zero. A test
        // that needs some sets them before it opens a level, as the bonus tests do with three
        // lives.
        Player.lifeCount = Player.healthCount = Player.bulletAmount = Player.grenadeAmount = Companion.healthCount = 0;
        Player.restarting = false;
        GameController.score = 0;
        GameController.ResetStageBonus();
        Level02.currentLevel = 0;
        SteamAPI.userId = ++user;
    }

    /// <summary>Holds the right arrow for a second: the player walks into the level exit.</summary>
    static void WalkToTheExit()
    {
        Input.PressKey(KeyCode.RightArrow);
        Run(1f);
        Input.ReleaseKey(KeyCode.RightArrow);
    }

    /// <summary>Pauses and chooses the pause menu's entry; waits for the scene it loads to fade in.</summary>
    static void Choose(int entry)
    {
        Press(KeyCode.Escape);
        // Entry 1 is the menu's first, so the loop presses down entry − 1 times: Choose(3) presses
        // it twice, with 0.1 seconds between presses.
        for (int i = 1; i < entry; i++)
        {
            Press(KeyCode.DownArrow);
            Run(0.1f);
        }
        Press(KeyCode.Return);
        Run(3.5f);
    }

    static void Die()
    {
        // Health is set to one so the single Hit2 below is the fatal hit, whatever health the
        // level began with. The caller's lifeCount then decides whether the level replays or the
        // game ends.
        Player.healthCount = 1;
        Player.instance.Hit2(Vector2.left);
    }

    [Fact]
    public void LevelStartShowsTheStageBannerPlaysTheStageMusicSpawnsTheChosenCharacterAndCountsDown()
    {
        // Character 2 spawns as Player 2(Clone) and is named Becca on the HUD. Two seconds of
        // running take the clock to 01:58.
        Globals.selectedChar = 2;
        Open(Globals.SceneName.Level_03_02);
        Assert.Equal("Stage 03", TextOf("Line 1"));
        Assert.Equal("Level 02", TextOf("Line 2"));
        Assert.Equal("Player 2(Clone)", Player.instance.name);
        Assert.Equal("Becca", TextOf("textPlayerName"));
        Assert.Equal(Music.AudioClipType.Stage03, Music.instance.audioClipType);
        Assert.True(Music.instance.IsPlaying());
        Run(2f);
        Assert.Equal("01:58", TextOf("textTime"));
    }

    [Fact]
    public void EscapePausesTimeSoundsAndTheHudWithOneMenuAndResumeGoesOn()
    {
        Open(Globals.SceneName.Level_01_01);
        // Pausing sets timeScale to 0, stops the music and hides the HUD, with exactly one
        // MenuPause. Return on its first entry resumes, and 1.5 seconds later all of them are back
        // and no menu remains.
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Music.instance.audioSource.isPlaying);
        Assert.True(HudController.instance.isHidden);
        Assert.Single(Object.FindObjectsOfType<MenuPause>());

        Press(KeyCode.Return);
        Run(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Music.instance.audioSource.isPlaying);
        Assert.False(HudController.instance.isHidden);
        Assert.Empty(Object.FindObjectsOfType<MenuPause>());
    }

    [Fact]
    public void PauseMenuRestartReplaysTheLevelWithItsRestartDataAndExitGoesToStageSelect()
    {
        Open(Globals.SceneName.Level_01_02);
        GameController level = GameController.instance;
        // The score is raised to 700 before Restart so the replay must bring it back to 0. A new
        // GameController instance shows that the scene really reloaded. Entry 3 then leaves to
        // stage select.
        GameController.score = 700;
        Choose(2);
        Assert.NotSame(level, GameController.instance);
        Assert.Equal("Level_01_02", Scene);
        Assert.Equal(0, GameController.score);

        Choose(3);
        Assert.Equal("Scene_0009_StageSelectScreen", Scene);
    }

    [Theory]
    [InlineData(Globals.SceneName.Level_02)]
    [InlineData(Globals.SceneName.Level_03_04)]
    [InlineData(Globals.SceneName.Level_04_04)]
    [InlineData(Globals.SceneName.Level_05_04)]
    [InlineData(Globals.SceneName.Level_06_04)]
    public void LeavingABossLevelByThePauseMenuWhileItsBossLivesCompletesNothing(Globals.SceneName scene)
    {
        // Set before opening, so Level_02 runs with its boss like the other stages' fourth levels.
        // One second in, a Boss must exist, and leaving by pause entry 3 must leave levelCompleted
        // false.
        Level02.currentLevel = 4;
        Open(scene);
        Run(1f);
        Assert.NotNull(Object.FindObjectOfType<Boss>());
        Choose(3);
        Assert.Equal("Scene_0009_StageSelectScreen", Scene);
        Assert.False(GameController.levelCompleted);
    }

    [Fact]
    public void LeavingStageOnesBossLevelUnlocksAndSavesStageTwoStoresTheBonusesAndLoadsTheNextLevel()
    {
        Player.lifeCount = 3;
        GameController.score = 5000;
        Open(Globals.SceneName.Level_01_04);
        WalkToTheExit();
        // Boss 01's worms may reach the player while he waits at the exit: the bonus is his health as the level ends.
        int health = 0;
        // Steps one frame at a time for at most six seconds, saving the health before each step.
        // When the scene turns into Level_02, health holds the last value the level saw. Each
        // point is worth 250, so 4 left would give a bonus of 1000.
        for (float t = 0f; t < 6f && Scene != "Level_02"; t += FrameTime)
        {
            health = Player.healthCount;
            Engine.Step(FrameTime);
        }
        Assert.Equal("Level_02", Scene);
        Assert.Equal(health * 250, GameController.healthBonus);
        Assert.InRange(GameController.timeBonus, 11900, 11999);

        // The saved progress is read after LoadAfterRestart. Stage 2 is open, stage 3 is still
        // locked, and the stored arcade highscore is the 5000 set before the level.
        LoadAfterRestart();
        Assert.False(LevelUtils.IsLevelLocked(2));
        Assert.True(LevelUtils.IsLevelLocked(3));
        Assert.Equal(5000, Globals.highscore_arcade);
    }

    [Fact]
    public void MissionSummaryCountsTheBonusesRaisesTheHighscoreGrantsTheAchievementUploadsAndLoadsOnce()
    {
        Globals.selectedChar = 3;
        Player.lifeCount = 3;
        GameController.score = 100;
        GameController.timeBonus = 1200;
        GameController.healthBonus = 2000;
        GameController.grenadeBonus = 500;
        GameController.bossBonus = 5000;
        Load(Globals.SceneName.Level_01_04);
        int loads = 0;
        // Subscribed only after Load, so only loads caused by the summary are counted. The test
        // expects exactly one, to Level_02.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        GameController.levelCompleted = true;
        GameController.instance.ShowMissionSummary(0f);
        Run(3f);
        // 8800 is the score plus every bonus: 100 + 1200 + 2000 + 500 + 5000.
        Assert.Equal("8800", TextOf("Score Value"));
        Assert.Equal("8800", TextOf("Highscore Value"));
        Assert.True(SteamUserStats.GetAchievement("achievement_08", out bool granted) && granted);

        Run(3f);
        Assert.Equal(1, loads);
        Assert.Equal("Level_02", Scene);
        Assert.Equal(8800, Globals.highscore_arcade);
        // Room for one detail value, which must come back as the selected character, 3.
        int[] details = new int[1];
        LeaderboardEntry_t entry = default;
        // The user's own entry on the game's one board, the stand-in's first.
        CallResult<LeaderboardScoresDownloaded_t>.Create((result, failure) => SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, 0, out entry, details, 1))
            .Set(SteamUserStats.DownloadLeaderboardEntries(new SteamLeaderboard_t(1), ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0));
        // The download result reaches its handler only when callbacks run, so entry stays default
        // until this call.
        SteamAPI.RunCallbacks();
        Assert.Equal(8800, entry.m_nScore);
        Assert.Equal(3, details[0]);
    }

    [Fact]
    public void EachAchievementIsSetOnceInTheStoreAndReadBack()
    {
        Load(Globals.SceneName.Level_01_01);
        SteamAchievements achievements = SteamAchievements.instance;
        for (int i = 1; i <= 14; i++)
        {
            string name = achievements.GetAchievement(i).apiName;
            // Starts true, so a false read back proves that GetAchievement wrote the value.
            bool achieved = true;
            Assert.True(achievements.GetAchievement(name, ref achieved));
            Assert.False(achieved);
            // After the first SetAchievement the store reports the achievement as set. A second
            // call on the same one still leaves the local record achieved.
            achievements.SetAchievement(i);
            achievements.GetAchievement(name, ref achieved);
            Assert.True(achieved);
            achievements.SetAchievement(i);
            Assert.True(achievements.GetAchievement(i).achieved);
        }
    }

    [Fact]
    public void HowToPlayIsATutorialWhoseExitLoadsTheTitleWithNoSummary()
    {
        Open(Globals.SceneName.Scene_0003_HowToPlay);
        Assert.Equal("Tutorial", TextOf("Line 1"));
        Assert.Equal("How to Play", TextOf("Line 2"));
        WalkToTheExit();
        // One more second after the walk, so the exit's load is over before the asserts.
        Run(1f);
        Assert.Equal(0, Count<MissionSummary>());
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }

    [Fact]
    public void HowToPlaysPauseExitGoesToTheTitle()
    {
        Open(Globals.SceneName.Scene_0003_HowToPlay);
        // Entry 3 is the exit, as in the stage levels, but from the tutorial it leads to the
        // title.
        Choose(3);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }

    [Fact]
    public void LevelTwoWithItsTwoPartNameShowsItsWaveBannerAndStageMusic()
    {
        // With Level02.currentLevel at 0 from the constructor, the banner reads Stage 02 and Level
        // 01.
        Open(Globals.SceneName.Level_02);
        Assert.Equal("Stage 02", TextOf("Line 1"));
        Assert.Equal("Level 01", TextOf("Line 2"));
        Assert.Equal(Music.AudioClipType.Stage02, Music.instance.audioClipType);
    }

    [Fact]
    public void WhenTimeRunsOutTheTimerStopsAtZeroAndTheExitStoresNoTimeBonus()
    {
        Open(Globals.SceneName.Level_01_01);
        // With one second left, the clock shows 00:00 after two seconds rather than a negative
        // time. An exit reached after that stores a timeBonus of 0.
        GameController.instance.SetLevelTimeLeft(1f);
        Run(2f);
        Assert.Equal("00:00", TextOf("textTime"));
        WalkToTheExit();
        Run(6f);
        Assert.Equal("Level_01_02", Scene);
        Assert.Equal(0, GameController.timeBonus);
    }

    [Fact]
    public void ALostLifeReplaysTheLevelAndTheLastOneShowsGameOverThenTheTitle()
    {
        // With two lives, the first death reloads Level_01_03 as a new GameController. The second
        // shows GAME OVER after 2.5 seconds and the title 3.5 seconds after that.
        Player.lifeCount = 2;
        Open(Globals.SceneName.Level_01_03);
        GameController level = GameController.instance;
        Die();
        Run(3f);
        Assert.NotSame(level, GameController.instance);
        Assert.Equal("Level_01_03", Scene);

        Die();
        Run(2.5f);
        Assert.Equal("GAME OVER", TextOf("Game Over Text"));
        Run(3.5f);
        Assert.Equal("Scene_0002_TitleScreen", Scene);
    }
}
