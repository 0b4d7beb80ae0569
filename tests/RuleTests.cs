/*
 * Each test loads scene 2 through Play, drives it with commands, then asserts on component state:
 * a mismatched tool, a module broken twice, Escape after Space, and Aim released with the stick
 * centred.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, where a fault would hide.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void ToolThatDoesNotMatchTheModuleStartsNoRepair()
    {
        // Seeds are tried until a Hammer module breaks, so the Spanner is sure not to match it.
        string room = LoadWithBreak(ModuleType.Hammer);
        StartRepair(room + "/Core", "Spanner");
        Assert.DoesNotContain(Get<RoomController>(room).MiniGames, game => game.gameObject.activeSelf);
        Assert.False(Get<PlayerController>("Player1").isInMinigame);
    }

    [Fact]
    public void ModuleBrokenAgainCountsDownFromTheStart()
    {
        Load(2);
        Run("frames 1");
        Module module = Get<GameMgr>("GameMgr").BreakingCores.Single().BreakingModules.Single();
        Run("frames 900");
        module.RepairModule();
        // Breaking right after repair must restart the count, so 900 more frames leave
        // ModulePosition empty.
        module.Break();
        Run("frames 900");
        Assert.Equal(0, module.ModulePosition.transform.childCount);
    }

    [Fact]
    public void EscapeDoesNothingOnceTheGameHasEnded()
    {
        Load(2);
        Run("key Space", "frames 1", "key Escape", "frames 1");
        Assert.False(Find("PausePannel").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ReleasingAimWithTheStickCentredKeepsTheTool()
    {
        Load(2);
        // The stick axes stay at 0 from Load, so Aim is released uncentred-free.
        Run("hold Shoot1", "frames 1", "release Shoot1", "hold Aim1", "frames 1", "release Aim1", "frames 1");
        Assert.True(Get<ThrowScript>("Player1").hasObj);
        Assert.False(Find("Hammer").activeSelf);
    }
}
