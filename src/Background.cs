/*
 * Cross-fades between a free-spin background sprite and a plain one. SetFreeSpinMode enables both
 * sprites and starts two opposite alpha tweens, so one fades in while the other fades out.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
  
    [SerializeField]
    protected UISprite freeSpinBackground;
    
    [SerializeField]
    protected UISprite simpleBackground;

    public void SetFreeSpinMode(bool freeSpin)
    {
        if (freeSpinBackground != null)
        {
            freeSpinBackground.enabled = true;
            simpleBackground.enabled = true;
            
            if (freeSpin)
            {
                // Setting from after Begin fixes where each tween starts. For example, freeSpin
                // true always fades the free-spin sprite from 0 to 1 and the plain one from 1 to
                // 0, whatever alphas they had before.
                var freeSpinTweener = TweenAlpha.Begin(freeSpinBackground.gameObject, 1.0f, 1.0f);
                freeSpinTweener.from = 0.0f;
    
                var simpleTweener = TweenAlpha.Begin(simpleBackground.gameObject, 1.0f, 0.0f);
                simpleTweener.from = 1.0f;
            }
            else
            {
                var freeSpinTweener = TweenAlpha.Begin(freeSpinBackground.gameObject, 1.0f, 0.0f);
                freeSpinTweener.from = 1.0f;
    
                var simpleTweener = TweenAlpha.Begin(simpleBackground.gameObject, 1.0f, 1.0f);
                simpleTweener.from = 0.0f;
            }
        }
    }
}
