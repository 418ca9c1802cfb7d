using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would: registers the scenes, loads the first one and runs frames
    /// until the game quits, with the backend stand-in server started in-process unless GAME_SERVER_URL
    /// names one. Options: --data DIR (the player's data folder), --until SCENE (stop once
    /// that scene has loaded and run a second), --frames N (stop after N frames).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
            string until = null;
            int frames = int.MaxValue;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--until": until = args[i + 1]; break;
                    case "--frames": frames = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
                }
            }

            StandInPlayer.SetDataPath(data);
            GameServer.BackendServer server = null;
            string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(serverUrl))
            {
                server = new GameServer.BackendServer().Start();
                serverUrl = server.BaseUrl;
            }
            Scenes.ServerUrl = serverUrl;
            Scenes.Register();
            int stopAt = frames;
            int frame = 0;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Console.WriteLine("Scene loaded: " + scene.name);
                if (scene.name == "MainMenu")
                    Console.WriteLine("Coins: " + UserResource.Instance.CoinCount + " Gems: " + UserResource.Instance.GemCount);
                if (scene.name == until)
                    stopAt = Math.Min(stopAt, frame + (int)(1f / StandInPlayer.FrameTime));
            };
            StandInPlayer.LoadFirstScene();
            while (!StandInPlayer.IsQuit && frame < stopAt)
            {
                StandInPlayer.RunFrame();
                frame++;
            }
            if (!StandInPlayer.IsQuit)
                StandInPlayer.Quit();
            if (server != null)
                server.Dispose();
            return 0;
        }
    }
}
