/*
 * Calls the game manager directly on the main menu scene, with no UI steps, to check the saving of
 * best results, the level order, pause memory, the waste meter and the sorting achievements.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = TrashersGameManager.GameState;

public class ManagerTests
{
    [Fact]
    public void SaveKeepsTheBestTimeAndTrophyInTheLevelsSlotAndUnlocksTheNext()
    {
        using var game = new Game("mainmenu");
        var m = Game.Manager;
        // Across these four saves of s3 the stored time ends at 80 (from 90, 120, 80 and 85) and
        // the stored trophy at 1. s3's results sit in the 1_2 slot and unlock s2, while the 1_3
        // slot stays 0.
        m.LevelCompleteSave("s3", 90f, 2);
        m.LevelCompleteSave("s3", 120f, 1);
        m.LevelCompleteSave("s3", 80f, 3);
        m.LevelCompleteSave("s3", 85f, 0);
        Assert.Equal(80f, m.getSavedLevel_1_2_Time());
        Assert.Equal(1, m.getSavedLevel_1_2_Trophy());
        Assert.Equal(0, m.getSavedLevel_1_3_Trophy());
        Assert.True(m.getLevelS2Unlock());
        Assert.False(m.getLevelU2Unlock());
        // Saving u3 unlocks u2 and fills the 2_2 slot. The restart then reads 80 back from the
        // same preferences file.
        m.LevelCompleteSave("u3", 50f, 3);
        Assert.True(m.getLevelU2Unlock());
        Assert.Equal(3, m.getSavedLevel_2_2_Trophy());
        game.Restart("mainmenu");
        Assert.Equal(80f, Game.Manager.getSavedLevel_1_2_Time());
    }

    [Fact]
    public void LevelOrderRunsThroughTheWorldsToTheEndComic()
    {
        using var game = new Game("mainmenu");
        var order = new List<string>();
        foreach (var level in TrashersGameManager.LevelOrder)
        {
            Application.loadedLevelName = level;
            // nextLevel works from Application.loadedLevelName, which is set by hand for each
            // entry of LevelOrder.
            order.Add(Game.Manager.nextLevel());
        }
        Assert.Equal(new[] { "s3", "s2", "u1", "u3", "u2", "f1", "f3", "f2", TrashersGameManager.EndComicLevel }, order);
    }

    [Fact]
    public void PauseRemembersTheStateItLeftAndUnpauseReturnsToIt()
    {
        using var game = new Game("mainmenu");
        var m = Game.Manager;
        m.ChangeGameState(State.TrashCollection);
        // A second Pause must not lose TrashCollection as the state that Unpause returns to.
        // Afterwards the previous state reads Pause, which is a separate value from Paused.
        m.Pause();
        m.Pause();
        Assert.True(m.isPaused());
        Assert.True(m.isGameState(State.Paused));
        m.Unpause();
        Assert.Equal(State.TrashCollection, TrashersGameManager.CurrentGameState);
        Assert.Equal(State.Pause, m.PrevGameState);
    }

    [Fact]
    public void MeterStartsBelowGameOverCollectingLowersItAndEnemiesCanPassIt()
    {
        using var game = new Game("mainmenu");
        var m = Game.Manager;
        m.UpdateLevelData(1, 1, "w", "d", "s1", 2, 3, new List<GameObject>());
        // With 20 pieces and 0.5, the midpoint is 10. The level starts at or below the game-over
        // amount, with fighting not yet allowed.
        m.SetMeterData(20, 3, 0.5f);
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.Equal(20, m.GetTrashLeftInLevel());
        Assert.Equal(10, m.GetMidPointTrash());
        Assert.True(m.GetTrashLeftInLevel() <= m.GetGameOverTrash());
        Assert.False(m.GetCanFight());
        // Two collections take the count from 20 to 18 and allow fighting. Thirteen replacements
        // then bring the count above the game-over amount.
        m.trashCollected(null, 5);
        m.trashCollected(null, 5);
        Assert.True(m.GetCanFight());
        Assert.Equal(18, m.GetTrashLeftInLevel());
        for (int i = 0; i < 13; i++) m.trashReplaced(null);
        Assert.True(m.GetTrashLeftInLevel() > m.GetGameOverTrash());
        // A finished sorting game sets the remaining count to 0 but leaves the three enemies.
        m.SortingGameComplete(100);
        Assert.Equal(0, m.GetTrashLeftInLevel());
        Assert.Equal(3, m.getEnemiesLeft());
    }

    [Fact]
    public void SortingWinsEarnTheirAchievementsAtFiveAndTen()
    {
        using var game = new Game("mainmenu");
        var m = Game.Manager;
        // The fifth win earns the five-win achievement, and the tenth makes the ten-win one
        // current, while the twenty-five-win one stays unearned.
        for (int i = 0; i < 4; i++) m.SortingGameComplete(1);
        Assert.False(TrashersGameManager.isAchievementEarned(TrashersGameManager.Cheevos.SortingMasterFive));
        m.SortingGameComplete(1);
        Assert.True(TrashersGameManager.isAchievementEarned(TrashersGameManager.Cheevos.SortingMasterFive));
        Assert.Equal("Sorting Master Five", m.getCurrentAchievementName());
        for (int i = 0; i < 5; i++) m.SortingGameComplete(1);
        Assert.Equal(TrashersGameManager.Cheevos.SortingMasterTen, m.getCurrentCheevo());
        Assert.False(TrashersGameManager.isAchievementEarned(TrashersGameManager.Cheevos.SortingMasterTwentyFive));
    }
}
