/*
 * Tests for the stage and level selection screens. Stage i is open when i < StageUnlock, and level
 * j of stage s is open when s × 5 + j < levelUnlock. A locked choice keeps the current scene; an
 * open one saves StageNo or levelno and moves on.
 */
using Xunit;

public class SelectionTests : Play
{
    [Fact]
    public void StageSelectionOpensOnlyStagesBelowStageUnlock()
    {
        UnityEngine.PlayerPrefs.SetInt("StageUnlock", 2);
        Start();
        Do("PlayBtn", "StartGame");
        Assert.False(Locked("stages0") || Locked("stages1"));
        Assert.True(Locked("stages2"));
        Do("Stage_selected 2");
        Assert.Equal("Stage_selection", Scene);
        Do("Stage_selected 1");
        Assert.Equal("level_selection", Scene);
        Assert.Equal(1, Pref("StageNo"));
    }

    [Fact]
    public void FirstVisitOpensOnlyTheFirstStageAndLevel()
    {
        Start();
        Do("PlayBtn", "StartGame");
        Assert.True(Locked("stages1"));
        Do("Stage_selected 0");
        // Entering a stage with empty prefs sets levelUnlock to 1, which opens only level 0.
        Assert.Equal(1, Pref("levelUnlock"));
        Assert.False(Locked("levels0"));
        Assert.True(Locked("levels1"));
    }

    [Fact]
    public void LevelSelectionOpensTheStagesLevelsUpToLevelUnlock()
    {
        UnityEngine.PlayerPrefs.SetInt("StageUnlock", 2);
        UnityEngine.PlayerPrefs.SetInt("levelUnlock", 7);
        Start();
        Do("PlayBtn", "StartGame", "Stage_selected 1");
        Assert.False(Locked("levels0") || Locked("levels1"));
        // Stage 1 level 2 is overall level 7, which is not below the unlock of 7, so it stays
        // locked.
        Assert.True(Locked("levels2"));
        Do("Level_selected 2");
        Assert.Equal("level_selection", Scene);
        Do("Backbtn");
        Assert.Equal("Stage_selection", Scene);
        Do("Stage_selected 1", "Level_selected 1");
        Assert.Equal("Stage2", Scene);
        Assert.Equal(1, Pref("levelno"));
    }
}
