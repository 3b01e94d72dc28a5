// The engine's part of the start: registers the game's scenes (build index and name) and runs the player,
// reading typed commands from standard input (see README).
using System;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Player.AddScene(0, "Preload", Scenes.Splash);
        Player.AddScene(1, "Menu", Scenes.Menu);
        Player.AddScene(2, "GameScene", Scenes.GameScene);
        Player.AddScene(3, "LearnScene", Scenes.Learn);
        return Player.Run(Console.In, Console.Out);
    }
}
