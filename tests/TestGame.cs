using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the player does, in a data folder of the test's own, after dropping what an
/// earlier test left in the engine, the services and the game's static state.
/// </summary>
public static class TestGame
{
    public static string NewDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static GamePlayer Start(string dataPath, bool slotMode = false)
    {
        EngineHost.Reset();
        com.unitybridge.android.Bridge.Reset();
        IOSInAppPurchaseManager.Reset();
        AppLovin.Reset();
        Vungle.Reset();
        ChartboostSDK.Chartboost.Reset();
        TapjoyUnity.Tapjoy.Reset();
        AppsFlyer.Reset();
        DarkTonic.MasterAudio.MasterAudio.Reset();
        Messenger.RemoveAllListeners();
        GameContext.GameLogic = null;
        EngineHost.DataPath = dataPath;
        com.unitybridge.android.Bridge.SlotMode = slotMode;
        var player = new GamePlayer(TextWriter.Null);
        player.Boot();
        return player;
    }
}
