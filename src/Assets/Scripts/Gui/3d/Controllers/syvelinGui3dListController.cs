/*
 * Implements a scrollable 3D list. Items are parented under a driver object that moves inside a
 * parent item, with dragging, inertia and an elastic return at the edges. AddGui3dItem lays items
 * out and grows the driver extent; when the content is smaller than the parent, a centering offset
 * is derived from that extent. The drag callbacks and Update share the _overflow bitmask:
 * computeOverflow flags passed edges, computeOverflowSize turns the flags into targets, and the
 * momentum and align timers move the driver toward them. Init must run first, because it creates
 * the draggable state and assigns the driver and cursor.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////

public class syvelinGui3dListController : syvelinIGui3dBaseController, syvelinIGui3dListController
{
    private syvelinGui3dMeshText                _textItem = null;
    private syvelinOnSelectionChangeCallback    _on_selection_change_callback = null;
    private syvelinIGui3dItem				    _parent;
    private syvelinIGui3dItem 				    _cursor;
    private syvelinDraggableCallbacks			_draggable;
    /// <summary>
    /// Item list in insertion order. The selection indices and the cursor refer to positions in
    /// this list.
    /// </summary>
    private List<syvelinIGui3dItem>			    _list = new List<syvelinIGui3dItem>();
    /// <summary>
    /// Kept parallel to _list, so that IndexOf on a clicked GameObject gives the same index as the
    /// item in _list.
    /// </summary>
    private List<GameObject>			    _listSelection = new List<GameObject>();
    private GameObject 					    _driver;
    /// <summary>
    /// Edge bitmask: bits 0, 1 and 2 flag the start side of X, Y and Z; bits 4, 5 and 6 flag the
    /// far side. A value of 0 means the driver sits within bounds.
    /// </summary>
    private int    						    _overflow;
    /// <summary>
    /// Becomes true once the content reaches the parent's size on either axis, and is never reset.
    /// While it is false, updateVisibility does nothing, so small lists keep all items active.
    /// </summary>
    private bool							_visibilityUpdate;
    /// <summary>
    /// X holds the rightmost item edge. Y holds the lowest item edge and grows negative, because
    /// items extend downward from their position. Z is the depth at which items are placed (set to
    /// -0.1 in Init).
    /// </summary>
    private Vector3						    _driverSize = Vector3.zero;
    /// <summary>
    /// Offset that centers the content inside the parent on each axis where the content is smaller.
    /// It is 0 on axes where the content fills or exceeds the parent.
    /// </summary>
    private Vector3						    _driverOffset = Vector3.zero;
    private syvelinMomentumScrolling 		    _momentumScrollig = new syvelinMomentumScrolling();
    private syvelinStateMachineTimer 		    _alignOverflow = new syvelinStateMachineTimer();
    /// <summary>
    /// Target driver position on each overflowing axis, written by computeOverflowSize and read by
    /// computeOverflowAlignPosition.
    /// </summary>
    private Vector3						    _overflowSize = Vector3.zero;
    private Camera							_alignCamera;
    private syvelinAlignUtility.EMode		    _eAlignMode = syvelinAlignUtility.EMode.Center;
    private bool							_alignCameraExend = false;
    private Camera							_viewportCamera;
    private bool							_viewportUpdate = false;
    private Color							_selectionColor = Color.white;
    private int							    _selectedIndex = -1;
    private int							    _lastIndex = -1;

    /// <summary>
    /// When true (the default), selecting the already selected index still runs the selection
    /// callback.
    /// </summary>
    private bool							_bReselect = true;

    #region API_syvelinIGui3dBaseController

    public syvelinIGui3dItem item
    {
        get { return _parent; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _textItem; }
    }

    public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController
    {
        get { return null; }
    }

    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController
    {
        get { return null; }
    }

    public syvelinIGui3dNodeController syvelinIGui3dNodeController
    {
        get { return null; }
    }

    public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController
    {
        get { return null; }
    }

	public syvelinIGui3dButtonController syvelinIGui3dButtonController
	{
		get { return null; }
	}

	public syvelinIGui3dTextController syvelinIGui3dTextController
	{
		get { return null; }
	}

	public syvelinIGui3dLoginController syvelinIGui3dLoginController
	{
		get { return null; }
	}

	public syvelinIGui3dSliderController syvelinIGui3dSliderController
	{
		get { return null; }
	}

    public syvelinIGui3dTunerController syvelinIGui3dTunerController
    {
        get { return null; }
    }

    public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController
    {
        get { return null; }
    }

    public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController
    {
        get { return null; }
    }

    public syvelinIGui3dDimmerController syvelinIGui3dDimmerController
    {
        get { return null; }
    }
    public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController
    {
        get { return null; }
    }

    public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController
    {
        get { return null; }
    }

    public syvelinIGui3dColorController syvelinIGui3dColorController
    {
        get { return null; }
    }

    public syvelinIGui3dListController syvelinIGui3dListController
    {
        get { return this; }
    }

    public syvelinIGui3dTabListController syvelinIGui3dTabListController
    {
        get { return null; }
    }


    public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController
    {
        get { return null; }
    }

    #endregion

    #region API_syvelinIGui3dListController

    public bool scrollHorizontal 
    { 
        get { return !_draggable.lockX; }
        // Unlocks or locks X dragging. The momentum time on X is set to 0.4 when enabled and 0
        // when disabled, so inertia only runs on scrollable axes.
        set { _draggable.lockX = !value; Vector3 inertia = _momentumScrollig.time; inertia.x = value ? 0.4f : 0.0f; _momentumScrollig.time = inertia; } 
    }

    public bool scrollVertical 
    { 
        get { return !_draggable.lockY; }
        set { _draggable.lockY = !value; Vector3 inertia = _momentumScrollig.time; inertia.y = value ? 0.4f : 0.0f; _momentumScrollig.time = inertia; } 
    }

    public GameObject driver
    {
        get { return _driver; }
    }

    public Vector3 driverSize
    {
        get { return _driverSize; }
    }

    public Vector3 driverOffset
    {
        get { return _driverOffset; }
    }
    
    public Vector3 size 
    {
        get { return _parent.mesh.size; }
        // Writes the mesh size and the item size, then recomputes the centering offset for the new
        // parent size. _visibilityUpdate is not changed here.
        set { _parent.mesh.size = value; _parent.size = value; update_driver_offset(); }
    }

    public List<syvelinIGui3dItem> children
    {
        get { return _list; }
    }


    public void AddGui3dItem(syvelinIGui3dItem oItem, Vector3 pos, Vector3 size)
    {
        // A click that ends a drag is dropped, so scrolling does not also select an item.
        oItem.selectionCallbacks.lostClickIfDragged = true;
        oItem.selectable.parentNotify = true;

        oItem.gameObject.transform.parent = _driver.transform;
        // X and Y come from the caller. Z uses _driverSize.z so that all items share one depth
        // inside the driver.
        oItem.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, _driverSize.z);

        // Grows the content width to the new right edge. Example: the parent is 10 wide and an
        // item sits at x=0 with width 4, so driverSize.x becomes 4 and the offset is (10-4)*0.5=3.
        if ((pos.x+size.x) > _driverSize.x) _driverSize.x = pos.x+size.x;
        if (_driverSize.x < this._parent.size.x)
            _driverOffset.x = (_parent.size.x - _driverSize.x)*0.5f; // we are smaller... we want to be centered.
        else 
        {
            _visibilityUpdate = true;
            _driverOffset.x = 0.0f;
        }

        
        // Y extents are negative. Example: an item at y=0 with height 2 gives driverSize.y=-2;
        // against a parent 6 high, -2 > -6, so the offset is (6-2)*0.5=2.
        if ((pos.y-size.y) < _driverSize.y) _driverSize.y = pos.y-size.y;
        if (_driverSize.y > -this._parent.size.y)
            _driverOffset.y = (_parent.size.y - (-_driverSize.y))*0.5f; // we are smaller... we want to be centered.
        else 
        {
            _visibilityUpdate = true;
            _driverOffset.y = 0.0f;
        }

        // Items take the driver's layer, so a crop camera culling on that layer renders them.
        oItem.layer = _driver.layer;
        _list.Add(oItem);
        _listSelection.Add(oItem.gameObject);

        // Every added item reports clicks to onItemClicked, which selects it by its GameObject.
        oItem.selectionCallbacks.onClickedCallback += onItemClicked;
    }

    // Only one camera per instance is supported.
    public void AttachCropCamera(Camera oCamera)
    {
        // The camera is limited to the parent's layer and switched to orthographic with size 1.
        // matchViewportWithParent then sets its real rect and size on the next LateUpdate.
        _viewportCamera = oCamera;
		_viewportCamera.gameObject.layer = _parent.layer;
		_viewportCamera.cullingMask = 1 << _parent.layer;
        _viewportCamera.orthographic = true;
        _viewportCamera.orthographicSize = 1;
        _viewportUpdate = true;
		
        // Registers the camera with the selection manager as a viewport. DetachCropCamera
        // unregisters it.
        syvelinGui3dSystem.mainSelectionManager.syvelinRegisterViewport(_viewportCamera);
    }

    // Only one camera per instance is supported.
    public Camera DetachCropCamera()
    {
        Camera oCamera = _viewportCamera;
        // Returns null and changes nothing if no crop camera is attached. Otherwise the layer
        // resets to 0 and the culling mask to 1 (layer 0 only).
        if (_viewportCamera != null)
        {
            _viewportUpdate = false;

            syvelinGui3dSystem.mainSelectionManager.syvelinUnRegisterViewport(_viewportCamera);
            _viewportCamera.gameObject.layer = 0;
            _viewportCamera.cullingMask = 1;
            _viewportCamera = null;

        }
        return oCamera;
    }

    // Only one camera per instance is supported.
    public void AttachAlignCamera(Camera oCamera, syvelinAlignUtility.EMode eMode, bool extend = false)
    {
        _alignCamera = oCamera;
        _eAlignMode = eMode;
        _alignCameraExend = extend;

        if (_alignCamera != null)
        {
            // Aligns the parent at once, using the camera's current pixel size.
            onScreenChanged(_alignCamera.pixelWidth, _alignCamera.pixelHeight);
        }
    }

    // Only one camera per instance is supported.
    public Camera DetachAlignCamera()
    {
        Camera oCamera = _alignCamera;
        _alignCamera = null;

        return oCamera;
    }

    public void SelectItem(GameObject oObj)
    {
        // An object that is not in the list gives -1, which deselects.
        int index = _listSelection.IndexOf(oObj);
        SelectItemByIndex(index);
    }

    public void SelectItemByIndex(int index)
    {
        // This check returns early only when reselection has been turned off.
        if (!_bReselect && index == _selectedIndex) return;

        if (index < 0)
            index = -1; // deselect
        // Clamps to the last item. With an empty list, Count-1 is -1, so any index turns into a
        // deselect.
        if (index > _list.Count-1)
            index = _list.Count-1;
        _lastIndex = _selectedIndex;

        // needed for callback
        syvelinIGui3dItem itemLast = (_lastIndex != -1) ? _list[_lastIndex] : null;
        syvelinIGui3dItem itemNew = (index != -1) ? _list[index] : null;

        _selectedIndex = index;
        update_cursor();

        // The callback receives the new item first and the previous one second. Either can be null
        // when nothing is or was selected.
        if (_on_selection_change_callback != null)
            _on_selection_change_callback(itemNew, itemLast);
    }

    public Color selectionColor
    {
        get { return _selectionColor; } 
        // The cursor mesh is only written when the color actually changes.
        set { if (value !=_selectionColor) { _selectionColor = value; _cursor.mesh.color = _selectionColor; } }
    }

    public int selectedIndex
    {
        get { return _selectedIndex; }
    }

    public syvelinIGui3dItem selectedItem
    {
        get { return (_selectedIndex != -1) ? _list[_selectedIndex] : null; }
    }

    public int lastIndex
    {
        get { return _lastIndex; }
    }

    public syvelinIGui3dItem lastItem
    {
        get { return (_lastIndex != -1) ?  _list[_lastIndex] : null; }
    }

    public syvelinOnSelectionChangeCallback onSelectionChangeCallback
    {
        get { return _on_selection_change_callback; }
        set { _on_selection_change_callback = value; }
    }

    public void ForceUpdate()
    {
        forceUpdate();
    }

    public syvelinDraggableCallbacks draggable
    {
        get { return _draggable; }
    }
    
    #endregion

    public void Init(syvelinIGui3dItem oParent, GameObject oDriver, syvelinIGui3dItem oCursor)
    {
        _parent = oParent;
        _driver = oDriver;
        // Resets the content extent. Items added before this call would leave a stale extent.
        _driverSize = Vector3.zero;
        _driverSize.z = -0.1f;

        _selectionColor = syvelinGui3dSystem.selectionColor;
        _cursor = oCursor;
        // The cursor stays hidden and non-interactive until update_cursor shows it under a
        // selected item.
        _cursor.gameObject.SetActive(false);
        _cursor.isInteractive = false;
        _cursor.mesh.color = _selectionColor;
        _cursor.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _cursor.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _cursor.mesh.Update();

        _draggable = new syvelinDraggableCallbacks();
        _draggable.local = true;
        // All axes start locked, so nothing scrolls until scrollHorizontal or scrollVertical is
        // set.
        _draggable.lockX = true;
        _draggable.lockY = true;
        _draggable.lockZ = true;

        _alignOverflow.duration = 1.0f;
		
        // init text
        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.color = syvelinGui3dSystem.fontColor;
        _textItem.gameObject.transform.parent = _parent.transform;
        _textItem.gameObject.transform.localPosition = new Vector3(0, 0, -0.01f);
    }

    private void onItemClicked(syvelinSelectionManager.SelectionData oData)
    {
        SelectItem(oData.objectOver);
    }

    public void onScreenChanged(float w, float h)
    {
        if (_alignCamera != null)
        {
            // Computes the parent's aligned position from its current bounds in the align camera's
            // view.
            Vector3 vPos = syvelinAlignUtility.ObjectBoundsToScreen(_eAlignMode, _alignCamera, _parent.gameObject.transform.position, _parent.bounds);
            if (_alignCameraExend == true)
            {
                Vector3 vMin = _alignCamera.ViewportToWorldPoint(new Vector3(0,0,0));
                Vector3 vMax = _alignCamera.ViewportToWorldPoint(new Vector3(1,1,0));
                Vector3 vSize = vMax - vMin;

                // TopLeft extends the parent to the camera's full view height. Center extends it
                // to the full view in both X and Y. Both go through the size setter, so the driver
                // offset is recomputed.
                switch (_eAlignMode)
                {
                case syvelinAlignUtility.EMode.TopLeft: size = new Vector3(_parent.mesh.size.x, vSize.y, _parent.mesh.size.z); _parent.mesh.Update(); break;
                case syvelinAlignUtility.EMode.Center: size = new Vector3(vSize.x, vSize.y, _parent.mesh.size.z); _parent.mesh.Update(); break;
                default: 	Debug.LogError("MUST BE IMPLEMENTED"); break;
                }
                // The bounds changed with the new size, so the position is computed again.
                vPos = syvelinAlignUtility.ObjectBoundsToScreen(_eAlignMode, _alignCamera, _parent.gameObject.transform.position, _parent.bounds);
            }

            _parent.gameObject.transform.position = vPos;
        }

        // Any screen change marks the crop viewport for a refit in LateUpdate, even without an
        // align camera.
        _viewportUpdate = true;
    }

    public void onDown()
    {
        // Touching the list stops both the inertia and any return to the edges.
        _momentumScrollig.Stop(0);
        _alignOverflow.Stop();
    }

    public void onUp()
    {
        // Inertia stops on each axis that is already past an edge. Stop is called with 1, 2 and 3
        // for X, Y and Z.
        if (isOverflowX) _momentumScrollig.Stop(1);
        if (isOverflowY) _momentumScrollig.Stop(2);
        if (isOverflowZ) _momentumScrollig.Stop(3);

        // When an edge is passed and no inertia remains, the driver returns over a 0.25 duration.
        // This is shorter than the 1.0 used when inertia carries it out.
        if (isOverflow && !_momentumScrollig.isActive)
        {
            _alignOverflow.Stop();
            computeOverflowSize();
            _alignOverflow.duration = 0.25f;
            _alignOverflow.Start();
        }
    }

    public void onDragStart()
    {
    }

    public void onDrag()
    {
        computeOverflow();

        if (isOverflow)
        {
            computeOverflowSize();
            // On each drag step, the driver moves 75% of the way back toward the allowed position.
            // Content past an edge therefore resists the finger instead of following it.
            _driver.transform.localPosition = Vector3.Lerp(_driver.transform.localPosition, computeOverflowAlignPosition(), 0.75f);
        }

        updateVisibility();
    }

    public void onDragEnd()
    {
        // compute momentum
        _momentumScrollig.Start(_draggable.GetDeltaPosition());

        onUp();
    }

    public void LateUpdate()
    {
        // Runs after Update so the viewport uses this frame's parent position.
        if (_viewportUpdate && _viewportCamera != null)
        {
            matchViewportWithParent();
            _viewportUpdate = false;
        }
    }

    public void Update()
    {
        bool oneUpdate = false;

        // AlignOverflow
        if (_alignOverflow.Update())
        {
            oneUpdate = true;
            computeOverflowSize();

            Vector3 vAlignPos = computeOverflowAlignPosition();
            // Each frame lerps from the current position toward the target by the normalized time.
            // The step eases out and reaches the target when t hits 1.
            float t = _alignOverflow.GetNormalizedTime();
            Vector3 pos = _driver.transform.localPosition;
            // Only flagged axes are touched, so an axis that is still gliding is left alone.
            if (isOverflowX) pos.x = Mathf.Lerp(pos.x, vAlignPos.x, t);
            if (isOverflowY) pos.y = Mathf.Lerp(pos.y, vAlignPos.y, t);
            if (isOverflowZ) pos.z = Mathf.Lerp(pos.z, vAlignPos.z, t);
            _driver.transform.localPosition = pos;
        }

        // Inertia
        if (_momentumScrollig.Update())
        {
            oneUpdate = true;
            // Applies this frame's inertia step to the driver, then checks whether it went past an
            // edge.
            _driver.transform.Translate(_momentumScrollig.deltaPosition);

            computeOverflow();

            if (isOverflowX) _momentumScrollig.Stop(1);
            if (isOverflowY) _momentumScrollig.Stop(2);
            if (isOverflowZ) _momentumScrollig.Stop(3);

            // Inertia that carries the content past an edge starts a 1.0-duration return, unless
            // one is already running.
            if (isOverflow && !_alignOverflow.isActive)
            {
                computeOverflowSize();
                _alignOverflow.duration = 1.0f;
                _alignOverflow.Start();
            }
        }

        // Visibility is only recomputed on frames where the driver moved through inertia or
        // alignment.
        if (oneUpdate) updateVisibility();

        // Moving the parent, for example through onScreenChanged, triggers a crop viewport refit
        // in the next LateUpdate.
        if (_parent.gameObject.transform.hasChanged)
        {
            _parent.gameObject.transform.hasChanged = false;
            _viewportUpdate = true;
        }
    }

    #region Overflow

    private bool isOverflow
    {
        get { return (_overflow!=0) ; }
    }

    private bool isOverflowX
    {
        // X counts as out of bounds if either X bit is set. Y and Z below follow the same pattern.
        get { return (_overflow & (1<<0)) == (1<<0)  ||  (_overflow & (1<<4)) == (1<<4); }
    }

    private bool isOverflowY
    {
        get { return (_overflow & (1<<1)) == (1<<1) || (_overflow & (1<<5)) == (1<<5); }
    }

    private bool isOverflowZ
    {
        get { return (_overflow & (1<<2)) == (1<<2) || (_overflow & (1<<6)) == (1<<6); }
    }

    private void forceUpdate()
    {
        // onUp runs before computeOverflow here, so it sees the flags from the last computation.
        // The steps that follow then recompute the flags, move the driver 75% toward the target,
        // and refresh visibility and the cursor.
        onDown();
        onUp();
        computeOverflow();
        computeOverflowSize();
        _driver.transform.localPosition = Vector3.Lerp(_driver.transform.localPosition, computeOverflowAlignPosition(), 0.75f);
        updateVisibility();
        update_cursor();
    }

    // each bit for each side ==  1 overflow , 0 is ok
    private void computeOverflow()
    {
        _overflow = 0;

        Vector3 pos = _driver.transform.localPosition;

        if (!_draggable.lockX)
        {
            // The usable width includes the centering offset.
            float size = (_parent.size.x + _driverOffset.x);

            // For content wider than the parent, bit 0 means the left edge has moved right of 0,
            // and bit 4 means the right edge has moved left of the visible width. Content that
            // fits always sets bit 0, which pins it to its centered offset.
            if (_driverSize.x > size)
            {
                if (pos.x > 0) // do not put a offset here, have to be exactly 0 (no border)
                _overflow |= 1<<0;
                else if ((pos.x + _driverSize.x - size) < 0) // do not put a offset here, have to be exactly 0 (no border)
                _overflow |= 1<<4;
            }
            else _overflow |= 1<<0;
        }

        if (!_draggable.lockY)
        {
            float size = (_parent.size.y + _driverOffset.y);
            
            // Content grows toward negative Y. Bit 1 means the top has moved below 0, and bit 5
            // means the bottom has risen above the parent's lower edge. Content that fits always
            // sets bit 1.
            if (_driverSize.y < -size)
            {
                if (pos.y < 0) // do not put a offset here, have to be exactly 0 (no border)
                    _overflow |= 1<<1;
                else if ((pos.y + _driverSize.y + size) > 0) // do not put a offset here, have to be exactly 0 (no border)
                    _overflow |= 1<<5;
            }
            else _overflow |= 1<<1;
        }

        if (!_draggable.lockZ)
        {
            // Z has no fits-inside case. Bit 2 or bit 6 is set from the position alone.
            float size = (_parent.size.z + _driverOffset.z);

            if (pos.z < 0) // do not put a offset here, have to be exactly 0 (no border)
                _overflow |= 1<<2;
            else if ((pos.z + _driverSize.z + size) > 0)            // do not put a offset here, have to be exactly 0 (no border)
                _overflow |= 1<<6;
        }
    }

    private void computeOverflowSize()
    {
        _overflowSize = Vector3.zero;

        if (!_draggable.lockX)
        {
            float size = (_parent.size.x + _driverOffset.x);

            // A start-side overflow targets the centering offset (0 for wide content). A far-side
            // overflow targets size minus the content width. Example: parent 10, content 25,
            // offset 0 gives a target of -15, which puts the right edge at the parent's right
            // edge.
            if ((_overflow & (1<<0)) == (1<<0)) _overflowSize.x = (0.0f + _driverOffset.x);
            else if ((_overflow & (1<<4)) == (1<<4)) _overflowSize.x = (-_driverSize.x + size);
        }

        if (!_draggable.lockY)
        {
            float size = (_parent.size.y + _driverOffset.y);

            // Y targets are negated. A top overflow targets -offset.y. A bottom overflow targets
            // -driverSize.y minus the height. Example: content extent -20 in a parent 6 high gives
            // 20-6=14.
            if ((_overflow & (1<<1)) == (1<<1)) _overflowSize.y = (0.0f - _driverOffset.y);
            else if ((_overflow & (1<<5)) == (1<<5)) _overflowSize.y = (-_driverSize.y - size);
        }

        if (!_draggable.lockZ)
        {
            float size = (_parent.size.z + _driverOffset.z);

            if ((_overflow & (1<<2)) == (1<<2)) _overflowSize.z = (0.0f - _driverOffset.z);
            else if ((_overflow & (1<<6)) == (1<<6)) _overflowSize.z = (-_driverSize.z - size);
        }
    }

    private Vector3 computeOverflowAlignPosition()
    {
        // The current position is kept on axes without an overflow flag, so callers can lerp
        // toward the result on every axis.
        Vector3 pos = _driver.transform.localPosition;

        if ((_overflow & (1<<0)) == (1<<0)) pos.x = _overflowSize.x;
        else if ((_overflow & (1<<4)) == (1<<4)) pos.x = _overflowSize.x;

        if ((_overflow & (1<<1)) == (1<<1)) pos.y = _overflowSize.y;
        else if ((_overflow & (1<<5)) == (1<<5)) pos.y = _overflowSize.y;

        if ((_overflow & (1<<2)) == (1<<2)) pos.z = _overflowSize.z;
        else if ((_overflow & (1<<6)) == (1<<6)) pos.z = _overflowSize.z;

        return pos;
    }

    private void updateVisibility()
    {
        if (_visibilityUpdate == false) return;

        // With both axes free, an item stays active only if it overlaps the parent on both X and
        // Y.
        if (!_draggable.lockX && !_draggable.lockY)
        {
            foreach(syvelinIGui3dItem each in _list)
        	{
				int interIfNeeded = 0;
				float x = each.size.x;
				float y = each.size.y;

				// X
				if ((each.bounds.max.x + x) >= _parent.bounds.min.x) 
				{
					if ((each.bounds.min.x - x) <= _parent.bounds.max.x)
					{
						interIfNeeded |= 1;
					}
				}

				// Y
				if ((each.bounds.max.y + y ) >= _parent.bounds.min.y) 
				{
					if ((each.bounds.min.y - y) <= _parent.bounds.max.y)
					{
						interIfNeeded |= 2;
					}
				}

				// result
				each.gameObject.SetActive((interIfNeeded == 3) ? true : false);
        	}
        }
        else
        // update visibility for X axis only
        if (!_draggable.lockX)
        {
            // With only X free, only the X overlap test decides.
            foreach(syvelinIGui3dItem each in _list)
            {
                float x = each.size.x;
                if ((each.bounds.max.x+x) >= _parent.bounds.min.x)
                {
                    if ((each.bounds.min.x-x) <= _parent.bounds.max.x)
                    {
                        each.gameObject.SetActive(true);
                        continue;
                    }
                }
                each.gameObject.SetActive(false);
            }
        }
        else
        // update visibility for Y axis only
        if (!_draggable.lockY)
        {
            // With only Y free, only the Y overlap test decides.
            foreach(syvelinIGui3dItem each in _list)
            {
                float y = each.size.y;
                if ((each.bounds.max.y+y) >= _parent.bounds.min.y)
                {
                    if ((each.bounds.min.y-y) <= _parent.bounds.max.y)
                    {
                        each.gameObject.SetActive(true);
                        continue;
                    }
                }
                each.gameObject.SetActive(false);
            }
        }
    }
    
    private void matchViewportWithParent()
    {
        // defaut values
        Rect rect = _viewportCamera.rect;
        Vector3 pos = Vector3.zero;

        Vector3 vMin;
        Vector3 vMax;
        int debug;
        float value;

        #region GET VIEWPORT POS OF PARENT
        
        // Projects the parent's bounds onto the main camera's viewport, where 0 to 1 is on screen.
        vMin = syvelinGui3dSystem.mainCamera.camera.WorldToViewportPoint(_parent.bounds.min);
        vMax = syvelinGui3dSystem.mainCamera.camera.WorldToViewportPoint(_parent.bounds.max);
        // 0x6000 marks that no edge of the parent is on screen. Any edge inside [0,1] clears it,
        // and so does a parent that covers the whole screen. Bits 1, 2, 4 and 8 record which of
        // the top, bottom, right and left edges are inside.
        debug = 0x6000;

        if (vMax.y>=0.0f && vMax.y<=1.0f)   { debug |= 0x0001; debug &= ~(0x6000); }
		if (vMin.y>=0.0f && vMin.y<=1.0f)   { debug |= 0x0002; debug &= ~(0x6000); }
		if (vMax.x>=0.0f && vMax.x<=1.0f)   { debug |= 0x0004; debug &= ~(0x6000); }
		if (vMin.x>=0.0f && vMin.x<=1.0f)   { debug |= 0x0008; debug &= ~(0x6000); }
		if (vMin.y<0.0f && vMax.y>1.0f && vMin.x<0.0f && vMax.x>1.0f)   { debug &= ~(0x6000); }
        #endregion

        #region Y
        // With both edges on screen, the rect matches the parent exactly. With only the top edge,
        // it runs from 0 up to that edge. With only the bottom edge, it runs from that edge up to
        // 1. With neither, it spans the full height.
        if ((debug & (0x0001 | 0x0002)) == (0x0001 | 0x0002))
        {
            rect.height = vMax.y - vMin.y;
            rect.y = vMin.y;
        }
        else // out
        if ((debug & (0x0001)) == (0x0001))
        {
            rect.y = 0;
            rect.height = vMax.y;
        }
        else
        if ((debug & (0x0002)) == (0x0002))
        {
            rect.y = vMin.y;
            rect.height = 1 - vMin.y;
        }
        else
        {
            rect.y = 0;
            rect.height = 1;
        }
        #endregion

        #region X
        // X follows the same four cases as Y, using the right and left edges.
        if ((debug & (0x0004 | 0x0008)) == (0x0004 | 0x0008))
        {
            rect.width = vMax.x - vMin.x;
            rect.x = vMin.x;
        }
        else // out
        if ((debug & (0x0004)) == (0x0004))
        {
            rect.x = 0;
            rect.width = vMax.x;
        }
        else
        if ((debug & (0x0008)) == (0x0008))
        {
            rect.x = vMin.x;
            rect.width = 1 - vMin.x;
        }
        else
        {
            rect.x = 0;
            rect.width = 1;
        }
        #endregion

        #region Inside ?
        // With the parent entirely off screen, the viewport rect collapses to zero so nothing is
        // drawn.
        if ((debug & 0x6000) == 0x6000)
        {
            value = 0.0f;
            rect.height = value;
            rect.width = value;
            rect.y = value;
            rect.x = value;
        }
        else
        {
            // Get camera middle point
	        pos = syvelinGui3dSystem.mainCamera.camera.ViewportToWorldPoint(new Vector3(rect.x+rect.width*0.5f,rect.y+rect.height*0.5f, 0.0f));
            pos.z = _parent.gameObject.transform.position.z - 1.0f;
        }
        #endregion

        _viewportCamera.rect = rect;
        _viewportCamera.transform.position = pos;

        value = 1.0f;
        // The size normally equals the rect height. For example, a parent spanning viewport y 0.2
        // to 0.7 gives a size of 0.5. The lerp branches shrink it when the rect reaches below 0 or
        // above 1.
        if (rect.y < 0)
            value = Mathf.Lerp(rect.height, 0.0f, -rect.y/rect.height);
        else
        if ((rect.y+rect.height) > 1.0f)
            value = Mathf.Lerp(rect.height, 0.0f, (rect.y-(1.0f-rect.height))/rect.height);
        else
            value = rect.height;

        _viewportCamera.orthographicSize = value;
    }

    #endregion
    
    private void update_cursor()
    {
        // An index of -1 means nothing is selected, so the cursor is hidden.
        if (_selectedIndex == -1) //  = deselex
        {
            _cursor.gameObject.SetActive(false);
        }
        else
        {
            _cursor.gameObject.SetActive(true);

            syvelinIGui3dItem item = _list[_selectedIndex];

            // The cursor becomes a child of the selected item, so it scrolls with it. Its local z
            // is -0.5 times driverSize.z (0.05 with the Init value), and it takes the item's size.
            _cursor.gameObject.transform.parent = item.gameObject.transform;
            _cursor.gameObject.transform.localPosition = new Vector3(0,0,_driverSize.z*-0.5f);
            _cursor.size = item.size;
        }
    }

    private void update_driver_offset()
    {
        // Same centering rule as in AddGui3dItem, but _visibilityUpdate is not changed here.
        if (_driverSize.x < this._parent.size.x)
            _driverOffset.x = (_parent.size.x - _driverSize.x)*0.5f; // we are smaller... we want to be centered.
        else _driverOffset.x = 0.0f;

        if (-_driverSize.y < this._parent.size.y)
            _driverOffset.y = (_parent.size.y - (-_driverSize.y))*0.5f; // we are smaller... we want to be centered.
        else _driverOffset.y = 0.0f;
    }
}
