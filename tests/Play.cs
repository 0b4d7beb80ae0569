using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads one of the host's scenes as the program does and plays it with the host's commands.
/// </summary>
public abstract class Play
{
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Lets go of every button and stick, then loads the scene with Random seeded.
    /// </summary>
    protected void Load(int scene, int seed = 1)
    {
        Scenes.Register();
        Console.SetOut(output);
        foreach (string name in new[] { "Jump", "Shoot", "Aim", "Square", "Catch" }.SelectMany(b => new[] { b + 1, b + 2 }))
        {
            Run("release " + name);
        }
        foreach (string name in new[] { "Horizontal", "Vertical", "HRight", "VRight", "ArrowH", "ArrowV" }.SelectMany(a => new[] { a + 1, a + 2 }))
        {
            Run("axis " + name + " 0");
        }
        Time.timeScale = 1;
        Run("seed " + seed);
        SceneManager.LoadScene(scene);
        EngineHost.RunFrame();
        output.GetStringBuilder().Clear();
    }

    /// <summary>
    /// Loads the game until, within its first two breakdowns, a module of that type is breaking;
    /// gives the name of its room.
    /// </summary>
    protected string LoadWithBreak(ModuleType type)
    {
        for (int seed = 1; ; seed++)
        {
            Load(2, seed);
            Run("frames 2");
            string room = new[] { "Room1", "Room2", "Room3" }.FirstOrDefault(r => Get<Core>(r + "/Core").BreakingModules.Any(m => m.type == type));
            if (room != null)
            {
                return room;
            }
        }
    }

    /// <summary>
    /// Player1 takes the tool and, at the core, holds Square for one frame.
    /// </summary>
    protected void StartRepair(string core, string tool)
    {
        Find("Player1").transform.position = Find(tool).transform.position;
        Run("hold Shoot1", "frames 1", "release Shoot1", "touch Player1 " + core, "hold Square1", "frames 1", "release Square1");
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
    }

    /// <summary>
    /// Runs frames one at a time until the condition holds; gives how many it took.
    /// </summary>
    protected int FramesUntil(Func<bool> condition, int most = 20000)
    {
        int frames = 0;
        while (!condition())
        {
            Assert.True(++frames <= most, "condition not met in " + most + " frames");
            Run("frames 1");
        }
        return frames;
    }

    protected GameObject Find(string path)
    {
        return Program.Find(path);
    }

    protected T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    protected string Output
    {
        get { return output.ToString(); }
    }
}
