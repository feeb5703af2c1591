/*
 * Drives a loading bar from ScenesManager.LevelLoadingProgress and fills it on its own while real
 * progress lags. Start subscribes to LevelLoaded, which removes the splash, and keeps the object
 * alive across scene loads until then.
 */
using UnityEngine;

public class LoadingSplashScreenController : MonoBehaviour
{
    private const float FAKE_PROGRESS_DELTA = 0.003f;

    [SerializeField]
    protected UIHorizontallyScaleScrollBar scrollBar;

    private ScenesManager scenesManager;

    protected void FixedUpdate()
    {
        if (this.scrollBar.Value <= 1.0f)
        {
            float progress = 0;
            if (this.scenesManager != null)
            {
                progress = this.scenesManager.LevelLoadingProgress;
            }

            if (progress > this.scrollBar.Value)
            {
                this.scrollBar.Value = progress;
            }
            else if (this.scrollBar.Value - progress < 0.3f)
            {
                this.scrollBar.Value += FAKE_PROGRESS_DELTA;
            }
            else
            {
                this.scrollBar.Value += FAKE_PROGRESS_DELTA / 20;
            }
         }
    }

    protected void Start()
    {
        this.scenesManager = ScenesManager.Instance;
        this.scenesManager.LevelLoaded += this.ScenesManager_LevelLoaded;

        DontDestroyOnLoad(this.gameObject);
    }

    protected void OnDestroy()
    {
        if (this.scenesManager != null)
        {
            this.scenesManager.LevelLoaded -= this.ScenesManager_LevelLoaded;
        }
    }

    private void ScenesManager_LevelLoaded()
    {
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
