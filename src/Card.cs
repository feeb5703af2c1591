/*
 * A reel symbol that can be pooled. Use shows it and Free hides it and marks it reusable. Setting
 * Animated starts or stops a scale pulse and the optional particle effect.
 */
using UnityEngine;

public class Card : MonoBehaviour, IPoolable {

  [SerializeField]
  protected ParticleSystem particle;

  private bool animated;
  private Transform cachedTransform;
  private UISprite[] sprites;
  private TweenScale tween;

  /// <summary>
  /// Only a real change of value starts or stops the animation, so setting the same value twice
  /// does nothing.
  /// </summary>
  public bool Animated
  {
    get { return animated; }
    set
    {
      if (animated != value)
      {
        animated = value;
        if (animated) StartAnimation();
        else StopAnimation();
      }
    }
  }

  public Transform CachedTransform
  {
    get
    {
      if (cachedTransform == null) cachedTransform = transform;
      return cachedTransform;
    }
  }

  /// <summary>
  /// True after Free and false after Use; the pool reads it to find reusable cards.
  /// </summary>
  public bool FreeToUse { get; private set; }
  public GameObject Prefab { get; set; }

  public virtual void Use()
  {
    gameObject.SetActive(true);
    FreeToUse = false;
  }

  protected void Awake()
  {
    // Inactive children are included, so sprites that are hidden now still get UpdatePanel calls
    // later.
    sprites = GetComponentsInChildren<UISprite>(true);
  }

  public void Free()
  {
    StopAnimation();
    // The field is set directly because StopAnimation has already run; the next Animated = true
    // then counts as a change.
    animated = false;
    gameObject.SetActive(false);
    FreeToUse = true;
  }

  public void UpdatePanel()
  {
    foreach (var sprite in sprites)
    {
      // Run after the card is reparented, so each sprite picks up its new parent.
      sprite.ParentHasChanged();
    }
  }

  protected void StopAnimation()
  {
    if (tween != null)
    {
      tween.enabled = false;
      // The scale is reset to one so a pulse stopped partway does not leave the card enlarged.
      tween.cachedTransform.localScale = Vector3.one;
    }

    if (particle != null) particle.Stop(true);
  }

  private void StartAnimation()
  {
    // Scales to 1.15 over 0.5 seconds and back (ping-pong), and follows the game's time scale.
    tween = TweenScale.Begin(gameObject, 0.5f, Vector3.one * 1.15f);
    tween.style = UITweener.Style.PingPong;
    tween.ignoreTimeScale = false;

    if (particle != null) particle.Play(true);
  }
}
