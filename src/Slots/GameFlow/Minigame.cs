namespace Slots.GameFlow
{
    /// <summary>
    /// A mini-game scene, started from a slot game.
    /// </summary>
    public class Minigame
    {
        public Scene Scene { get; set; }
    }
}
