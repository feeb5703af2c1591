/*
 * Base type for game-specific effects on winning cells. Create chooses a subclass from the game
 * logic value, and subclasses implement FreezeCards for a set of win cells and return a float.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Freezer {

  protected SlotsController controller;

  protected Freezer(SlotsController controller)
  {
    this.controller = controller;
  }

  public SlotsController Controller
  {
    get { return controller; }
    // Assigns only while no controller is set; use SetController to replace one.
    set
    {
      if (controller == null)
      {
        controller = value;
      }
    }
  }

  public void SetController(SlotsController controller)
  {
    // Always overwrites, unlike the Controller setter.
    this.controller = controller;
  }

  public abstract float FreezeCards(IEnumerable<GameLogic.GameWinCellRecord> indexes);

  public static Freezer Create(GameLogic.GameLogicList logic, SlotsController controller)
  {
    switch (logic)
    {
      case GameLogic.GameLogicList.glMythicMaiden:
        return new MythicMaidenFreezer(controller);
      case GameLogic.GameLogicList.glAngler:
        return new AnglerFreezer(controller);
        case GameLogic.GameLogicList.glStarburst:
        return new StarburstFreezer(controller);
      default:
        // Any logic value without a matching case throws.
        throw new ArgumentOutOfRangeException("logic");
    }
  }
}
