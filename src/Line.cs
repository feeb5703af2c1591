/*
 * Draws an animated win line through a set of points as a pooled object. Draw splits the points
 * into segments weighted by length and starts a tween. The tween drives Progress from its current
 * value to 1, and each change redraws the line up to that fraction of its total length. A particle
 * effect follows the line's tip, and end textures and an optional win label are shown with it.
 * Free resets everything so the object can be drawn again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class Line : MonoBehaviour, IPoolable
{
	[SerializeField]
	protected Transform endTexture;
	[SerializeField]
	protected LineFx lineFxPrefab;

	[SerializeField]
	protected Material lineMaterial;

	[SerializeField]
	protected UILabel winLabel;

	[SerializeField]
	protected Transform startTexture;

	[SerializeField]
	protected float lineWidth = 25;

	[SerializeField]
	protected int renderQueue = 3000;

	/// <summary>
	/// The reference screen height used to scale the line width.
	/// </summary>
	private const float SCREEN_HEIGHT = 1536f;

	private VectorLine line;
	private LineFx lineFx;

	private List<Segment> lineSegments;
	private float progress;
	private TweenLineProgress tween;

	public float Progress
	{
		get { return progress; }
		set
		{
			// Redraws only on a real change, so repeated equal values from the tween cost nothing.
			if (Math.Abs(progress - value) > float.Epsilon)
			{
				progress = value;
				Draw(progress);
			}
		}
	}

	public bool Reverce { get; set; }

	public bool FreeToUse { get; private set; }

	public GameObject Prefab { get; set; }

	public void Use()
	{
		if (tween != null)
		{
			// Rewinds the tween left over from the last use before the line is shown again.
			tween.ResetToBeginning();
		}

		if (line != null)
		{
			line.active = true;
		}

		if (lineFx != null)
		{
			lineFx.Show();
		}

		FreeToUse = false;
	}

	protected void Awake()
	{
		lineMaterial.renderQueue = renderQueue;
	}

	protected void OnDestroy()
	{
		VectorLine.Destroy(ref line);

		if (lineFx != null)
		{
			Destroy(lineFx.gameObject);
			lineFx = null;
		}
	}

	public void Draw(Vector3[] positions, float time, string text = null)
	{
		if (Reverce)
		{
			// Array.Reverse works in place, so the caller's array is reversed too.
			Array.Reverse(positions);
		}

		// Segments must exist before the tween starts, because a zero-length tween samples at
		// once, which sets Progress and redraws.
		Initialize(positions);

		tween = TweenLineProgress.Begin(this, time, 1);
		tween.method = UITweener.Method.EaseIn;
		tween.ignoreTimeScale = false;

		SetWinLabel(positions, text);
		SetTextures(positions);
	}

	public void Free()
	{
		// The tween is stopped first so it cannot set Progress again. Progress then goes back to 0
		// because the next tween starts from the current Progress.
		DisableTween();
		Progress = 0;
		DisableLine();
		DisableWinLabel();
		DisableTextures();

		FreeToUse = true;
	}

	private void DisableLine()
	{
		if (line != null)
		{
			// The line is collapsed onto two points at a far negative x before being hidden.
			line.Resize(new[] { new Vector3(-20000, 0, 0), new Vector3(-20001, 0, 0) });
			line.active = false;
		}

		if (lineFx != null)
		{
			lineFx.Hide();
		}
	}

	private void DisableTextures()
	{
		startTexture.gameObject.SetActive(false);
		endTexture.gameObject.SetActive(false);
	}

	private void DisableTween()
	{
		if (tween != null)
		{
			tween.enabled = false;
		}
	}

	private void DisableWinLabel()
	{
		if (winLabel != null)
		{
			winLabel.gameObject.SetActive(false);
		}
	}

	private void Draw(float persent)
	{
		// A progress of 0 draws nothing, so resetting to 0 in Free leaves the line untouched.
		if (persent > 0)
		{
			DrawTexture(persent);

			var linePoints = GetLinePoints(persent);

			if (linePoints.Count > 0)
			{
				RepositionEndElement(linePoints[linePoints.Count - 1]);

				// The VectorLine is created on the first positive progress and only resized on
				// later draws.
				if (line == null)
				{
					// The width scales with the screen's shorter side. For example, with a
					// lineWidth of 25 on a 1920 by 1080 screen, the width is 25 * 1080 / 1536,
					// about 17.6.
					var screenSize = GetScreenSize();
					var width = lineWidth * screenSize.y / SCREEN_HEIGHT;
					line = new VectorLine("line", linePoints.ToArray(), lineMaterial, width, LineType.Continuous, Joins.Weld) { layer = 9 };
				}
				else
				{
					line.Resize(linePoints.ToArray());
					line.Draw3D();
				}
			}
		}
	}

	private void DrawTexture(float persent)
	{
		startTexture.gameObject.SetActive(persent > 0);
		// The end texture appears only once the line is past 98 percent.
		endTexture.gameObject.SetActive(persent > 0.98f);
	}

	/// <summary>
	/// Walks segments until their accumulated weight passes the fraction and adds an interpolated
	/// final point. With weights 0.25 and 0.75 and a fraction of 0.5, both start points are added,
	/// then the point one third along the second segment (0.25 / 0.75). When the weights never
	/// exceed the fraction, the last segment's end point is added instead.
	/// </summary>
	private List<Vector3> GetLinePoints(float persent)
	{
		var result = new List<Vector3>();
		var passedLenght = 0f;

		foreach (var segment in lineSegments)
		{
			passedLenght += segment.Weight;
			result.Add(segment.StartPoint);

			if (passedLenght > persent)
			{
				var passedSegmentsLenght = passedLenght - segment.Weight;
				var currentSegmentLenght = persent - passedSegmentsLenght;
				var lerpValue = currentSegmentLenght / segment.Weight;
				var lastPoint = segment.GetLerpPoint(lerpValue);

				result.Add(lastPoint);

				break;
			}
		}

		if (passedLenght <= persent)
		{
			var lastPoint = lineSegments[lineSegments.Count - 1].EndPoint;
			result.Add(lastPoint);
		}

		return result;
	}

	private Vector2 GetScreenSize()
	{
		var screenSize = NGUITools.screenSize;
		return new Vector2(Mathf.Max(screenSize.x, screenSize.y), Mathf.Min(screenSize.x, screenSize.y));
	}

	/// <summary>
	/// Each weight is the segment's share of the total length, so the weights together cover the
	/// whole line as fractions from 0 to 1.
	/// </summary>
	private void Initialize(Vector3[] positions)
	{
		var totalLenght = 0f;
		lineSegments = new List<Segment>();

		for (int i = 0; i < positions.Length - 1; i++)
		{
			var currentSegment = new Segment(positions[i], positions[i + 1]);

			totalLenght += currentSegment.Length;
			lineSegments.Add(currentSegment);
		}

		foreach (var currentSegment in lineSegments)
		{
			currentSegment.Weight = currentSegment.Length / totalLenght;
		}
	}

	/// <summary>
	/// The particle effect is created lazily as a child on first use and then moved to the line's
	/// tip.
	/// </summary>
	private void RepositionEndElement(Vector3 position)
	{
		if (lineFxPrefab != null)
		{
			if (lineFx == null)
			{
				GameObject go = NGUITools.AddChild(gameObject, lineFxPrefab.gameObject);
				go.layer = lineFxPrefab.gameObject.layer;
				lineFx = go.GetComponent<LineFx>();
				lineFx.Show();
			}

			lineFx.CachedTransform.position = position;
		}
	}

	private void SetTextures(Vector3[] positions)
	{
		startTexture.position = positions[0];
		endTexture.position = positions[positions.Length - 1];
	}

	private void SetWinLabel(Vector3[] positions, string text)
	{
		if (winLabel != null && text != null)
		{
			winLabel.gameObject.SetActive(true);
			winLabel.text = text;

			// The label sits on the middle point by index; for 5 points that is index 2.
			var middleIndex = positions.Length / 2;
			var middlePoint = positions[middleIndex];

			winLabel.cachedTransform.position = middlePoint;
		}
	}

	/// <summary>
	/// One straight piece of the line, with its length and its weight as a fraction of the total
	/// line.
	/// </summary>
	private class Segment
	{
		public Segment(Vector3 startPoint, Vector3 endPoint)
		{
			StartPoint = startPoint;
			EndPoint = endPoint;
			Length = (endPoint - startPoint).magnitude;
		}

		public Vector3 EndPoint { get; private set; }
		public float Length { get; private set; }
		public Vector3 StartPoint { get; private set; }
		public float Weight { get; set; }

		public Vector3 GetLerpPoint(float lerpValue)
		{
			return Vector3.Lerp(StartPoint, EndPoint, lerpValue);
		}
	}
}
