namespace Slots.GameFlow
{
    /// <summary>
    /// A lobby scene; each lobby shows the next six games of the flow.
    /// </summary>
    public class Lobby
    {
        public Scene Scene { get; set; }
    }
}
