using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test for each job of shared/JOBS.md, in its order.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void MenuStartsGuideThenGameQuitsShowsItsPanelAndSetsVolume()
    {
        Load(0);
        Find("MainMenuPannel").SetActive(false);
        // The panel hidden above comes back with BackToMenu, and the slider value reaches the
        // mixer unchanged as -20.
        Run("click BackToMenu", "slide -20", "click ApplicationExit");
        Assert.True(Find("MainMenuPannel").activeSelf);
        Assert.Contains("[mixer] Volume = -20", Output);
        Assert.True(EngineHost.QuitCalled);
        // The same button leads from the menu (0) to the guide (1) and from the guide to the game
        // (2). A scene loaded through SceneManager becomes active only on the next frame, hence
        // the frame after each click.
        Run("click ApplicationStart", "frames 1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Run("click ApplicationStart", "frames 1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void GuidePagesTurn()
    {
        Load(1);
        Run("click NextPage");
        Assert.False(Find("PageGuide1").activeSelf);
        Assert.True(Find("PageGuide2").activeSelf);
        Run("click PreviousPage");
        Assert.True(Find("PageGuide1").activeSelf);
        Assert.False(Find("PageGuide2").activeSelf);
    }

    [Fact]
    public void EscapePausesAndResumesThenMenuAndRestart()
    {
        Load(2);
        Run("key Escape", "frames 1");
        // Progress is read one frame after the pause, so the five later frames must leave it
        // unchanged while timeScale is 0.
        float progress = Get<GameMgr>("GameMgr").timeToWin;
        Run("frames 5");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("PausePannel").activeSelf);
        Assert.Equal(progress, Get<GameMgr>("GameMgr").timeToWin);
        Run("key Escape", "frames 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("PausePannel").activeSelf);
        Run("click RestartLevel", "frames 1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Restarting reloads the game scene, so progress starts again from 0.
        Assert.Equal(0, Get<GameMgr>("GameMgr").timeToWin);
        Run("click BackToMenuScene", "frames 1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MatchSetsUpToolsCoresAndIndicators()
    {
        Load(2);
        Run("frames 1");
        foreach (string tool in new[] { "Hammer", "Spanner", "Screwdriver" })
        {
            Assert.Equal(Find(tool + "Pos").transform.position, Find(tool).transform.position);
            Assert.Equal(tool, Get<SpriteRenderer>(tool).sprite.name);
        }
        foreach (string room in new[] { "Room1", "Room2", "Room3" })
        {
            Transform core = Find(room + "/Core").transform;
            Assert.False(core.Find("Explosion(Clone)").gameObject.activeSelf);
            // Each core starts with a hidden explosion and three hidden destroyed-module icons.
            Assert.Equal(3, Enumerable.Range(0, core.childCount).Count(i => core.GetChild(i).name == "DestroyedModuleIcon(Clone)" && !core.GetChild(i).gameObject.activeSelf));
        }
        Assert.Equal("P1Indicator", Get<SpriteRenderer>("Player1/playerIndicator").sprite.name);
        Assert.Equal("P2Indicator", Get<SpriteRenderer>("Player2/playerIndicator").sprite.name);
    }

    [Fact]
    public void VoyageProgressesWithSpeedMovesTheBarAndWins()
    {
        Load(2);
        Run("set GameMgr TimeToWinDefault 1", "frames 10");
        GameMgr gm = Get<GameMgr>("GameMgr");
        // With TimeToWinDefault at 1, ten frames at the starting speed of 100 give 0.2 of
        // progress.
        Assert.Equal(0.2f, gm.timeToWin, 3);
        Assert.Equal(-3, Find("VoyageBar").transform.position.x, 3);
        Run("set GameMgr CurrentSubmarineSpeed 50", "frames 10");
        // At speed 50 the next ten frames add only 0.1, half the earlier rate, so progress scales
        // with speed.
        Assert.Equal(0.3f, gm.timeToWin, 3);
        Assert.False(Find("WinPanel").activeSelf);
        Run("frames 140");
        Assert.True(Find("WinPanel").activeSelf);
    }

    [Fact]
    public void TwoCoresBreakAtOnceAndAThirdAfterItsTimerEachWithItsAlarm()
    {
        Load(2);
        // Two cores are breaking by the second frame. The third stays whole through frame 492 and
        // has broken by frame 512.
        Run("frames 2");
        GameMgr gm = Get<GameMgr>("GameMgr");
        Assert.Equal(2, gm.BreakingCores.Count);
        Run("frames 490");
        Assert.Equal(2, gm.BreakingCores.Count);
        Run("frames 20");
        Assert.Equal(3, gm.BreakingCores.Count);
        // Each breaking core logs one alarm line, in the same order as BreakingCores. The line
        // depends on its single module: Hammer gives steam at 0.85, ScrewDriver gives fire at
        // 0.85, and any other type gives water at 0.8.
        string[] alarms = gm.BreakingCores.Select(c => c.BreakingModules.Single().type)
            .Select(t => t == ModuleType.Hammer ? "SteamAlarm x0.85" : t == ModuleType.ScrewDriver ? "FireAlarm x0.85" : "WaterAlarm x0.8").ToArray();
        Assert.Equal(alarms, Regex.Matches(Output, @"Core: (\w+ x[\d.]+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void UnrepairedModuleFailsAfterItsTime()
    {
        Load(2);
        Run("frames 1");
        GameMgr gm = Get<GameMgr>("GameMgr");
        // After one frame only one core is breaking, so Single holds. The second core breaks a
        // frame later.
        Core core = gm.BreakingCores.Single();
        Module module = core.BreakingModules.Single();
        GameObject icon = null;
        // The destroyed icon appears under ModulePosition about 1000 frames after the break. The
        // range allows a few frames either way.
        int frames = FramesUntil(() => (icon = module.ModulePosition.transform.childCount > 0 ? module.ModulePosition.transform.GetChild(0).gameObject : null) != null);
        Assert.InRange(frames, 995, 1005);
        Assert.True(icon.activeSelf);
        Assert.Contains("MinigameFail", Output);
        Assert.False(module.IsBreaking);
        // A failed module leaves both module lists, but its core stays in the pool.
        Assert.DoesNotContain(module, core.Modules.Concat(core.BreakingModules));
        Assert.Contains(core, gm.Cores);
    }

    [Fact]
    public void ThirdDestroyedModuleLosesTheRoomAndThirdRoomTheGame()
    {
        Load(2);
        foreach (string room in new[] { "Room1", "Room2", "Room3" })
        {
            // Player1 and the Hammer are placed in every room, so whichever room is lost first has
            // both inside it.
            Run("touch Player1 " + room + "/Area", "touch Hammer " + room + "/Area");
        }
        GameMgr gm = Get<GameMgr>("GameMgr");
        Assert.Equal(100, gm.CurrentSubmarineSpeed);
        RoomController[] rooms = new[] { "Room1", "Room2", "Room3" }.Select(r => Get<RoomController>(r)).ToArray();
        FramesUntil(() => gm.DestroyedCores == 1);
        // Each destroyed core takes 25 off the speed: 100, then 75, then 50.
        Assert.Equal(75, gm.CurrentSubmarineSpeed);
        Assert.False((bool)Get<Animator>("AlarmLight").Parameters["2cores"]);
        // The camera leaves its rest point of (0, 1, 0) once a core is destroyed.
        Assert.NotEqual(new Vector3(0, 1, 0), Find("Camera").transform.position);
        RoomController lost = rooms.Single(r => !r.RoomAvailable);
        // The room collider, the player and the tool react one frame after the core counts as
        // destroyed.
        Run("frames 1");
        Assert.False(lost.BoxRoomCollider2D.isTrigger);
        Assert.Equal(lost.SpawnDir.position, Find("Player1").transform.position);
        Assert.True(Get<Tool>("Hammer").IsRespawning);
        Run("frames 10");
        // Each lost room counts as exactly one destroyed core.
        Assert.Equal(rooms.Count(r => !r.RoomAvailable), gm.DestroyedCores);
        Assert.Contains("CoreDestroy", Output);

        GameObject blast = Find(lost.name + "/Core/Explosion(Clone)/Blast");
        Assert.True(blast.activeInHierarchy);
        // Once the Blast animator reaches Idle2, the blast hides itself.
        Run("anim " + lost.name + "/Core/Explosion(Clone)/Blast Idle2", "frames 1");
        Assert.False(blast.activeSelf);

        FramesUntil(() => gm.DestroyedCores == 2);
        Run("frames 1");
        Assert.Equal(2, rooms.Count(r => !r.RoomAvailable));
        Assert.Equal(50, gm.CurrentSubmarineSpeed);
        // The 2cores alarm flag turns on only with the second destroyed core.
        Assert.True((bool)Get<Animator>("AlarmLight").Parameters["2cores"]);
        Assert.False(Find("LosePanel").activeSelf);
        FramesUntil(() => gm.DestroyedCores == 3);
        Assert.True(Find("LosePanel").activeSelf);
    }

    [Fact]
    public void SpaceGivesUp()
    {
        Load(2);
        Run("key Space", "frames 1");
        float progress = Get<GameMgr>("GameMgr").timeToWin;
        Run("frames 5");
        Assert.True(Find("LosePanel").activeSelf);
        // Giving up shows the lose panel and freezes progress at the value read one frame after
        // the key.
        Assert.Equal(progress, Get<GameMgr>("GameMgr").timeToWin);
    }

    [Fact]
    public void PlayerWalksTurnsJumpsAndLands()
    {
        Load(2);
        PlayerController player = Get<PlayerController>("Player1");
        Run("axis Horizontal1 1", "frames 10");
        Assert.Equal(-1, player.transform.position.x, 3);
        Run("axis Horizontal1 -1", "frames 1");
        // Moving left flips the sprite.
        Assert.True(Get<SpriteRenderer>("Player1").flipX);

        Run("axis Horizontal1 0", "hold Jump1", "frames 1");
        Assert.Equal(new Vector2(0, 7.2f), player.rb2d.velocity);
        Assert.True(player.isJumping);
        Assert.Contains("Player1: Jump", Output);
        // Touching the floor is what ends the jump.
        Run("touch Player1 Floor");
        Assert.False(player.isJumping);
        Assert.Contains("Player1: Land", Output);

        // Jump1 is released first so that holding it again counts as a new press. With left input
        // the jump is (-4, 6.928), which has length 8 at 60 degrees above the horizontal. A
        // standing jump is 7.2 straight up.
        Run("release Jump1", "axis Horizontal1 -1", "frames 1", "hold Jump1", "frames 1");
        Assert.Equal(-4, player.rb2d.velocity.x, 3);
        Assert.Equal(6.928f, player.rb2d.velocity.y, 3);
    }

    [Fact]
    public void StairsAreTakenClimbedAndLeft()
    {
        Load(2);
        PlayerController player = Get<PlayerController>("Player1");
        // The stairs are taken by jumping while touching both the floor and the stairs.
        Run("touch Player1 Floor", "touch Player1 Stairs", "hold Jump1", "frames 1");
        Assert.True(player.OnStairs);
        Run("part Player1 Floor", "touch Player1 Floor", "release Jump1");
        float y = player.transform.position.y;
        Run("axis Vertical1 1", "frames 10");
        // Climbing moves 0.06 per frame, so 0.6 over ten frames, with X frozen.
        Assert.Equal(y + 0.6f, player.transform.position.y, 3);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation, player.rb2d.constraints);
        Run("axis Vertical1 -1", "frames 10");
        // Going down is blocked while the floor is touched.
        Assert.Equal(y + 0.6f, player.transform.position.y, 3);
        Run("part Player1 Floor", "frames 10");
        // Without floor contact, ten frames down return the player to the starting height.
        Assert.Equal(y, player.transform.position.y, 3);
        Run("part Player1 Stairs", "frames 1");
        Assert.False(player.OnStairs);
        // Leaving the stairs keeps only the rotation freeze.
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, player.rb2d.constraints);
    }

    [Fact]
    public void ToolIsPickedUpThrownResetAndRespawned()
    {
        Load(2);
        Run("hold Shoot1", "frames 1", "release Shoot1");
        GameObject hammer = Find("Hammer");
        // A one-frame press of Shoot1 picks up the Hammer, which stays hidden while carried.
        Assert.False(hammer.activeSelf);
        Assert.Equal("Hammer", Get<SpriteRenderer>("Player1/CarriedTool").sprite.name);
        Assert.Contains("Player1: CatchHammer", Output);

        Run("hold Aim1", "axis HRight1 1", "frames 1");
        Assert.True(Find("Player1/DirectionalArrow").activeSelf);
        Run("release Aim1", "frames 1");
        Assert.True(hammer.activeSelf);
        // The thrown tool reappears at (0, 1, 0) moving at about 20 horizontally.
        Assert.Equal(new Vector3(0, 1, 0), hammer.transform.position);
        Assert.InRange(hammer.GetComponent<Rigidbody2D>().velocity.x, 18, 22);
        Assert.Null(Get<SpriteRenderer>("Player1/CarriedTool").sprite);
        Assert.Contains("Player1: Throw", Output);

        Run("touch Hammer ResetZone");
        // The reset zone moves the tool to ToolReset and stops it.
        Assert.Equal(Find("ToolReset").transform.position, hammer.transform.position);
        Assert.Equal(Vector2.zero, hammer.GetComponent<Rigidbody2D>().velocity);

        hammer.GetComponent<Tool>().SetRespawing();
        // A respawning tool waits at ToolReset for at least 140 frames and is back at HammerPos by
        // 160.
        Run("frames 140");
        Assert.Equal(Find("ToolReset").transform.position, hammer.transform.position);
        Run("frames 20");
        Assert.Equal(Find("HammerPos").transform.position, hammer.transform.position);
    }

    [Fact]
    public void MatchingToolStartsTheMinigameWhichPausesTheCountdownAndRepairs()
    {
        string room = LoadWithBreak(ModuleType.Hammer);
        string core = room + "/Core";
        // After 980 frames the module is about 20 frames short of failing. The minigame then runs
        // much longer, so the repair passes only if the countdown stops during play.
        Run("frames 980");
        StartRepair(core, "Hammer");
        MiniGameA game = Get<MiniGameA>(room + "/MiniGameA");
        Assert.True(game.gameObject.activeSelf);
        Assert.True(Get<PlayerController>("Player1").isInMinigame);
        // The first character of the text is dropped and the rest is read as the press count.
        int times = int.Parse(game.TextMesh.text.Substring(1));
        for (int i = 0; i < times; i++)
        {
            // Presses 31 frames apart still win, which is under the 74 to 76 idle frames after
            // which the next test loses.
            Run("frames 30", "hold " + game.InputToPress, "frames 1", "release " + game.InputToPress);
        }
        Assert.False(game.gameObject.activeSelf);
        AssertRepaired(core + "/HammerModule");
    }

    [Fact]
    public void MinigameAWinsWithTheShownPressesAndLosesWhenTooSlow()
    {
        string room = LoadWithBreak(ModuleType.Hammer);
        StartRepair(room + "/Core", "Hammer");
        MiniGameA game = Get<MiniGameA>(room + "/MiniGameA");
        // The key sprite is Button plus the input name without its digits, so Jump1 would show
        // ButtonJump.
        Assert.Equal("Button" + Regex.Replace(game.InputToPress, @"\d", ""), game.KeyToPress.sprite.name);
        int times = int.Parse(game.TextMesh.text.Substring(1));
        for (int i = 0; i < times; i++)
        {
            Run("hold " + game.InputToPress, "frames 1", "release " + game.InputToPress, "frames 1");
        }
        AssertRepaired(room + "/Core/HammerModule");

        room = LoadWithBreak(ModuleType.Hammer);
        StartRepair(room + "/Core", "Hammer");
        // With no press the game is still open after 74 frames and has failed by 76.
        Run("frames 74");
        Assert.True(Find(room + "/MiniGameA").activeSelf);
        Run("frames 2");
        AssertDestroyed(room + "/Core/HammerModule");
    }

    [Fact]
    public void MinigameBWinsOnTheStopAreaAndLosesElsewhere()
    {
        foreach (bool onTheArea in new[] { true, false })
        {
            string room = LoadWithBreak(ModuleType.Spanner);
            Find("Player2").transform.position = new Vector3(40, 1, 0);
            StartRepair(room + "/Core", "Spanner");
            MiniGameB game = Get<MiniGameB>(room + "/MiniGameB");
            // This waits until the moving area is within 0.1 of the stop area, or more than 1
            // away. It gives up after 240 frames.
            FramesUntil(() => onTheArea ? Distance(game) < 0.1f : Distance(game) > 1, 240);
            Run("hold Jump1", "frames 1");
            Assert.False(game.gameObject.activeSelf);
            if (onTheArea)
            {
                AssertRepaired(room + "/Core/SpannerModule");
            }
            else
            {
                AssertDestroyed(room + "/Core/SpannerModule");
            }
        }
    }

    [Fact]
    public void MinigameCWinsWithTheShownArrowsAndLosesOnAWrongOne()
    {
        string room = LoadWithBreak(ModuleType.ScrewDriver);
        StartRepair(room + "/Core", "Screwdriver");
        MiniGameC game = Get<MiniGameC>(room + "/MiniGameC");
        for (int i = 0; i < 3; i++)
        {
            string shown = game.spritesRenderPattern[i].GetComponent<SpriteRenderer>().sprite.name;
            // Horizontal arrows show Left for a negative direction and Right otherwise. Vertical
            // ones show Up for a negative direction and Down otherwise.
            Assert.Equal(game.inputsToPress[i] == "ArrowH1" ? (game.directions[i] < 0 ? "ArrowLeft" : "ArrowRight") : (game.directions[i] < 0 ? "ArrowUp" : "ArrowDown"), shown);
            string axis = "axis " + game.inputsToPress[i] + " ";
            // Each arrow is fed halfway, then fully, then released, one frame apiece.
            Run(axis + (game.directions[i] < 0 ? "-" : "") + "0.5", "frames 1", axis + game.directions[i], "frames 1", axis + "0", "frames 1");
        }
        AssertRepaired(room + "/Core/ScrewDriverModule");

        room = LoadWithBreak(ModuleType.ScrewDriver);
        StartRepair(room + "/Core", "Screwdriver");
        game = Get<MiniGameC>(room + "/MiniGameC");
        // Pushing both axes against the first arrow fails the game at once.
        Run("axis ArrowH1 " + -game.directions[0], "axis ArrowV1 " + -game.directions[0], "frames 1");
        AssertDestroyed(room + "/Core/ScrewDriverModule");
    }

    [Fact]
    public void MinigameNotFinishedInTimeLoses()
    {
        string room = LoadWithBreak(ModuleType.ScrewDriver);
        StartRepair(room + "/Core", "Screwdriver");
        // Minigame C stays open through 245 frames and has failed by 255.
        Run("frames 245");
        Assert.True(Find(room + "/MiniGameC").activeSelf);
        Run("frames 10");
        AssertDestroyed(room + "/Core/ScrewDriverModule");
    }

    [Fact]
    public void RoomKnowsWhoAndWhatIsInIt()
    {
        Load(2);
        RoomController room = Get<RoomController>("Room2");
        Run("touch Player1 Room2/Area", "touch Player2 Room2/Area", "touch Spanner Room2/Area");
        // Players are listed in the order they entered, and leaving removes only the one who left.
        Assert.Equal(new[] { "Player1", "Player2" }, room.Players.Select(p => p.name));
        Assert.Equal("Spanner", room.Tools.Single().name);
        Run("part Player1 Room2/Area", "part Spanner Room2/Area");
        Assert.Equal("Player2", room.Players.Single().name);
        Assert.Empty(room.Tools);
    }

    [Fact]
    public void CameraFollowsZoomsAndShakesWhenIdleOnlyIfEnabled()
    {
        Load(2);
        Find("Player2").transform.position = new Vector3(28, 1, 0);
        Run("frames 100");
        Transform camera = Find("Camera").transform;
        Assert.Equal(13, camera.position.x, 3);
        Assert.Equal(12, Get<Camera>("Camera").orthographicSize, 3);
        Find("Player2").transform.position = new Vector3(58, 1, 0);
        Run("frames 1");
        // The size reaches 17 and then 10 within a single frame each, for Player2 at x 58 and then
        // x 2.
        Assert.Equal(17, Get<Camera>("Camera").orthographicSize);
        Find("Player2").transform.position = new Vector3(2, 1, 0);
        Run("frames 1");
        Assert.Equal(10, Get<Camera>("Camera").orthographicSize);

        Run("frames 100");
        int shaken = 0;
        for (int i = 0; i < 600; i++)
        {
            // The 200th pass enables the shake instead of running a frame. Any moved frame before
            // that adds 1000 and breaks the range, while at least one frame after it must add 1.
            Run(i == 200 ? "set Camera EnableOutOfContextShake true" : "frames 1");
            shaken += camera.position.y != 1 ? (i < 200 ? 1000 : 1) : 0;
        }
        Assert.InRange(shaken, 1, 999);
    }

    [Fact]
    public void AmbientClipsPlayAtRandomIntervals()
    {
        Load(2);
        int first = FramesUntil(() => Output.Contains("[audio] Ambience"));
        // The second count matches only Creak, Bubbles or Sonar at x1. Both the first clip and the
        // gap to the second fall within 250 to 751 frames.
        int second = FramesUntil(() => Regex.Matches(Output, @"\[audio\] Ambience: (Creak|Bubbles|Sonar) x1").Count == 2);
        Assert.InRange(first, 250, 751);
        Assert.InRange(second, 250, 751);
    }

    [Fact]
    public void NMovesPlayer1ThroughTheTestPositions()
    {
        Load(2);
        Run("frames 1", "key N", "frames 1");
        // N moves Player1 to TestPosition2, and the next press moves it back to TestPosition1.
        Assert.Equal(Find("TestPosition2").transform.position, Find("Player1").transform.position);
        Run("key N", "frames 1");
        Assert.Equal(Find("TestPosition1").transform.position, Find("Player1").transform.position);
    }

    private static float Distance(MiniGameB game)
    {
        // Only the horizontal gap between the two areas counts.
        return Mathf.Abs(game.MovingArea.position.x - game.StopArea.position.x);
    }

    /// <summary>
    /// A repaired core goes back to the pool and may break the same module again at once, so the
    /// repair shows in the win sound and the missing icon.
    /// </summary>
    private void AssertRepaired(string module)
    {
        Assert.Contains("MinigameWin", Output);
        Assert.Equal(0, Find(module + "/ModuleDestroyed").transform.childCount);
        Assert.False(Get<PlayerController>("Player1").isInMinigame);
    }

    private void AssertDestroyed(string module)
    {
        // A failed module stops breaking and shows exactly one active icon.
        Assert.False(Get<Module>(module).IsBreaking);
        Assert.True(Find(module + "/ModuleDestroyed").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, Find(module + "/ModuleDestroyed").transform.childCount);
        Assert.Contains("MinigameFail", Output);
        Assert.False(Get<PlayerController>("Player1").isInMinigame);
    }
}
