using System;
using UnityEngine;

/// <summary>
/// The start. Registers the scenes, loads the first one (MainMenu, or the scene named by the
/// first argument), then reads one command a line and prints the screen after each.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadFirstScene(args.Length > 0 ? args[0] : Scenes.MainMenu);
        Scenes.RunUntilLoaded();
        Console.WriteLine(ScreenText.Render());
        Console.WriteLine(Commands.Help);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string screen = Commands.Run(line);
            if (screen != null)
            {
                Console.WriteLine(screen);
            }
        }
        // The player keeps the prefs when the app closes.
        PlayerPrefs.Save();
        return 0;
    }
}
