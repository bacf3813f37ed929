// The start: plays Unity's part for the game. It builds the scenes the game loads by name, wakes
// the Start scene (Welbevio and its managers), runs frames of 1/60 s of game time and takes typed
// commands from standard input (see README).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Welbevio");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--save") save = args[++i];
            else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
        }
        Directory.CreateDirectory(save);
        Application.persistentDataPath = Path.GetFullPath(save);
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        var host = new GameHost();
        host.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                host.Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }
}
