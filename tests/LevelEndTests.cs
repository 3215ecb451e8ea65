/*
 * Plays out the end of a level: pausing, reaching the goal with its rating and save, the
 * next-level lock after a world that is not bought, and game over from waste. Each test moves
 * through the UI by pressing buttons, then checks the shown screen, the manager's saved values and
 * the global game state.
 */
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class LevelEndTests
{
    static Vector3 TruckPosition => GameObject.FindWithTag("Player").transform.position;

    [Fact]
    public void PauseShowsMedalTimesFreezesTheLevelAndQuitReturnsToTheMenu()
    {
        using var game = new Game("s3");
        // The truck starts driving towards (30, 0, 30) before the pause, so the checks two seconds
        // later show the pause holds both the truck and the level timer still.
        game.Do("wait 1", Click(new Vector3(30, 0, 30)), "press PauseButton");
        Vector3 at = TruckPosition;
        float timer = Game.Manager.getCurrentLevelTimer();
        string screen = game.Show();
        Assert.Contains("state: Pause", screen);
        // Medal times are shown as minutes and seconds: 04:20 is 260 seconds and 02:10 is 130.
        Assert.Contains("text BronzeTime: \"04:20\"", screen);
        Assert.Contains("text GoldTime: \"02:10\"", screen);
        game.Do("slide SoundVolumeSlider 0.25", "wait 2");
        Assert.Equal(at, TruckPosition);
        Assert.Equal(timer, Game.Manager.getCurrentLevelTimer());
        Assert.Equal(0.25f, Game.Manager.getSoundVol(), 3);
        game.Do("press BackButton");
        Assert.Contains("panel GarbageMeterPanel", game.Show());
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        // Cancelling the exit prompt must return to the pause options. Only the confirm button
        // leaves the level, and the menu must then not be left paused.
        game.Do("press PauseButton", "press QuitButton", "press CancelExitButton");
        Assert.Contains("panel PauseOptionsPanel", game.Show());
        game.Do("press QuitButton", "press ExitConfirmButton", "wait 1");
        Assert.Equal("mainmenu", Application.loadedLevelName);
        Assert.False(Game.Manager.isPaused());
    }

    [Fact]
    public void ReachingTheGoalRatesSavesAndNextLoadsTheNextLevel()
    {
        using var game = Game.Level1();
        // A crate is set on the goal, and the level must stay in the exploring state while it
        // stands there. The crate is removed before the truck is sent to the goal.
        var crate = Crate(Scenes.GoalPosition + new Vector3(0, 1, 0));
        game.Do("wait 0.2");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Object.Destroy(crate);
        game.Do("wait 1", Click(Scenes.GoalPosition), "wait 6");
        string screen = game.Show();
        Assert.Contains("state: Goal", screen);
        Assert.Contains("panel LevelCompletePanel", screen);
        Assert.Equal(1, Game.Manager.getSavedLevel_1_1_Trophy());
        Assert.True(Game.Manager.getLevelS3Unlock());
        Assert.Equal(2f, GameObject.Find("goldCheckmark").transform.localScale.x);
        game.Do("press NextLevelButton");
        Assert.Equal("s3", Application.loadedLevelName);
        game.Do("wait 1", "press PauseButton", "press QuitButton", "press ExitConfirmButton", "wait 1", "press LevelSelectButton");
        Assert.Contains("button Gold_1_1", game.Show());
        Assert.DoesNotContain("button levelS3lock", game.Show());
    }

    [Fact]
    public void AfterTheLastLevelOfAWorldNotBoughtNextIsLocked()
    {
        using var game = new Game("s2");
        // The timer is set to 250 seconds before the goal is reached, and s2's save slot must then
        // hold trophy value 3.
        TrashersGameManager.currentLevelTimer = 250f;
        game.Do("wait 1", Click(Scenes.GoalPosition), "wait 6");
        Assert.Contains("panel NextLevelLockedPanel", game.Show());
        Assert.Equal(3, Game.Manager.getSavedLevel_1_3_Trophy());
        // With the next world locked, NextLevelButton leaves s2 loaded, and Replay puts the level
        // back in the exploring state.
        game.Do("press FreeMessageButton", "press NextLevelButton");
        Assert.Equal("s2", Application.loadedLevelName);
        game.Do("press ReplayButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
    }

    [Fact]
    public void WastePastTheGameOverAmountEndsTheGame()
    {
        using var game = new Game("u1");
        game.Do("wait 1");
        // Twenty replaced pieces must push the waste past the game-over amount. The panel and the
        // state are checked after 0.2 seconds of frames.
        for (int i = 0; i < 20; i++) Game.Manager.trashReplaced(null);
        game.Do("wait 0.2");
        Assert.Contains("panel GameOverPanel", game.Show());
        Assert.Equal(State.GameOver, TrashersGameManager.CurrentGameState);
        game.Do("press MainMenuButton", "wait 1");
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }
}
