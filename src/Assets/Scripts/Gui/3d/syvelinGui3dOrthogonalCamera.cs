/*
 * MonoBehaviour on the GUI camera that creates a background child and, on start and on every
 * screen change, resizes it to fill the camera's view just in front of the far clip plane.
 */
using UnityEngine;

/**
 * The GUI orthographic camera with its full-screen background.
 */
public class syvelinGui3dOrthogonalCamera : MonoBehaviour
{
	private syvelinGui3dBackground	_bg		= null;
	private Camera					_camera	= null;

	public Camera syvelinCamera
	{
		get { return _camera; }
	}

	public Vector3 syvelinCameraWorldViewDelta
	{
		get { return _camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f)) - _camera.ViewportToWorldPoint(Vector3.zero); }
	}

	public syvelinGui3dBackground syvelinGui3dBackground
	{
		get { return _bg; }
	}

	void Awake()
	{
		useGUILayout = false;
		_camera      = GetComponent<Camera>();

		_bg = syvelinGui3dSystem.Create3dBackground();
		_bg.name = "syvelinGui3dOrthogonalCameraBackground";
		_bg.transform.parent = transform;

		_bg.syvelinController.item.onScreenChangedCallback += syvelin_OnScreenChanged;
		syvelin_OnScreenChanged(_camera.pixelWidth, _camera.pixelHeight);
	}

	void Start() {}
	void Update() {}

	/// <summary>
	/// The background's top-left origin is placed at (-w/2, h/2), which centres it on the camera.
	/// For a 16 by 9 world view the position is (-8, 4.5, farClipPlane - 1).
	/// </summary>
	void syvelin_OnScreenChanged(float w, float h)
	{
		Vector3 s = syvelinCameraWorldViewDelta;
		s.z       = 0.0f;
		_bg.syvelinController.item.size = s;
		_bg.transform.localPosition     = new Vector3(s.x * -0.5f, s.y * 0.5f, _camera.farClipPlane - 1.0f);
	}
}
