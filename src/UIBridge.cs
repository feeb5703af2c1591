using UnityEngine;

/// <summary>
/// Holds the slot UI controllers and publishes itself as Instance, so other code can reach them.
/// </summary>
public class UIBridge : MonoBehaviour
{
  public BetController betController;
  public CoinsController coinsController;
  public DiamondsController diamondsController;
  public GameLogic.GameLogicList gameMechanic;
  public SpinButtonController spinButtonController;

  public static UIBridge Instance { get; private set; }

  protected void Awake()
  {
    // Each Awake replaces Instance, so the last loaded bridge is the one used.
    Instance = this;
  }

  public void Hide()
  {
    // Moves the UI far off-screen instead of deactivating it, so its components keep running; Show
    // puts it back at the origin.
    transform.localPosition = new Vector3(-10000, 0, 0);
  }

  public void Show()
  {
    transform.localPosition = Vector3.zero;
  }
}
