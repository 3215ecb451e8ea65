using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using static Kit;

/// <summary>
/// The nine level scenes, from one builder: the ground, the truck, the pellets, the level's data,
/// the HUD, the goal zone and the combat arena, with each level's own numbers.
/// </summary>
public static partial class Scenes
{
    /// <summary>A level's own numbers.</summary>
    public record Level(int World, int Number, string WorldName, string Display, float Bronze, float Silver, float Gold,
        int CollectToBattle, int Enemies);

    public static readonly Dictionary<string, Level> Levels = new Dictionary<string, Level>
    {
        ["s1"] = new Level(1, 1, "Suburbia", "Trash Day", 240, 180, 120, 3, 1),
        ["s3"] = new Level(1, 2, "Suburbia", "Cul-de-sac", 260, 195, 130, 4, 2),
        ["s2"] = new Level(1, 3, "Suburbia", "Block Party", 280, 210, 140, 5, 2),
        ["u1"] = new Level(2, 1, "Urbanon", "Downtown", 300, 225, 150, 5, 2),
        ["u3"] = new Level(2, 2, "Urbanon", "Alleyways", 320, 240, 160, 6, 3),
        ["u2"] = new Level(2, 3, "Urbanon", "Rush Hour", 340, 255, 170, 6, 3),
        ["f1"] = new Level(3, 1, "Fortress", "The Gates", 360, 270, 180, 7, 3),
        ["f3"] = new Level(3, 2, "Fortress", "The Keep", 380, 285, 190, 7, 4),
        ["f2"] = new Level(3, 3, "Fortress", "The Throne", 400, 300, 200, 8, 4),
    };

    static Scenes()
    {
        foreach (var name in Levels.Keys) { string n = name; Table[n] = () => BuildLevel(n); }
        Comics();
        Physics.IgnoreLayerCollision(MonsterLayer, TruckZoneLayer);
    }

    /// <summary>The project's layers beside the truck's 12: roaming monsters, and the zones only the truck may enter,
    /// which the project's collision settings keep apart.</summary>
    public const int MonsterLayer = 9, TruckZoneLayer = 10;

    /// <summary>Where things stand on the ground (y up, the ground's top at y 0).</summary>
    public static readonly Vector3 GoalPosition = new Vector3(60, 0, 60);

    static GameObject Solid(string name, Vector3 pos, Vector3 size, bool trigger, Transform parent = null)
    {
        var g = Obj(name, parent, pos.x, pos.y, pos.z);
        g.AddComponent<MeshRenderer>();
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return g;
    }

    static GameObject TruckZone(string name, Vector3 pos, Vector3 size, Transform parent = null)
    {
        var g = Solid(name, pos, size, true, parent);
        g.layer = TruckZoneLayer;
        return g;
    }

    static void BuildLevel(string name)
    {
        Level level = Levels[name];
        var ground = Obj("Ground", (Transform)null, 0, -0.5f, 0);
        ground.layer = 8;
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

        var truck = Truck();
        var rig = Obj("CameraRig");
        Add<FollowTransform>(rig, f => f.targetTransform = truck.transform);
        var camera = Obj("Main Camera", rig, 0, 60, -45);
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(53.13f, 0, 0);
        camera.AddComponent<Camera>();
        var tap = truck.GetComponent<TapControl>();
        tap.cameraObject = camera;

        // Pellets on the 10-unit grid, clear of the truck's start.
        var pellets = Obj("new_pellets");
        var plusText = PlusText();
        int i = 0;
        for (int x = -40; x <= 40; x += 20)
            for (int z = -40; z <= 40; z += 20)
                if (x != 0 || z != 0)
                    Add<TrashPellet>(Solid("Pellet" + ++i, new Vector3(x, 1, z), new Vector3(4, 2, 4), true, pellets.transform), p =>
                    {
                        p.collectTextPrefab = plusText;
                        p.TrashVal = 5;
                    });

        Add<TrashersLevelData>(Obj("LevelData"), d =>
        {
            d.WorldNumber = level.World; d.LevelNumber = level.Number;
            d.WorldName = level.WorldName; d.LevelDisplayName = level.Display; d.LevelFileName = name;
            d.collectToBattle = level.CollectToBattle; d.numEnemiesToDefeat = level.Enemies;
            d.bronzeCompleteTime = level.Bronze; d.silverCompleteTime = level.Silver; d.goldCompelteTime = level.Gold;
            d.pelletParent = pellets.transform;
        });

        Add<LevelEndTrigger>(TruckZone("GoalZone", GoalPosition + new Vector3(0, 1, 0), new Vector3(8, 2, 8)));
        Hazards();
        if (name == "s1") Tutorials();
        var site = Solid("CollectionSite", SitePosition, Zone, true);
        Add<TrashCollectionGame>(site, t =>
        {
            t.xpTestPrefab = plusText;
            t.aluminiumTypeEnabled = t.paperTypeEnabled = t.plasticTypeEnabled = true;
            t.glassTypeEnabled = level.World > 1;
            t.trashTypeEnabled = level.World > 2;
            t.maxTrash = 4 + level.World;
            t.spawnRate = 2f;
            t.garbageValue = 3;
            t.speedReward = true;
        });
        var heap = Engine.Asset(Obj("TrashHeap"));
        heap.AddComponent<MeshRenderer>();
        Add<EntitySpawnAreas>(site, a => { a.spawnAreaParent = Markers("SiteArea", SiteMarkers); a.isEnemy = false; a.addtlTrash = 1; a.trashPrefabs = new[] { heap.transform }; });
        for (int e = 0; e < level.Enemies; e++)
        {
            var enemy = Roamer("Junkster" + (e + 1), EnemyStarts[e], level.Number == 3 && e == level.Enemies - 1);
            var at = EnemyStarts[e];
            Add<EntitySpawnAreas>(enemy, a => a.spawnAreaParent = Markers("EnemyArea" + (e + 1), new[] { at, at + new Vector3(10, 0, 0), at + new Vector3(0, 0, 10) }));
        }
        Dressing(heap);
        Hud();
        Arena();
        TurnBasedZone(name == "s1");
        Audio();
    }

    public static readonly Vector3 SitePosition = new Vector3(50, 1, -10);
    static readonly Vector3[] SiteMarkers = { SitePosition, new Vector3(-50, 1, 10), new Vector3(-10, 1, 50), new Vector3(50, 1, 30), new Vector3(30, 1, 50) };

    /// <summary>A spawn-area parent whose children mark the places something may start.</summary>
    static Transform Markers(string name, Vector3[] places)
    {
        var area = Obj(name);
        for (int i = 0; i < places.Length; i++)
        {
            var marker = Obj("Marker" + i, area, places[i].x, places[i].y, places[i].z);
            var c = marker.AddComponent<BoxCollider>();
            c.isTrigger = true;
        }
        return area.transform;
    }

    /// <summary>Props around the ground: extra trash heaps, trees turned and scaled at random, a mailbox the level may swap,
    /// a scrolling river, a sign facing the camera, the HUD's screen textures.</summary>
    static void Dressing(GameObject heap)
    {
        var extra = Obj("AdditionalTrash");
        var spots = new[] { (-70, -70), (-70, 70), (70, -70), (70, 70), (-80, 0), (0, 80) };
        for (int i = 0; i < spots.Length; i++)
            Obj("Spot" + i, extra, spots[i].Item1, 0, spots[i].Item2).AddComponent<BoxCollider>().isTrigger = true;
        Add<AdditionalTrash>(extra, a => { a.addtlTrash = 1; a.trashPrefabs = new[] { heap.transform }; });
        for (int i = 0; i < 3; i++)
        {
            var tree = Obj("Tree" + (i + 1), (Transform)null, -90 + i * 10, 0, 90);
            tree.AddComponent<MeshRenderer>();
            Add<RandomizeRotation>(tree, r => r.LockToY = 90);
            Add<AdjustScale>(tree, a => a.DoScale = true);
        }
        var broken = Engine.Asset(Obj("BrokenMailbox"));
        broken.AddComponent<MeshRenderer>();
        var mailbox = Obj("Mailbox", (Transform)null, 90, 0, 90);
        mailbox.AddComponent<MeshRenderer>();
        Add<SwitchPrefab>(mailbox, m => m.Prefab = broken);
        var river = Obj("River", (Transform)null, 0, 0, 95);
        river.AddComponent<MeshRenderer>();
        Add<AnimatedUVs>(river, a => a.uvAnimationRate = new Vector2(0.5f, 0));
        var sign = Obj("Sign", (Transform)null, -20, 3, 10);
        sign.AddComponent<MeshRenderer>();
        sign.AddComponent<CardFaceCam>();
        foreach (var name in new[] { "HudFrameLeft", "HudFrameRight" })
        {
            var frame = Obj(name);
            frame.tag = "HUD";
            frame.AddComponent<GUITexture>().enabled = false;
        }
        Obj("HUDInit").AddComponent<HUDInit>();
    }
    public static readonly Vector3[] EnemyStarts = { new Vector3(-60, 0, -60), new Vector3(60, 0, -60), new Vector3(-60, 0, 60), new Vector3(80, 0, 20) };

    /// <summary>A roaming enemy with its patrol trigger and the arena monster it starts.</summary>
    static GameObject Roamer(string name, Vector3 at, bool boss)
    {
        var enemy = Obj(name, (Transform)null, at.x, at.y, at.z);
        enemy.tag = "Enemy";
        enemy.layer = MonsterLayer;
        enemy.AddComponent<MeshRenderer>();
        var cc = enemy.AddComponent<CharacterController>();
        cc.radius = 1.5f; cc.height = 2; cc.center = new Vector3(0, 1, 0);
        enemy.AddComponent<Seeker>();
        enemy.AddComponent<Animation>();
        var stars = Engine.Asset(Obj("Stars"));
        stars.AddComponent<MeshRenderer>();
        var trigger = Obj("PatrolTrigger", enemy);
        var box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true; box.size = new Vector3(6, 2, 6); box.center = new Vector3(0, 1, 0);
        var patrol = Add<PatrolEnemyTrigger>(trigger, p => { p.spawnEnemy = Monster(boss); p.isBoss = boss; });
        Add<JunksterPatrol>(enemy, j => { j.movementSpeed = 5f; j.randomPathDist = 30; j.fxStarsPrefab = stars; j.patrolTrigger = patrol; });
        if (boss) enemy.AddComponent<BossScript>();
        return enemy;
    }

    /// <summary>The arena monster: its swipeable parts on the trash layer, its stun point and effects.</summary>
    static GameObject Monster(bool boss)
    {
        var monster = Engine.Asset(Obj(boss ? "Pollutaur" : "JunkyardDog"));
        monster.AddComponent<Animation>();
        var parts = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            var part = Solid("Part" + (i + 1), new Vector3(i * 2 - 1, 1.5f, 0), new Vector3(1.5f, 3, 1.5f), false, monster.transform);
            part.layer = (int)CollisionLayer.Trash;
            Add<SwipeableObject>(part, o => { Set(o, "isEnemy", true); Set(o, "DestroyedFX", Effect("PartFX")); Set(o, "HitFX", Effect("PartHitFX")); });
            parts[i] = part.transform;
        }
        Add<EnemyInformation>(monster, e =>
        {
            e.EnemyDisplayName = boss ? "Pollutaur" : "Junkyard Dog";
            e.EnemyAnimName = boss ? "pollutaur" : "jdog";
            e.SwipeableGameObject = parts;
            e.EnemyHealth = boss ? 30 : 20;
            e.wavesOfTrashPerDefend = 1;
            e.amountOfTrashPerWave = 3;
            e.amountOfTrashPerWaveVariance = 1;
            e.amountOfBombsPerWave = 1;
            e.TimeInAttackState = 6f;
            e.stunnedFX = Obj("StunPoint", monster, 0, 3, 0).transform;
            e.hitFX = Effect("HitFX");
            e.explosionFX = Burst("ExplosionFX");
        });
        return monster;
    }

    /// <summary>An effect prefab that removes itself after a few frames.</summary>
    static GameObject Effect(string name)
    {
        var fx = Engine.Asset(Obj(name));
        fx.AddComponent<MeshRenderer>();
        Add<DestroyObject>(fx, d => d.frameCountDelay = 10);
        return fx;
    }

    /// <summary>An effect made of parts that each go after a few frames; the root goes once they have.</summary>
    static GameObject Burst(string name)
    {
        var fx = Engine.Asset(Obj(name));
        fx.AddComponent<DestroyWhenNoChildren>();
        for (int i = 0; i < 3; i++)
        {
            var part = Obj(name + "Part" + i, fx);
            part.AddComponent<MeshRenderer>();
            Add<DestroyObject>(part, d => d.frameCountDelay = 10 + 5 * i);
        }
        return fx;
    }

    static GameObject Truck()
    {
        var truck = Obj("Truck");
        truck.tag = "Player";
        truck.layer = 12;
        truck.AddComponent<MeshRenderer>();
        var cc = truck.AddComponent<CharacterController>();
        cc.radius = 2; cc.height = 2; cc.center = new Vector3(0, 1, 0);
        truck.AddComponent<Seeker>();
        truck.AddComponent<Animation>();
        var boost = Obj("SpeedBoost", truck).AddComponent<ParticleEmitter>();
        var arrow = Obj("Arrow", (Transform)null, 0, -100, 0);
        arrow.AddComponent<MeshRenderer>();
        var skiff = Obj("Skiff", (Transform)null, 0, 4, 0);
        skiff.AddComponent<MeshRenderer>();
        var decal = Engine.Asset(Obj("PoopDecal"));
        decal.AddComponent<MeshRenderer>();
        Add<PoopDecalScript>(decal, d => { d.expandTill = 0.5f; d.startShrinkAt = 3f; d.expandRate = 2f; d.maxSize = 3f; d.shrinkRate = 1f; });
        Add<TapControl>(truck, t =>
        {
            t.arrowIndicator = arrow;
            t.skiffWaypoint = skiff;
            t.skiffAnimation = skiff.AddComponent<Animation>();
            t.poopDecalPrefab = decal;
            t.speedBoostEmitter = boost;
            t.speed = 20f;
        });
        Add<TruckAnimationController>(truck, a =>
        {
            a.animationTarget = truck.animation;
            a.pickupParticle = Particles("PickupParticle");
            a.hitParticle = Particles("HitParticle");
        });
        var siren = Obj("Siren", truck, 0, 3, 0);
        siren.AddComponent<Animation>();
        Add<TruckSirenHelper>(siren, s => Set(s, "helperTransform", truck.transform));
        return truck;
    }

    /// <summary>An effect prefab: a root whose children emit particles.</summary>
    static GameObject Particles(string name)
    {
        var root = Engine.Asset(Obj(name));
        Obj("Emitter", root).AddComponent<ParticleEmitter>();
        return root;
    }

    static GameObject PlusText()
    {
        var text = Engine.Asset(Obj("PlusText"));
        text.AddComponent<MeshRenderer>();
        text.AddComponent<SpriteText>();
        Add<TrashExpText>(text, t => { t.duration = 2f; t.risingSpeed = 5f; t.yOffset = 2f; });
        return text;
    }

    static void Hud()
    {
        var hud = Obj("HUD");
        var pause = Manager("PauseMenu", hud.transform);
        var pauseButtonPanel = Panel(pause, "PauseButtonPanel");
        var pauseOptions = Panel(pause, "PauseOptionsPanel", 1);
        var exitConfirm = Panel(pause, "ExitConfirmPanel", 2);
        var meter = Manager("GarbageMeter", hud.transform);
        var meterPanel = Panel(meter, "GarbageMeterPanel");
        var back = Manager("BackButton", hud.transform);
        var backPanel = Panel(back, "BackButtonPanel");
        var skiff = Manager("SkiffPanels", hud.transform);
        var skiffPanel = Panel(skiff, "SkiffPanel");
        var pauseCombat = Manager("PauseCombat", hud.transform);
        var pauseCombatPanel = Panel(pauseCombat, "PauseCombatPanel");
        var complete = Manager("LevelComplete", hud.transform);
        var lockedPanel = Panel(complete, "NextLevelLockedPanel", 1);
        var completePanel = Panel(complete, "LevelCompletePanel", 2);
        var cheevos = Manager("Achievements", hud.transform);
        var cheevoPanel = Panel(cheevos, "AchievementPanel");
        var over = Manager("GameOver", hud.transform);
        var overPanel = Panel(over, "GameOverPanel");
        var sorting = Obj("TrashCollection", hud);
        var sortingManager = sorting.AddComponent<UIPanelManager>();
        var sortingPanel = Panel(sortingManager, "TrashSortingPanel");
        var endOfGame = Manager("EndOfGame", sortingPanel.transform);
        var endPanel = Panel(endOfGame, "EndOfGamePanel");
        var sortingGame = Add<EZTrashCollectionGame>(sorting, g =>
        {
            g.minXtrashSpawnVel = 20; g.maxXtrashSpawnVel = 40; g.minYtrashSpawnVel = 60; g.maxYtrashSpawnVel = 80;
            g.leftLauncherPos = new Vector3(-200, -100, 0); g.rightLauncherPos = new Vector3(200, -100, 0);
            g.EndOfGamePanel = endOfGame;
            g.success = Text("SuccessText", endPanel); g.info = Text("InfoText", endPanel); g.details = Text("DetailsText", endPanel);
            foreach (var f in typeof(EZTrashCollectionGame).GetFields())
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(g, Draggable(char.ToUpper(f.Name[0]) + f.Name.Substring(1)));
        }, sortingPanel.transform);
        foreach (var (bin, type) in new[] { (sortingGame.alumBin, EZDraggableTrash.dragTrashType.ALUM), (sortingGame.paperBin, EZDraggableTrash.dragTrashType.PAPER),
            (sortingGame.plasticBin, EZDraggableTrash.dragTrashType.PLASTIC), (sortingGame.glassBin, EZDraggableTrash.dragTrashType.GLASS), (sortingGame.trashBin, EZDraggableTrash.dragTrashType.TRASH) })
            bin.gameObject.AddComponent<EZTrashBin>().binType = type;
        Button("EndGameButton", endPanel, sortingGame, "EndGame");

        var gui = Add<InGameGUI>(hud, g =>
        {
            g.garbageMeter = meter; g.pauseMenu = pause; g.backButton = back; g.skiffPanel = skiff; g.pauseCombat = pauseCombat;
            g.levelComplete = complete; g.cheevoManager = cheevos; g.gameOver = over;
            g.trashCollection = sortingManager; g.ezTrashCollectionScript = sortingGame;
            g.furthestLeftRotation = new Vector3(0, 0, 63); g.furthestRightRotation = new Vector3(0, 0, -63);
            foreach (var f in new[] { "MonsterIcon_Green", "MonsterIcon_Red", "MeterNeedle", "goldHourglass", "silverHourglass", "bronzeHourglass" })
                Set(g, f, Widget<UIButton>(f, meterPanel));
            foreach (var f in new[] { "TimerText", "EnemiesLeftText_ones", "EnemiesLeftText_tens" })
                Set(g, f, Widget<SpriteText>(f, meterPanel));
            g.sfxVolumeSlider = Widget<UISlider>("SoundVolumeSlider", pauseOptions);
            g.musicVolumeSlider = Widget<UISlider>("MusicVolumeSlider", pauseOptions);
            g.bronzeTimeText_pause = Text("BronzeTime", pauseOptions);
            g.silverTimeText_pause = Text("SilverTime", pauseOptions);
            g.goldTimeText_pause = Text("GoldTime", pauseOptions);
            g.skiffStunText = Text("SkiffStuns", skiffPanel);
            g.nextLevelLock = Widget<UIButton>("NextLevelLock", lockedPanel);
            g.cheevoText = Text("AchievementName", cheevoPanel);
        }, completePanel.transform);
        foreach (var f in typeof(InGameGUI).GetFields())
            if (f.Name.StartsWith("cheevo") && f.FieldType == typeof(UIButton))
                ((UIButton)f.GetValue(gui)).transform.SetParentLocal(cheevoPanel.transform);

        Button("PauseButton", pauseButtonPanel, gui, "PauseButtonTapped");
        Button("QuitButton", pauseOptions, gui, "QuitButtonTapped");
        Button("ExitConfirmButton", exitConfirm, gui, "ExitConfirmTapped");
        Button("CancelExitButton", exitConfirm, gui, "CancelExitTapped");
        Button("BackButton", backPanel, gui, "BackButtonTapped");
        Button("CombatPauseButton", pauseCombatPanel, gui, "PauseButtonTapped");
        Button("SkiffStunButton", skiffPanel, gui, "SkiffStunButton");
        Button("FreeMessageButton", lockedPanel, gui, "FreeMessageComplete");
        Button("NextLevelButton", completePanel, gui, "NextLevelButton");
        Button("ReplayButton", completePanel, gui, "ReplayLevelButton");
        Button("MainMenuButton", completePanel, gui, "ReturnToMainMenu");
        Button("ReplayButton", overPanel, gui, "ReplayLevelButton");
        Button("MainMenuButton", overPanel, gui, "ReturnToMainMenu");
    }

    static readonly Vector3 Zone = new Vector3(6, 2, 6);
    public static readonly Vector3 TutorialZone = new Vector3(10, 1, 30), InfoZone = new Vector3(30, 1, 10), AudioZone = new Vector3(-10, 1, 30),
        LifterZone = new Vector3(-30, 1, -10), SuperLifterZone = new Vector3(-30, 1, 30), CraneZone = new Vector3(-10, 1, -30), GapZone = new Vector3(30, 1, -30);

    /// <summary>Obstacles of each type, a gap with its hull extender and a sound zone.</summary>
    static void Hazards()
    {
        foreach (var (name, at, type) in new[] { ("LifterObstacle", LifterZone, ObstacleTrigger.ObstacleType.Lifter),
            ("SuperLifterObstacle", SuperLifterZone, ObstacleTrigger.ObstacleType.SuperLifter), ("CraneObstacle", CraneZone, ObstacleTrigger.ObstacleType.Crane) })
        {
            var o = TruckZone(name, at, Zone);
            // A solid body inside the trigger: the way round it is the only way past.
            Solid(name + "Body", Vector3.zero, new Vector3(4, 2, 4), false, o.transform);
            Add<ObstacleTrigger>(o, t => { t.typeOfObstacle = type; t.obstacleAnimation = o.AddComponent<Animation>(); });
        }
        var gap = TruckZone("Gap", GapZone, Zone);
        var bridge = Obj("Bridge", gap);
        bridge.AddComponent<MeshRenderer>();
        Add<HullExtenderTrigger>(gap, h => { h.extenderObject = bridge.AddComponent<Animation>(); h.rootOffset = new Vector3(0, 0, 0.01f); });
        Add<FlipHullExtendTrigger>(TruckZone("GapFarSide", new Vector3(6, 0, -6), Zone, gap.transform));
        var sound = TruckZone("SoundZone", AudioZone, Zone);
        sound.AddComponent<AudioSource>().clip = new AudioClip { name = "ambience" };
        sound.AddComponent<AudioPlayOnce>();
    }

    /// <summary>Level 1's tutorials: the cutscene box, dialogs at start and in a zone, the named ones other scripts start, and an info pop-up.</summary>
    static void Tutorials()
    {
        var box = Obj("CutsceneManager");
        var boxPanels = box.AddComponent<UIPanelManager>();
        var panel = Panel(boxPanels, "CutscenePanel");
        UIButton[] Avatars(string who, int n) { var a = new UIButton[n]; for (int i = 0; i < n; i++) a[i] = Widget<UIButton>(who + "Avatar" + i, panel); return a; }
        Add<CutsceneManagerInfo>(box, c =>
        {
            c.GusAvatars = Avatars("Gus", 3);
            c.NicoAvatars = Avatars("Nico", 3);
            c.SkiffAvatars = Avatars("Skiff", 1);
            c.cutsceneText = Text("CutsceneText", panel);
            c.nextButton = Widget<UIButton>("NextButton", panel);
            c.doneButton = Widget<UIButton>("DoneButton", panel);
        });
        var offstage = new Vector3(0, -500, 0);
        TempCutsceneMgr Dialog(string name, Vector3 at, TempCutsceneMgr.Character who, string text, TempCutsceneMgr next = null) =>
            Add<TempCutsceneMgr>(TruckZone(name, at, Zone), t => { t.charToUse = who; t.textToUse = text; t.NextCutscene = next ? next.transform : null; });
        // A chain's later dialog comes first, so a click that ends one dialog is not read again by the next.
        var second = Dialog("TutorialStart2", offstage, TempCutsceneMgr.Character.Nico, "Drive over trash to pick it up.");
        Dialog("TutorialStart1", offstage, TempCutsceneMgr.Character.Gus, "Tap the ground to drive the truck.", second).ActivateOnLevelStart = true;
        Dialog("TutorialZone", TutorialZone, TempCutsceneMgr.Character.Skiff, "Watch out for trash monsters!");
        Dialog("TempCutsceneCombat1", offstage, TempCutsceneMgr.Character.Gus, "Tap the flying trash before it hits us!");
        Dialog("TempCutsceneCombat2", offstage, TempCutsceneMgr.Character.Nico, "It's stunned: swipe it!");
        Dialog("TempCutsceneTrash1", offstage, TempCutsceneMgr.Character.Nico, "Drag each piece into its bin.");
        Dialog("TempCutsceneSkiff", offstage, TempCutsceneMgr.Character.Skiff, "Tap the skiff to stun a monster.");
        Add<InfoScreenTrigger>(TruckZone("InfoZone", InfoZone, Zone), i =>
        {
            i.drawTextBox = true; i.textBox = "The meter shows the waste left in the level."; i.textBoxWidth = 400; i.textBoxHeight = 100; i.textBoxYoffset = -120;
            i.drawImage = true; i.imageWidth = 200; i.imageHeight = 100;
            i.buttonText = "OK"; i.buttonWidth = 120; i.buttonHeight = 60; i.buttonYoffset = 100;
        });
    }

    /// <summary>A piece of sorting-game trash: a draggable button of its kind, named after its field.</summary>
    static GameObject Draggable(string name)
    {
        var item = Engine.Asset(Obj(name));
        item.AddComponent<UIButton>().isDraggable = true;
        var kind = name.StartsWith("Alum") ? EZDraggableTrash.dragTrashType.ALUM : name.StartsWith("Glass") ? EZDraggableTrash.dragTrashType.GLASS
            : name.StartsWith("Paper") ? EZDraggableTrash.dragTrashType.PAPER : name.StartsWith("Plastic") ? EZDraggableTrash.dragTrashType.PLASTIC : EZDraggableTrash.dragTrashType.TRASH;
        item.AddComponent<EZDraggableTrash>().trashType = kind;
        return item;
    }

    /// <summary>The live battle's arena, high above the level, and its screen.</summary>
    static void Arena()
    {
        var arena = Obj("CombatArenaV2", (Transform)null, 0, 200, 0);
        var combatCamera = Obj("CombatCamera", arena, 0, 4, -20);
        combatCamera.transform.localRotation = Quaternion.Euler(8, 0, 0);
        combatCamera.AddComponent<Camera>();
        var bagZone = Solid("TrashBagZone", new Vector3(0, -1, -3), new Vector3(12, 4, 4), true, arena.transform);
        bagZone.layer = (int)CollisionLayer.TrashBag;
        bagZone.GetComponent<Renderer>().enabled = false;

        var gui = Obj("CombatV2GUI");
        var panels = Manager("CombatPanels", gui.transform);
        var ready = Panel(panels, "ReadyGUI");
        var go = Panel(panels, "GoGUI", 1);
        var enemyHealth = Panel(panels, "EnemyHealthPanel", 2);
        var end = Panel(panels, "EndOfCombatPanel", 3);
        var attack = Manager("AttackPanels", gui.transform);
        Panel(attack, "AttackGUI", 0);
        Panel(attack, "DefendGUI", 1);
        var playerHealth = Obj("PlayerHealthPanel", gui).AddComponent<UIPanel>();
        var skiffLeft = Obj("SkiffButtonLeft", gui).AddComponent<UIPanel>();
        var skiffRight = Obj("SkiffButtonRight", gui).AddComponent<UIPanel>();
        Button("SkiffButton", skiffLeft, null, "SkiffClick");
        Button("SkiffButton", skiffRight, null, "SkiffClick");
        var info = Add<CombatGUIInfo>(gui, g =>
        {
            g.skiffButtonLeft = skiffLeft; g.skiffButtonRight = skiffRight;
            g.CombatPanelManager = panels; g.AttackPanel = attack; g.messageManager = attack;
            g.enemyHealthPanel = enemyHealth; g.endOfCombatPanel = end; g.playerHealthPanel = playerHealth;
            g.playerHealthProgressBar = Widget<UIProgressBar>("PlayerHealth", playerHealth);
            g.enemyHealthProgressBar = Widget<UIProgressBar>("EnemyHealth", enemyHealth);
            g.EnemyNameText = Text("EnemyName", enemyHealth);
            g.ReadyText = Text("ReadyText", ready);
            g.StreakText = Text("Streak", playerHealth);
            g.EnemyNameBarText = Text("EnemyNameBar", playerHealth);
        }, end.transform);

        var manager = Add<CombatManager>(arena, m =>
        {
            Set(m, "combatCamera", combatCamera);
            foreach (var (actor, x) in new[] { ("Nico", -2f), ("Gus", 2f) })
            {
                var start = Obj(actor + "StartPt", arena, x, 0, -12);
                Set(m, actor + "StartPt", start.transform);
                Set(m, actor + "VictoryPt", Obj(actor + "VictoryPt", arena, x, 0, -10).transform);
                var hero = Obj(actor, start);
                hero.AddComponent<MeshRenderer>();
                hero.AddComponent<Animation>();
                Set(m, actor, hero);
                var weapon = Obj(actor + "Weapon", hero);
                weapon.AddComponent<Animation>();
                Set(m, actor + "Weapon", weapon);
            }
            var skiff = Obj("CombatSkiff", arena, 6, 3, -8);
            skiff.AddComponent<MeshRenderer>();
            skiff.AddComponent<Animation>();
            Set(m, "Skiff", skiff);
            Set(m, "SkiffPoopTarget", Obj("SkiffPoopTarget", arena, 0, 3, 0).transform);
            Set(m, "SkiffOnScreenTargetLeft", Obj("SkiffLeft", arena, -6, 3, -8).transform);
            Set(m, "SkiffOnScreenTargetRight", Obj("SkiffRight", arena, 6, 3, -8).transform);
            Set(m, "enemySpawnPt1", Obj("EnemySpawnPt", arena, 0, 0, 5).transform);
            Set(m, "NicoWeaponFXTransform", Obj("NicoWeaponFX", arena, -2, 1, -11).transform);
            Set(m, "trashBag", new[] { Thrown("TrashBag", false), Thrown("TrashBag2", false), Thrown("TrashBag3", false) });
            Set(m, "toxicBomb", Thrown("ToxicBomb", true));
            foreach (var fx in new[] { "NicoGunFireFX", "SkiffPoopDrops", "SkiffPoopSplat" }) Set(m, fx, Effect(fx));
            // The stun stars stay until the stun ends: CombatManager removes them itself.
            var stars = Engine.Asset(Obj("stunnedFX"));
            stars.AddComponent<MeshRenderer>();
            Set(m, "stunnedFX", stars);
            Set(m, "trashPile", Obj("TrashPile", arena));
        });
        foreach (Transform t in new[] { skiffLeft.transform, skiffRight.transform }) t.GetChild(0).GetComponent<UIButton>().scriptWithMethodToInvoke = manager;
        Button("OkButton", end, manager, "OkayMessageRecieved");
        arena.AddComponent<SwipeManager>();
    }

    public static readonly Vector3 CombatZonePosition = new Vector3(10, 1, -50);

    /// <summary>A turn-based combat zone, its arena with the heroes' and enemies' prefabs, and the debug key.</summary>
    static void TurnBasedZone(bool tutorial)
    {
        var arena = Obj("TurnArena", (Transform)null, 0, 400, 0);
        // The points stand level with each other: the heroes walk to their targets on x and z only.
        var view = Obj("combat_camera", arena, 0, 4, -14);
        var lens = Obj("CombatLens", view);
        lens.transform.localRotation = Quaternion.Euler(10, 0, 0);
        var cam = lens.AddComponent<Camera>();
        lens.active = false;
        foreach (var (point, x, z) in new[] { ("pt_spawn_v1", 0f, 22f), ("pt_spawn_v2", -4f, 24f), ("pt_spawn_v3", 4f, 24f), ("pt_atk_v1", 0f, 18f), ("pt_atk_v2", -4f, 20f),
            ("pt_atk_v3", 4f, 20f), ("pt_spawn_gus", 2f, 6f), ("pt_spawn_nico", -2f, 6f), ("pt_atk_gus", 2f, 10f), ("pt_atk_nico", -2f, 10f) })
            Obj(point, view, x, -3, z);
        var ui = Obj("TurnCombatGUI");
        var messageBar = Manager("MessageBar", ui.transform);
        var messagePanel = Panel(messageBar, "CombatMessagePanel");
        var healthBars = Manager("HealthBars", ui.transform);
        var healthPanel = Panel(healthBars, "HealthMeterPanel");
        var victory = Manager("VictoryScreen", ui.transform);
        var victoryPanel = Panel(victory, "VictoryDefeatScreenPanel");
        var attackPanels = new UIPanel[3];
        var attacks = new UIPanelManager[3];
        for (int i = 0; i < 3; i++) attackPanels[i] = Panel(attacks[i] = Manager("AttackButton" + (i + 1), ui.transform), "AttackButton" + (i + 1) + "Panel");
        var script = Add<CombatScript>(arena, c =>
        {
            c.cam = cam;
            c.messageBar = messageBar; c.healthBars = healthBars; c.victoryScreen = victory;
            c.attackButton1 = attacks[0]; c.attackButton2 = attacks[1]; c.attackButton3 = attacks[2];
            c.messageBarText = Text("MessageText", messagePanel);
            foreach (var bar in new[] { "gusHealthBar", "nicoHealthBar", "enemy1HealthBar", "enemy2HealthBar", "enemy3HealthBar" }) Set(c, bar, Widget<UIProgressBar>(bar, healthPanel));
            foreach (var n in new[] { "enemy1Name", "enemy2Name", "enemy3Name" }) Set(c, n, Text(n, healthPanel));
            c.victoryTitle = Text("VictoryTitle", victoryPanel); c.victoryBody = Text("VictoryBody", victoryPanel);
            c.attack1Text = Text("Attack1Text", attackPanels[0]);
            c.attack2Text = Text("Attack2Text", attackPanels[1]); c.attack3Text = Text("Attack3Text", attackPanels[2]);
            c.attack2ReadyTitle = Widget<UIButton>("Attack2Ready", attackPanels[1]); c.attack2ChargingTitle = Widget<UIButton>("Attack2Charging", attackPanels[1]);
            c.attack3ReadyTitle = Widget<UIButton>("Attack3Ready", attackPanels[2]); c.attack3ChargingTitle = Widget<UIButton>("Attack3Charging", attackPanels[2]);
            c.attack2ProgressBar = Widget<UIProgressBar>("Attack2Charge", attackPanels[1]); c.attack3ProgressBar = Widget<UIProgressBar>("Attack3Charge", attackPanels[2]);
            c.gusPrefab = Hero("Gus", true);
            c.nicoPrefab = Hero("Nico", false);
            c.gusGlovePrefab = Weapon("Glove", typeof(WeaponGloveAnimationController));
            c.gusHammerPrefab = Weapon("Hammer", null);
            c.gusBullhornPrefab = Weapon("Bullhorn", null);
            c.nicoRecyclerPrefab = Weapon("Recycler", typeof(WeaponRecyclerAnimationController));
            c.nicoZookaPrefab = Weapon("Zooka", null);
            c.skiffPrefab = Weapon("TurnSkiff", typeof(SkiffAnimationController));
            var damage = Engine.Asset(Obj("DamageText"));
            damage.AddComponent<MeshRenderer>();
            damage.AddComponent<SpriteText>();
            Add<CombatDamageText>(damage, d => { d.duration = 1.5f; d.risingSpeed = 2f; });
            c.DamageTextPrefab = damage;
            c.DamageYoffset = 3f;
        });
        arena.AddComponent<AudioSource>();
        Button("Attack1Button", attackPanels[0], script, "AttackOneSelected");
        Button("Attack2Button", attackPanels[1], script, "AttackTwoSelected");
        Button("Attack3Button", attackPanels[2], script, "AttackThreeSelected");
        Button("AcceptButton", victoryPanel, script, "MessagePanelAccept");

        var zone = TruckZone("CombatZone", CombatZonePosition, Zone);
        var main = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        Add<CombatTrigger>(zone, t =>
        {
            t.combatArenaRef = arena; t.combatCamera = cam; t.returnToCamera = main;
            t.Enemies = new[] { TurnEnemy("JunkyardDog", typeof(JunkyardDogAnimationController)), TurnEnemy("Junklet", typeof(JunkletAnimationController)) };
            if (tutorial) t.TutorialToUse = Add<TempCutsceneMgr>(TruckZone("TutorialCombatZone", new Vector3(0, -500, 0), Zone),
                m => { m.charToUse = TempCutsceneMgr.Character.Gus; m.textToUse = "Pick an attack, then a monster."; }).transform;
        });
        Add<DebugCombat>(Obj("DebugCombat"), d => d.combatTrigger = zone);
    }

    static GameObject Hero(string name, bool gus)
    {
        var hero = Engine.Asset(Obj(name));
        hero.AddComponent<MeshRenderer>();
        var anim = hero.AddComponent<Animation>();
        Add<HeroScript>(hero, h =>
        {
            h.health1 = new[] { 60f }; h.baseDmg1 = new[] { 10f }; h.baseDmg2 = new[] { 15f }; h.baseDmg3 = new[] { 12f };
            h.randDmg1 = new[] { 3f }; h.randDmg2 = new[] { 3f }; h.randDmg3 = new[] { 3f };
        });
        var right = Obj("RHand", hero, 0.5f, 1, 0);
        right.tag = gus ? "GusRHand" : "NicoRHand";
        if (gus)
        {
            Obj("LHand", hero, -0.5f, 1, 0).tag = "GusLHand";
            var rig = Obj("GloveRig", hero);
            Obj("wpn_glove", rig);
            Add<GusGloveHelper>(rig, g => Set(g, "location", right.transform));
            Add<GusAnimationController>(hero, a => a.animationTarget = anim);
        }
        else Add<NicoAnimationController>(hero, a => a.animationTarget = anim);
        return hero;
    }

    static GameObject Weapon(string name, System.Type controller)
    {
        var weapon = Engine.Asset(Obj(name));
        var anim = weapon.AddComponent<Animation>();
        if (controller != null) Set(weapon.AddComponent(controller), "animationTarget", anim);
        return weapon;
    }

    static GameObject TurnEnemy(string name, System.Type controller)
    {
        var enemy = Engine.Asset(Solid(name, Vector3.zero, new Vector3(2, 3, 2), false));
        enemy.tag = "Enemy";
        var anim = enemy.AddComponent<Animation>();
        Add<EnemyScript>(enemy, e =>
        {
            e.enemy_name = name;
            e.levelDist = new int[14]; e.expVal = System.Linq.Enumerable.Repeat(25, 14).ToArray(); e.rarity = System.Linq.Enumerable.Repeat(100, 14).ToArray();
            e.health1 = new[] { 20f }; e.health2 = new float[0];
            e.baseDmg1 = new[] { 6f }; e.baseDmg2 = new[] { 8f }; e.baseDmg3 = new[] { 10f };
            e.randDmg1 = new[] { 2f }; e.randDmg2 = new[] { 2f }; e.randDmg3 = new[] { 2f };
        });
        Set(enemy.AddComponent(controller), "animationTarget", anim);
        return enemy;
    }

    /// <summary>A bag or bomb the monster throws: a swipeable body on the trash layer.</summary>
    static GameObject Thrown(string name, bool dangerous)
    {
        var bag = Engine.Asset(Solid(name, Vector3.zero, new Vector3(1, 1, 1), false));
        bag.layer = (int)CollisionLayer.Trash;
        bag.AddComponent<Rigidbody>();
        Add<SwipeableObject>(bag, o => { Set(o, "isDangerous", dangerous); Set(o, "DestroyedFX", Effect(name + "FX")); Set(o, "HitFX", Effect(name + "HitFX")); });
        return bag;
    }
}
