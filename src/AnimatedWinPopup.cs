/*
 * Shows a win splash with an amount. Show activates the view, puts the value on the odometer,
 * plays the sound and the animation, then starts Wait, which sleeps for the clip's length and
 * calls Hide. HideCoroutine clears IsShown, raises Hided, fades the sound over half a second and
 * deactivates the view one second later. IsShown makes a repeated Show or Hide do nothing.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class AnimatedWinPopup : MonoBehaviour
{
    [SerializeField]
    protected Animation animator;

    [SerializeField]
    protected ResizebleOdometer odometer;

    [SerializeField]
    protected string soundKey;

    [SerializeField]
    protected GameObject view;

    public event Action Hided;

    public bool IsShown { get; set; }

    public virtual void Hide()
    {
        this.StartCoroutine(this.HideCoroutine());
    }

    public virtual void Show(long value)
    {
        if (!this.IsShown)
        {
            // Stops a HideCoroutine that may still be waiting, so a hide from an earlier showing
            // can't deactivate the view after this show.
            this.StopAllCoroutines();

            this.IsShown = true;

            this.view.SetActive(true);
            if (this.odometer != null)
            {
                this.odometer.ShowNumber(value);
            }

            AudioManager.PlaySound(this.soundKey);
            if (this.animator != null)
            {
                // The clip length is read before playing, and Wait uses it to hide the splash once
                // the animation ends; with no animator the splash stays until Hide is called.
                float time = this.animator.clip.length;
                this.animator.Play();
                this.StartCoroutine(this.Wait(time));
            }
        }
    }

    protected void OnHided()
    {
        Action handler = this.Hided;
        if (handler != null) handler();
    }

    private IEnumerator HideCoroutine()
    {
        if (this.IsShown)
        {
            this.IsShown = false;

            // Hided fires before the fade and the one-second wait, so listeners hear of it while
            // the view is still visible.
            this.OnHided();
            MasterAudio.FadeOutAllOfSound(this.soundKey, 0.5f);
            yield return new WaitForSeconds(1);

            this.view.SetActive(false);
        }
    }

    protected IEnumerator Wait(float time)
    {
        yield return new WaitForSeconds(time);
        this.Hide();
    }
}
