/*
 * A card that also has extra particle systems, which ShowSpecialAnimation plays together with
 * their children.
 */
using UnityEngine;

public class Scatter : Card
{
  [SerializeField]
  protected ParticleSystem[] specialParticles;

  public void ShowSpecialAnimation()
  {
    foreach (var particleSystemm in specialParticles)
    {
      particleSystemm.Play(true);
    }
  }
}
