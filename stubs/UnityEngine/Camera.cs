// Stand-in for UnityEngine.Camera: orthographic and perspective projection between world, viewport and screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		private static List<Camera> s_cameras = new List<Camera>();

		private bool m_orthographic = false;
		private float m_orthographicSize = 5f;
		private float m_fieldOfView = 60f;
		private float m_nearClipPlane = 0.3f;
		private float m_farClipPlane = 1000f;
		private float m_aspect = 0f;
		private bool m_customAspect = false;
		private Matrix4x4 m_projectionMatrix;
		private bool m_customProjection = false;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		public float depth { get; set; }
		public int cullingMask { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public bool useOcclusionCulling { get; set; }

		public Camera()
		{
			cullingMask = -1;
			clearFlags = CameraClearFlags.Skybox;
			backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
			useOcclusionCulling = true;
			s_cameras.Add(this);
		}

		private static bool IsUsable(Camera camera)
		{
			return camera != null && camera.enabled && camera.gameObject != null && camera.gameObject.activeInHierarchy;
		}

		public static Camera[] allCameras
		{
			get
			{
				s_cameras.RemoveAll(c => c == null);
				return s_cameras.FindAll(IsUsable).ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras) {
					if (camera.gameObject.tag == "MainCamera") return camera;
				}
				return null;
			}
		}

		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }

		public float aspect
		{
			get { return m_customAspect ? m_aspect : pixelRect.width / pixelRect.height; }
			set { m_aspect = value; m_customAspect = true; }
		}

		public Rect rect { get { return m_rect; } set { m_rect = value; } }

		public Rect pixelRect
		{
			get { return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height); }
			set { m_rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_customProjection) return m_projectionMatrix;
				if (m_orthographic) {
					float h = m_orthographicSize;
					float w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, m_nearClipPlane, m_farClipPlane);
				}
				return Matrix4x4.Perspective(m_fieldOfView, aspect, m_nearClipPlane, m_farClipPlane);
			}
			set
			{
				m_projectionMatrix = value;
				m_customProjection = true;
			}
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(view);
			return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, -view.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inverseProjection = projectionMatrix.inverse;
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Vector3 a = inverseProjection.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 b = inverseProjection.MultiplyPoint(new Vector3(nx, ny, 0f));
			float t = (-position.z - a.z) / (b.z - a.z);
			Vector3 view = a + (b - a) * t;
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			Vector3 further = ViewportToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane + 1f));
			return new Ray(near, further - near);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
