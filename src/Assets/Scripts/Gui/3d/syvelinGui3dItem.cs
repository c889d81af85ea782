/*
 * Turns a GameObject and its BoxCollider into a sized quad whose top-left corner sits at the
 * transform origin and which extends along +x and -y. Init must run before anything else: it
 * builds the mesh, adds a syvelinSelectable whose events are parsed into
 * syvelinSelectionCallbacks, sizes mesh and collider from the collider's current size, and
 * subscribes to global screen changes. Term undoes the screen subscription and the mesh. Dragging
 * and gestures are switched on separately and hook into the same selection callbacks. Layer, size,
 * screen and gesture changes each reach one replaceable callback.
 */
using UnityEngine;

using syvelin.Unity;

// Interactive Gui3d quad: mesh, box collider, selection, size/layer/screen events, screen alignment.
public class syvelinGui3dItem : syvelinIGui3dItem
{
	/// <summary>
	/// The values are distinct powers of two, so corners combine with |; for example, left top plus
	/// right bottom is 5.
	/// </summary>
	public enum CornerMask
	{
		CORNER_LEFT_TOP = 1,
		CORNER_RIGHT_TOP = 2,
		CORNER_RIGHT_BOTTOM = 4,
		CORNER_LEFT_BOTTOM = 8
	}

	private GameObject _object = null;
	private BoxCollider _collider = null;
	private syvelinIGui3dBaseController _controller = null;
	private syvelinGui3dMesh _mesh = null;
	private syvelinSelectable _selectable = null;
	private syvelinSelectionCallbacks _selectionCallbacks = null;
	private syvelinDraggableCallbacks _draggable = null;
	private syvelinGestureCallbacks _gesture = null;
	private bool _readOnly = false;
	private Vector3 _size = Vector3.zero;
	private syvelinOnLayerChangedCallback _onLayerChangedCallback = null;
	private syvelinOnSizeChangedCallback _onSizeChangedCallback = null;
	private syvelinOnScreenChangedCallback _onScreenChangedCallback = null;
	private syvelinOnGestureCallback _onGestureCallback = null;

	public string name { get { return _object.name; } set { _object.name = value; } }
	public GameObject gameObject { get { return _object; } }
	public Transform transform { get { return _object.transform; } }
	public syvelinIGui3dMesh mesh { get { return _mesh; } }
	public syvelinIGui3dBaseController controller { get { return _controller; } }
	public syvelinSelectable selectable { get { return _selectable; } }
	public syvelinSelectionCallbacks selectionCallbacks { get { return _selectionCallbacks; } }
	/// <summary>
	/// Looked up with GetComponent on every access; null when the object has no syvelinAnimator.
	/// </summary>
	public syvelinAnimator animator { get { return _object.GetComponent<syvelinAnimator>(); } }
	public bool readOnly { get { return _readOnly; } set { _readOnly = value; } }
	/// <summary>
	/// Only the collider is toggled, so the item stops receiving hits but is still drawn.
	/// </summary>
	public bool isInteractive { get { return _collider.enabled; } set { _collider.enabled = value; } }
	public bool isActive { get { return _object.activeSelf; } set { _object.SetActive(value); } }

	/// <summary>
	/// Setting the current value again does nothing, which keeps the handlers from being subscribed
	/// twice. Turning it on creates fresh drag state; turning it off unsubscribes and drops that
	/// state.
	/// </summary>
	public bool isDraggable
	{
		get { return _draggable != null; }
		set
		{
			if (value == (_draggable != null)) { return; }
			if (value)
			{
				_draggable = new syvelinDraggableCallbacks();
				_selectionCallbacks.onDownCallback += onDragStart;
				_selectionCallbacks.onDragCallback += onDrag;
				_selectionCallbacks.onDragEndCallback += onDragEnd;
			}
			else
			{
				_selectionCallbacks.onDownCallback -= onDragStart;
				_selectionCallbacks.onDragCallback -= onDrag;
				_selectionCallbacks.onDragEndCallback -= onDragEnd;
				_draggable = null;
			}
		}
	}

	/// <summary>
	/// Built the same way as isDraggable, on down, move and up. With both switched on, a press runs
	/// both the drag and the gesture begin handlers.
	/// </summary>
	public bool isGesturable
	{
		get { return _gesture != null; }
		set
		{
			if (value == (_gesture != null)) { return; }
			if (value)
			{
				_gesture = new syvelinGestureCallbacks();
				_gesture.onGestureCallback = onGesture;
				_selectionCallbacks.onDownCallback += onGestureBegin;
				_selectionCallbacks.onMoveCallback += onGestureMove;
				_selectionCallbacks.onUpCallback += onGestureEnd;
			}
			else
			{
				_selectionCallbacks.onDownCallback -= onGestureBegin;
				_selectionCallbacks.onMoveCallback -= onGestureMove;
				_selectionCallbacks.onUpCallback -= onGestureEnd;
				_gesture = null;
			}
		}
	}

	/// <summary>
	/// The callback gets the previous layer and fires even when the new value equals the old one.
	/// </summary>
	public int layer
	{
		get { return _object.layer; }
		set
		{
			int previousLayer = _object.layer;
			_object.layer = value;
			if (_onLayerChangedCallback != null)
			{
				_onLayerChangedCallback(_object, previousLayer);
			}
		}
	}

	/// <summary>
	/// The callback gets the new and the previous size and fires even when the size is unchanged.
	/// </summary>
	public Vector3 size
	{
		get { return _size; }
		set
		{
			Vector3 previousSize = _size;
			apply_size(value);
			if (_onSizeChangedCallback != null)
			{
				_onSizeChangedCallback(this, value, previousSize);
			}
		}
	}

	/// <summary>
	/// Encloses the four transformed corners, so rotation and scale are included. With size (2,1),
	/// the identity transform and origin at zero, min is (0,-1,0) and max is (2,0,0).
	/// </summary>
	public Bounds bounds
	{
		get
		{
			Transform t = _object.transform;
			Bounds oBounds = new Bounds(t.TransformPoint(Vector3.zero), Vector3.zero);
			oBounds.Encapsulate(t.TransformPoint(new Vector3(_size.x, 0.0f, 0.0f)));
			oBounds.Encapsulate(t.TransformPoint(new Vector3(0.0f, -_size.y, 0.0f)));
			oBounds.Encapsulate(t.TransformPoint(new Vector3(_size.x, -_size.y, 0.0f)));
			return oBounds;
		}
	}

	public syvelinOnLayerChangedCallback onLayerChangedCallback { get { return _onLayerChangedCallback; } set { _onLayerChangedCallback = value; } }
	public syvelinOnSizeChangedCallback onSizeChangedCallback { get { return _onSizeChangedCallback; } set { _onSizeChangedCallback = value; } }
	public syvelinOnScreenChangedCallback onScreenChangedCallback { get { return _onScreenChangedCallback; } set { _onScreenChangedCallback = value; } }
	public syvelinOnGestureCallback onGestureCallback { get { return _onGestureCallback; } set { _onGestureCallback = value; } }

	public void Init(GameObject oObj, BoxCollider oCollider, syvelinIGui3dBaseController oController)
	{
		_object = oObj;
		_collider = oCollider;
		_controller = oController;

		_mesh = new syvelinGui3dMesh();
		_mesh.Init(oObj);

		_selectable = oObj.AddComponent<syvelinSelectable>();
		_selectionCallbacks = new syvelinSelectionCallbacks(oObj);
		_selectable.onSelectionCallBack += onSelection;

		// Goes through apply_size rather than the size property, so no size callback fires during
		// Init.
		apply_size(oCollider.size);

		syvelinSystem.onScreenChangedCallback += onScreenChanged;
	}

	public void Term()
	{
		syvelinSystem.onScreenChangedCallback -= onScreenChanged;
		_mesh.Term();
	}

	public void AlignToScreen(syvelinAlignUtility.EMode eMode)
	{
		_object.transform.position = syvelinAlignUtility.ObjectBoundsToScreen(eMode, syvelinGui3dSystem.mainCamera, _object.transform.position, bounds);
	}

	/// <summary>
	/// Works in screen pixels and shifts the origin by how far the bounds overflow each edge. With
	/// width 800 and the right edge at 850, the origin moves 50 px left. Both checks use the bounds
	/// from before the move, so an item wider than the screen gets both corrections added.
	/// </summary>
	public void MoveInsideScreen()
	{
		Camera oCam = syvelinGui3dSystem.mainCamera.syvelinCamera;
		Bounds oBounds = bounds;
		Vector3 vMin = oCam.WorldToScreenPoint(oBounds.min);
		Vector3 vMax = oCam.WorldToScreenPoint(oBounds.max);
		Vector3 posHandle = oCam.WorldToScreenPoint(_object.transform.position);

		if (vMax.x > syvelinSystem.width) { posHandle.x -= vMax.x - syvelinSystem.width; }
		if (vMin.x < 0.0f) { posHandle.x -= vMin.x; }
		if (vMax.y > syvelinSystem.height) { posHandle.y -= vMax.y - syvelinSystem.height; }
		if (vMin.y < 0.0f) { posHandle.y -= vMin.y; }

		_object.transform.position = oCam.ScreenToWorldPoint(posHandle);
	}

	/// <summary>
	/// The collider centre is (w/2, -h/2), so the collider spans right and down from the origin
	/// like the mesh; for size (2,1) the centre is (1,-0.5,0).
	/// </summary>
	private void apply_size(Vector3 vSize)
	{
		_size = vSize;
		_mesh.size = vSize;
		_mesh.Update();
		_collider.size = vSize;
		_collider.center = new Vector3(vSize.x * 0.5f, -vSize.y * 0.5f, 0.0f);
	}

	private void onSelection(syvelinSelectionManager.SelectionData oData)
	{
		_selectionCallbacks.Parse(oData);
	}

	private void onScreenChanged(float w, float h)
	{
		if (_onScreenChangedCallback != null)
		{
			_onScreenChangedCallback(w, h);
		}
	}

	private void onDragStart(syvelinSelectionManager.SelectionData oData)
	{
		_draggable.ParseBegin(oData, _object.transform);
	}

	/// <summary>
	/// The new position is read from the drag state only after ParseDrag has updated it.
	/// </summary>
	private void onDrag(syvelinSelectionManager.SelectionData oData)
	{
		_draggable.ParseDrag(oData, _object.transform);
		_object.transform.position = _draggable.position;
	}

	private void onDragEnd(syvelinSelectionManager.SelectionData oData)
	{
		_draggable.ParseEnd(oData, _object.transform);
	}

	private void onGestureBegin(syvelinSelectionManager.SelectionData oData)
	{
		_gesture.ParseBegin(oData);
	}

	private void onGestureMove(syvelinSelectionManager.SelectionData oData)
	{
		_gesture.ParseMove(oData);
	}

	private void onGestureEnd(syvelinSelectionManager.SelectionData oData)
	{
		_gesture.ParseEnd(oData);
	}

	private void onGesture(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture)
	{
		if (_onGestureCallback != null)
		{
			_onGestureCallback(sender, eGesture);
		}
	}
}
