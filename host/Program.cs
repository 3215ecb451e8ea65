using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: plays the engine's player. It loads the first scene, then reads one command a line
/// and lets the game run on after each: wait S, click X Y, rclick X Y, key K, press NAME,
/// drag NAME ONTO, slide NAME V, show, quit.
/// </summary>
public static class Program
{
    const float RunOn = 0.2f;
    static readonly string[] stateNames = { "Exploring", "Pause", "Cutscene", "Combat", "TrashCollection", "Goal", "LoadingScreen", "GameOver" };

    public static int Main(string[] args)
    {
        string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "trashers");
        Directory.CreateDirectory(dir);
        // Two starts: the splash screens, and the gallery that nothing in the game loads.
        if (args.Length > 0 && args[0] != "gallery")
        {
            Console.Error.WriteLine("usage: trashers [gallery]");
            return 1;
        }
        Start(Path.Combine(dir, "playerprefs.txt"), args.Length > 0 ? args[0] : "splash");
        Console.WriteLine("Commands: wait S | click X Y | rclick X Y | key K | press NAME | drag NAME ONTO | slide NAME V | show | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string said = line.Trim() == "" ? "" : Command(line);
            if (said != "") Console.WriteLine(said);
        }
        return 0;
    }

    /// <summary>Starts the game at a scene with the saved preferences in the given file.</summary>
    public static void Start(string prefsFile, string scene)
    {
        Engine.Reset();
        PlayerPrefs.UseFile(prefsFile);
        Engine.SceneTable = Scenes.Find;
        if (!Engine.LoadNow(scene)) throw new ArgumentException("no scene " + scene);
        Engine.Frame();
    }

    /// <summary>Carries out one typed command and says what happened.</summary>
    public static string Command(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(F(1)); return "";
                case "click":
                case "rclick":
                    Input.Feed(F(1), F(2), w[0] == "click" ? 0 : 1);
                    break;
                case "key":
                    if (!Enum.TryParse(w[1], true, out KeyCode key)) return "no key " + w[1];
                    Input.FeedKey(key);
                    break;
                case "press":
                {
                    var b = Visible<UIButton>(w[1]);
                    if (b == null) return $"no button {w[1]} on screen";
                    Input.Feed(Input.mousePosition.x, Input.mousePosition.y, 0);
                    Engine.NextFrame(b.Tap);
                    break;
                }
                case "drag":
                {
                    UIButton b = Visible<UIButton>(w[1]), onto = Visible<UIButton>(w[2]);
                    if (b == null || onto == null) return $"no button {(b == null ? w[1] : w[2])} on screen";
                    Engine.NextFrame(() => b.DragOnto(onto));
                    break;
                }
                case "slide":
                {
                    var s = Visible<UISlider>(w[1]);
                    if (s == null) return $"no slider {w[1]} on screen";
                    s.Value = Mathf.Clamp01(F(2));
                    break;
                }
                case "show": return Show();
                default: return "unknown command " + w[0];
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return "bad command: " + line;
        }
        Engine.Run(RunOn);
        return "";
    }

    /// <summary>A widget is on screen when it is active, not hidden, not scaled to nothing, and every panel above it is shown.</summary>
    static bool OnScreen(Component c)
    {
        if (!c.gameObject.active || (c is UIButton b && b.IsHidden) || (c is UIProgressBar p && p.IsHidden)) return false;
        Vector3 l = c.transform.localPosition;
        if (Math.Abs(l.z) >= 999f || l.y <= -1999f || c.transform.localScale == Vector3.zero) return false;
        // A panel under a panel manager is on screen once brought in; a loose panel always is.
        for (var t = c.transform; t != null; t = t.parent)
            if (t.GetComponent<UIPanelBase>() is UIPanelBase panel && !panel.Shown && t.parent != null && t.parent.GetComponent<UIPanelManager>() != null) return false;
        return true;
    }

    public static T Visible<T>(string name) where T : Component =>
        Engine.Live.Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && OnScreen(c));

    // The battle screen's skiff buttons sit on panels of their own, slid in and out of view in battle.
    static bool Loose(UIPanelBase p) =>
        TrashersGameManager.CurrentGameState == TrashersGameManager.GameState.Combat && (p.transform.parent == null || p.transform.parent.GetComponent<UIPanelManager>() == null);

    static UIPanelBase Owner(Component c)
    {
        for (var t = c.transform; t != null; t = t.parent)
            if (t.GetComponent<UIPanelBase>() is UIPanelBase p) return p;
        return null;
    }

    public static string StateName => stateNames[(int)TrashersGameManager.CurrentGameState];

    /// <summary>The screen as text.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"scene: {Application.loadedLevelName}   time: {Time.time:0.0}s   state: {StateName}");
        var shown = Engine.Live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<UIPanelBase>())
            .Where(p => p != null && (p.Shown || Loose(p)));
        foreach (var panel in shown)
        {
            // A panel lists the widgets it holds itself, not those of panels inside it.
            var widgets = panel.GetComponentsInChildren(typeof(MonoBehaviour))
                .Where(c => (c is UIButton || c is SpriteText || c is UISlider || c is UIProgressBar) && Owner(c) == panel && OnScreen(c)).ToList();
            if (!panel.Shown && widgets.Count == 0) continue;
            sb.AppendLine($"panel {panel.name}" + (panel.Shown ? $" ({panel.transform.parent.name})" : ""));
            foreach (var c in widgets)
                sb.AppendLine("  " + c switch
                {
                    UIButton b => b.isDraggable ? $"button {b.name} at ({b.transform.localPosition.x:0}, {b.transform.localPosition.y:0})" : $"button {b.name}",
                    SpriteText t => $"text {t.name}: \"{t.Text.Replace("\n", " / ")}\"",
                    UISlider s => $"slider {s.name}: {s.Value:0.00}",
                    UIProgressBar p => $"bar {p.name}: {p.Value:0.00}",
                    _ => ""
                });
        }
        foreach (var d in GUI.draws) sb.AppendLine("gui " + d.Replace("\n", " / "));
        foreach (var cam in Engine.Live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled))
        {
            if (cam != Camera.main) sb.AppendLine($"camera {cam.name}:");
            foreach (var g in Engine.Live.Where(g => g.activeInHierarchy && g.transform.position.y > -50f && g.GetComponent<Renderer>() is Renderer r && r.enabled))
            {
                Vector3 s = cam.WorldToScreenPoint(g.transform.position);
                if (s.z > 0 && s.z < 150f && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height)
                    sb.AppendLine($"object {g.name} at screen ({s.x:0}, {s.y:0})");
            }
        }
        return sb.ToString().TrimEnd();
    }
}
