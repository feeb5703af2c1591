/*
 * Picks a quality level once, when the unique instance awakes, from the larger screen side and
 * system memory. For example, 1920x1080 gives level 2, 1280x720 with 1024 MB gives 1, and 640x480
 * gives 0.
 */
using UnityEngine;

public class QualityManager : BaseGenericSingleton<QualityManager>
{
    protected override void UniqueAwake()
    {
        base.UniqueAwake();

        int maxSide = Mathf.Max(Screen.width, Screen.height);
        if (maxSide > 1400)
        {
            QualitySettings.SetQualityLevel(2);
        }
        else if (maxSide > 680 && SystemInfo.systemMemorySize > 600)
        {
            QualitySettings.SetQualityLevel(1);
        }
        else
        {
            QualitySettings.SetQualityLevel(0);
        }
    }
}
