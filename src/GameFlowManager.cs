using HybridLobby;

/// <summary>
/// Sets GameContext.GameFlow from the built-in game flow on awake (so ResourcesManager must be
/// awake first) and keeps it up to date in place, so holders of the reference see the changes.
/// </summary>
public class GameFlowManager : BaseGenericSingleton<GameFlowManager>
{
    /// <summary>
    /// In a Hybrid game, a secret portal whose level is reached unlocks once the native side has a
    /// sync slot for it; other game types have nothing to update.
    /// </summary>
    public void UpdateGameFlow()
    {
        if (Configuration.Instance.gameType != GameType.Hybrid || !SlibBridge.Instance.IsSyncSlotAvailable())
        {
            return;
        }
        int level = GameContext.GameLogic.CurrentLevel;
        foreach (var game in GameContext.GameFlow.Games)
        {
            if (game.PortalType == PortalType.Secret && game.UnlockLevel <= level)
            {
                game.PortalType = PortalType.SecretUnlocked;
            }
        }
    }

    protected override void UniqueAwake()
    {
        base.UniqueAwake();
        GameContext.GameFlow = BaseGenericSingleton<ResourcesManager>.Instance.LoadGlobalGameFlow();
    }
}
