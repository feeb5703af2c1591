/// <summary>
/// Group of a debug panel message.
/// </summary>
public enum DebugPanelGroup
{
    Offers
}
