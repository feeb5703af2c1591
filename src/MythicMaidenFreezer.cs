/*
 * Freezer for the Mythic Maiden logic; FreezeCards touches no cards and returns 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MythicMaidenFreezer : Freezer
{
  public MythicMaidenFreezer(SlotsController controller) : base(controller) { }

  public override float FreezeCards(IEnumerable<GameLogic.GameWinCellRecord> indexes)
  {
    return 0.0f;
  }
}
