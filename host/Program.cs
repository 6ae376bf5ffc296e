using System;
using System.IO;
using UnityEngine;

/// <summary>The start program: does the engine's part for the game's scripts and reads one command a line.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string save = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        HostGame.Start(save, "LoadingScene");
        Console.WriteLine("Save folder: " + save);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            try { HostGame.Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e); }
        }
        PlayerPrefs.Save();
        return 0;
    }
}
