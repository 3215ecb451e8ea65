/*
 * Tests drive the turn-based fight through the Game harness, finding everything by scanning
 * Engine.Live. TurnOf identifies whose turn it is by waiting for Attack1Button together with that
 * hero's first attack name in Attack1Text. Fight plays on a fixed pattern, the first attack and
 * then the first enemy, until a caller's predicate holds; it is internal so other test classes can
 * reuse it. The tests start fights by driving into the combat zone, or with the C key, and check
 * damage, charges, victory, defeat and the return to exploring.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using State = TrashersGameManager.GameState;

public class TurnCombatTests
{
    static GameObject View => Engine.Live.First(g => g.name == "CombatLens");
    /// <summary>
    /// Projects a point one unit above the target through the CombatLens camera and turns its
    /// screen x and y into a click command.
    /// </summary>
    static string ClickOn(GameObject target) { var s = View.GetComponent<Camera>().WorldToScreenPoint(target.transform.position + new Vector3(0, 1, 0)); return $"click {s.x} {s.y}"; }
    /// <summary>
    /// Counts only Enemy-tagged objects that also carry an EnemyScript.
    /// </summary>
    static GameObject[] Enemies => Engine.Live.Where(g => g.tag == "Enemy" && g.GetComponent<EnemyScript>() != null).ToArray();
    /// <summary>
    /// Empty until the fight ends; First throws if no VictoryTitle object is live.
    /// </summary>
    static string Title => Engine.Live.First(g => g.name == "VictoryTitle").GetComponent<SpriteText>().Text;
    static T Widget<T>(string name) where T : Component => Engine.Live.First(g => g.name == name).GetComponent<T>();
    static HeroScript[] Heroes => Engine.Live.Select(g => g.GetComponent<HeroScript>()).Where(h => h != null).ToArray();

    /// <summary>Waits for the hero whose first attack is named to be asked for his attack.</summary>
    static void TurnOf(Game game, string firstAttack) =>
        Assert.True(game.Until(() => Program.Visible<UIButton>("Attack1Button") != null && Widget<SpriteText>("Attack1Text").Text == firstAttack, 30));

    /// <summary>Each hero's turn: the first attack, then the first enemy as its target.</summary>
    internal static void Fight(Game game, System.Func<bool> until)
    {
        // The cap of 400 steps ends the loop when the predicate never holds; Fight asserts
        // nothing, so each caller checks the outcome afterwards.
        for (int i = 0; i < 400 && !until(); i++)
        {
            if (Program.Visible<UIButton>("Attack1Button") != null) game.Do("press Attack1Button");
            else if (game.Show().Contains("Choose Enemy To Attack") && Enemies.Length > 0) game.Do(ClickOn(Enemies[0]));
            else game.Do("wait 0.3");
        }
    }

    [Fact]
    public void DrivingIntoTheZoneStartsATurnBasedFightWonForXp()
    {
        using var game = new Game("s3");
        var main = Camera.main.gameObject;
        // The state stays Exploring while this object sits at the zone's position; it is destroyed
        // before the drive in.
        var crate = Crate(Scenes.CombatZonePosition);
        game.Do("wait 0.5");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Object.Destroy(crate);
        game.Do(Click(Scenes.CombatZonePosition));
        Assert.True(game.Until(() => TrashersGameManager.CurrentGameState == State.Combat, 6));
        // The main camera is switched off during combat and is active again after the fight is
        // accepted.
        Assert.False(main.active);
        Assert.Equal("musicBattleIntro", GameObject.Find("MusicMgr").GetComponent<AudioSource>().clip.name);
        Assert.True(game.Until(() => Program.Visible<UIButton>("Attack1Button") != null, 10));
        game.Do("press Attack1Button");
        Assert.Contains("Choose Enemy To Attack", game.Show());
        // A click at 5,630 hits no enemy, so the target prompt stays up.
        game.Do("click 5 630", "wait 1");
        Assert.Contains("Choose Enemy To Attack", game.Show());
        var target = Enemies[0];
        game.Do(ClickOn(target));
        Assert.True(game.Until(() => Engine.Live.Any(g => g.name == "DamageText(Clone)"), 15));
        // One first attack leaves the JunkyardDog below 20 health.
        Assert.True(target.GetComponent<EnemyScript>().getHealth() < 20f);
        Assert.Equal("JunkyardDog(Clone)", target.name);
        TurnOf(game, "RECYCLER");
        game.Do("wait 3");
        Assert.True(target.animation.isPlaying);
        Fight(game, () => Title != "");
        Assert.Equal("VICTORY!", Title);
        Assert.Contains("YOU RECEIVED 50XP POINTS.", game.Show());
        game.Do("press AcceptButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
        Assert.True(main.active);
        // Accepting clears every enemy, and a click afterwards moves the truck again.
        Assert.Empty(Enemies);
        Vector3 at = GameObject.FindWithTag("Player").transform.position;
        game.Do(Click(Vector3.zero), "wait 4");
        Assert.NotEqual(at, GameObject.FindWithTag("Player").transform.position);
    }

    [Fact]
    public void OnALoneEnemyTheFirstAttacksChargeTheOthersAndASkiffSpendsItsCharge()
    {
        using var game = new Game("s3");
        var zone = GameObject.Find("CombatZone").GetComponent<CombatTrigger>();
        // The zone keeps only its second enemy, given 200 health so that it lasts through every
        // turn below.
        zone.Enemies = new[] { zone.Enemies[1] };
        zone.Enemies[0].GetComponent<EnemyScript>().health1 = new[] { 200f };
        // One charge makes the skiff attack available from the start.
        GameObject.Find("TurnArena").GetComponent<CombatScript>().skiffAttackCharge = 1;
        game.Do("wait 0.5", "key C");
        TurnOf(game, "DIAPER BASH");
        game.Do("press Attack1Button");
        var glove = Engine.Live.First(g => g.name == "Glove(Clone)").animation;
        Assert.True(game.Until(() => glove.IsPlaying("wpn_glove_atk"), 10));
        TurnOf(game, "RECYCLER");
        game.Do("wait 3");
        Assert.True(Enemies[0].animation.isPlaying);
        game.Do("press Attack1Button");
        TurnOf(game, "DIAPER BASH");
        // After one first attack the other attack's charge bar reads 0.5.
        Assert.Equal(0.5f, Widget<UIProgressBar>("Attack2Charge").Value);
        Assert.Equal("SKIFF SIREN", Widget<SpriteText>("Attack3Text").Text);
        game.Do("press Attack3Button");
        TurnOf(game, "RECYCLER");
        // The heroes' summed health is taken before the RECYCLER hero's third attack; a lower sum
        // at the next DIAPER BASH turn shows that damage reached the heroes in between.
        float health = Heroes.Sum(h => h.getHealth());
        game.Do("press Attack3Button");
        TurnOf(game, "DIAPER BASH");
        Assert.True(Heroes.Sum(h => h.getHealth()) < health);
        // Once its charge is spent, the skiff slot reads CHARGING.
        Assert.Equal("CHARGING", Widget<SpriteText>("Attack3Text").Text);
        var gus = Heroes.First(h => h.name == "Gus(Clone)");
        // 1000 damage puts the other hero down, so Gus alone can be hit and ends below 60.
        Heroes.First(h => h != gus).damage(1000f);
        game.Do("press Attack1Button");
        TurnOf(game, "DIAPER BASH");
        Assert.True(gus.getHealth() < 60f);
        game.Do("wait 3");
        Assert.True(gus.animation.isPlaying);
    }

    [Fact]
    public void BothHeroesDownIsADefeat()
    {
        using var game = new Game("s3");
        game.Do("wait 0.5", "key C");
        Assert.True(game.Until(() => Program.Visible<UIButton>("Attack1Button") != null, 10));
        // Every hero takes 1000 damage at once, and half a second later the title reads DEFEAT!.
        foreach (var hero in Engine.Live.Select(g => g.GetComponent<HeroScript>()).Where(h => h != null)) hero.damage(1000f);
        game.Do("wait 0.5");
        Assert.Equal("DEFEAT!", Title);
        game.Do("press AcceptButton");
        Assert.Equal(State.Exploring, TrashersGameManager.CurrentGameState);
    }

    [Fact]
    public void TheDebugKeyStartsTheZonesFightOnce()
    {
        using var game = new Game("u1");
        game.Do("wait 0.5", "key C", "wait 0.5");
        Assert.Equal(State.Combat, TrashersGameManager.CurrentGameState);
        Assert.Equal(2, Enemies.Length);
        // A second C press adds no enemies, so the count stays at 2.
        game.Do("key C", "wait 0.5");
        Assert.Equal(2, Enemies.Length);
    }

    [Fact]
    public void OnLevelOneTheZonesTutorialComesFirst()
    {
        using var game = Game.Level1();
        game.Do(Click(Scenes.CombatZonePosition));
        Assert.True(game.Until(() => game.Show().Contains("Pick an attack, then a monster."), 6));
        // While the tutorial text is up no enemy exists; the click at 5,5 dismisses it and spawns
        // both.
        Assert.Empty(Enemies);
        game.Do("click 5 5", "wait 0.5");
        Assert.Equal(State.Combat, TrashersGameManager.CurrentGameState);
        Assert.Equal(2, Enemies.Length);
    }
}
