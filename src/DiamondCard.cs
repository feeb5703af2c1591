using UnityEngine;

public class DiamondCard : Card
{
  [SerializeField]
  protected UILabel diamondsCountLabel;

  /// <summary>
  /// Sets the label each time the card comes out of the pool, so it shows the current crystal
  /// price.
  /// </summary>
  public override void Use()
  {
    base.Use();

    InitializeLabel();
  }

  private void InitializeLabel()
  {
    // If the label or GameLogic is missing, the label keeps its old text.
    if (diamondsCountLabel != null && GameContext.GameLogic != null)
    {
      diamondsCountLabel.text = FormatUtility.FormatWithMetricPrefix(GameContext.GameLogic.Bet.CrystalPrice);
    }
  }
}
