/*
 * Drives all reel columns. It starts their spins, counts their AnimationFinish events, and raises
 * its own AnimationFinish once every column has stopped. A dramatic spin lets the column with the
 * second scatter trigger a slowed spin on the columns after it. Free spin mode is
 * reference-counted and reverses the spin direction of alternate columns.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Object = System.Object;

public class SlotsController : MonoBehaviour {

  public SlotColumnView[] columns;
  /// <summary>
  /// Reset to 0 each time all columns have reported, ready for the next spin.
  /// </summary>
  private int columnsFinished;
  [SerializeField]
  protected Background background;
  [SerializeField]
  protected ParticleSystem freeSpinParticles;
  /// <summary>
  /// Nesting depth of free spin requests; the look switches only at the first entry and the last
  /// exit.
  /// </summary>
  private int freeSpinModeEntering;

  public event Action AnimationFinish;

  protected void Start()
  {
    foreach (var column in columns)
    {
      // Subscribed in Start, so columns must be assigned in the inspector before the scene starts.
      column.AnimationFinish += SlotColumn_AnimationFinish;
    }
  }

  public void Animate(SlotColumn[] slotColumns)
  {
    // slotColumns is matched to columns by index and must not be longer than the columns array.
    for (int i = 0; i < slotColumns.Length; i++)
    {
      columns[i].Animate(slotColumns[i]);
    }
  }

  public void AnimateDramatically(SlotColumn[] slotColumns, int columnNumberWithSecondScatter)
  {
    // Columns up to and including the second-scatter column spin normally; the later ones get the
    // longer dramatic strip.
    for (int i = 0; i <= columnNumberWithSecondScatter; i++)
    {
      columns[i].Animate(slotColumns[i]);
    }

    // Subscribed for one event only; the handler removes itself when that column stops.
    columns[columnNumberWithSecondScatter].AnimationFinish += ColumnNumberWithSecondScatter_AnimationFinish;

    for (int i = columnNumberWithSecondScatter + 1; i < slotColumns.Length; i++)
    {
      columns[i].AnimateDramatically(slotColumns[i]);
    }
  }

  public Card GetCard(GameLogic.GameWinCellRecord slotIndex)
  {
    SlotColumnView slotColumnView = columns[slotIndex.col];
    return slotColumnView.GetVisibleCardByIndex(slotIndex.row);
  }

  public IList<Card> GetCards(GameLogic.GameWinCellRecord[] indexes)
  {
    List<Card> result = new List<Card>(indexes.Length);

    foreach (var index in indexes)
    {
      result.Add(GetCard(index));
    }

    return result;
  }

  public void Initialize(SlotColumn[] slotColumns)
  {
    for (int i = 0; i < slotColumns.Length; i++)
    {
      columns[i].Initialize(slotColumns[i]);
    }
  }

  public void SetFreeSpinMode(bool isEnteringToFreeSpinMode)
  {
    if (isEnteringToFreeSpinMode)
    {
      freeSpinModeEntering++;
      // For example, enter, enter, leave keeps free spin mode on; only the second leave switches
      // it off.
      if (freeSpinModeEntering == 1)
      {
        SwitchToFreeSpinMode(true);
      }
    }
    else
    {
      freeSpinModeEntering--;
      if (freeSpinModeEntering == 0)
      {
        SwitchToFreeSpinMode(false);
      }
    }
  }

  public void Stop()
  {
    foreach (var column in columns)
    {
      column.Stop();
    }
  }

  private void ColumnNumberWithSecondScatter_AnimationFinish(object sender, EventArgs eventArgs)
  {
    SlotColumnView column = (SlotColumnView) sender;
    column.AnimationFinish -= ColumnNumberWithSecondScatter_AnimationFinish;

    // All columns are told to go dramatic; those already stopping or stopped ignore it, so only
    // the later reels slow down.
    AudioManager.PlaySound("fx-reel-stop-drum-roll");
    
    foreach (var slotColumnView in columns)
    {
      slotColumnView.ActivateDramaticallyAnimation();
    }
  }

  private void SlotColumn_AnimationFinish(object sender, EventArgs eventArgs)
  {
    columnsFinished++;

    if (columnsFinished == columns.Length)
    {
      columnsFinished = 0;

      // The drum roll started by a dramatic spin stops here once every reel has stopped.
      DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("fx-reel-stop-drum-roll");
      OnAnimationFinish();
    }
  }

  private void OnAnimationFinish()
  {
    Action handler = AnimationFinish;
    if (handler != null) handler();
  }

  private void SwitchToFreeSpinMode(bool freeSpin)
  {
    SlotColumnView.Direction direction = freeSpin ? SlotColumnView.Direction.Backward : SlotColumnView.Direction.Forward;

    // Columns 0, 2 and 4 are indexed directly, so at least five columns are needed.
    columns[0].direction = direction;
    columns[2].direction = direction;
    columns[4].direction = direction;

    background.SetFreeSpinMode(freeSpin);

    if (freeSpin)
    {
      freeSpinParticles.Play();
    }
    else
    {
      freeSpinParticles.Stop();
    }
  }
}
