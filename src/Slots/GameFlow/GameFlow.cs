using System.Collections.Generic;

namespace Slots.GameFlow
{
    /// <summary>
    /// The scenes of the game and the order in which slot games unlock; Games[0] is the default game.
    /// </summary>
    public class GameFlow
    {
        public GameFlow()
        {
            Scenes = new List<Scene>();
            Games = new List<Game>();
            Lobbies = new List<Lobby>();
            Minigames = new List<Minigame>();
        }

        public List<Scene> Scenes { get; private set; }

        public List<Game> Games { get; private set; }

        public List<Lobby> Lobbies { get; private set; }

        public List<Minigame> Minigames { get; private set; }

        /// <summary>
        /// The scene with that name, or null.
        /// </summary>
        public Scene GetScene(string name)
        {
            return Scenes.Find(scene => scene.Name == name);
        }

        /// <summary>
        /// Games unlocked exactly at the level.
        /// </summary>
        public List<Game> GetGamesWithLevel(int level)
        {
            return Games.FindAll(game => game.UnlockLevel == level);
        }

        /// <summary>
        /// Games unlocked at the level or before it.
        /// </summary>
        public int GetUnlockedGamesAmount(int level)
        {
            return Games.FindAll(game => game.UnlockLevel <= level).Count;
        }
    }
}
