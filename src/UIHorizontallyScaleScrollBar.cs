using UnityEngine;

/// <summary>
/// A bar filled by scaling its transform horizontally; values past 1 show as full.
/// </summary>
public class UIHorizontallyScaleScrollBar : MonoBehaviour
{
    private float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = value;
            Vector3 scale = transform.localScale;
            scale.x = Mathf.Clamp01(value);
            transform.localScale = scale;
        }
    }
}
