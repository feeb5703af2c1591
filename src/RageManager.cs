/*
 * Runs rage mode. While the component is enabled, Update spawns a pair of fruits from the particle
 * emitters at every RageDelayInterval. ActivateRageMode enables it, announces it through
 * MODE_BONUS_ENTER and schedules the turn-off after RageDuration. A bomb entering bonus mode ends
 * it early, and every turn-off broadcasts MODE_BONUS_EXIT.
 */
using UnityEngine;

public class RageManager : Singleton<RageManager>
{
    public ParticleSystem ParticleLeft;
    public ParticleSystem ParticleRight;

    /// <summary>
    /// Both directions point upward. Fruit from the right emitter get directionLeft and fruit from
    /// the left emitter get directionRight, so the two streams cross.
    /// </summary>
    private Vector3 directionLeft = new Vector3(-0.75f, 0.5f, 0);
    private Vector3 directionRight = new Vector3(0.75f, 0.5f, 0);

    private Transform particleLeftTransform;
    private Transform particleRightTransform;
    private GameObject gameObjectCached;
    private float timer;

    private void Start()
    {
        particleLeftTransform = ParticleLeft.transform;
        particleRightTransform = ParticleRight.transform;
        gameObjectCached = gameObject;
        Messenger<Fruit.FruitType, string>.AddListener(Events.MODE_BONUS_ENTER, ModeBonusEnter);
        // Update stays off until ActivateRageMode enables the component.
        enabled = false;
    }

    private void OnDestroy()
    {
        Messenger<Fruit.FruitType, string>.RemoveListener(Events.MODE_BONUS_ENTER,
            ModeBonusEnter);
    }

    private void ModeBonusEnter(Fruit.FruitType fruitType, string label)
    {
        // Only a bomb ends an active rage early. The RAGE broadcast sent by this class also
        // arrives here and is ignored.
        if (fruitType == Fruit.FruitType.BOMB && enabled)
        {
            DeactivateRageModeSilent();
        }
    }

    public void ActivateRageMode()
    {
        AudioManager.PlaySound(Const.SOUND_RAGE_IN);
        enabled = true;
        Messenger<Fruit.FruitType, string>.Broadcast(Events.MODE_BONUS_ENTER, Fruit.FruitType.RAGE, Const.RAGE);
        ParticleLeft.Play();
        ParticleRight.Play();
        // The call is tied to this GameObject so that LeanTween.cancel, here for a later rage or in
        // DeactivateRageModeSilent, can drop it.
        LeanTween.cancel(gameObjectCached);
        LeanTween.delayedCall(gameObjectCached, Preferences.Instance.RageDuration, RageModeTurnOff);
    }

    private void RageModeTurnOff()
    {
		AudioManager.PlaySound(Const.SOUND_RAGE_OUT);
        RageModeTurnOffSilent();
    }

    private void RageModeTurnOffSilent()
    {
        Messenger<Fruit.FruitType>.Broadcast(Events.MODE_BONUS_EXIT, Fruit.FruitType.RAGE);
        ParticleLeft.Stop();
        ParticleRight.Stop();
        enabled = false;
    }

    public void DeactivateRageModeSilent()
    {
        LeanTween.cancel(gameObjectCached);
        RageModeTurnOffSilent();
    }

    private void Update()
    {
        // Leftover time is carried over. With an interval of 0.5 and timer at 0.52, the next frame
        // subtracts 0.5 to leave 0.02 and spawns a pair. Nothing clears timer between rage
        // periods.
        if (timer < Preferences.Instance.RageDelayInterval)
        {
            timer += Time.deltaTime;
        }
        else
        {
            timer -= Preferences.Instance.RageDelayInterval;
            CreateFruit(particleRightTransform.position, directionLeft);
            CreateFruit(particleLeftTransform.position, directionRight);
        }
    }

    private void CreateFruit(Vector3 position, Vector3 direction)
    {
        var fruitName = FruitManager.Instance.GetRandomNameFruit();
        var go = PathologicalGames.PoolManager.Pools[Const.FRUITS].Spawn(fruitName);
        var fruit = go.GetComponent<Fruit>();

        go.position = new Vector3(position.x, position.y, FruitManager.Instance.GetZ());

        fruit.ProjectorTransform.localPosition = ProjectorHelper.Adjust(fruit.ProjectorTransform.localPosition,
            go.position);
        // Velocity is zeroed because a pooled fruit may still carry motion from its last use. The
        // impulse strength is a random value between RageForceKickMin and RageForceKickMax.
        go.GetComponent<Rigidbody>().velocity = Vector3.zero;
        go.GetComponent<Rigidbody>()
          .AddForce(direction*Random.Range(Preferences.Instance.RageForceKickMin, Preferences.Instance.RageForceKickMax), ForceMode.Impulse);
    }
}
