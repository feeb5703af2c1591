// Stand-in for the Vectrosity plug-in: VectorLine keeps its points and flags; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool active = true;
		public int layer;

		/// <summary>Times Draw3D ran.</summary>
		public int drawCount;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points3 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
		}

		public void Resize(Vector3[] points)
		{
			points3 = points;
		}

		public void Draw3D()
		{
			drawCount++;
		}

		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}
	}
}
