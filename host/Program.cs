// The program: starts the game and reads commands from standard input, one a line.
using System;
using System.IO;
using StandIn;

public static class Program
{
    public static void Main()
    {
        Game.Start(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            Game.Run(line, Console.Out);
        Game.Stop();
    }
}
