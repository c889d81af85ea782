/*
 * Splits a simple polygon, given as 2D points, into triangles by ear clipping and returns a flat
 * array of point indices, three per triangle. Triangulate first puts the indices in clockwise
 * order using signed_area. It then walks the remaining ring and cuts off each corner that is_ear
 * accepts, until three vertices remain.
 */
using System.Collections.Generic;

using UnityEngine;

// Ear clipping of a simple polygon into triangle indices, wound clockwise (front faces for the Gui3d camera).
public class Triangulator
{
	private Vector2[] m_aPoints = null;

	public Triangulator(Vector2[] aPoints)
	{
		m_aPoints = aPoints;
	}

	public int[] Triangulate()
	{
		List<int> aTriangles = new List<int>();
		int iCount = m_aPoints.Length;
		// Fewer than three points give an empty array.
		if (iCount < 3) { return aTriangles.ToArray(); }

		List<int> aPolygon = new List<int>();
		// The shoelace area is positive for counterclockwise input (y up). Counterclockwise rings
		// are walked in reverse, so every later test can assume clockwise order.
		bool bClockwise = signed_area() < 0.0f;
		for (int i = 0; i < iCount; i++)
		{
			aPolygon.Add(bClockwise ? i : iCount - 1 - i);
		}

		int iCurrent = 0;
		int iMisses = 0;
		// iMisses counts corners rejected in a row. A full lap without an ear, for example on a
		// self-intersecting ring, stops the loop, and the leftover vertices then emit no triangle.
		while (aPolygon.Count > 3 && iMisses < aPolygon.Count)
		{
			int iSize = aPolygon.Count;
			int iPrev = aPolygon[(iCurrent + iSize - 1) % iSize];
			int iVertex = aPolygon[iCurrent];
			int iNext = aPolygon[(iCurrent + 1) % iSize];
			// Example: the square (0,0),(1,0),(1,1),(0,1) is counterclockwise, so the ring is
			// 3,2,1,0. The first corner gives triangle 0,3,2, which leaves 2,1,0 for the final
			// triangle.
			if (is_ear(iPrev, iVertex, iNext, aPolygon))
			{
				aTriangles.Add(iPrev);
				aTriangles.Add(iVertex);
				aTriangles.Add(iNext);
				aPolygon.RemoveAt(iCurrent);
				iMisses = 0;
			}
			else
			{
				iCurrent++;
				iMisses++;
			}
			// After a removal the next vertex slides into iCurrent, so the modulo is only needed
			// to wrap past the end.
			iCurrent %= aPolygon.Count;
		}
		if (aPolygon.Count == 3)
		{
			aTriangles.Add(aPolygon[0]);
			aTriangles.Add(aPolygon[1]);
			aTriangles.Add(aPolygon[2]);
		}
		return aTriangles.ToArray();
	}

	private float signed_area()
	{
		float fArea = 0.0f;
		for (int i = 0; i < m_aPoints.Length; i++)
		{
			Vector2 v2A = m_aPoints[i];
			Vector2 v2B = m_aPoints[(i + 1) % m_aPoints.Length];
			fArea += v2A.x * v2B.y - v2B.x * v2A.y;
		}
		return fArea * 0.5f;
	}

	private static float cross(Vector2 v2A, Vector2 v2B, Vector2 v2C)
	{
		return (v2B.x - v2A.x) * (v2C.y - v2A.y) - (v2B.y - v2A.y) * (v2C.x - v2A.x);
	}

	private bool is_ear(int iPrev, int iVertex, int iNext, List<int> aPolygon)
	{
		Vector2 v2A = m_aPoints[iPrev];
		Vector2 v2B = m_aPoints[iVertex];
		Vector2 v2C = m_aPoints[iNext];
		// A positive cross product is a left turn, which in a clockwise ring is a reflex corner.
		// Collinear corners pass.
		if (cross(v2A, v2B, v2C) > 0.0f) { return false; }
		for (int i = 0; i < aPolygon.Count; i++)
		{
			int iIndex = aPolygon[i];
			if (iIndex == iPrev || iIndex == iVertex || iIndex == iNext) { continue; }
			Vector2 v2P = m_aPoints[iIndex];
			// A point is blocking only if it is strictly negative against all three edges, that is
			// strictly inside the clockwise triangle. Points lying on an edge do not block the
			// ear.
			if (cross(v2A, v2B, v2P) < 0.0f && cross(v2B, v2C, v2P) < 0.0f && cross(v2C, v2A, v2P) < 0.0f)
			{
				return false;
			}
		}
		return true;
	}
}
