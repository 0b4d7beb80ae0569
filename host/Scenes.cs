/*
 * Each scene builder creates GameObjects, adds components and writes their public fields directly;
 * Register maps build indices 0, 1 and 2 to Menu, Guide and Game. Game wires one UIManager and one
 * GameMgr to three rooms built by Room and two players built by Player. It also adds the level's
 * solid and trigger colliders, the camera, the alarm, the ambience and the voyage bar. Make
 * underlies every object: it creates a root, optionally parents it, and only then sets its local
 * position. Coordinates given with a parent are therefore relative to that parent.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes in code, in the build order that UIManager expects: the menu, the
/// guide and the game. Sprites and audio clips are blank placeholders, made by name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(0, Menu);
        EngineHost.RegisterScene(1, Guide);
        EngineHost.RegisterScene(2, Game);
    }

    private static void Menu()
    {
        // The slider is a child of the menu panel, so hiding the panel also takes the slider out
        // of the active hierarchy.
        UIManager ui = Make("UI").AddComponent<UIManager>();
        ui.MainMenuPannel = Make("MainMenuPannel", ui.transform);
        ui.VolumeSlider = Make("VolumeSlider", ui.MainMenuPannel.transform).AddComponent<Slider>();
        ui.AudioMixer = new AudioMixer { name = "MainMixer" };
    }

    private static void Guide()
    {
        UIManager ui = Make("UI").AddComponent<UIManager>();
        ui.PageGuide1 = Make("PageGuide1", ui.transform);
        // Only the first guide page starts active.
        ui.PageGuide2 = Hidden(Make("PageGuide2", ui.transform));
    }

    private static void Game()
    {
        UIManager ui = Make("UI").AddComponent<UIManager>();
        // The pause, win and lose panels all start hidden under the UI object.
        ui.PausePannel = Hidden(Make("PausePannel", ui.transform));
        ui.WinPanel = Hidden(Make("WinPanel", ui.transform));
        ui.LosePanel = Hidden(Make("LosePanel", ui.transform));

        GameMgr gm = Make("GameMgr").AddComponent<GameMgr>();
        gm.UIManager = ui;
        gm.ToolPrefab = ToolPrefab();
        // Tool spawn points sit at world x -3, 0 and 3, y 1; with no parent, local and world
        // positions are the same.
        gm.HammerPos = Make("HammerPos", null, -3, 1).transform;
        gm.ScrewdriverPos = Make("ScrewdriverPos", null, 0, 1).transform;
        gm.SpannerPos = Make("SpannerPos", null, 3, 1).transform;
        gm.HammerSprite = Art("Hammer");
        gm.SpannerSprite = Art("Spanner");
        gm.ScrewdriverSprite = Art("Screwdriver");
        // These numbers overwrite whatever defaults GameMgr declares for the fields.
        gm.TimeToWinDefault = 300;
        gm.StartingSubmarineSpeed = 100;
        gm.BreakingTimeDefault = 20;
        gm.ThirdBreakingTimeDefault = 10;

        // One explosion prefab and one destroyed-module icon prefab are shared by the cores of all
        // three rooms.
        GameObject explosion = Explosion();
        GameObject icon = EngineHost.MakePrefab(Make("DestroyedModuleIcon"));
        icon.AddComponent<SpriteRenderer>().sprite = Art("DestroyedModule");
        // Rooms sit at x -12, 0 and 12 and are each 12 wide, so together they span -18 to 18, the
        // extent of the 36-wide floor centred on 0. The first room's spawn direction is Right; the
        // other two use Left.
        Room("Room1", -12, SpawnDirection.Right, explosion, icon);
        Room("Room2", 0, SpawnDirection.Left, explosion, icon);
        Room("Room3", 12, SpawnDirection.Left, explosion, icon);

        // Players start at x -2 and 2, inside the middle room; only Player1 also gets MoveTest.
        Transform player1 = Player("Player1", P.one, -2);
        Transform player2 = Player("Player2", P.two, 2);
        player1.gameObject.AddComponent<MoveTest>();
        Make("TestPosition1", null, -12, 1).tag = "TestPosition";
        Make("TestPosition2", null, 12, 1).tag = "TestPosition";

        // The floor is solid and centred at y -0.5 with height 1, so its top is at y 0.
        GameObject floor = Make("Floor", null, 0, -0.5f);
        floor.tag = "Ground";
        Box(floor, false, 36, 1);
        // The stair trigger is 1 wide and 6 tall at (6, 3), so it runs from the floor top at y 0
        // up to y 6.
        Box(Make("Stairs", null, 6, 3), true, 1, 6).gameObject.AddComponent<Stairs>();
        // The reset trigger lies 10 below the floor and is 40 wide, wider than the 36-wide floor.
        // ToolReset is a separate root at (0, 3) handed to the ResetTool.
        ResetTool reset = Box(Make("ResetZone", null, 0, -10), true, 40, 2).gameObject.AddComponent<ResetTool>();
        reset.ToolReset = Make("ToolReset", null, 0, 3).transform;

        GameObject camera = Make("Camera", null, 0, 1);
        camera.AddComponent<Camera>().orthographicSize = 10;
        CameraBehaviour follow = camera.AddComponent<CameraBehaviour>();
        follow.P1 = player1;
        follow.P2 = player2;
        CameraShake shake = camera.AddComponent<CameraShake>();
        shake.gm = gm;
        shake.ShakeTime = 0.5f;
        shake.ShakeAmount = 0.3f;
        shake.NormalShakeTime = 4;
        shake.NormalShakeDuration = 0.5f;
        shake.NormalShakeRandomRange = 2;

        GameObject alarm = Make("AlarmLight", null, 0, 6);
        alarm.AddComponent<Animator>();
        alarm.AddComponent<AlarmBB>().gm = gm;

        GameObject ambience = Make("Ambience");
        AmbientSounds sounds = ambience.AddComponent<AmbientSounds>();
        sounds.audioSource = ambience.AddComponent<AudioSource>();
        sounds.ambientClips = Clips("Creak", "Bubbles", "Sonar");
        sounds.minRandomTime = 5;
        sounds.maxRandomTime = 15;

        // The voyage bar's two ends are roots at y 8, from x -5 to x 5.
        SliderWinBar bar = Make("VoyageBar", null, -5, 8).AddComponent<SliderWinBar>();
        bar.A = Make("VoyageStart", null, -5, 8);
        bar.B = Make("VoyageEnd", null, 5, 8);
        bar.GameManager = gm;
    }

    /// <summary>
    /// A room with its area, its core of three modules and its three minigames, hidden until played.
    /// </summary>
    private static void Room(string name, float x, SpawnDirection dir, GameObject explosion, GameObject icon)
    {
        // The room object sits at (x, 2) with a 12 by 8 trigger of its own. Its Area child, at the
        // same place, has a second 12 by 8 trigger that carries the CollisionHandler.
        GameObject room = Make(name, null, x, 2);
        RoomController controller = room.AddComponent<RoomController>();
        controller.BoxRoomCollider2D = Box(room, true, 12, 8);
        controller.Dir = dir;
        controller.SpawnDir = Make("SpawnDir", room.transform).transform;
        Box(Make("Area", room.transform), true, 12, 8).gameObject.AddComponent<CollisionHandler>();

        // The core sits at local (0, -1), so Room2's core is at world (0, 1).
        GameObject coreObject = Make("Core", room.transform, 0, -1);
        coreObject.tag = "Core";
        Box(coreObject, true, 2, 2);
        Core core = coreObject.AddComponent<Core>();
        core.AudioSource = coreObject.AddComponent<AudioSource>();
        core.FireAlarm = Clip("FireAlarm");
        core.SteamAlarm = Clip("SteamAlarm");
        core.WaterAlarm = Clip("WaterAlarm");
        core.MinigameFails = Clips("MinigameFail1", "MinigameFail2");
        core.MinigameWins = Clips("MinigameWin1", "MinigameWin2");
        core.CoreDestroy = Clip("CoreDestroy");
        core.Explosion = explosion;
        core.DestroyedModuleIcon = icon;
        foreach (ModuleType type in new[] { ModuleType.Hammer, ModuleType.Spanner, ModuleType.ScrewDriver })
        {
            // Each module is named after its type, as in HammerModule, and is offset along x from
            // the core by its enum's numeric value minus one. Each also gets a ModuleDestroyed
            // child with no components.
            GameObject moduleObject = Make(type + "Module", coreObject.transform, (int)type - 1, 0);
            Module module = moduleObject.AddComponent<Module>();
            module.type = type;
            module.Core = core;
            module.ModuleAnimator = moduleObject.AddComponent<Animator>();
            module.SpriteRenderer = moduleObject.AddComponent<SpriteRenderer>();
            module.SpriteRenderer.sprite = Art(type + "Module");
            Make("ModuleDestroyed", moduleObject.transform);
            core.Modules.Add(module);
        }

        // Each minigame is a hidden child of the room at local (0, 3), which is world y 5.
        MiniGameA a = MiniGame<MiniGameA>("MiniGameA", room);
        a.Sprites = new[] { Art("ButtonJump"), Art("ButtonCatch"), Art("ButtonSquare") };
        a.KeyPressPermanenceTime = 1.5f;
        a.MinTimes = 2;
        a.MaxTimes = 4;
        a.KeyToPress = Hidden(Make("KeyToPress", a.transform)).AddComponent<SpriteRenderer>();
        a.TextMesh = Make("Text", a.transform).AddComponent<TextMeshPro>();

        MiniGameB b = MiniGame<MiniGameB>("MiniGameB", room);
        b.BarSprites = new[] { Art("Bar1"), Art("Bar2"), Art("Bar3") };
        // Stop areas at x -2, 0 and 2 are named with integer division, s / 2 + 2: -2 gives
        // StopArea1, 0 gives StopArea2 and 2 gives StopArea3.
        b.StoppingAreas = new[] { -2, 0, 2 }.Select(s => Make("StopArea" + (s / 2 + 2), b.transform, s, 0).transform).ToArray();
        b.MainBar = Make("MainBar", b.transform).AddComponent<SpriteRenderer>();
        b.MovingArea = Make("MovingArea", b.transform).transform;
        // The two sides sit at x -3 and 3, just outside the outer stop areas.
        b.LeftSide = Make("LeftSide", b.transform, -3, 0).transform;
        b.RightSide = Make("RightSide", b.transform, 3, 0).transform;
        b.Speed = 2;
        b.CorrectDistance = 0.5f;

        MiniGameC c = MiniGame<MiniGameC>("MiniGameC", room);
        // Arrow1 to Arrow3 sit at x -1, 0 and 1; their transforms, not their renderers, go in the
        // list.
        c.spritesRenderPattern = Enumerable.Range(1, 3).Select(i => Make("Arrow" + i, c.transform, i - 2, 0).AddComponent<SpriteRenderer>().transform).ToList();
        c.Top = Art("ArrowUp");
        c.Bot = Art("ArrowDown");
        c.Left = Art("ArrowLeft");
        c.Right = Art("ArrowRight");
        controller.MiniGames = new List<MiniGame> { a, b, c };
    }

    private static T MiniGame<T>(string name, GameObject room) where T : MiniGame, new()
    {
        // The object is hidden before its component is added, and every minigame gets a default
        // duration of 5.
        T game = Hidden(Make(name, room.transform, 0, 3)).AddComponent<T>();
        game.MiniGameDurationDefault = 5;
        return game;
    }

    private static Transform Player(string name, P which, float x)
    {
        // A player is a root at (x, 1) tagged Player, with a solid 1 by 2 box and a sprite named
        // after it; its indicator sits 1.5 above it.
        GameObject player = Make(name, null, x, 1);
        player.tag = "Player";
        PlayerSelector selector = player.AddComponent<PlayerSelector>();
        selector.Player = which;
        selector.P1Sprite = Art("P1Indicator");
        selector.P2Sprite = Art("P2Indicator");
        selector.playerIndicator = Make("playerIndicator", player.transform, 0, 1.5f);
        selector.playerIndicator.AddComponent<SpriteRenderer>();

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.Speed = 5;
        controller.JumpForce = 8;
        controller.JumpAngle = 60;
        controller.VerticalJumpFactor = 0.9f;
        controller.HspeedOnStair = 1;
        controller.ClimbingSpeed = 3;
        controller.rb2d = player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>().sprite = Art(name);
        Box(player, false, 1, 2);

        controller.pac = player.AddComponent<PlayerAudioController>();
        controller.pac.AudioSource = player.AddComponent<AudioSource>();
        controller.pac.JumpClips = Clips("Jump");
        controller.pac.LandClips = Clips("Land");
        controller.pac.ThrowClips = Clips("Throw");
        controller.pac.CatchHammerClips = Clips("CatchHammer");
        controller.pac.CatchSpannerClips = Clips("CatchSpanner");
        controller.pac.CatchScrewdriverClips = Clips("CatchScrewdriver");

        ThrowScript thrower = player.AddComponent<ThrowScript>();
        thrower.Aim = Make("Aim", player.transform, 1, 0);
        thrower.DirectionalArrow = Make("DirectionalArrow", player.transform);
        thrower.DirectionalArrow.AddComponent<SpriteRenderer>().sprite = Art("Arrow");
        Make("CarriedTool", player.transform, 0, 1).AddComponent<SpriteRenderer>();
        thrower.ThrowSpeed = 10;
        thrower.RandomDelta = 1;
        thrower.CatchDistance = 2.5f;
        return player.transform;
    }

    /// <summary>
    /// The tool prefab is tagged Tool and carries a Rigidbody2D and a solid 1 by 0.5 box.
    /// </summary>
    private static GameObject ToolPrefab()
    {
        GameObject tool = EngineHost.MakePrefab(Make("Tool"));
        tool.tag = "Tool";
        Tool script = tool.AddComponent<Tool>();
        script.MinRangeLife = 1;
        script.MaxRangeLife = 4;
        script.RespawnToolTimeDefault = 3;
        tool.AddComponent<SpriteRenderer>();
        tool.AddComponent<Rigidbody2D>();
        Box(tool, false, 1, 0.5f);
        return tool;
    }

    /// <summary>
    /// Two parts, each with its own animation; the host's anim command ends them in Idle2.
    /// </summary>
    private static GameObject Explosion()
    {
        GameObject explosion = EngineHost.MakePrefab(Make("Explosion"));
        foreach (string part in new[] { "Blast", "Smoke" })
        {
            GameObject child = Make(part, explosion.transform);
            child.AddComponent<Animator>();
            child.AddComponent<ExplosionBehaviour>();
        }
        return explosion;
    }

    /// <summary>
    /// The new object starts as a root at the origin, and SetParent keeps that world position.
    /// Setting localPosition afterwards makes x and y relative to the parent, or world values when
    /// parent is null.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    private static GameObject Hidden(GameObject gameObject)
    {
        // Deactivating a parent also makes each child inactive in the hierarchy.
        gameObject.SetActive(false);
        return gameObject;
    }

    private static BoxCollider2D Box(GameObject gameObject, bool trigger, float width, float height)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = trigger;
        box.size = new Vector2(width, height);
        return box;
    }

    private static Sprite Art(string name)
    {
        // Sprites and clips carry only a name, which is what Show prints for them.
        return new Sprite { name = name };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static List<AudioClip> Clips(params string[] names)
    {
        return names.Select(Clip).ToList();
    }
}
