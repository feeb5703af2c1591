using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes its object around its local position, strongest at first and calming to rest.
/// </summary>
public class Shake : MonoBehaviour
{
	public void ShakeIt(float duration, float strength)
	{
		StopAllCoroutines();
		StartCoroutine(Shaking(duration, strength));
	}

	private IEnumerator Shaking(float duration, float strength)
	{
		Transform transformCached = transform;
		Vector3 origin = transformCached.localPosition;

		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			float amplitude = strength * (1 - time / duration);
			transformCached.localPosition = origin + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
			yield return null;
		}

		transformCached.localPosition = origin;
	}
}
