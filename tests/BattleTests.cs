/*
 * Drives the game end to end through a Game host and checks the exploring and combat rules it
 * shows. Each test opens a scene and advances it with text commands given to Do (wait, press,
 * click, key) or with Until, which returns whether a condition came true within a limit. It then
 * reads state from objects looked up by name, from TrashersGameManager, or from the text Show
 * returns. The static helpers share that lookup: Meet forces a battle to start, ClickInArena turns
 * a world point into a click, and WinTheAttack clicks the stunned monster until the fight ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = TrashersGameManager.GameState;

public class BattleTests
{
    static Camera CombatCamera => GameObject.Find("CombatCamera").GetComponent<Camera>();
    /// <summary>
    /// Projects a world point through the combat camera to screen pixels and formats them as a
    /// click command, so a test can click an object in the 3D arena.
    /// </summary>
    static string ClickInArena(Vector3 world) { var s = CombatCamera.WorldToScreenPoint(world); return $"click {s.x} {s.y}"; }
    /// <summary>
    /// Searches every live object by exact name, which finds spawned clones such as
    /// "TrashBag(Clone)"; it gives null when there is none.
    /// </summary>
    static GameObject Live(string name) => Engine.Live.FirstOrDefault(g => g.name == name);
    static CombatManager Arena => GameObject.Find("CombatArenaV2").GetComponent<CombatManager>();
    /// <summary>
    /// The health bars read as fractions of full, so one skiff hit on a full enemy leaves 0.9.
    /// </summary>
    static float EnemyHealth => GameObject.Find("EnemyHealth").GetComponent<UIProgressBar>().Value;
    static float PlayerHealth => GameObject.Find("PlayerHealth").GetComponent<UIProgressBar>().Value;
    static string EndText => GameObject.Find("WinLossText").GetComponent<SpriteText>().Text;

    /// <summary>Collects the level's collectToBattle pellets, which opens the battles, then stands the named
    /// roaming enemy against the truck, which starts the battle.</summary>
    static void Meet(Game game, string enemy)
    {
        // Calling trashCollected as often as the level's CollectToBattle count reaches that
        // threshold without driving the truck over pellets.
        for (int i = 0; i < Scenes.Levels[Application.loadedLevelName].CollectToBattle; i++) Game.Manager.trashCollected(null, 5);
        // The same spot, (3, 0, 0), is used elsewhere in these tests to make an enemy touch the
        // truck.
        GameObject.Find(enemy).transform.position = new Vector3(3, 0, 0);
        Assert.True(game.Until(() => TrashersGameManager.CurrentGameState == State.Combat, 1));
    }

    static void WinTheAttack(Game game)
    {
        Assert.True(game.Until(() => Live("stunnedFX(Clone)") != null, 30));
        // Live is looked up again on each pass, so the loop stops once the end text is set or the
        // monster clone is gone; each pass clicks the monster's Part1 where it currently is.
        while (EndText == "" && Live("JunkyardDog(Clone)") is GameObject monster)
            game.Do(ClickInArena(monster.transform.FindChild("Part1").position));
    }

    [Fact]
    public void EnemiesRoamStandStillWhenPausedPutTrashBackAndSetOffNoZoneOfTheTruck()
    {
        using var game = new Game("s3");
        var enemy = GameObject.Find("Junkster1").transform;
        Vector3 start = enemy.position;
        // After 4 seconds the enemy must have roamed away from its start, and while paused it must
        // hold its position.
        game.Do("wait 4");
        Assert.NotEqual(start, enemy.position);
        game.Do("press PauseButton");
        Vector3 held = enemy.position;
        game.Do("wait 3");
        Assert.Equal(held, enemy.position);
        game.Do("press BackButton");
        // The enemy is put on the goal and then just below the combat zone; neither may go off, so
        // the state stays exploring and the zone remains.
        enemy.position = Scenes.GoalPosition;
        game.Do("wait 0.5");
        enemy.position = Scenes.CombatZonePosition - new Vector3(0, 1, 0);
        game.Do("wait 0.5");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.NotNull(GameObject.Find("CombatZone"));
        // Only the pellets at z 40 are shrunk; the enemy is then put on each in turn, 0.1 seconds
        // apart, and the trash left is compared with the count taken after shrinking.
        var pellets = GameObject.Find("new_pellets").GetComponentsInChildren(typeof(TrashPellet)).Cast<TrashPellet>().Where(p => p.transform.position.z == 40).ToList();
        foreach (var p in pellets) p.Shrink();
        int waste = Game.Manager.GetTrashLeftInLevel();
        foreach (var p in pellets) { enemy.position = p.transform.position - new Vector3(0, 1, 0); game.Do("wait 0.1"); }
        Assert.Equal(waste + 2, Game.Manager.GetTrashLeftInLevel());
        Assert.True(pellets[2].renderer.enabled);
    }

    [Fact]
    public void EnemiesThatMeetFleeFromEachOther()
    {
        using var game = new Game("s3");
        Transform a = GameObject.Find("Junkster1").transform, b = GameObject.Find("Junkster2").transform;
        // Two enemies start 3 apart, and after 3 seconds they must be more than 5 apart.
        a.position = new Vector3(-60, 0, 0);
        b.position = new Vector3(-57, 0, 0);
        game.Do("wait 3");
        Assert.True(Vector3.Distance(a.position, b.position) > 5f);
        // From a corner of the ground no step leads away from the middle: the flight fails and it roams on.
        Vector3 corner = new Vector3(95, 0, 95);
        a.position = corner;
        a.GetComponent<JunksterPatrol>().FleeFromPosition(Vector3.zero);
        game.Do("wait 3");
        Assert.NotEqual(corner, a.position);
    }

    [Fact]
    public void BeforeTheLevelsCollectToBattleATouchOnlyHitsTheTruckOnceAWhile()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5");
        int waste = Game.Manager.GetTrashLeftInLevel();
        var enemy = GameObject.Find("Junkster1").transform;
        // The enemy touches the truck for 1 second, leaves for 0.5, then touches again for 1.
        // Trash left rises by only 1 across both touches, so the second touch falls inside the
        // wait between hits, and no battle starts before CollectToBattle.
        enemy.position = new Vector3(3, 0, 0);
        game.Do("wait 1");
        enemy.position = new Vector3(-60, 0, -60);
        game.Do("wait 0.5");
        enemy.position = new Vector3(3, 0, 0);
        game.Do("wait 1");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.Equal(waste + 1, Game.Manager.GetTrashLeftInLevel());
        Assert.Contains("button MonsterIcon_Red", game.Show());
    }

    [Fact]
    public void TouchingAnEnemyStartsTheBattleWhichVictoryEnds()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5");
        Meet(game, "Junkster1");
        var combatCamera = CombatCamera.gameObject;
        Assert.True(combatCamera.active);
        var music = GameObject.Find("MusicMgr").GetComponent<AudioSource>();
        Assert.Equal("musicBattleIntro", music.clip.name);
        Assert.True(game.Until(() => Live("JunkyardDog(Clone)") != null, 1));
        Assert.True(game.Until(() => Live("TrashBag(Clone)") != null, 10));
        Assert.True(music.isPlaying && music.clip.name == "musicBattleLoop" && music.loop);
        var bag = Live("TrashBag(Clone)");
        game.Do("wait 0.1");
        // The product is negative only when the signs differ: a bag at local x 2 must move with
        // negative x velocity, toward the middle.
        Assert.True(bag.GetComponent<Rigidbody>().velocity.x * bag.transform.localPosition.x < 0);
        game.Do(ClickInArena(bag.transform.position));
        // A destroyed Unity object compares as false, so this checks that the click destroyed the
        // bag.
        Assert.False(bag);
        Assert.Contains("text Streak: \"", game.Show());
        WinTheAttack(game);
        Assert.Equal("SUCCESS", EndText);
        Assert.Equal(0f, EnemyHealth);
        float timer = Game.Manager.getCurrentLevelTimer();
        game.Do("press OkButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.False(combatCamera.active);
        Assert.Equal(1, Game.Manager.GetCurrentLevelEnemiesDefeated());
        Assert.Contains("text EnemiesLeftText_ones: \"1\"", game.Show());
        Assert.Null(GameObject.Find("Junkster1"));
        Assert.True(Game.Manager.getSpeedBoost() > 9f);
        // The level timer read after pressing OK may not be more than 1 below the one read before
        // it.
        Assert.True(timer <= Game.Manager.getCurrentLevelTimer() + 1f);
    }

    [Fact]
    public void BagsThatReachTheHeroesDefeatThemAndTheEnemyStays()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5");
        Meet(game, "Junkster1");
        // With no clicks, thrown bags must hurt the heroes within 20 and end the fight as a loss
        // within 200.
        Assert.True(game.Until(() => PlayerHealth < 1f, 20));
        Assert.True(game.Until(() => EndText != "", 200));
        Assert.Equal("Try Again", EndText);
        game.Do("press OkButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.Equal(0, Game.Manager.GetCurrentLevelEnemiesDefeated());
        Assert.NotNull(GameObject.Find("Junkster1"));
    }

    [Fact]
    public void TheSkiffHitsTheStunnedMonsterForATenthAndPausingFreezesTheTrash()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5");
        Meet(game, "Junkster1");
        Assert.True(game.Until(() => Live("TrashBag(Clone)") != null, 10));
        var bag = Live("TrashBag(Clone)").transform;
        // While the combat pause is open the bag must not move. After resuming it has either moved
        // or been destroyed, so both pass.
        game.Do("press CombatPauseButton");
        Vector3 held = bag.position;
        game.Do("wait 2");
        Assert.Equal(held, bag.position);
        game.Do("press BackButton", "wait 0.1");
        Assert.True(!bag || bag.position != held);
        Assert.True(game.Until(() => Live("stunnedFX(Clone)") != null, 30));
        game.Do("wait 1");
        // The stun must still be showing a second later, so the skiff press lands on a stunned
        // monster.
        Assert.NotNull(Live("stunnedFX(Clone)"));
        game.Do("press SkiffButton");
        Assert.True(game.Until(() => EnemyHealth < 1f, 10));
        Assert.Equal(0.9f, EnemyHealth, 3);
    }

    [Fact]
    public void OnLevelOneTheFirstDefendAndAttackWaitForTheirTutorials()
    {
        using var game = Game.Level1();
        var more = new GameObject("TempCutsceneCombatMore");
        // The extra tutorial is chained after TempCutsceneCombat1 and holds a trigger box, so it
        // takes part in the chain as a cutscene object.
        more.transform.position = new Vector3(0, -500, 0);
        more.AddComponent<BoxCollider>().isTrigger = true;
        more.AddComponent<TempCutsceneMgr>().textToUse = "Keep tapping!";
        GameObject.Find("TempCutsceneCombat1").GetComponent<TempCutsceneMgr>().NextCutscene = more.transform;
        Meet(game, "Junkster1");
        Assert.True(game.Until(() => game.Show().Contains("Tap the flying trash"), 10));
        game.Do("wait 3");
        // No bag may appear during the 3 seconds the defend tutorial is showing.
        Assert.Null(Live("TrashBag(Clone)"));
        // The click ends the tutorial and the one chained to it, which leads on into the fight.
        game.Do("click 5 5");
        Assert.Equal(State.Combat, TrashersGameManager.CurrentGameState);
        Assert.True(game.Until(() => Live("TrashBag(Clone)") != null, 10));
        // The attack tutorial text must appear before the stun, and a click dismisses it before
        // the monster is clicked.
        Assert.True(game.Until(() => game.Show().Contains("It's stunned: swipe it!"), 30));
        game.Do("click 5 5");
        WinTheAttack(game);
        Assert.Equal("SUCCESS", EndText);
    }

    [Fact]
    public void BeatingTheWorldBossEarnsItsAchievement()
    {
        using var game = new Game("s2");
        game.Do("wait 0.5");
        // On s2 the enemy Junkster2 leads to the Pollutaur fight, which is won by clicking its
        // Part2 until the end text appears.
        Meet(game, "Junkster2");
        Assert.True(game.Until(() => Live("stunnedFX(Clone)") != null, 30));
        while (EndText == "" && Live("Pollutaur(Clone)") is GameObject monster)
            game.Do(ClickInArena(monster.transform.FindChild("Part2").position));
        game.Do("press OkButton");
        Assert.True(TrashersGameManager.isAchievementEarned(TrashersGameManager.Cheevos.BossOne));
        Assert.Contains("text AchievementName: \"Boss One\"", game.Show());
    }

    [Fact]
    public void LosingToTheBossThenWinningAnotherFightEarnsNoBossAchievement()
    {
        using var game = new Game("s2");
        game.Do("wait 0.5");
        Meet(game, "Junkster2");
        Assert.True(game.Until(() => EndText != "", 200));
        Assert.Equal("Try Again", EndText);
        game.Do("press OkButton", "key C");
        // After the loss, another fight is fought through TurnCombatTests.Fight until AcceptButton
        // is visible. That win counts one defeated enemy, yet the boss achievement must stay
        // unearned.
        TurnCombatTests.Fight(game, () => Program.Visible<UIButton>("AcceptButton") != null);
        game.Do("press AcceptButton");
        Assert.Equal(1, Game.Manager.GetCurrentLevelEnemiesDefeated());
        Assert.False(TrashersGameManager.isAchievementEarned(TrashersGameManager.Cheevos.BossOne));
    }
}
