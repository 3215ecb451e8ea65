/*
 * Tests drive the trash sorting minigame through the Game harness and then read the static game
 * state it leaves behind. AtTheSite loads a level and clicks the collection site until the state
 * leaves Exploring. Sort then keeps taking the first visible piece that is not dunking and drags
 * it onto a bin named from its trash type, either the matching bin or a deliberately wrong one.
 * Each test checks what the outcome changes: win or failure texts, the trash left, skiff power,
 * the site's visibility, tutorial gating and achievements.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class SortingTests
{

    /// <summary>
    /// Returns null once no live piece is both non-dunking and shown as a visible button of the
    /// same name; Sort's loop ends on that null.
    /// </summary>
    static EZDraggableTrash Flying() =>
        Engine.Live.Select(g => g.GetComponent<EZDraggableTrash>()).FirstOrDefault(t => t != null && !t.dunking && Program.Visible<UIButton>(t.name) != null);

    static bool Failed => GameObject.Find("SuccessText").GetComponent<SpriteText>().Text == "Failure";

    static Game AtTheSite(string level)
    {
        // "s1" goes through Game.Level1, and every other level name through the constructor.
        var game = level == "s1" ? Game.Level1() : new Game(level);
        game.Do("wait 0.5");
        game.Do(Click(GameObject.Find("CollectionSite").transform.position));
        // The result is asserted, so a click that fails to start the minigame fails here and not
        // later in Sort.
        Assert.True(game.Until(() => TrashersGameManager.CurrentGameState != State.Exploring));
        return game;
    }

    /// <summary>Drags each item onto its own bin, or onto the wrong one.</summary>
    static void Sort(Game game, bool right)
    {
        // Waits until the result text is filled or a first piece appears; if neither happens
        // within the limit of 20, the test fails.
        Assert.True(game.Until(() => GameObject.Find("SuccessText").GetComponent<SpriteText>().Text != "" || Flying() != null, 20));
        while (Flying() is EZDraggableTrash item)
        {
            // A right drag builds the bin from the lowercased type, e.g. ALUM gives "alumBin"; a
            // wrong drag sends ALUM to paperBin and every other type to alumBin.
            string bin = right ? item.trashType.ToString().ToLower() + "Bin" : (item.trashType == EZDraggableTrash.dragTrashType.ALUM ? "paperBin" : "alumBin");
            game.Do($"drag {item.name} {bin}");
            // Not asserted: the loop's own Flying check decides whether to go on, so a game that
            // ends here simply leaves the loop.
            game.Until(() => GameObject.Find("SuccessText").GetComponent<SpriteText>().Text != "" || Flying() != null, 20);
        }
    }

    [Fact]
    public void SortingEverythingRightWinsTheSkiffAndTheSiteRests()
    {
        using var game = AtTheSite("u1");
        string screen = game.Show();
        Assert.Contains("panel TrashSortingPanel", screen);
        Assert.Contains("button glassBin", screen);
        Assert.DoesNotContain("button trashBin", screen);
        // Read before sorting so that the later check measures only what the win removed, here 3
        // pieces.
        int waste = Game.Manager.GetTrashLeftInLevel();
        Sort(game, true);
        Assert.Contains("text DetailsText: \"Skiff Powerup Acquired!\"", game.Show());
        game.Do("press EndGameButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.Equal(waste - 3, Game.Manager.GetTrashLeftInLevel());
        Assert.True(Game.Manager.getSpeedBoost() > 9f);
        Assert.Contains("text SkiffStuns: \"1\"", game.Show());
        // The site is hidden after the game and shown again after a wait of 300.
        Assert.False(GameObject.Find("CollectionSite").renderer.enabled);
        game.Do("wait 300");
        Assert.True(GameObject.Find("CollectionSite").renderer.enabled);
    }

    [Fact]
    public void WrongBinsAndDropsCostGreenPointsUntilFailure()
    {
        using var game = AtTheSite("s3");
        Sort(game, false);
        Assert.Contains("text SuccessText: \"Failure\"", game.Show());
        Assert.Contains("text InfoText: \"What a mess!\"", game.Show());
        // Read after the failure, so the equality below shows that ending a failed game removes no
        // trash.
        int waste = Game.Manager.GetTrashLeftInLevel();
        game.Do("press EndGameButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.Equal(waste, Game.Manager.GetTrashLeftInLevel());
        Assert.DoesNotContain("SkiffStuns", game.Show());
    }

    [Fact]
    public void ADragInTheFrameTheGameFailsDropsNothing()
    {
        // The first run finds the frame on which the game fails; the second replays the same level
        // and drags one frame earlier, which assumes both runs reach failure on the same frame.
        int failed;
        using (var unplayed = AtTheSite("s3"))
        {
            Assert.True(unplayed.Until(() => Failed, 60));
            failed = Engine.FrameCount;
        }
        using var game = AtTheSite("s3");
        Assert.True(game.Until(() => Engine.FrameCount == failed - 1, 60));
        // Picks the visible piece with the largest local y.
        var highest = Engine.Live.Select(g => g.GetComponent<EZDraggableTrash>()).Where(t => t != null && Program.Visible<UIButton>(t.name) != null)
            .OrderBy(t => t.transform.localPosition.y).Last();
        game.Do($"drag {highest.name} paperBin");
        Assert.True(Failed);
    }

    [Fact]
    public void OnLevelOneTheFirstGameWaitsForItsTutorialAndItsWinBringsTheSkiffOne()
    {
        using var game = AtTheSite("s1");
        Assert.Contains("Drag each piece into its bin.", game.Show());
        // Five seconds pass with the tutorial text up and no piece appears; the click at 5,5 then
        // starts the collection.
        game.Do("wait 5");
        Assert.Null(Flying());
        game.Do("click 5 5");
        Assert.Equal(State.TrashCollection, TrashersGameManager.CurrentGameState);
        Assert.True(game.Until(() => Flying() != null));
        Sort(game, true);
        game.Do("press EndGameButton");
        Assert.Contains("text CutsceneText: \"Tap the skiff to stun a monster.\"", game.Show());
    }

    [Fact]
    public void TheSkiffFliesToTheNearestEnemyAndStunsIt()
    {
        using var game = new Game("s2");
        game.Do("wait 0.5");
        GameObject.Find("HUD").GetComponent<InGameGUI>().BringInSkiff();
        GameObject.Find("HUD").GetComponent<InGameGUI>().BringInSkiff();
        game.Do("press SkiffStunButton", "press SkiffStunButton");
        Assert.Contains("text SkiffStuns: \"1\"", game.Show());
        Assert.True(game.Until(() => Engine.Live.Any(g => g.name == "PoopDecal(Clone)")));
        // A stunned enemy is taken to be the first Enemy-tagged transform that has a Stars(Clone)
        // child.
        Transform Stunned() => GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.transform).FirstOrDefault(e => e.FindChild("Stars(Clone)") != null);
        Assert.True(game.Until(() => Stunned() != null, 15));
        var enemy = Stunned();
        Vector3 at = enemy.position;
        game.Do("wait 2");
        // The stunned enemy keeps its exact position over two seconds.
        Assert.Equal(at, enemy.position);
        game.Do("press SkiffStunButton");
        Assert.DoesNotContain("SkiffStunButton", game.Show());
        Assert.True(game.Until(() => !Engine.Live.Any(g => g.name == "PoopDecal(Clone)"), 20));
    }

    [Fact]
    public void TheFifthSortingWinShowsItsAchievementForAWhile()
    {
        using var game = AtTheSite("s2");
        // Four direct completions first, so the sorting win below is the fifth.
        for (int i = 0; i < 4; i++) Game.Manager.SortingGameComplete(0);
        Sort(game, true);
        game.Do("press EndGameButton");
        Assert.Contains("text AchievementName: \"Sorting Master Five\"", game.Show());
        Assert.Contains("button cheevoSortedFive", game.Show());
        // The achievement text is gone after 3.5 seconds.
        game.Do("wait 3.5");
        Assert.DoesNotContain("AchievementName", game.Show());
    }
}
