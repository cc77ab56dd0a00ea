using System;
using UnityEngine;

/// <summary>
/// The host's part: loads the scene for the mode given (0 to 4, default 0), then turns each line
/// typed into a tap on the screen, runs one second of frames and prints the game's status.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameController game = GameScene.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        var buttons = game.GetComponent<Buttons>();
        Console.WriteLine(GameScene.Status(game));
        while (Console.ReadLine() != null)
        {
            buttons.TapOnScreen();
            Engine.RunFrames(60);
            Console.WriteLine(GameScene.Status(game));
        }
    }
}
