using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's host part. It builds the Start scene, runs frames until the game
/// reaches its first lobby (or slot), then reads one command a line from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) { EngineHost.DataPath = args[++i]; }
            else if (args[i] == "--slot-mode") { com.unitybridge.android.Bridge.SlotMode = true; }
            else if (args[i] == "--debug-panel") { Configuration.Instance.debugPanel = true; }
            else if (args[i] == "--config-server" && i + 1 < args.Length) { new ConfigServer(args[++i], 8765); }
        }
        // The promoted game the native side offers (its icon falls back to the default texture).
        com.unitybridge.android.Bridge.SyncInfo = "{\"id\":\"promo\",\"name\":\"Lucky Reels\"}";
        var player = new GamePlayer(Console.Out);
        player.Boot();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!player.Command(line))
            {
                break;
            }
        }
        return 0;
    }
}
