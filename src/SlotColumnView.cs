/*
 * Shows one reel. The column's transform is tweened along y while its cards sit on a grid at
 * cellHight spacing. Animate adds a long strip of random cards in front of the result symbols. The
 * column then steps through Delay, StartRotation, Rotation or Quick/Dramatic rotation, and
 * EndRotation, with each tween's finish calling the callback held in currentCallback. When the
 * spin ends, only the last VISIBLE_CARDS cards are kept, the rest go back to the pool, the
 * transform returns to y 0, and AnimationFinish is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventHandler = System.EventHandler;

public class SlotColumnView : MonoBehaviour
{
  public enum Direction
  {
    Forward,
    Backward
  }

  /// <summary>
  /// FixedPosition is the only state in which visible cards can be read.
  /// </summary>
  private enum RotationState
  {
    FixedPosition,
    Delay,
    StartRotation,
    Rotation,
    EndRotation,
    QuickRotation,
    DramaticRotation
  }

  private const int START_POSITION = 0;
  private const float UP_OFFSET = 0.3f;
  /// <summary>
  /// The result rows plus one buffer card above and one below; with three rows that is five.
  /// </summary>
  private const int VISIBLE_CARDS = 5;

  [SerializeField]
  protected CardsFactory cardsFactory;
  [SerializeField]
  protected Transform columnGrid;
  [SerializeField]
  protected float delay;
  [SerializeField]
  protected float cellHight = 144.0f;
  [SerializeField]
  protected int dramaticRotationCardsAmount = 25;
  [SerializeField]
  protected float dramaticRotationSpeed = 25.6f;
  [SerializeField]
  protected int rotationCardsAmount = 25;
  [SerializeField]
  protected float rotationSpeed = 25.6f;
  [SerializeField]
  protected bool updatePanel;

  public Direction direction;
  private Transform cachedTransform;
  private List<Card> cards;

  /// <summary>
  /// The single slot holding the next step; reassigning it when the state changes moves a running
  /// spin onto another path.
  /// </summary>
  private EventDelegate.Callback currentCallback;

  private RotationState currentState;
  /// <summary>
  /// Its rows decide which visible cards are the results and whether scatter effects play.
  /// </summary>
  private SlotColumn generatedColumn;
  /// <summary>
  /// Strip length for the current spin. It sets how far the column travels, so it must be set
  /// before the target positions are computed.
  /// </summary>
  private int rotationCards;

  public event EventHandler AnimationFinish;

  public Transform CachedTransform
  {
    get
    {
      if (cachedTransform == null)
        cachedTransform = transform;
      return cachedTransform;
    }
  }

  public bool IsEnabled { get; set; }

  protected void Awake()
  {
    cards = new List<Card>();
    IsEnabled = true;
  }

  /// <summary>
  /// Switches a column that is still waiting or spinning to the slower linear dramatic spin; a
  /// column that is stopping or has stopped keeps its current path.
  /// </summary>
  public void ActivateDramaticallyAnimation()
  {
    switch (currentState)
    {
      case RotationState.StartRotation:
        DramaticRotation();
        break;
      case RotationState.Rotation:
        DramaticRotation();
        break;
      case RotationState.Delay:
        DramaticRotation();
        break;
      case RotationState.FixedPosition:
      case RotationState.EndRotation:
      case RotationState.QuickRotation:
      case RotationState.DramaticRotation:
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  public void Animate(SlotColumn slotColumn)
  {
    Animate(slotColumn, false);
  }

  public void AnimateDramatically(SlotColumn slotColumn)
  {
    Animate(slotColumn, true);
  }

  /// <summary>
  /// The copy comes from the same prefab and takes the original's position, parent and scale, so it
  /// sits over the original.
  /// </summary>
  public Card CopyVisibleCardByIndex(int index)
  {
    Card card = GetVisibleCardByIndex(index);
    Card result = cardsFactory.CopyCard(card);

    Transform transformCard = card.CachedTransform;
    Transform transformResult = result.CachedTransform;

    transformResult.position = transformCard.position;
    transformResult.parent = transformCard.parent;
    transformResult.localScale = transformCard.localScale;

    return result;
  }

  public Card GetVisibleCardByIndex(int index)
  {
    if (currentState == RotationState.FixedPosition)
    {
      // The offset of one skips the buffer card, so index 0 is the first result row.
      return cards[index + 1];
    }
    else
    {
      throw new Exception(string.Format("Couldn't get active card in the {0} state", currentState));
    }
  }

  /// <summary>
  /// Builds the first resting column: one random card, the result cards, one random card.
  /// </summary>
  public void Initialize(SlotColumn column)
  {
    AddRandomCards(1);
    CreateCards(column);
    AddRandomCards(1);

    RepositionCards();
  }

  /// <summary>
  /// Cuts a running spin short with a quicker rotation; a column that is already stopping or
  /// stopped is left alone.
  /// </summary>
  public void Stop()
  {
    switch (currentState)
    {
      case RotationState.FixedPosition:
        break;
      case RotationState.StartRotation:
        QuickRotation();
        break;
      case RotationState.Rotation:
        QuickRotation();
        break;
      case RotationState.EndRotation:
        break;
      case RotationState.QuickRotation:
        break;
      case RotationState.DramaticRotation:
        break;
      case RotationState.Delay:
        QuickRotation();
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  protected void DramaticRotation()
  {
    currentState = RotationState.DramaticRotation;

    float targetPosition = GetRotationTargetPosition();

    // The tween starts from wherever the column is now, so switching mid-spin only covers the
    // distance left.
    float distance = Math.Abs(CachedTransform.localPosition.y - targetPosition);

    float overallCardsDistance = distance/cellHight;

    // The duration is in cards per second: 25.6 cards at speed 25.6 takes one second.
    float time = overallCardsDistance/dramaticRotationSpeed;

    UITweener.Method tweenMethod = UITweener.Method.Linear;

    currentCallback = EndRotation;
    Tween(targetPosition, time, tweenMethod);
  }

  /// <summary>
  /// A short ease-out overshoot lands exactly one strip length from the start; the sound depends on
  /// whether the result has a scatter.
  /// </summary>
  protected void EndRotation()
  {
    currentState = RotationState.EndRotation;

    float targetPosition = GetEndRotationTargetPosition();
    float time = 0.1f;
    UITweener.Method tweenMethod = UITweener.Method.EaseOut;

    if (generatedColumn.ContainsScatter)
    {
      AudioManager.PlaySound("fx-reel-stop-bonus");
    }
    else
    {
      AudioManager.PlaySound("reel-stop");
    }

    currentCallback = OnAnimationFinish;
    Tween(targetPosition, time, tweenMethod);
  }

  protected void QuickRotation()
  {
    currentState = RotationState.QuickRotation;

    float targetPosition = GetRotationTargetPosition();

    float distance = Math.Abs(CachedTransform.localPosition.y - targetPosition);

    float overallCardsDistance = distance/cellHight;

    float time = overallCardsDistance/rotationSpeed;

    UITweener.Method tweenMethod = UITweener.Method.EaseInOut;

    currentCallback = EndRotation;
    // A quarter of the normal duration. Called from Delay at y 0, it covers about 25.3 cards, so
    // at speed 25.6 it takes about 0.25 seconds.
    Tween(targetPosition, time/4.0f, tweenMethod);
  }

  protected void Rotation()
  {
    currentState = RotationState.Rotation;

    float targetPosition = GetRotationTargetPosition();

    float distance = Math.Abs(CachedTransform.localPosition.y - targetPosition);

    float overallCardsDistance = distance/cellHight;

    // Forward, with defaults 144 and 25: from 43.2 to -3643.2 is 3686.4, or 25.6 cells, which
    // takes 1 second at speed 25.6.
    float time = overallCardsDistance/rotationSpeed;

    UITweener.Method tweenMethod = UITweener.Method.EaseInOut;

    currentCallback = EndRotation;
    Tween(targetPosition, time, tweenMethod);
  }

  /// <summary>
  /// A short wind-up of 0.3 cell over 0.3 seconds, opposite to the spin, before the main rotation.
  /// </summary>
  protected void StartRotation()
  {
    currentState = RotationState.StartRotation;

    float targetPosition = GetStartRotationTargetPosition();

    currentCallback = Rotation;
    Tween(targetPosition, UP_OFFSET, UITweener.Method.EaseOut);
  }

  /// <summary>
  /// The parent changes before the scale is reset, and the panel is refreshed only when updatePanel
  /// is set.
  /// </summary>
  private void AddCardToGrid(Card card)
  {
    card.CachedTransform.parent = columnGrid;
    card.CachedTransform.localScale = Vector3.one;
    cards.Add(card);

    if (updatePanel)
    {
      card.UpdatePanel();
    }
  }

  private void AddRandomCards(int amount)
  {
    for (int i = 0; i < amount; i++)
    {
      Card card = cardsFactory.GetRandomCard();
      AddCardToGrid(card);
    }
  }

  private void Animate(SlotColumn slotColumn, bool dramatically)
  {
    if (IsEnabled)
    {
      GenerateCards(slotColumn, dramatically);
      ToStartPosition();
      // The coroutine runs the start delay, so Stop called during the delay skips the wind-up.
      StartCoroutine(Animation());
    }
    else
    {
      // A disabled column does not spin but still trims its cards and raises AnimationFinish, so a
      // controller counting finished columns still gets its event.
      OnAnimationFinish();
    }
  }

  private void AnimateScatters()
  {
    for (int i = 0; i < generatedColumn.Rows.Length; i++)
    {
      Card card = GetVisibleCardByIndex(i);
      Scatter scatter = card as Scatter;
      if (scatter != null)
      {
        scatter.ShowSpecialAnimation();
      }
    }
  }

  private IEnumerator Animation()
  {
    // Each frame the countdown checks the state; when Stop or the dramatic switch changes it, the
    // loop exits and StartRotation does not run.
    currentState = RotationState.Delay;

    float currentDelay = delay;

    while (currentDelay > 0 && currentState == RotationState.Delay)
    {
      currentDelay -= Time.deltaTime;
      yield return null;
    }

    if (currentState == RotationState.Delay)
    {
      StartRotation();
    }
  }

  private void CreateCards(SlotColumn column)
  {
    foreach (var row in column.Rows)
    {
      Card card = cardsFactory.GetCardByKey(row);
      AddCardToGrid(card);
    }

    // Kept as the source for scatter checks when the spin ends.
    generatedColumn = column;
  }

  private void GenerateCards(SlotColumn column, bool dramatically)
  {
    rotationCards = dramatically ? dramaticRotationCardsAmount : rotationCardsAmount;

    // The strip length counts every card passed: with 25 cards and 3 rows, 21 random cards, 3
    // result cards and 1 buffer are added after the 5 already shown.
    int randomCardsAmount = rotationCards - column.Rows.Length - 1;

    AddRandomCards(randomCardsAmount);
    CreateCards(column);
    AddRandomCards(1);

    // Cards are placed before the tween, so the new strip is laid out when motion starts.
    RepositionCards();
  }

  private string GetCardName(int number)
  {
    // Zero-padded to three digits, so index 7 is named "007".
    return number.ToString("D3");
  }

  private float GetEndRotationTargetPosition()
  {
    switch (direction)
    {
      case Direction.Forward:
        // Forward with defaults: -3643.2 + 43.2 = -3600, exactly 25 cells, so the card 25 places
        // ahead ends at y 0.
        return GetRotationTargetPosition() + cellHight*UP_OFFSET;
      case Direction.Backward:
        return GetRotationTargetPosition() - cellHight*UP_OFFSET;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  private float GetRotationTargetPosition()
  {
    switch (direction)
    {
      case Direction.Forward:
        // Forward: 43.2 - 144 × 25 - 86.4 = -3643.2, overshooting the final stop by the same 0.3
        // cell.
        return GetStartRotationTargetPosition() + (-cellHight*rotationCards - 2*cellHight*UP_OFFSET);
      case Direction.Backward:
        return GetStartRotationTargetPosition() - (- cellHight * rotationCards - 2 * cellHight * UP_OFFSET);
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  private float GetStartRotationTargetPosition()
  {
    switch (direction)
    {
      case Direction.Forward:
        // 0.3 of a cell, or 43.2 with the default height; the wind-up is above the start in
        // forward spins and below it in backward spins.
        return START_POSITION + cellHight*UP_OFFSET;
      case Direction.Backward:
        return START_POSITION - cellHight * UP_OFFSET;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  private void OnAnimationFinish()
  {
    // Trimming and the reset to y 0 happen together, so the kept cards end up where they stood at
    // the tween's end.
    StayOnlyVisibleCards(VISIBLE_CARDS);

    ToStartPosition();

    // Set before scatters are animated, because GetVisibleCardByIndex throws in any other state.
    currentState = RotationState.FixedPosition;

    if (generatedColumn.ContainsScatter)
    {
      AnimateScatters();
    }

    EventHandler handler = AnimationFinish;
    if (handler != null) handler(this, EventArgs.Empty);
  }

  private void RepositionCards()
  {
    switch (direction)
    {
      case Direction.Forward:
        RepositionForForwardDirection();
        break;
      case Direction.Backward:
        RepositionForBackwardDirection();
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  private void RepositionForBackwardDirection()
  {
    // The first five cards, the column shown before the spin, go at 0 to 4 cells. The middle cards
    // go at -1, -2 and so on. The last five go after them in reverse order. With 30 cards, indices
    // 5 to 24 take -1 to -20 and indices 29 down to 25 take -21 to -25, so card 25 reaches y 0
    // after the +3600 move.
    if (cards.Count >= VISIBLE_CARDS)
    {
      for (int i = 0; i < VISIBLE_CARDS; i++)
      {
        Card card = cards[i];
        card.CachedTransform.localPosition = new Vector3(0, i*cellHight, 0);
      }

      if (cards.Count > VISIBLE_CARDS)
      {
        int number = -1;
        for (int i = VISIBLE_CARDS; i < cards.Count - VISIBLE_CARDS; i++)
        {
          Card card = cards[i];
          card.CachedTransform.localPosition = new Vector3(0, number * cellHight, 0);
          number--;
        }

        for (int i = cards.Count - 1; i >= cards.Count - VISIBLE_CARDS; i--)
        {
          Card card = cards[i];
          card.CachedTransform.localPosition = new Vector3(0, number * cellHight, 0);
          number--;
        }
      }
    }
  }

  /// <summary>
  /// Each card sits one cell above the one before and is renamed by its index.
  /// </summary>
  private void RepositionForForwardDirection()
  {
    for (int i = 0; i < cards.Count; i++)
    {
      Card card = cards[i];
      card.CachedTransform.localPosition = new Vector3(0, i * cellHight, 0);
      card.gameObject.name = GetCardName(i);
    }
  }

  private void StayOnlyVisibleCards(int amount)
  {
    // Keeps the last amount cards in their current order; these are the buffer, result and buffer
    // cards of the strip.
    List<Card> visibleCards = new List<Card>();
    for (int i = amount; i > 0; i--)
    {
      Card card = cards[cards.Count - i];
      visibleCards.Add(card);
    }

    foreach (var card in cards)
    {
      if (!visibleCards.Contains(card))
      {
        // Card.Free deactivates the card and marks it free, returning it to the pool.
        card.Free();
      }
    }

    cards = visibleCards;

    RepositionCards();
  }

  private void ToStartPosition()
  {
    var localPosition = CachedTransform.localPosition;
    localPosition.y = START_POSITION;
    // cachedTransform is set by the CachedTransform read above.
    cachedTransform.localPosition = localPosition;
  }

  private void Tween(float target, float time, UITweener.Method method)
  {
    Vector3 localPosition = CachedTransform.localPosition;
    localPosition.y = target;

    // The duration is never below 0.01 seconds, even when the column is already at its target.
    if (time < 0.01f)
    {
      time = 0.01f;
    }

    // Begin reuses the column's TweenPosition, so a new tween replaces one still running.
    TweenPosition tween = TweenPosition.Begin(gameObject, time, localPosition);
    tween.method = method;
    tween.ignoreTimeScale = false;

    // The finish handler is attached only once; each step goes through currentCallback.
    if (tween.onFinished.Count == 0)
    {
      EventDelegate.Set(tween.onFinished, TweenFinish);
    }
  }

  private void TweenFinish()
  {
    if (currentCallback != null)
    {
      currentCallback();
    }
  }
}
