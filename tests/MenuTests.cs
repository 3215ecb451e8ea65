/*
 * Walks the main menu as a user would: splash screens, volume sliders and their saving, the
 * progress reset, the level select map with its locks, trophies and times, world purchases, and
 * the achievements and credits screens. Tests that need saved data write it through the manager
 * before opening a screen. Restart confirms that the data comes back from the same preferences
 * file.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashShowsPublisherThenDeveloperThenTheMainMenu()
    {
        using var game = new Game();
        Assert.Contains("texture pubSplash", game.Show());
        // The publisher splash lasts about three seconds, and a click on the developer splash
        // skips ahead to the menu.
        game.Do("wait 3.1");
        Assert.Contains("texture devSplash", game.Show());
        game.Do("click 5 5", "wait 1");
        Assert.Equal("mainmenu", Application.loadedLevelName);
        Assert.Contains("panel MainMenuPanel", game.Show());
    }

    [Fact]
    public void VolumeSlidersSaveAtOnceAndSurviveARestart()
    {
        using var game = new Game().ToMenu();
        game.Do("press OptionsButton", "slide MusicVolumeSlider 0.3", "slide SoundVolumeSlider 0.6");
        Assert.Equal(0.3f, GameObject.Find("MusicMgr").GetComponent<AudioSource>().volume, 3);
        // Every source on the sound manager must take the sound volume, not only the first.
        Assert.All(GameObject.Find("SoundMgr").GetComponents<AudioSource>(), a => Assert.Equal(0.6f, a.volume, 3));
        // Restart begins from the splash again on the same preferences, so the sliders must show
        // the saved 0.30 and 0.60.
        game.Restart();
        game.ToMenu().Do("press OptionsButton");
        Assert.Contains("slider MusicVolumeSlider: 0.30", game.Show());
        Assert.Contains("slider SoundVolumeSlider: 0.60", game.Show());
    }

    [Fact]
    public void ResetWipesProgressShowsTheConfirmPanelAndKeepsVolumes()
    {
        using var game = new Game().ToMenu();
        Game.Manager.LevelCompleteSave("s1", 70f, 1);
        // The music volume is set before the reset so the test can show it survives, while the s1
        // save goes back to no trophy, no time and s3 locked.
        game.Do("press OptionsButton", "slide MusicVolumeSlider 0.4", "press ResetDataButton");
        Assert.Contains("panel ResetConfirmPanel", game.Show());
        Assert.False(Game.Manager.getLevelS3Unlock());
        Assert.Equal(0, Game.Manager.getSavedLevel_1_1_Trophy());
        Assert.Equal(0f, Game.Manager.getSavedLevel_1_1_Time());
        Assert.Equal(0.4f, Game.Manager.getMusicVol_2(), 3);
        game.Do("press OkButton");
        Assert.Contains("panel OptionsPanel", game.Show());
    }

    [Fact]
    public void LevelSelectPlacesLocksTrophiesAndTimesFromTheSave()
    {
        using var game = new Game().ToMenu();
        Game.Manager.LevelCompleteSave("s1", 125.4f, 2);
        game.Do("press LevelSelectButton");
        string screen = game.Show();
        Assert.Contains("panel LevelSelect", screen);
        Assert.Contains("button Silver_1_1", screen);
        Assert.DoesNotContain("button Gold_1_1", screen);
        // 125.4 seconds is shown as 02:05: two minutes and five whole seconds, with the fraction
        // dropped.
        Assert.Contains("text Time_1_1: \"02:05\"", screen);
        Assert.DoesNotContain("button levelS3lock", screen);
        Assert.Contains("button levelS2lock", screen);
        Assert.Contains("button buyWorld2Button", screen);
        var map = GameObject.Find("LevelSelect").transform;
        // One right-click moves the map to x = -225. Two more leave it there, so the map stops at
        // that edge.
        game.Do("rclick 500 300");
        Assert.Equal(-225f, map.localPosition.x);
        game.Do("rclick 500 300", "rclick 500 300");
        Assert.Equal(-225f, map.localPosition.x);
    }

    [Fact]
    public void OpenLevelsLoadAndLockedOnesDoNothing()
    {
        using var game = new Game().ToMenu();
        // Pressing either locked level button leaves the menu scene loaded. Once s3 is saved, s2
        // opens.
        game.Do("press LevelSelectButton", "press LevelS2Button", "press LevelU1Button");
        Assert.Equal("mainmenu", Application.loadedLevelName);
        Assert.Contains("panel LevelSelect", game.Show());
        Game.Manager.LevelCompleteSave("s3", 100f, 0);
        game.Do("press LevelS2Button");
        Assert.Equal("s2", Application.loadedLevelName);
    }

    [Fact]
    public void BuyingAWorldIsUnpaidUnlessTheStoreReportsIt()
    {
        using var game = new Game().ToMenu();
        // Pressing buy returns to the main menu without a purchase. Only a purchase reported by
        // the store and read on the next start counts, and this one marks purchase 2 while
        // purchase 1 stays false.
        game.Do("press LevelSelectButton", "press buyWorld2Button");
        Assert.Contains("panel MainMenuPanel", game.Show());
        Assert.False(Game.Manager.isGamePurchased_1());
        game.Do("press LevelSelectButton");
        Assert.Contains("button levelU1lock", game.Show());
        IABAndroid.ReportPurchased("rghtrasherslevel3");
        game.Restart();
        Assert.True(Game.Manager.isGamePurchased_2());
        Assert.False(Game.Manager.isGamePurchased_1());
        game.ToMenu().Do("press LevelSelectButton");
        Assert.DoesNotContain("button buyWorld3Button", game.Show());
    }

    [Fact]
    public void AchievementsCreditsAndBack()
    {
        using var game = new Game().ToMenu();
        game.Do("press AchievementsButton");
        // The list shown on the dashboard marks an unearned achievement with empty brackets.
        Assert.Contains("[ ] Sorting Master Five", OpenFeintDashboard.LastShown);
        game.Do("press CreditsButton");
        Assert.Contains("panel CreditsPanel", game.Show());
        game.Do("press CreditsBackButton");
        Assert.DoesNotContain("panel CreditsPanel", game.Show());
        game.Do("press LevelSelectButton", "press BackButton");
        Assert.Contains("panel MainMenuPanel", game.Show());
    }
}
