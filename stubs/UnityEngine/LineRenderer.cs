// Stand-in for UnityEngine.LineRenderer: a polyline with widths and colours.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];

		public LineRenderer()
		{
			useWorldSpace = true;
		}

		public bool useWorldSpace { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public Color startColor { get; set; }
		public Color endColor { get; set; }

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[count];
			System.Array.Copy(m_positions, p, System.Math.Min(count, m_positions.Length));
			m_positions = p;
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		/// <summary>
		/// Bounds here enclose the points alone, with no allowance for line width, unlike Unity,
		/// whose bounds cover the built line mesh.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				if (m_positions.Length == 0)
					return new Bounds(transform.position, Vector3.zero);
				List<Vector3> l = new List<Vector3>();
				foreach (Vector3 p in m_positions)
					l.Add(useWorldSpace ? p : transform.TransformPoint(p));
				Vector3 min = l[0], max = l[0];
				foreach (Vector3 p in l)
				{
					min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
					max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
				}
				return Engine.WorldBounds(null, min, max);
			}
		}
	}
}
