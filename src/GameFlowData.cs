/*
 * Maps the game flow XML onto arrays of plain data classes and converts them into the runtime
 * GameFlow. ToGlobalGameFlow first builds every Scene and indexes it by name. It then resolves the
 * scene attribute of each lobby, game and minigame through that index, so each scene a lobby or
 * minigame names must be declared as a Scene element. An element kind that is absent from the
 * document counts as an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using HybridLobby;
using Slots.GameFlow;

/// <summary>
/// XML shape of the game flow (Configuration.gameFlow): a GameFlow root with Scene elements, then
/// Lobby, Game and Minigame elements naming those scenes by their name attribute.
/// </summary>
[XmlRoot("GameFlow")]
public class GameFlowData
{
    [XmlElement("Scene")]
    public SceneData[] Scenes { get; set; }

    [XmlElement("Lobby")]
    public LobbyData[] Lobbies { get; set; }

    [XmlElement("Game")]
    public GameData[] Games { get; set; }

    [XmlElement("Minigame")]
    public MinigameData[] Minigames { get; set; }

    /// <summary>
    /// Games keep their document order, so the first Game element is the default game.
    /// </summary>
    public GameFlow ToGlobalGameFlow()
    {
        var flow = new GameFlow();
        // Assigning through the indexer means a repeated scene name replaces the earlier entry in
        // the lookup, while both scenes stay in flow.Scenes.
        var scenes = new Dictionary<string, Scene>();
        // An array with no matching elements may be left null by the serializer, so each loop
        // falls back to an empty array.
        foreach (var data in Scenes ?? new SceneData[0])
        {
            var scene = new Scene { Name = data.Name, AssetBundleContainer = data.AssetBundle };
            scenes[scene.Name] = scene;
            flow.Scenes.Add(scene);
        }
        foreach (var data in Lobbies ?? new LobbyData[0])
        {
            // An undeclared scene name throws KeyNotFoundException from the dictionary here and in
            // the Minigame loop.
            flow.Lobbies.Add(new Lobby { Scene = scenes[data.Scene] });
        }
        foreach (var data in Games ?? new GameData[0])
        {
            // A Game without a scene attribute gets a null Scene instead of a lookup. A missing
            // level attribute leaves UnlockLevel at 0, so the game is unlocked from the first
            // level.
            var game = new Game
            {
                Name = data.Name,
                Scene = data.Scene == null ? null : scenes[data.Scene],
                UnlockLevel = data.Level,
                PortalType = data.PortalType,
                ImageAsetBundle = data.ImageAssetBundle,
                RewardBets = data.RewardBets
            };
            // A splash is built only when a prefab name is given. A splash asset bundle without a
            // prefab is ignored.
            if (!string.IsNullOrEmpty(data.SplashPrefab))
            {
                game.Splash = new Splash { AssetBundle = data.SplashAssetBundle, PrefabName = data.SplashPrefab };
            }
            flow.Games.Add(game);
        }
        foreach (var data in Minigames ?? new MinigameData[0])
        {
            flow.Minigames.Add(new Minigame { Scene = scenes[data.Scene] });
        }
        return flow;
    }

    public class SceneData
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("assetBundle")]
        public string AssetBundle { get; set; }
    }

    public class LobbyData
    {
        [XmlAttribute("scene")]
        public string Scene { get; set; }
    }

    public class GameData
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("scene")]
        public string Scene { get; set; }

        [XmlAttribute("level")]
        public int Level { get; set; }

        /// <summary>
        /// The attribute text must equal a PortalType member name for deserialization to succeed.
        /// </summary>
        [XmlAttribute("portal")]
        public PortalType PortalType { get; set; }

        [XmlAttribute("imageAssetBundle")]
        public string ImageAssetBundle { get; set; }

        [XmlAttribute("splashAssetBundle")]
        public string SplashAssetBundle { get; set; }

        [XmlAttribute("splashPrefab")]
        public string SplashPrefab { get; set; }

        [XmlAttribute("rewardBets")]
        public long RewardBets { get; set; }
    }

    public class MinigameData
    {
        [XmlAttribute("scene")]
        public string Scene { get; set; }
    }
}
