/*
 * Tests cover the level tutorials: chained start dialogs that hold the game in a modal Cutscene
 * state, a zone dialog shown only once, an info pop-up, a crane obstacle, the hull extender's gap
 * bridge and a sound zone. Truck is the Player-tagged transform, and most checks compare its
 * position before and after waits to show whether a dialog is holding it. Fixed screen clicks at
 * 5,5, 480,220 and 480,320 dismiss the dialogs.
 */
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class TutorialTests
{
    static Transform Truck => GameObject.FindWithTag("Player").transform;

    [Fact]
    public void StartDialogsChainThenTheTruckDrivesAndAZoneDialogShowsOnce()
    {
        using var game = new Game("s1");
        game.Do("wait 0.5");
        Assert.Contains("text CutsceneText: \"Tap the ground to drive the truck.\"", game.Show());
        Assert.Equal(State.Cutscene, TrashersGameManager.CurrentGameState);
        Assert.True(Game.Manager.isModalActive());
        // A ground click while the first dialog is up leaves the truck at the origin and moves the
        // chain on to the next dialog.
        game.Do(Click(new Vector3(20, 0, 20)), "wait 1");
        Assert.Equal(Vector3.zero, Truck.position);
        Assert.Contains("Drive over trash", game.Show());
        game.Do("click 5 5");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.False(Game.Manager.isModalActive());
        game.Do(Click(Scenes.TutorialZone), "wait 3");
        Assert.Contains("Watch out for trash monsters!", game.Show());
        // The truck stays still while the zone dialog is up.
        Vector3 held = Truck.position;
        game.Do("wait 1");
        Assert.Equal(held, Truck.position);
        // Leaving the zone and driving back in shows no dialog a second time.
        game.Do("click 5 5", Click(Vector3.zero), "wait 3", Click(Scenes.TutorialZone), "wait 3");
        Assert.DoesNotContain("CutsceneText", game.Show());
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
    }

    [Fact]
    public void TheInfoPopUpHoldsTheTruckUntilItsButtonAndDoesNotReturn()
    {
        using var game = Game.Level1();
        game.Do(Click(Scenes.InfoZone), "wait 3");
        Assert.Contains("gui label \"The meter shows the waste left in the level.\"", game.Show());
        Assert.True(Game.Manager.isModalActive());
        // The click lands on the pop-up's button; the InfoZone object is then gone, so the pop-up
        // cannot come back.
        game.Do("click 480 220", "wait 0.2");
        Assert.DoesNotContain("gui label", game.Show());
        Assert.False(Game.Manager.isModalActive());
        Assert.Null(GameObject.Find("InfoZone"));
    }

    [Fact]
    public void AnObstacleStopsTheTruckUntilItsDialogIsClickedAndTheWayPastGoesRoundIt()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5", Click(Scenes.CraneZone), "wait 3");
        Assert.Contains("gui button \"Need the Crane upgrade / to clear obstacle.\"", game.Show());
        Vector3 held = Truck.position;
        // A ground click while the dialog is up does not move the truck.
        game.Do(Click(new Vector3(20, 0, 20)), "wait 1");
        Assert.Equal(held, Truck.position);
        // The closing click leaves the truck idle, easing toward the grid node in the crane's middle: its body stops it.
        var body = GameObject.Find("CraneObstacleBody").GetComponent<BoxCollider>().bounds;
        // Tests a 3.9 by 1.9 by 3.9 box centred one unit above the truck against the obstacle's
        // collider bounds.
        bool InBody() => body.Intersects(new Bounds(Truck.position + Vector3.up, new Vector3(3.9f, 1.9f, 3.9f)));
        game.Do("click 480 320");
        // The truck must not overlap the body at any point during the 3 seconds.
        Assert.False(game.Until(InBody, 3));
        Assert.DoesNotContain("Need the", game.Show());
        game.Do(Click(Scenes.CraneZone + new Vector3(0, -1, -20)));
        // Every frame of the detour asserts no overlap until the truck passes z -45.
        Assert.True(game.Until(() => { Assert.False(InBody()); return Truck.position.z < -45f; }, 6));
    }

    [Fact]
    public void TheHullExtenderBridgesTheGapThenFreesTheTruck()
    {
        using var game = new Game("s3");
        var gap = GameObject.Find("Gap");
        game.Do("wait 0.5", Click(Scenes.GapZone));
        Assert.True(game.Until(() => GameObject.Find("Bridge").animation.IsPlaying("he1_extend")));
        // While the bridge extends, the truck plays gtruck_extend; 1.2 seconds later the gap's
        // collider has been removed.
        Assert.Equal("gtruck_extend", Truck.animation.Current);
        game.Do("wait 1.2");
        Assert.Null(gap.GetComponent<BoxCollider>());
        game.Do(Click(Vector3.zero), "wait 3");
        // Precision 0 rounds x to a whole number, so the truck only needs to come back to about x
        // 0.
        Assert.Equal(0f, Truck.position.x, 0);
    }

    [Fact]
    public void TheSoundZonePlaysItsClip()
    {
        using var game = new Game("s3");
        var zone = GameObject.Find("SoundZone").GetComponent<AudioSource>();
        // The clip is silent before the truck drives into the zone.
        Assert.False(zone.isPlaying);
        game.Do("wait 0.5", Click(Scenes.AudioZone), "wait 2");
        Assert.True(zone.isPlaying);
    }
}
