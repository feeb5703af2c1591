// Stand-in for the iTween plug-in: the camera fade object, whose alpha fades over scaled engine time.
using UnityEngine;

public class iTween : MonoBehaviour
{
	private static iTween cameraFade;

	/// <summary>Opacity of the fade, 0 (clear) to 1 (covered).</summary>
	public float alpha;

	private float from, to, duration, elapsed;

	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade").AddComponent<iTween>();
		}
		return cameraFade.gameObject;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		if (cameraFade != null)
		{
			cameraFade.from = cameraFade.alpha;
			cameraFade.to = amount;
			cameraFade.duration = time;
			cameraFade.elapsed = 0;
		}
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		alpha = duration <= 0 || elapsed >= duration ? to : from + (to - from) * elapsed / duration;
	}
}
