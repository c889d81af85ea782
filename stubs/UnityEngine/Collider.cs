// Stand-in for UnityEngine.Collider, BoxCollider and MeshCollider: ray hits in world space.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Intersect(ray.origin, ray.direction.normalized, maxDistance, out hitInfo);
		}

		/// <summary>
		/// Colliders that don't override this, meaning all but BoxCollider and MeshCollider here,
		/// never report a hit in this stub. Unity tests each collider type against its own shape.
		/// </summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		internal void ToLocal(Vector3 origin, Vector3 direction, out Vector3 lo, out Vector3 ld)
		{
			lo = transform.InverseTransformPoint(origin);
			ld = transform.InverseTransformPoint(origin + direction) - lo;
		}

		internal void Fill(ref RaycastHit hit, Vector3 origin, Vector3 direction, float t, Vector3 localNormal)
		{
			hit.m_collider = this;
			hit.distance = t;
			hit.point = origin + direction * t;
			Vector3 a = transform.TransformPoint(Vector3.zero);
			hit.normal = (transform.TransformPoint(localNormal) - a).normalized;
		}

		internal static float Get(Vector3 v, int i)
		{
			return i == 0 ? v.x : (i == 1 ? v.y : v.z);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public BoxCollider()
		{
			size = Vector3.one;
			center = Vector3.zero;
		}

		public Vector3 size { get; set; }
		public Vector3 center { get; set; }

		public override Bounds bounds
		{
			get { return Engine.WorldBounds(transform, center - size * 0.5f, center + size * 0.5f); }
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 lo, ld;
			ToLocal(origin, direction, out lo, out ld);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 2;
			float sign = -1f;
			for (int i = 0; i < 3; i++)
			{
				float o = Get(lo, i), d = Get(ld, i), a = Get(min, i), b = Get(max, i);
				if (Math.Abs(d) < 1e-12)
				{
					if (o < a - 1e-6f || o > b + 1e-6f)
						return false;
					continue;
				}
				float t1 = (a - o) / d, t2 = (b - o) / d;
				float s = -1f;
				if (t1 > t2)
				{
					float x = t1; t1 = t2; t2 = x;
					s = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
					sign = s;
				}
				tmax = Math.Min(tmax, t2);
			}
			if (tmax < tmin || tmin < 0f || tmin > maxDistance)
				return false;
			Vector3 n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			Fill(ref hit, origin, direction, tmin, n);
			return true;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null)
					return base.bounds;
				Bounds b = sharedMesh.bounds;
				return Engine.WorldBounds(transform, b.min, b.max);
			}
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (sharedMesh == null)
				return false;
			Vector3 lo, ld;
			ToLocal(origin, direction, out lo, out ld);
			Vector3[] v = sharedMesh.rawVertices;
			Vector2[] uv = sharedMesh.rawUv;
			int[] tri = sharedMesh.rawTriangles;
			float best = float.PositiveInfinity;
			int bestTri = -1;
			float bu = 0f, bv = 0f;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 p0 = v[tri[i]], e1 = v[tri[i + 1]] - p0, e2 = v[tri[i + 2]] - p0;
				Vector3 p = Cross(ld, e2);
				float det = Dot(e1, p);
				if (Math.Abs(det) < 1e-12)
					continue;
				float inv = 1f / det;
				Vector3 s = lo - p0;
				float u = Dot(s, p) * inv;
				if (u < 0f || u > 1f)
					continue;
				Vector3 q = Cross(s, e1);
				float w = Dot(ld, q) * inv;
				if (w < 0f || u + w > 1f)
					continue;
				float t = Dot(e2, q) * inv;
				if (t >= 0f && t <= maxDistance && t < best)
				{
					best = t;
					bestTri = i / 3;
					bu = u;
					bv = w;
				}
			}
			if (bestTri < 0)
				return false;
			int k = bestTri * 3;
			Vector3 n = Cross(v[tri[k + 1]] - v[tri[k]], v[tri[k + 2]] - v[tri[k]]).normalized;
			Fill(ref hit, origin, direction, best, n);
			hit.triangleIndex = bestTri;
			hit.barycentricCoordinate = new Vector3(1f - bu - bv, bu, bv);
			if (uv.Length == v.Length)
				hit.textureCoord = uv[tri[k]] * (1f - bu - bv) + uv[tri[k + 1]] * bu + uv[tri[k + 2]] * bv;
			return true;
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
	}
}
