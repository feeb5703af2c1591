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

    private static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string file = "") => file;

    /// <summary>Resources.Load reads the game's src/Resources.</summary>
    public static void UseSourceResources() => EngineHost.ResourcesRoot = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "src", "Resources");

    /// <summary>setup runs after the resets, before the boot (service settings the start reads).</summary>
    public static GamePlayer Start(string dataPath, bool slotMode = false, Action setup = null)
    {
        UseSourceResources();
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
        typeof(RatePopup).GetField("missionComplete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(Analytic).GetField("analitics", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        EngineHost.DataPath = dataPath;
        com.unitybridge.android.Bridge.SlotMode = slotMode;
        setup?.Invoke();
        var player = new GamePlayer(TextWriter.Null);
        player.Boot();
        return player;
    }
}
