using System.Linq;
using System.Reflection;
using UnityEngine;
using static Kit;

/// <summary>The opening and ending comics and the gallery.</summary>
public static partial class Scenes
{
    static void Comics()
    {
        Table["BeginningComicStrip"] = () => Comic<BeginningMotionComic>("BeginningComic");
        Table[TrashersGameManager.EndComicLevel] = () => Comic<EndMotionComic>("EndComic");
        Table["gallery"] = Gallery;
    }

    /// <summary>A comic: one panel manager for each of its panels and captions, each with its panel 0.</summary>
    static void Comic<T>(string name) where T : MonoBehaviour
    {
        var root = Obj(name);
        Add<T>(root, comic =>
        {
            Set(comic, "TimeBetweenPanels", 2f);
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(UIPanelManager)))
            {
                var panel = Panel(Manager(f.Name, root.transform), f.Name + "Panel");
                // Captions and screens carry a text; the pictures are blank art.
                if (f.Name.StartsWith("TP") || f.Name == "CreditsScreen" || f.Name == "LoadingScreen") Text(f.Name + "Text", panel, f.Name);
                f.SetValue(comic, panel.transform.parent.GetComponent<UIPanelManager>());
            }
        });
        Audio();
    }

    static void Gallery()
    {
        var targets = new[] { ("Gus", 0f), ("Nico", 10f), ("Skiff", 20f), ("Junkster", 30f) }
            .Select(t => { var m = Obj(t.Item1, (Transform)null, t.Item2, 0, 0); m.AddComponent<MeshRenderer>(); return m.transform; }).ToArray();
        var camera = Obj("Main Camera", (Transform)null, 0, 20, -20);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<GalleryCameraScript>(camera, g =>
        {
            g.targets = targets;
            g.targetNames = targets.Select(t => t.name).ToArray();
            g.targetOffset = targets.Select(t => new Vector3(0, 1, 0)).ToArray();
            g.doZoom = true;
        });
        Audio();
    }
}
