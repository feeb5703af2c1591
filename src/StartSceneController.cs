/*
 * Runs once at startup. It keeps the screen awake, shows the loading scene, and waits until hybrid
 * configuration (hybrid builds only), resources and scene loading are all ready. It then records a
 * per-install analytics event, loads the lobby or the first local game, destroys itself and enters
 * the app-launch offer location.
 */
using UnityEngine;
using System.Collections;
using Offers;

public class StartSceneController : MonoBehaviour
{
  private ResourcesManager resourcesManager;
  private ScenesManager scenesManager;

  protected void Awake()
  {
    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    if (SlibBridge.IsTestMode())
    {
      // In test mode the object is removed at once, so Start never runs.
      DestroyImmediate(gameObject);
    }
  }

  protected IEnumerator Start()
  {
    scenesManager = ScenesManager.Instance;
    resourcesManager = ResourcesManager.Instance;
    // Persists across the loading scene so this coroutine keeps running.
    DontDestroyOnLoad(gameObject);

    // Waits one frame before the first scene load.
    yield return null;

    scenesManager.LoadLoading();

    if (Configuration.Instance.gameType == GameType.Hybrid)
    {
      while (!SlibBridge.IsHybridConfigurationReady())
      {
        yield return null;
      }
    }

    while (!resourcesManager.IsInitialized)
    {
      yield return null;
    }

    while (scenesManager.IsLoading)
    {
      yield return null;
    }

    SendEvent();
    // Load starts the next scene; the object is destroyed afterward, and the offer location is
    // entered last.
    Load();

    Destroy(gameObject);
    OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.Applauch);
  }

  private void Load()
  {
    ScenesManager scenesManager = ScenesManager.Instance;

    if (!SlibBridge.Instance.IsSlotMode())
    {
      scenesManager.LoadLobby();
    }
    else
    {
      Slots.GameFlow.GameFlow gameFlow = GameContext.GameFlow;
      foreach (var game in gameFlow.Games)
      {
        // Only the first local-game portal is loaded; with none, no scene is loaded here.
        if (game.PortalType == HybridLobby.PortalType.LocalGame)
        {
          scenesManager.LoadGame(game);
          break;
        }
      }
    }
  }

  private void SendEvent()
  {
    if (Configuration.Instance.gameType == GameType.Hybrid)
    {
      string package = SlibBridge.GetPackageName();
      var gameKey = string.Format("GameWasStarted{0}", package);
      // The per-package flag makes each hybrid package count once. For example, the first package
      // seen raises GamesCount from 0 to 1 and sends an event built from 1 and the current Day.
      if (PersistenceManager.GetInt(gameKey) == 0)
      {
        const string GAMES_COUNT = "GamesCount";
        var games = PersistenceManager.GetInt(GAMES_COUNT);
        games++;
        Analytic.SendEventFormat("hybrid_app_installed_count_{0}, value: {1}", games,
          ApplicationManager.Instance.Day);
        PersistenceManager.SetInt(GAMES_COUNT, games);
        PersistenceManager.SetInt(gameKey, 1);
        // Both values are saved together so a later start sees the flag and the count as one
        // update.
        PersistenceManager.Save();
      }
    }
  }
}
