/*
 * Builds each scene from code. Table maps a scene name to the action that creates its objects, and
 * Find hands out that action, or null for a name it lacks. Splash adds the splash script with a
 * three-second auto-advance. MainMenu builds the menu's panel managers and panels, wires a
 * MainMenuGUI to them, and binds each button to a method name on a script. Both builders end with
 * Audio.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// The scene table: which objects each scene holds, with their components and inspector values,
/// the plainest set that lets each script run.
/// </summary>
public static partial class Scenes
{
    public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["splash"] = Splash,
        ["mainmenu"] = MainMenu,
    };

    public static Action Find(string name) => Table.TryGetValue(name, out var build) ? build : null;

    static void Splash()
    {
        Add<splashScreen>(Obj("Splash"), s => s.autoAdvanceDelay = 3f);
        Audio();
    }

    static void MainMenu()
    {
        var root = Obj("MainMenu");
        // The menu panels share one manager, the achievements panel has a second, and the credits
        // panel a third that hangs under the CreditsActivate object.
        var mgr = Manager("MainMenuPanels", root.transform);
        var main = Panel(mgr, "MainMenuPanel");
        var options = Panel(mgr, "OptionsPanel", 90);
        var levels = Panel(mgr, "LevelSelect", 99);
        var reset = Panel(mgr, "ResetConfirmPanel", 2);
        var cheevos = Manager("AchievementPanels", root.transform);
        var gameCenter = Panel(cheevos, "GameCenterPanel");
        var credits = Obj("Credits", root.transform).AddComponent<CreditsActivate>();
        var creditsPanel = Panel(Manager("CreditsPanels", credits.transform), "CreditsPanel");
        Text("CreditsText", creditsPanel, "Credits");

        var menu = Add<MainMenuGUI>(root, m =>
        {
            m.mainMenu = mgr;
            m.cheevoManager = cheevos;
            // Both volume sliders are made on the options panel.
            m.sfxVolumeSlider = Widget<UISlider>("SoundVolumeSlider", options);
            m.musicVolumeSlider = Widget<UISlider>("MusicVolumeSlider", options);
        }, levels.transform);

        // Best times start hidden; the menu shows the ones it fills in.
        foreach (var t in levels.GetComponentsInChildren(typeof(SpriteText)))
            if (t.name.StartsWith("Time_")) t.transform.localPosition = new Vector3(0, 0, -1000f);
        // Each call names the button, the panel it sits on, the script it calls and that script's
        // method.
        Button("StartButton", main, menu, "StartButtonPressed");
        Button("LevelSelectButton", main, menu, "LevelSelectButtonPressed");
        Button("OptionsButton", main, menu, "ConfirmPanelDismissed");
        Button("AchievementsButton", main, menu, "AchievementsButtonPressed");
        Button("CreditsButton", main, credits, "Begin");
        Button("CreditsBackButton", creditsPanel, credits, "End");
        Button("AchievementsButton2", gameCenter, menu, "AchievementsButtonPressed2");
        Button("ResetDataButton", options, menu, "ResetDataPressed");
        Button("BackButton", options, menu, "BackToMainMenu");
        Button("OkButton", reset, menu, "ConfirmPanelDismissed");
        // Two buttons are named BackButton; the host's name lookup takes the first one on screen.
        Button("BackButton", levels, menu, "BackToMainMenu");
        menu.buyWorld2Button.methodToInvoke = "PurchaseGame_1";
        menu.buyWorld3Button.methodToInvoke = "PurchaseGame_2";
        menu.buyWorld2Button.scriptWithMethodToInvoke = menu.buyWorld3Button.scriptWithMethodToInvoke = menu;
        // Nine level buttons, e.g. LevelU2Button calls LoadLevelU2 on the menu.
        foreach (var level in new[] { "S1", "S2", "S3", "U1", "U2", "U3", "F1", "F2", "F3" })
            Button("Level" + level + "Button", levels, menu, "LoadLevel" + level);
        Audio();
    }
}
