/*
 * Base class for xUnit tests that play the game through the host's command interface. Presets
 * gathered by Preset are written to a temporary PlayerPrefs file when Start runs, so they must
 * come before Start (or Restart). Console output is captured in log for the whole test, Run feeds
 * commands to Game.Run, and the Find helpers read UI state. Dispose restores the console and
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the program does, drives it with the host's commands and reads what a player sees.
public abstract class GameTest : IDisposable
{
    protected const string Army = "Canvas/ArmyScene/";
    protected const string Barrack0 = "Canvas/ArmyScene/ArmyScrollRect/Group/Barrack0/";
    protected const string Train = "Canvas/ArmyScene/TrainPanel/";
    protected const string Upgrade = "Canvas/ArmyScene/UpgradePanel/";
    protected const string Fight = "Canvas/FightScene(Clone)/";
    /// <summary>
    /// One temporary file per test instance; Start appends to it, so values written before a
    /// Restart stay saved.
    /// </summary>
    private readonly string prefsFile = Path.GetTempFileName();
    private readonly List<string> presets = new List<string>();
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        // Anything written to Console during the test goes into log, which NoException searches.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    // a saved PlayerPrefs value the game reads at start
    protected void Preset(string key, object value)
    {
        // One tab-separated line per value: ints are tagged "i" and everything else "s", e.g.
        // Preset("guide", 1) gives "guide\ti\t1".
        presets.Add(key + "\t" + (value is int ? "i" : "s") + "\t" + value);
    }

    protected void Start()
    {
        File.AppendAllLines(prefsFile, presets);
        // Clearing after writing keeps a later Start from appending the same lines twice.
        presets.Clear();
        Game.Start(prefsFile);
    }

    // quits and starts again from the saved PlayerPrefs
    protected void Restart()
    {
        Game.Stop();
        Start();
    }

    protected string Run(params string[] commands)
    {
        // A fresh writer per call, so the result holds only these commands' output.
        StringWriter output = new StringWriter();
        foreach (string command in commands) Game.Run(command, output);
        return output.ToString();
    }

    protected static GameObject Find(string path)
    {
        return Game.Find(path);
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static string SpriteOf(string path)
    {
        return Find(path).GetComponent<Image>().sprite.name;
    }

    protected static bool Active(string path)
    {
        GameObject go = Find(path);
        // A missing path gives false here, while TextOf and SpriteOf would throw.
        return go != null && go.activeInHierarchy;
    }

    protected static int Quantity(GameData.ItemEnum item)
    {
        return GameData.ins.itemList[(int)item].quantity;
    }

    protected void NoException()
    {
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    // 100 troops of barrack 0, trained from the princes of the first 12 seconds
    protected void Train100()
    {
        Run("wait 12", "click " + Barrack0 + "TrainButton", "click " + Train + "Button100", "click " + Train + "TrainButton", "click " + Train + "CloseButton", "wait 11");
    }

    // level 0 with the 100 troops sent down lane 1, played to the win panel
    protected void WinLevel0()
    {
        Train100();
        Run("click Canvas/BG/WarButton", "click Canvas/WarScene/LevelPanel/Level0");
        // When guide is 0, a guide popup opens over the fight and must be closed first.
        if (GameData.ins.guide == 0) Run("click " + Fight + "Guide(Clone)/CloseButton");
        Run("press " + Fight + "Army0", "move " + Fight + "DragSpace1", "release");
        // Waits at most 120 seconds, stopping early once the win panel shows; it does not assert
        // the win.
        for (int i = 0; i < 120 && !Active(Fight + "WinPanel"); i++) Run("wait 1");
    }
}
