/*
 * Win popup closed by ButtonClick rather than Hide, which does nothing here. Show plays the named
 * show clip and still starts Wait, but its call to Hide has no effect, so the popup stays until
 * the button is pressed. ButtonClick stops all coroutines and runs this class's HideCoroutine:
 * hiding sound, hide clip, sound fade over the clip length, then the view is deactivated and Hided
 * is raised.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class PopupWithButton : AnimatedWinPopup
{
    [SerializeField]
    protected string hideAnimationClipName;

    [SerializeField]
    protected string showAnimationClipName;

    [SerializeField]
    protected string soundKeyForHiding = "PopupHiding";

    public void ButtonClick()
    {
        if (this.IsShown)
        {
            this.IsShown = false;
            this.StopAllCoroutines();
            this.StartCoroutine(this.HideCoroutine());
        }
    }

    #region Overrides of AnimatedWinPopup

    public override void Show(long value)
    {
        if (!this.IsShown)
        {
            this.IsShown = true;

            this.view.SetActive(true);
            if (this.odometer != null)
            {
                this.odometer.ShowNumber(value);
            }

            AudioManager.PlaySound(this.soundKey);
            if (this.animator != null)
            {
                // Uses the named show clip instead of the default clip.
                float time = this.animator[this.showAnimationClipName].length;
                this.animator.Play(this.showAnimationClipName);
                this.StartCoroutine(this.Wait(time));
            }
        }
    }

    public override void Hide()
    {
    }

    #endregion

    /// <summary>
    /// Declares its own HideCoroutine, separate from the base one. Hided is raised only after the
    /// view is deactivated. With no animator the wait is zero seconds, so the view is deactivated
    /// on the next frame.
    /// </summary>
    protected IEnumerator HideCoroutine()
    {
        // An empty key skips the hiding sound; the default key is "PopupHiding".
        if (!string.IsNullOrEmpty(this.soundKeyForHiding))
        {
            AudioManager.PlaySound(this.soundKeyForHiding);
        }

        float time = 0;
        if (this.animator != null)
        {
            time = this.animator[this.hideAnimationClipName].length;
            this.animator.Play(this.hideAnimationClipName);
        }

        MasterAudio.FadeOutAllOfSound(this.soundKey, time);
        yield return new WaitForSeconds(time);

        this.view.SetActive(false);
        this.OnHided();
    }
}
