/*
 * Checks scene dressing and stand-alone components: random placement in level s3 and how it
 * changes after a restart, short-lived effects, the flying camera, the garbage spawner, the
 * thumbstick, sound dropping, the older draggable trash, and the mesh split and merge helpers.
 * Most tests load the main menu only to get a running engine, then build their own objects on it.
 * Named searches Engine.Live by exact name. Layout joins the positions and scales of four named
 * objects with every spawned heap's position into one string, so two starts can be compared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DressingTests
{
    /// <summary>
    /// Names must match exactly, so only objects carrying the (Clone) suffix are counted as spawned
    /// heaps.
    /// </summary>
    static GameObject[] Named(string name) => Engine.Live.Where(g => g.name == name).ToArray();

    /// <summary>
    /// Lists the position and scale of each named object in a fixed order, then each heap's
    /// position, joined by semicolons. GameObject.Find must succeed for all four names, or reading
    /// its transform throws.
    /// </summary>
    static string Layout() => string.Join(";", new[] { "CollectionSite", "Junkster1", "Junkster2", "Tree1" }
        .Select(n => GameObject.Find(n).transform.position + "" + GameObject.Find(n).transform.localScale)
        .Concat(Named("TrashHeap(Clone)").Select(h => h.transform.position.ToString())));

    [Fact]
    public void ALevelStartsDressedAtRandomAndTheCameraRigFollowsTheTruck()
    {
        using var game = new Game("s3");
        game.Do("wait 0.2");
        var site = GameObject.Find("CollectionSite").transform.position;
        // The collection site must sit at one of exactly these five spots, so any new candidate
        // spot in the scene has to be added to this list.
        Assert.Contains(site, new[] { new Vector3(50, 1, -10), new Vector3(-50, 1, 10), new Vector3(-10, 1, 50), new Vector3(50, 1, 30), new Vector3(30, 1, 50) });
        Assert.Null(GameObject.Find("SiteArea").transform.GetChild(0).collider);
        Assert.Equal(3, Named("TrashHeap(Clone)").Length);
        Assert.All(Named("TrashHeap(Clone)"), h => Assert.Equal(8, h.layer));
        var tree = GameObject.Find("Tree1").transform;
        Assert.Contains(tree.localScale.x, new[] { 0.9f, 1f, 1.1f });
        // Each tree's rotation about z must be a whole multiple of 90 degrees, checked to two
        // decimal places.
        Assert.Equal(0f, tree.localRotation.eulerAngles.z % 90f, 2);
        Assert.True(GameObject.Find("River").renderer.material.offsets["_MainTex"].x > 0f);
        Assert.Equal(180f, GameObject.Find("Sign").transform.eulerAngles.y, 1);
        Assert.All(GameObject.FindGameObjectsWithTag("HUD"), h => Assert.True(h.guiTexture.enabled));
        string first = Layout();
        game.Do("click 480 500", "wait 2");
        // After two seconds of driving, the rig must stand exactly on the truck, not merely near
        // it.
        Assert.Equal(GameObject.FindWithTag("Player").transform.position, GameObject.Find("CameraRig").transform.position);
        // Restart reuses the saved preferences but does not seed the random generator again. The
        // generator carries on from where the first start left it, so the second layout is
        // expected to differ.
        game.Restart("s3");
        game.Do("wait 0.2");
        Assert.NotEqual(first, Layout());
    }

    [Fact]
    public void SpentEffectsRemoveThemselves()
    {
        using var game = new Game("s3");
        game.Do("wait 0.2");
        // Takes the enemy prefab that a patrol trigger under Junkster1 spawns, then its explosion
        // effect, so the effect can be created outside any fight.
        var monster = GameObject.Find("Junkster1").GetComponentsInChildren(typeof(PatrolEnemyTrigger)).Cast<PatrolEnemyTrigger>().First().spawnEnemy;
        var blast = (GameObject)Object.Instantiate(monster.GetComponent<EnemyInformation>().explosionFX);
        game.Do("wait 0.5");
        // A live GameObject converts to true and a destroyed one to false. At half a second the
        // effect must still exist with fewer than three children, and by one second it must be
        // gone.
        Assert.True(blast);
        Assert.True(blast.transform.childCount < 3);
        game.Do("wait 0.5");
        Assert.False(blast);
    }

    [Fact]
    public void CameraMoveFliesBetweenItsDestinationsLookingAtItsTarget()
    {
        using var game = new Game("mainmenu");
        var target = new GameObject("Target").transform;
        var a = new GameObject("A"); a.transform.position = new Vector3(0, 10, -10);
        var b = new GameObject("B"); b.transform.position = new Vector3(20, 10, -10);
        var cam = new GameObject("FlyCam");
        cam.transform.position = new Vector3(10, 30, -30);
        var move = cam.AddComponent<CameraMove>();
        move.Destinations = new[] { a.transform, b.transform };
        move.LookAtTarget = target;
        // With a one-second initial delay, the camera must not have moved at half a second.
        move.initialDelay = 1f;
        move.speedModifier = 1f; move.speedModifierInc = 0.1f;
        game.Do("wait 0.5");
        Assert.Equal(new Vector3(10, 30, -30), cam.transform.position);
        game.Do("wait 10");
        // Ten seconds in, the camera must be nearer the second destination than its start point
        // was, and must face the target with a dot product above 0.99.
        Assert.True(Vector3.Distance(cam.transform.position, b.transform.position) < Vector3.Distance(new Vector3(10, 30, -30), b.transform.position));
        Assert.True(Vector3.Dot(cam.transform.forward, (target.position - cam.transform.position).normalized) > 0.99f);

        var solo = new GameObject("SoloCam");
        solo.transform.position = new Vector3(10, 30, -30);
        var one = solo.AddComponent<CameraMove>();
        // With a single destination and the initial delay left at its default, the camera must end
        // within one unit of that destination after five seconds.
        one.Destinations = new[] { a.transform };
        one.LookAtTarget = target;
        one.speedModifier = 1f; one.speedModifierInc = 0.1f;
        game.Do("wait 5");
        Assert.True(Vector3.Distance(solo.transform.position, a.transform.position) < 1f);
    }

    [Fact]
    public void GarbageSpawnerSpawnsGrowingBatches()
    {
        using var game = new Game("mainmenu");
        // Engine.Asset turns the new object into the prefab, and Kit.Set gives the spawner that
        // one prefab as its "types" member.
        var prefab = Engine.Asset(new GameObject("Can"));
        var spawner = new GameObject("Spawner").AddComponent<GarbageSpawner>();
        Kit.Set(spawner, "types", new[] { prefab });
        game.Do("wait 1.05");
        int first = spawner.spawnedObjects.Count;
        // Just over a second in, at most four objects may exist. Over the next three seconds 12 to
        // 24 more must appear, and every one must be a clone of the prefab.
        Assert.InRange(first, 0, 4);
        game.Do("wait 3");
        Assert.InRange(spawner.spawnedObjects.Count - first, 12, 24);
        Assert.All(spawner.spawnedObjects, o => Assert.Equal("Can(Clone)", o.name));
    }

    [Fact]
    public void TheThumbstickReportsTheDirectionItsFrameIsDragged()
    {
        using var game = new Game("mainmenu");
        var frame = new GameObject("DragFrame").AddComponent<UIButton>();
        frame.isDraggable = true;
        var stick = new GameObject("Stick").transform;
        var northEast = new GameObject("NE").AddComponent<UIButton>();
        northEast.transform.position = new Vector3(30, 30, 0);
        var pad = new GameObject("Pad").AddComponent<EZThumbstick>();
        pad.DragFrame = frame.transform; pad.ThumbStick = stick;
        // The thumbstick is given an input threshold of 4 and a maximum drag distance of 20.
        pad.inputThreshold = 4f; pad.maxDragDistance = 20f;
        game.Do("wait 0.1");
        Assert.Equal(EZThumbstick.ActiveThumbDir.NOTACTIVE, pad.getDpadInput());
        // The drag onto the button at (30, 30) is scheduled for the next frame. That frame must
        // report north-east and move the stick right, and the frame after must report not active
        // again.
        Engine.NextFrame(() => frame.DragOnto(northEast));
        Engine.Frame();
        Assert.Equal(EZThumbstick.ActiveThumbDir.NORTHEAST, pad.getDpadInput());
        Assert.True(stick.position.x > 0f);
        Engine.Frame();
        Assert.Equal(EZThumbstick.ActiveThumbDir.NOTACTIVE, pad.getDpadInput());

        // Held: dragged out, then back into the dead zone.
        var press = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.PRESS, hitInfo = new RaycastHit { point = frame.transform.position } };
        // A press at the frame's own position captures it, so later moves of the frame count as a
        // held drag.
        pad.CaptureDragFrame(ref press);
        frame.transform.position += new Vector3(10, 10, 0);
        Engine.Frame();
        Assert.Equal(EZThumbstick.ActiveThumbDir.NORTHEAST, pad.getDpadInput());
        // Moving the frame by (10, 10) gives north-east. Pulling it back by (9, 9) leaves an
        // offset of (1, 1), about 1.4 units, which is inside the threshold of 4, so the stick
        // reads not active.
        frame.transform.position -= new Vector3(9, 9, 0);
        Engine.Frame();
        Assert.Equal(EZThumbstick.ActiveThumbDir.NOTACTIVE, pad.getDpadInput());
    }

    [Fact]
    public void ASoundWithEverySourceLoopingIsDropped()
    {
        using var game = new Game("mainmenu");
        var sounds = new GameObject("Sounds").AddComponent<SoundManager>();
        var source = sounds.gameObject.AddComponent<AudioSource>();
        sounds.clipTruckIdle = new AudioClip { name = "idle" };
        sounds.clipTruckHorn = new AudioClip { name = "horn" };
        game.Do("wait 0.1");
        // Idle starts looping on the object's only source. The horn then finds no source free of a
        // loop and is dropped, so the source still holds idle and keeps playing.
        sounds.PlaySound(SoundManager.TruckSounds.Idle, true);
        sounds.PlaySound(SoundManager.TruckSounds.Horn);
        Assert.Equal("idle", source.clip.name);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void OldDraggableTrashFallsAndLatchesOnePieceAtATime()
    {
        using var game = new Game("mainmenu");
        // The loaded level name is set by hand to u2 while the menu scene stays loaded.
        Application.loadedLevelName = "u2";
        var texture = new Texture2D { name = "can" };
        DraggableTrash Piece()
        {
            var t = new GameObject("Piece").AddComponent<DraggableTrash>();
            t.trashTexture = texture;
            // There are fifteen speeds, from 10 to 150 in steps of 10. After one second the first
            // piece must fall at 70, the seventh entry.
            t.speedList = Enumerable.Range(1, 15).Select(i => i * 10f).ToArray();
            return t;
        }
        DraggableTrash one = Piece(), two = Piece();
        game.Do("wait 1");
        Assert.Equal(70f, one.fallingSpeed);
        // Both pieces are put on the same spot so one click covers both. Only one may latch, which
        // the check on their latch flags confirms.
        two.xpos = one.xpos; two.ypos = one.ypos;
        Engine.Frame();
        Assert.Contains($"texture can at ({one.xpos:0}, {one.ypos:0}", string.Join("\n", GUI.draws));
        // Input measures y from the bottom of the screen while the GUI draws from the top. The
        // click point is therefore Screen.height minus ypos, set 5 pixels inside the texture.
        Input.Feed(one.xpos + 5, Screen.height - one.ypos - 5, 0);
        Engine.Frame();
        Assert.True(Game.Manager.isLatched());
        Assert.NotEqual(one.mouselatched, two.mouselatched);
        // One frame later the manager must report no latch.
        Engine.Frame();
        Assert.False(Game.Manager.isLatched());
    }

    [Fact]
    public void MeshHelpersSplitASubmeshAndMergeChildMeshes()
    {
        using var game = new Game("mainmenu");
        var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0) } };
        mesh.uv = mesh.vertices.Select(v => new Vector2(v.x, v.y)).ToArray();
        mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
        mesh.SetTriangles(new[] { 3, 4, 5 }, 1);
        // Splitting off submesh 1 must renumber its triangle to 0, 1, 2, keep only its own
        // vertices starting at (5, 0, 0), and compute bounds and normals. The triangle spans 5 to
        // 6 in x and 0 to 1 in y, so its centre is (5.5, 0.5, 0).
        var part = MeshCreationHelper.CreateMesh(mesh, 1);
        Assert.Equal(new[] { 0, 1, 2 }, part.triangles);
        Assert.Equal(new Vector3(5, 0, 0), part.vertices[0]);
        Assert.Equal(new Vector3(5.5f, 0.5f, 0), part.bounds.center);
        Assert.Equal(new Vector3(0, 0, 1), part.normals[0]);

        var merged = new GameObject("Merged");
        foreach (var (name, x) in new[] { ("A", 0f), ("B", 3f) })
        {
            var child = new GameObject(name);
            child.transform.parent = merged.transform;
            child.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(x, 0, 0), new Vector3(x + 1, 0, 0), new Vector3(x, 1, 0) }, triangles = new[] { 0, 1, 2 } };
            child.AddComponent<MeshRenderer>();
        }
        merged.AddComponent<MeshMerger>();
        // Merging puts both children's triangles into one skinned mesh with A's vertices first.
        // Index 4, the second vertex of B, is therefore weighted to bone 1. The bones are the
        // children in order, and the children's own renderers are turned off.
        merged.SendMessage("DoMerge");
        var skin = merged.GetComponent<SkinnedMeshRenderer>();
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, skin.sharedMesh.triangles);
        Assert.Equal(1, skin.sharedMesh.boneWeights[4].boneIndex0);
        Assert.Equal(new[] { "A", "B" }, skin.bones.Select(b => b.name));
        Assert.False(merged.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);

        // With no filters given, this object's own mesh is merged too.
        var own = new GameObject("Own");
        own.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
        own.AddComponent<MeshRenderer>();
        own.AddComponent<MeshMerger>();
        own.SendMessage("DoMerge");
        Assert.Equal(new[] { 0, 1, 2 }, own.GetComponent<SkinnedMeshRenderer>().sharedMesh.triangles);
    }
}
