/// <summary>
/// MultiSlot is the stand-alone game; Hybrid shares its profile and portals through the native
/// bridge.
/// </summary>
public enum GameType
{
    MultiSlot,
    Hybrid
}
