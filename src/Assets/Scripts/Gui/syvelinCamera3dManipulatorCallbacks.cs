/*
 * Turns touch input on a selected object into camera moves around a point of interest: one finger
 * orbits or sends a directional swipe gesture, two fingers zoom or pan. Parse is fed one selection
 * record per frame and compares the current touch count with the previous one to detect when a
 * touch starts, changes finger count or ends. The two pixel-tolerance helpers hold back any action
 * until the fingers have moved far enough, and the chosen two-finger action is kept until the
 * finger count changes. Speeds are scaled by a factor from _computeDistance, so moves are finer
 * close to the point of interest. Hosts are notified through optional start, end, tap and gesture
 * delegates.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinCamera3dManipulatorCallbacks
{
	public enum EDirection : int
	{
		Unknown = 0,
		Up,
		Down,
		Right,
		Left
	}
	
	public enum EAction : int
	{
		Nothing = 0,
		Gesture,
		Orbit,
		Zoom,
		Pan
	}
	
	public delegate void syvelinOnEndCallback();
	public delegate void syvelinOnStartCallback();
	public delegate void syvelinOnTapCallback(int count);
	public delegate void syvelinOnGestureCallback(EDirection eDirection, Vector2 direction);
	
	private syvelinOnGestureCallback _onGestureCallback = null;
	private syvelinOnStartCallback _onStartCallback = null;
	private syvelinOnEndCallback _onEndCallback = null;
	private syvelinOnTapCallback _onTapCallback = null;
	
	private GameObject _object = null;
	private Camera _camera = null;
	/// <summary>
	/// The world-space point the camera orbits about and zooms toward; panning moves it together
	/// with the camera.
	/// </summary>
	private Vector3 _interest = Vector3.zero;
	private float _horizontalSpeed = 200.0f;
	private float _verticalSpeed = 200.0f;
	private float _zoomSpeed = 0.005f;
	private float _minDistance = 1.0f;
	private float _maxDistance = 10.0f;
	private float _distance = 0.0f;
	/// <summary>
	/// Distance mapped into 0.2 to 1 by _computeDistance and used to scale orbit and pan speeds.
	/// </summary>
	private float _norDistance = 0.0f;
	private float _deltaZoom = 0.0f;
	private syvelinPixelTolerance _pixelTolerance = null;
	private syvelinPixelTolerance _pixelTolerancePan = null;
	private int _lastTouchCount = 0;
	private Vector2 _deltaPan = Vector2.zero;
	private Vector2 _deltaOrbit = Vector2.zero;
	private float _verticalPanSpeed = 10.0f;
	private float _horizontalPanSpeed = 10.0f;
	private Quaternion _rotResetPose = Quaternion.identity;
	private Vector3 _posResetPose = Vector3.zero;
	private Vector3 _posInterestResetPose = Vector3.zero;
	/// <summary>
	/// The action chosen for the current touch; it is reset whenever the finger count changes, so a
	/// new action has to pass the tolerance again.
	/// </summary>
	private EAction _eAction = EAction.Nothing;
	
	private Vector2 _lastDeltaSize = Vector2.zero;
	private Vector2 _lastDeltaPan = Vector2.zero;
	
	public syvelinOnGestureCallback onGestureCallback { get { return _onGestureCallback; } set { _onGestureCallback = value; } }
	public syvelinOnStartCallback onStartCallback { get { return _onStartCallback; } set { _onStartCallback = value; } }
	public syvelinOnEndCallback onEndCallback { get { return _onEndCallback; } set { _onEndCallback = value; } }
	public syvelinOnTapCallback onTapCallback { get { return _onTapCallback; } set { _onTapCallback = value; } }
	
	public GameObject gameObject { get { return _object; } }
	public Camera camera { get { return _camera; } }
	public Vector3 interest { get { return _interest; } set { _interest = value; } }
	public float horizontalSpeed { get { return _horizontalSpeed; } set { _horizontalSpeed = value; } }
	public float verticalSpeed { get { return _verticalSpeed; } set { _verticalSpeed = value; } }
	public float zoomSpeed { get { return _zoomSpeed; } set { _zoomSpeed = value; } }
	public float minDistance { get { return _minDistance; } set { _minDistance = value; } }
	public float maxDistance { get { return _maxDistance; } set { _maxDistance = value; } }
	public float distance { get { return _distance; } }
	public float deltaZoom { get { return _deltaZoom; } }
	public Vector2 deltaPan { get { return _deltaPan; } }
	public Vector2 deltaOrbit { get { return _deltaOrbit; } }
	public float verticalPanSpeed { get { return _verticalPanSpeed; } set { _verticalPanSpeed = value; } }
	public float horizontalPanSpeed { get { return _horizontalPanSpeed; } set { _horizontalPanSpeed = value; } }
	public Quaternion resetPoseRotation { get { return _rotResetPose; } }
	public Vector3 resetPosePosition { get { return _posResetPose; } }
	public Vector3 resetInterestPosePosition { get { return _posInterestResetPose; } }
	
	public syvelinCamera3dManipulatorCallbacks(GameObject oObj, Camera oCam)
	{
		_pixelTolerance = new syvelinPixelTolerance();
		_pixelTolerancePan = new syvelinPixelTolerance();
		_object = oObj;
		_camera = oCam;
	}
	
	/// <summary>
	/// Saves the camera pose and point of interest that ResetPose restores.
	/// </summary>
	public void StoreCurrentPose()
	{
		_rotResetPose = _camera.transform.rotation;
		_posResetPose = _camera.transform.position;
		_posInterestResetPose = _interest;
	}
	
	public void ResetPose()
	{
		_camera.transform.rotation = _rotResetPose;
		_camera.transform.position = _posResetPose;
		_interest = _posInterestResetPose;
	}
	
	public void Parse(syvelinSelectionManager.SelectionData oData)
	{
		// Manipulation only happens while this object is the current selection, but the end check
		// and touch bookkeeping below run on every call.
		if (oData.selectionManager.syvelinCurrentObject == _object)
		{
			switch (syvelinHIDManager.touchCount)
			{
				case 1:
					// A first frame with one finger resets the orbit state and reports a start and
					// a tap.
					if (_lastTouchCount != 1)
					{
						_lastDeltaSize = Vector2.zero;
						_deltaOrbit = Vector2.zero;
						_eAction = EAction.Nothing;
						_pixelTolerance.Init(syvelinHIDManager.position);
						onStart();
						onTap(syvelinHIDManager.tapCount);
					}
					_pixelTolerance.Update(syvelinHIDManager.position);
					if (_pixelTolerance.toleranceExit != 0)
					{
						// When the tolerance helper reports an exit time of zero or less the move
						// becomes a swipe gesture, reported once per touch because _eAction stays
						// Gesture; otherwise it orbits.
						if (_pixelTolerance.toleranceExitTime <= 0.0f)
						{
							if (_eAction != EAction.Gesture)
							{
								_eAction = EAction.Gesture;
								EDirection eDir = _computeGesture(syvelinHIDManager.deltaPosition.normalized);
								onGesture(eDir, syvelinHIDManager.deltaPosition.normalized);
							}
						}
						else
						{
							_computeDistance();
							// Pointer motion is made relative to screen size so orbit speed does
							// not depend on resolution; the x term uses _verticalSpeed and the y
							// term uses _horizontalSpeed.
							_deltaOrbit.x = syvelinHIDManager.deltaPosition.x / syvelinSystem.width;
							_deltaOrbit.y = syvelinHIDManager.deltaPosition.y / syvelinSystem.height;
							_deltaOrbit.x *= _verticalSpeed * _norDistance;
							_deltaOrbit.y *= _horizontalSpeed * -_norDistance;
							// Yaw turns about world up and pitch about the camera's own right
							// axis, both pivoting on the point of interest, so the distance to it
							// is kept.
							_camera.transform.RotateAround(_interest, Vector3.up, _deltaOrbit.x);
							_camera.transform.RotateAround(_interest, _camera.transform.right, _deltaOrbit.y);
							onOrbit();
						}
					}
				break;
				case 2:
					_computeDistance();
					Vector2 v2Center = Vector2.Lerp(Input.touches[0].position, Input.touches[1].position, 0.5f);
					Vector2 v2Size = Input.touches[0].position - Input.touches[1].position;
					if (_lastTouchCount != 2)
					{
						_lastDeltaPan = v2Center;
						_lastDeltaSize = v2Size;
						_eAction = EAction.Nothing;
						// The zoom tolerance is fed the change in finger span since this baseline,
						// so it starts from zero rather than from the span itself.
						_pixelTolerance.Init(Vector2.zero);
						_pixelTolerancePan.Init(v2Center);
						onManipulate();
					}
					switch (_eAction)
					{
						case EAction.Nothing:
							_pixelTolerance.Update(_lastDeltaSize - v2Size);
							_pixelTolerancePan.Update(v2Center);
							// Zoom is tested first, so if both span and center leave their
							// tolerance on the same frame the touch becomes a zoom.
							if (_pixelTolerance.toleranceExit != 0)
							{
								_eAction = EAction.Zoom;
								_lastDeltaSize = v2Size;
							}
							else if (_pixelTolerancePan.toleranceExit != 0)
							{
								_eAction = EAction.Pan;
								_lastDeltaPan = v2Center;
							}
						break;
						case EAction.Zoom:
							// Span shrinking gives a positive value and moves the camera back;
							// spreading moves it forward. For example span 100 to 120, distance 5
							// and zoomSpeed 0.005 give 0.005 * 20 * 5 = 0.5 units toward the point
							// of interest.
							_deltaZoom = _lastDeltaSize.magnitude - v2Size.magnitude;
							if (_deltaZoom != 0.0f)
							{
								_lastDeltaSize = v2Size;
								Vector3 oVec = _camera.transform.forward * _deltaZoom * _distance * -_zoomSpeed;
								_camera.transform.localPosition += oVec;
								_computeDistance();
								// After the step the camera is put back on its forward ray at min
								// or max distance when it leaves that range.
								if (_distance < _minDistance)
								{
									_camera.transform.position = _interest + (_camera.transform.forward * -_minDistance);
									_distance = _minDistance;
								}
								else if (_distance > _maxDistance)
								{
									_camera.transform.position = _interest + (_camera.transform.forward * -_maxDistance);
									_computeDistance();
								}
								onZoom();
							}
						break;
						case EAction.Pan:
							// The pan delta is the previous center minus the current one, so the
							// view is moved opposite to the finger motion.
							_deltaPan = _lastDeltaPan - v2Center;
							if (_deltaPan != Vector2.zero)
							{
								_lastDeltaPan = v2Center;
								float fX = (_deltaPan.x / syvelinSystem.width);
								float fY = (_deltaPan.y / syvelinSystem.height);
								fX *= _horizontalPanSpeed * _norDistance;
								fY *= _verticalPanSpeed * _norDistance;
								_camera.transform.Translate(fX, fY, 0);
								// The point of interest moves by the same world offset as the
								// camera, so later orbits and zooms stay centered on what is in
								// view.
								_interest += _camera.transform.TransformDirection(new Vector3(fX, fY, 0));
								onPan();
							}
						break;
					}
				break;
			}
		}
		
		// Ends are detected when the count drops to zero even if this object is no longer
		// selected, so a start is still paired with an end.
		if (_lastTouchCount != 0 && syvelinHIDManager.touchCount == 0)
			onEnd();
		// Three or more fingers do nothing, but are still recorded, so returning to one or two
		// fingers starts a fresh action.
		_lastTouchCount = syvelinHIDManager.touchCount;
	}
	
	private void _computeDistance()
	{
		_distance = (_camera.transform.position - _interest).magnitude;
		// Maps min to max distance onto 0 to 1, then Lerp, which clamps its factor, maps that to
		// 0.2 to 1; for example min 1, max 10 and distance 5.5 give t = 0.5 and a factor of 0.6.
		_norDistance = (_distance - _minDistance) / (_maxDistance - _minDistance);
		_norDistance = Mathf.Lerp(0.2f, 1.0f, _norDistance);
	}
	
	/// <summary>
	/// Picks the axis with the largest dot product with the direction. Because the comparisons are
	/// strict, ties go to the earlier of Up, Down, Right, Left; for example (0.6, 0.8) gives Up,
	/// and a zero vector also gives Up.
	/// </summary>
	private EDirection _computeGesture(Vector2 direction) 
	{
		EDirection eGesture = EDirection.Unknown;
		float fProyUp = Vector2.Dot(Vector2.up, direction);
		float fProyDown = Vector2.Dot(-Vector2.up, direction);
		float fProyRight = Vector2.Dot(Vector2.right, direction);
		float fProyLeft = Vector2.Dot(-Vector2.right, direction);
		float fBigger = float.MinValue;
		
		if (fProyUp > fBigger)
		{
			fBigger = fProyUp;
			eGesture = EDirection.Up;
		}
		if (fProyDown > fBigger)
		{
			fBigger = fProyDown;
			eGesture = EDirection.Down;
		}
		if (fProyRight > fBigger)
		{
			fBigger = fProyRight;
			eGesture = EDirection.Right;
		}
		if (fProyLeft > fBigger)
		{
			fBigger = fProyLeft;
			eGesture = EDirection.Left;
		}
		
		return eGesture;
	}
	
	private void onEnd()
	{
		if (_onEndCallback != null) _onEndCallback();
	}
	
	private void onStart()
	{
		if (_onStartCallback != null) _onStartCallback();
	}
	
	private void onManipulate()
	{
	}
	
	private void onOrbit()
	{
	}
	
	private void onZoom()
	{
	}
	
	private void onPan()
	{
	}
	
	private void onTap(int count)
	{
		if (_onTapCallback != null) _onTapCallback(count);
	}
	
	private void onGesture(EDirection eDirection, Vector2 direction)
	{
		if (_onGestureCallback != null) _onGestureCallback(eDirection, direction);
	}
}
