/*
 * Tests of downloaded configuration. ServedConfig serves a temporary folder through ConfigServer
 * and points Configuration.configServer at its config/ path. It then writes a version file
 * (config.json or game_config.json) next to a zip holding the files. Tests start the game and
 * check whether served tags or game config apply, are stored, and survive a start without the
 * server. UseStore swaps the private static store of PersistenceManager by reflection, so hybrid
 * storage can be tested and the default restored afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>A folder served on a free loopback port as the config server; Dispose restores the setting.</summary>
public sealed class ServedConfig : IDisposable
{
    /// <summary>
    /// Each instance gets its own folder, so tests do not share served files.
    /// </summary>
    public readonly string Folder = TestGame.NewDataFolder();
    private readonly ConfigServer server;
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the setting before the
    /// constructor overrides it. Dispose puts it back.
    /// </summary>
    private readonly string saved = Configuration.Instance.configServer;

    /// <summary>Configuration.Instance may be read before TestGame.Start sets the resources root.</summary>
    static ServedConfig()
    {
        TestGame.UseSourceResources();
    }

    public ServedConfig()
    {
        // Write puts every file under config/, which matches the URL the constructor sets.
        Directory.CreateDirectory(Path.Combine(Folder, "config"));
        server = new ConfigServer(Folder);
        Configuration.Instance.configServer = server.Url + "config/";
    }

    public static string BuiltIn(string resource) => File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, resource));

    /// <summary>
    /// Each entry is written as UTF-8 text. The using block ends before ToArray, so the zip is
    /// finished by the time the bytes are taken.
    /// </summary>
    public static byte[] Zip(params (string Name, string Text)[] entries)
    {
        var bytes = new MemoryStream();
        using (var zip = new ZipOutputStream(bytes))
        {
            foreach (var (name, text) in entries)
            {
                zip.PutNextEntry(new ZipEntry(name));
                byte[] data = Encoding.UTF8.GetBytes(text);
                zip.Write(data, 0, data.Length);
            }
        }
        return bytes.ToArray();
    }

    public void Write(string name, byte[] data) => File.WriteAllBytes(Path.Combine(Folder, "config", name), data);

    /// <summary>config.json naming version and tags.zip, which holds the built-in tags changed by edit.</summary>
    public void Tags(int version, Action<JObject> edit)
    {
        var tags = JObject.Parse(BuiltIn("Configuration/TagConfig.json"));
        edit(tags);
        // The version goes out as a JSON string, for example "2", followed by the zip's name.
        Write("config.json", Encoding.UTF8.GetBytes("{\"AndroidConfigVersion\":\"" + version + "\",\"AndroidConfigPath\":\"tags.zip\"}"));
        Write("tags.zip", Zip(("TagConfig.json", tags.ToString())));
    }

    /// <summary>
    /// Stops serving but keeps the setting, so a later start finds no server.
    /// </summary>
    public void Stop() => server.Dispose();

    public void Dispose()
    {
        server.Dispose();
        Configuration.Instance.configServer = saved;
    }

    /// <summary>Runs frames until done holds (downloads answer in real time).</summary>
    public static void Until(GamePlayer player, Func<bool> done)
    {
        // Polls for at most 10 s. The final assert fails the test if done never became true within
        // that time.
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            player.Frame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done());
    }
}

public class ConfigTests
{
    private static string Edit(string json, Action<JObject> edit)
    {
        var data = JObject.Parse(json);
        edit(data);
        return data.ToString();
    }

    /// <summary>
    /// Reads the tag value that ResourcesManager currently holds.
    /// </summary>
    private static string Tag(string key) => ResourcesManager.Instance.GetObjectByTag<string>(key);

    [Fact]
    public void NewerServedTagsApplyAndAreKeptForAStartWithoutTheServer()
    {
        string data = TestGame.NewDataFolder();
        using (var served = new ServedConfig())
        {
            // Version 2 is newer than the built-in tags, so the served title applies.
            served.Tags(2, tags => tags["notification_ttl"] = "Served title");
            TestGame.Start(data);
            Assert.Equal("Served title", Tag("notification_ttl"));

            // After the server stops, the next start still has the served title and stored version
            // 2, so the download was kept.
            served.Stop();
            TestGame.Start(data);
            Assert.Equal("Served title", Tag("notification_ttl"));
            Assert.Equal(2, PersistenceManager.GetInt("TagConfigVersion"));
        }
    }

    /// <summary>
    /// Three cases leave the built-in tags in place: version 1 is not newer, a broken zip, and no
    /// network. In none of them may version 2 be stored.
    /// </summary>
    [Theory]
    [InlineData(1, true, true)]
    [InlineData(2, false, true)]
    [InlineData(2, true, false)]
    public void ServedTagsNotNewerBrokenOrOfflineLeaveTheBuiltInOnes(int version, bool whole, bool online)
    {
        using (var served = new ServedConfig())
        {
            served.Tags(version, tags => tags["notification_ttl"] = "Served title");
            if (!whole)
            {
                served.Write("tags.zip", Encoding.UTF8.GetBytes("not a zip"));
            }
            // Reachability is set in setup, before the game starts and checks the network.
            TestGame.Start(TestGame.NewDataFolder(), setup: () => EngineHost.Reachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            Assert.Equal((string)JObject.Parse(ServedConfig.BuiltIn("Configuration/TagConfig.json"))["notification_ttl"], Tag("notification_ttl"));
            Assert.NotEqual(2, PersistenceManager.GetInt("TagConfigVersion"));
        }
    }

    [Fact]
    public void NewerGameConfigLandsInTheDataFolderAndANewPlayerStartsWithIt()
    {
        string data = TestGame.NewDataFolder();
        using (var served = new ServedConfig())
        {
            var files = new System.Collections.Generic.List<(string, string)>();
            // Copies every built-in config file and changes only startCoins in game.bytes, to
            // 7777.
            foreach (string file in Directory.GetFiles(Path.Combine(EngineHost.ResourcesRoot, "config")))
            {
                string text = File.ReadAllText(file);
                files.Add((Path.GetFileName(file), Path.GetFileName(file) == "game.bytes" ? Edit(text, game => game["startCoins"] = 7777) : text));
            }
            served.Write("game_config.json", Encoding.UTF8.GetBytes("{\"AndroidGameConfigVersion\":\"2\",\"AndroidGameConfigPath\":\"game.zip\"}"));
            served.Write("game.zip", ServedConfig.Zip(files.ToArray()));
            var player = TestGame.Start(data);
            ServedConfig.Until(player, () => PersistenceManager.GetInt("GameConfigVersion") == 2);
            // The downloaded files go into a folder named after the version, gc2 for version 2.
            Assert.True(File.Exists(Path.Combine(data, "gc2", "exp.bytes")));
            // A player who already has a profile keeps their coins. Only a new player starts with
            // the served amount.
            Assert.NotEqual(7777, GameContext.GameLogic.Coins.Value);
        }
        // Deleting the profile makes the next start a new player, who receives the served 7777
        // coins.
        File.Delete(Path.Combine(data, "profile"));
        TestGame.Start(data);
        Assert.Equal(7777, GameContext.GameLogic.Coins.Value);
    }

    private static void UseStore(GameType type, IPersistance store)
    {
        TestGame.UseSourceResources();
        // Running the static constructor first means its own setup cannot later overwrite the
        // store injected below.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PersistenceManager).TypeHandle);
        typeof(PersistenceManager).GetField("persistance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, store);
        Configuration.Instance.gameType = type;
    }

    [Fact]
    public void HybridValuesLiveInTheBridgeBlobAndAChangedBlobOnResumeReloadsTheLobby()
    {
        try
        {
            UseStore(GameType.Hybrid, new HybridPersistance());
            var player = TestGame.Start(TestGame.NewDataFolder());
            Assert.Equal(1, HybridPersistance.Create().GetInt("LaunchNumber", 0));
            // The launch count is read from the hybrid store, and "LaunchNumber" must not appear
            // in the decoded bridge blob.
            Assert.DoesNotContain("LaunchNumber", Encoding.UTF8.GetString(Convert.FromBase64String(com.unitybridge.android.Bridge.Ghcnf)));
            var lobby = SceneKit.Find("NextLobby");
            var logic = GameContext.GameLogic;
            var changed = HybridPersistance.Create();
            changed.SetInt("LaunchNumber", 41);
            changed.Save();
            // Without this the pause would quit, as the hybrid pause test in AppTests expects.
            ApplicationManager.CanQuitOnPause = false;
            player.Command("pause");
            player.Command("resume");
            player.Command("wait 3");
            Assert.Equal("Lobby", Application.loadedLevelName);
            // The assignment keeps the newly loaded lobby object for the Same check at the end.
            Assert.NotSame(lobby, lobby = SceneKit.Find("NextLobby"));
            Assert.NotSame(logic, GameContext.GameLogic);
            Assert.Equal(41, PersistenceManager.GetInt("LaunchNumber"));

            // With the stored values unchanged, a second pause and resume does not reload. The
            // scene is not loading and the lobby object is the same.
            player.Command("pause");
            player.Command("resume");
            player.Command("wait 3");
            Assert.False(ScenesManager.Instance.IsLoading);
            Assert.Same(lobby, SceneKit.Find("NextLobby"));
        }
        finally
        {
            UseStore(GameType.MultiSlot, new PlayerPrefsPersistance());
        }
    }
}
