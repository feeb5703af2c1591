namespace Slots.GameFlow
{
    /// <summary>
    /// A mini-game scene, started from a slot game.
    /// </summary>
    public class Minigame
    {
        public string Name { get; set; }

        public Scene Scene { get; set; }
    }
}
