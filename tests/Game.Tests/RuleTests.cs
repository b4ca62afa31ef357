/*
 * Checks game rules that need no scene: localization lookup, word wrapping at a given width, saved
 * progress across a reload, and delayed actions while time is scaled to zero. Each test calls the
 * game's static classes directly and uses the Run helper inherited from GameTest.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void LocalizationLooksUpKeysUpperCasesOnRequestAndPassesOtherTextThrough()
    {
        Assert.Equal("HIGHSCORE", StringLocalization.GetLocalizedString("[HIGHSCORE]"));
        Assert.Equal("STAGE LOCKED", StringLocalization.GetLocalizedString("[STAGE_LOCKED]", StringLocalization.CharacterCasing.Upper));
        Assert.Equal("Move on, soldier.", StringLocalization.GetLocalizedString("Move on, soldier."));
    }

    [Fact]
    public void WrappingKeepsRowsWithinTheWidthKeepsLineBreaksAndGivesALongWordItsOwnRow()
    {
        // Width 8: "one two" is 7 characters, and adding " three" would pass 8. The newline before
        // "four" is kept. "extraordinarily" has 15 characters, so it gets a row of its own even
        // though it is wider than the limit.
        Assert.Equal("one two\nthree\nfour\nextraordinarily\nfive", TextMeshController.ResolveTextSize("one two three\nfour extraordinarily five", 8));
    }

    [Fact]
    public void ProgressSurvivesARestartAndAFirstRunHasOnlyStageOneUnlocked()
    {
        PersistentData.InitializeData();
        Persistence.Load("test");
        Assert.False(LevelUtils.IsLevelLocked(1));
        Assert.True(LevelUtils.IsLevelLocked(2));

        LevelUtils.UnlockLevel(2);
        Globals.highscore_arcade = 4321;
        Persistence.Save("test");
        LoadAfterRestart();
        Assert.False(LevelUtils.IsLevelLocked(2));
        Assert.True(LevelUtils.IsLevelLocked(3));
        Assert.Equal(4321, Globals.highscore_arcade);
    }

    [Fact]
    public void DelayedMenuActionsRunOnUnscaledTimeWhileTheGameIsPaused()
    {
        int calls = 0;
        // With timeScale at zero the delay must still count real time. At 0.9 s nothing has fired,
        // by 1.1 s it fires once, and the extra second shows it does not repeat.
        Time.timeScale = 0f;
        Invoker.InvokeDelayed(() => calls++, 1f);
        Run(0.9f);
        Assert.Equal(0, calls);
        Run(0.2f);
        Run(1f);
        Assert.Equal(1, calls);
    }
}
