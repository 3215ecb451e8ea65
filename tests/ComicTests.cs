/*
 * Drives the comic scenes through typed commands: the level-one opening strip, the ending strip
 * with its credits after the last level, an early click-out of the credits, and the gallery. Each
 * step is checked by scene name, by panels and text in the shown screen, or by the main camera's
 * position.
 */
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class ComicTests
{

    [Fact]
    public void LevelOneOpensTheComicWhichLeadsIntoTheLevel()
    {
        using var game = new Game().ToMenu();
        game.Do("press LevelSelectButton", "press LevelS1Button");
        Assert.Equal("BeginningComicStrip", Application.loadedLevelName);
        // The first panel is up at once while the title panel is still absent. After half a second
        // the title text appears, and a click anywhere turns the strip to its second page.
        Assert.Contains("panel P1P1Panel", game.Show());
        Assert.DoesNotContain("panel TP1Panel", game.Show());
        game.Do("wait 0.5");
        Assert.Contains("text TP1Text: \"TP1\"", game.Show());
        Assert.DoesNotContain("panel P1P2Panel", game.Show());
        game.Do("click 5 5");
        Assert.Contains("panel P1P2Panel", game.Show());
        // Waits up to 60 seconds for either the loading panel or s1 itself, since the strip may
        // pass into s1 without a frame that shows the loading panel. The next line then allows two
        // more seconds for s1 to load.
        Assert.True(game.Until(() => game.Show().Contains("panel LoadingScreenPanel") || Application.loadedLevelName == "s1", 60));
        Assert.True(game.Until(() => Application.loadedLevelName == "s1", 2));
        game.Do("wait 0.5");
        Assert.Contains("Tap the ground to drive the truck.", game.Show());
    }

    [Fact]
    public void FinishingTheLastLevelPlaysTheEndingComicThenCreditsThenTheMenu()
    {
        using var game = new Game("mainmenu");
        // Reports the third-world purchase before f2 is loaded, so the run starts with that
        // purchase recorded.
        IABAndroid.ReportPurchased("rghtrasherslevel3");
        Game.Manager.LevelLoad("f2");
        game.Do("wait 0.5");
        game.Do(Click(Scenes.GoalPosition), "wait 6", "press NextLevelButton");
        Assert.Equal(TrashersGameManager.EndComicLevel, Application.loadedLevelName);
        Assert.True(game.Until(() => game.Show().Contains("panel TP11Panel"), 60));
        game.Do("click 5 5");
        Assert.DoesNotContain("panel TP11Panel", game.Show());
        game.Do("click 5 5");
        // Right after the second click the credits panel is not up yet, and it must appear within
        // four seconds.
        Assert.DoesNotContain("panel CreditsScreenPanel", game.Show());
        Assert.True(game.Until(() => game.Show().Contains("panel CreditsScreenPanel"), 4));
        // The credits are still up after 80 seconds and have handed over to the main menu 11
        // seconds later.
        game.Do("wait 80");
        Assert.Contains("panel CreditsScreenPanel", game.Show());
        game.Do("wait 11");
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }

    [Fact]
    public void CreditsEndOnAClick()
    {
        using var game = new Game(TrashersGameManager.EndComicLevel);
        Assert.True(game.Until(() => game.Show().Contains("panel CreditsScreenPanel"), 60));
        game.Do("click 5 5", "wait 0.1");
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }

    [Fact]
    public void TheGalleryStepsThroughItsTargetsZoomsAndReturnsToTheMenu()
    {
        using var game = new Game("gallery");
        Assert.Contains("Target Name: Gus", game.Show());
        game.Do("click 10 50");
        Assert.Contains("Target Name: Junkster", game.Show());
        game.Do("click 950 50", "key RightArrow");
        Assert.Contains("Target Name: Nico", game.Show());
        game.Do("key LeftArrow", "wait 3");
        var camera = Camera.main.transform;
        float height = camera.position.y;
        // The start height is read after a three-second wait. Twenty clicks here must then raise
        // the camera by more than one unit after two seconds.
        for (int i = 0; i < 20; i++) game.Do("click 950 630");
        game.Do("wait 2");
        Assert.True(camera.position.y > height + 1f);
        game.Do("click 680 50", "wait 0.5");
        Assert.Equal("mainmenu", Application.loadedLevelName);
    }
}
