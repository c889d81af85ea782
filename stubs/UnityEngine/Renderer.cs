// Stand-in for UnityEngine.Renderer and MeshRenderer: materials, world bounds, visibility.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		Material m_instance;

		public Renderer()
		{
			enabled = true;
			castShadows = true;
			receiveShadows = true;
		}

		public bool enabled { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		public Material sharedMaterial
		{
			get { return m_material; }
			set { m_material = value; }
		}

		public Material material
		{
			get
			{
				if (m_material != null && m_material != m_instance)
				{
					m_instance = new Material(m_material);
					m_instance.name = m_material.name + " (Instance)";
					m_material = m_instance;
				}
				return m_material;
			}
			set { m_material = value; }
		}

		public Material[] sharedMaterials
		{
			get { return m_material == null ? new Material[0] : new Material[] { m_material }; }
			// Only the first element is kept, whereas Unity keeps one material per submesh.
			set { m_material = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] materials
		{
			get { return m_material == null ? new Material[0] : new Material[] { material }; }
			set { sharedMaterials = value; }
		}

		internal virtual bool LocalBounds(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			return false;
		}

		public virtual Bounds bounds
		{
			get
			{
				Vector3 min, max;
				if (!LocalBounds(out min, out max))
					return new Bounds(transform.position, Vector3.zero);
				return Engine.WorldBounds(transform, min, max);
			}
		}

		/// <summary>
		/// Only camera view boxes are tested here, whereas Unity also counts a renderer as visible
		/// when it must be drawn for shadows or a scene view.
		/// </summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				Bounds b = bounds;
				foreach (Camera cam in Camera.allCameras)
					if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && InView(cam, b))
						return true;
				return false;
			}
		}

		internal static bool InView(Camera cam, Bounds b)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, z0 = float.MaxValue;
			float x1 = float.MinValue, y1 = float.MinValue, z1 = float.MinValue;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				Vector3 v = cam.WorldToViewportPoint(p);
				x0 = System.Math.Min(x0, v.x); x1 = System.Math.Max(x1, v.x);
				y0 = System.Math.Min(y0, v.y); y1 = System.Math.Max(y1, v.y);
				z0 = System.Math.Min(z0, v.z); z1 = System.Math.Max(z1, v.z);
			}
			return x1 >= 0f && x0 <= 1f && y1 >= 0f && y0 <= 1f && z1 >= cam.nearClipPlane && z0 <= cam.farClipPlane;
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override bool LocalBounds(out Vector3 min, out Vector3 max)
		{
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
				return text.LocalBounds(out min, out max);
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null || filter.mesh == null || filter.mesh.vertexCount == 0)
			{
				min = max = Vector3.zero;
				return false;
			}
			Bounds b = filter.mesh.bounds;
			min = b.min;
			max = b.max;
			return true;
		}
	}
}
