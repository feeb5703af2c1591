// Stand-in for NGUI: the widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIDrawCall, UIRoot); they keep the values the scripts set.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform
	{
		get { return transform; }
	}
}

public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);

	/// <summary>Nothing is laid out here, so there is nothing to refresh.</summary>
	public virtual void ParentHasChanged()
	{
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}

public class UIPanel : UIRect
{
	public UIDrawCall.Clipping clipping;

	public Vector4 baseClipRegion;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
