/*
 * Drives level play by clicks and direct manager calls: driving to a pellet, clicks that must not
 * drive, the HUD's medal, enemy and siren display, the waste meter's needle, and pathfinding.
 * Screen maps a world point to the main camera's screen, and Truck finds the object tagged Player.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class LevelTests
{
    static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
    static GameObject Truck => GameObject.FindWithTag("Player");

    [Fact]
    public void ClickingTheGroundDrivesTheTruckAndCollectsPellets()
    {
        using var game = new Game().ToMenu();
        game.Do("press StartButton", "wait 1", "click 5 5", "click 5 5");
        Assert.Equal("s1", Application.loadedLevelName);
        var pellet = GameObject.Find("Pellet8").GetComponent<TrashPellet>();
        // The pellet is expanded before the click. The trash count is read just before driving, so
        // the later check is exactly one less.
        pellet.Expand();
        int left = Game.Manager.GetTrashLeftInLevel();
        game.Do(Click(pellet.transform.position), "wait 0.3");
        // The arrow marker is expected 0.01 above the pellet's ground point at (-20, 0, 0).
        Assert.Equal(new Vector3(-20, 0, 0), GameObject.Find("Arrow").transform.position + new Vector3(0, -0.01f, 0));
        game.Do("wait 1");
        Assert.Contains("object PlusText(Clone)", game.Show());
        game.Do("wait 2");
        // With zero decimal places the values are rounded to whole units, so the truck must end up
        // near x = -20.
        Assert.Equal(-20f, Truck.transform.position.x, 0);
        Assert.False(pellet.renderer.enabled);
        Assert.Equal(left - 1, Game.Manager.GetTrashLeftInLevel());
        Assert.Contains("text TimerText: \"00:0", game.Show());
    }

    [Fact]
    public void AClickOnAButtonOrTooCloseToTheTruckDoesNotDrive()
    {
        using var game = Game.Level1();
        // A click half a unit from the truck at the origin is too close to drive. After that, a
        // point fed straight into Input while pause and back are pressed must not move the truck
        // either.
        game.Do("wait 1", Click(new Vector3(0.5f, 0, 0.5f)), "wait 1");
        Assert.Equal(Vector3.zero, Truck.transform.position);
        var target = Screen(new Vector3(20, 0, 20));
        Input.Feed(target.x, target.y, -1);
        game.Do("press PauseButton", "press BackButton", "wait 1");
        Assert.Equal(Vector3.zero, Truck.transform.position);
    }

    [Fact]
    public void TheHudShowsTheBestMedalStillReachableEnemiesLeftAndTheSiren()
    {
        using var game = new Game("u3");
        game.Do("wait 1");
        string hud = game.Show();
        Assert.Contains("button goldHourglass", hud);
        Assert.Contains("text EnemiesLeftText_ones: \"3\"", hud);
        Assert.Contains("button MonsterIcon_Red", hud);
        // Setting the timer to 200 and collecting six times must drop the best reachable medal
        // from gold to silver and turn the monster icon green. At 400 seconds no hourglass is
        // left.
        TrashersGameManager.currentLevelTimer = 200f;
        for (int i = 0; i < 6; i++) Game.Manager.trashCollected(null, 5);
        game.Do("wait 0.2");
        hud = game.Show();
        Assert.Contains("button silverHourglass", hud);
        Assert.DoesNotContain("button goldHourglass", hud);
        Assert.Contains("button MonsterIcon_Green", hud);
        game.Do("wait 1");
        Assert.Equal("on", Truck.transform.FindChild("Siren").animation.Current);
        TrashersGameManager.currentLevelTimer = 400f;
        game.Do("wait 0.2");
        Assert.DoesNotContain("Hourglass", game.Show());
    }

    [Fact]
    public void TheNeedleSwingsLeftAsWasteFallsAndRightAsItRises()
    {
        using var game = new Game("s3");
        game.Do("wait 1");
        var needle = GameObject.Find("MeterNeedle").transform;
        for (int i = 0; i < 20; i++) Game.Manager.trashCollected(null, 5);
        game.Do("wait 3");
        // After 20 collections the needle's z angle must be between 1 and 63.5 degrees. Twelve
        // replacements then take it into the 296.5 to 359 range, which is a negative angle wrapped
        // past 360.
        Assert.InRange(needle.localRotation.eulerAngles.z, 1f, 63.5f);
        for (int i = 0; i < 12; i++) Game.Manager.trashReplaced(null);
        game.Do("wait 6");
        Assert.InRange(needle.localRotation.eulerAngles.z, 296.5f, 359f);
    }

    [Fact]
    public void NoPathWhereThereIsNoGround()
    {
        using var game = new Game("s1");
        Path found = null;
        Truck.GetComponent<Seeker>().StartPath(Vector3.zero, new Vector3(500, 0, 500), p => found = p);
        game.Do("wait 0.1");
        // A target off the ground yields a path ending at (95, 0, 95) rather than an error. Once
        // the ground's layer is set to 0, even a near target fails.
        Assert.False(found.error);
        Assert.Equal(new Vector3(95, 0, 95), found.vectorPath.Last());
        GameObject.Find("Ground").layer = 0;
        Truck.GetComponent<Seeker>().StartPath(Vector3.zero, new Vector3(20, 0, 20), p => found = p);
        game.Do("wait 0.1");
        Assert.True(found.error);
    }
}
