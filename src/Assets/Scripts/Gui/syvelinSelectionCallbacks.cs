/*
 * Turns selection-manager state flags into per-object pointer events: focus, down, move, drag
 * start, drag, drag end, up, click, lost click and lost focus. Parse hit-tests against the owned
 * GameObject, while ParseBroadcast reacts to any press. Progress lives in the _status bit field,
 * so a click needs a down and then an up in order. A drag starts once the pointer leaves the press
 * point by the pixel tolerance.
 */
using UnityEngine;

public class syvelinSelectionCallbacks
{
	// CALLBACKS
	public delegate void syvelinOnFocusCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDownCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnMoveCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnUpCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragStartCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragEndCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnClickedCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnLostClickCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnLostFocusCallback(syvelinSelectionManager.SelectionData oData);
	// Members
	syvelinOnFocusCallback		_onFocusCallback;
	syvelinOnDownCallback		_onDownCallback;
	syvelinOnMoveCallback		_onMoveCallback;
	syvelinOnUpCallback			_onUpCallback;
	syvelinOnDragStartCallback	_onDragStartCallback;
	syvelinOnDragCallback		_onDragCallback;
	syvelinOnDragEndCallback	_onDragEndCallback;
	syvelinOnClickedCallback	_onClickedCallback;
	syvelinOnLostClickCallback	_onLostClickCallback;
	syvelinOnLostFocusCallback	_onLostFocusCallback;
	
	GameObject _object;
	GameObject _focused;
	
	bool	_dragStarted;
	/// <summary>
	/// Bit field: 0x1 means a down was seen, 0x2 released, 0x4 click confirmed and 0x8 press held.
	/// The drag mask 0x010010 (0x10 plus 0x10000) is set and cleared as one, and 0x10 alone gates
	/// the threshold test.
	/// </summary>
	int		_status;

	bool _lostClickIfDragged;
	
	Vector2 _v2pixelDelta = Vector2.zero;
	Vector2 _v2pixelTolleranceInit = Vector2.zero;
	/// <summary>
	/// Drag threshold in pixels per axis. Reaching it on either component starts a drag.
	/// </summary>
	Vector2 _v2PixelTollerance = new Vector2(25.0f,25.0f);

	/// <summary>
	/// When lostClickIfDragged is set, a release after a drag reports a lost click instead of a
	/// click.
	/// </summary>
	public syvelinSelectionCallbacks(GameObject oObject, bool lostClickIfDragged = false)
	{
		_lostClickIfDragged = lostClickIfDragged;
		_object = oObject;	
	}
	
	// Props
	public syvelinOnFocusCallback onFocusCallback { set { _onFocusCallback = value;} get {return _onFocusCallback;} }
	public syvelinOnDownCallback onDownCallback { set { _onDownCallback = value;} get {return _onDownCallback;} }
	public syvelinOnMoveCallback onMoveCallback { set { _onMoveCallback = value;} get {return _onMoveCallback;} }
	public syvelinOnUpCallback onUpCallback { set { _onUpCallback = value;} get {return _onUpCallback;} }
	public syvelinOnDragStartCallback onDragStartCallback { set { _onDragStartCallback = value;} get {return _onDragStartCallback;} }
	public syvelinOnDragCallback onDragCallback { set { _onDragCallback = value;} get {return _onDragCallback;} }
	public syvelinOnDragEndCallback onDragEndCallback { set { _onDragEndCallback = value;} get {return _onDragEndCallback;} }
	public syvelinOnClickedCallback onClickedCallback { set { _onClickedCallback = value;} get {return _onClickedCallback;} }
	public syvelinOnLostClickCallback onLostClickCallback { set { _onLostClickCallback = value;} get {return _onLostClickCallback;} }
	public syvelinOnLostFocusCallback onLostFocusCallback { set { _onLostFocusCallback = value;} get {return _onLostFocusCallback;} }
	public GameObject gameObject { get {return _object;}}
	public bool lostClickIfDragged {set { _lostClickIfDragged = value;} get {return _lostClickIfDragged;} }
	public Vector2 pixelDelta { get {return _v2pixelDelta;}}
	public Vector2 pixelTollerance { set { _v2PixelTollerance = value;} get {return _v2PixelTollerance;} }
	
	public void Parse(syvelinSelectionManager.SelectionData oData, GameObject oCurrent=null)
	{
		// A new first touch id means a new touch, so any previous drag is cleared and distances
		// are measured from the current position.
		if(syvelinHIDManager.lastTouchIDs[0] != syvelinHIDManager.touchIDs[0])
		{
			_status &= ~0x010010;
			_v2pixelTolleranceInit = syvelinHIDManager.position;
			_v2pixelDelta = Vector2.zero;
		}

		if((oData.eState & syvelinSelectionManager.EState.Down) == syvelinSelectionManager.EState.Down)
		{
			// When oCurrent is given, it replaces the manager's current object as the hit compared
			// with the owned object. A down elsewhere is ignored here.
			if(oCurrent!=null?(oCurrent==_object):(oData.selectionManager.syvelinCurrentObject==_object)) 
			{
				
				// FOCUS
				_status |= 0x1;
				if(_focused != _object)
				{
					_focused = _object;
					if(_onFocusCallback!=null)
						_onFocusCallback(oData);
				}
				
				// DOWN
				if((_status&0x8) != 0x8)
				{
					// Bit 0x8 makes this run once per press, so onDownCallback does not repeat
					// while the button is held. The drag origin resets to where the press happens.
					_dragStarted = false;
					_status &= ~0x010010;
					_v2pixelTolleranceInit = syvelinHIDManager.position;
					_v2pixelDelta = Vector2.zero;

					if(_onDownCallback!=null)
						_onDownCallback(oData);

					_status |= 0x8;
				}
			}
		}
		else
		// UP
		if((oData.eState & syvelinSelectionManager.EState.Up) == syvelinSelectionManager.EState.Up)
		{
			_status |= 0x2;	// UP
			_status &= ~0x8; // no more DOWN
			
			// A drag in progress ends on release: its bits are cleared and onDragEndCallback fires
			// before onUpCallback.
			if((_status & 0x010010) == 0x010010)
			{
				_status &= ~0x010010;
				if(_onDragEndCallback!=null)
					_onDragEndCallback(oData);
			}

			_v2pixelDelta = Vector2.zero;

			if(_onUpCallback!=null)
				_onUpCallback(oData);
			
			// CASES : object is still focused and up event,
			// but the last position (objectOver) is still different
			// from the focused object
			if(_focused==oData.objectOver)
			{
				// CLICKED
				if(_status == 0x3)
				{
					// The status must be exactly 0x3 here. A press gives 0x9, and the release
					// makes it 0xB and then clears 0x8 to give 0x3. Setting 0x4 gives 0x7, which
					// the click step below expects.
					_status |= 0x4;
				}
			}
			else
			{
				//  LOST CLICK
				if(_onLostClickCallback!=null)
					_onLostClickCallback(oData);
			}
		}
		else
		// LOST FOCUS 
		if((oData.eState & syvelinSelectionManager.EState.LostFocus) == syvelinSelectionManager.EState.LostFocus)
		{
			// Only focus is dropped here, and _status is kept, so a pending press survives losing
			// focus.
			_focused = null;
			if(_onLostFocusCallback!=null)
				_onLostFocusCallback(oData);
		}
		
		// MOVE
		if((oData.eState & syvelinSelectionManager.EState.Move) == syvelinSelectionManager.EState.Move)
		{
			// move notification
			if(_onMoveCallback!=null)
				_onMoveCallback(oData);
	
			// drag!
			if((_status&0x10)!=0x10)
			{
				// The offset from the press origin is recomputed only until a drag starts. After
				// that, pixelDelta keeps the crossing offset until release sets it to zero.
				_v2pixelDelta = syvelinHIDManager.position - _v2pixelTolleranceInit;
				
				Vector2 v2pixelDeltaTollerance = _v2pixelDelta;
				if(v2pixelDeltaTollerance.x<0.0f){v2pixelDeltaTollerance.x *= -1.0f;}
				if(v2pixelDeltaTollerance.y<0.0f){v2pixelDeltaTollerance.y *= -1.0f;}

				_dragStarted = false;
				// Either axis can start the drag, and the y test skips if x already did, so
				// onDragStartCallback fires once. Example: press at (100,100) and move to
				// (120,130). |dx| of 20 is below 25, but |dy| of 30 reaches it, so the drag
				// starts.
				if(v2pixelDeltaTollerance.x >= _v2PixelTollerance.x)
				{
					_status |= 0x010010;
					_dragStarted = true;
				}
				if(v2pixelDeltaTollerance.y >= _v2PixelTollerance.y)
				{
					if((_status & 0x010010) != 0x010010)
					{
						_status |= 0x010010;
						_dragStarted = true;
					}
				}
				
				if(_dragStarted && _onDragStartCallback!=null)
				{
					_onDragStartCallback(oData);
				}
				
			}
			// Fires on every move while the drag mask is set, including the move that started the
			// drag.
			if((_status & 0x010010)==0x010010 && _onDragCallback!=null)
				_onDragCallback(oData);
		}
		
		// UP
		if(_status==0x7)
		{
			// _dragStarted stays true after the crossing move, because later moves skip the
			// threshold test, so a release after any drag lands here. A click also needs a
			// non-null objectOver. _status then returns to 0.
			if(_dragStarted && _lostClickIfDragged)
			{
				if(_onLostClickCallback!=null)
					_onLostClickCallback(oData);
			}
			else
			{
				if(oData.objectOver!=null)
				{
					if(_onClickedCallback!=null)
						_onClickedCallback(oData);
				}
			}
			_dragStarted = false;
			_status = 0x0;
		}
	}


	/// <summary>
	/// Uses the same state machine as Parse but without hit testing or focus. Every down counts,
	/// and a click fires as soon as the status is exactly 0x3 after release, with no objectOver
	/// check and no 0x4 step.
	/// </summary>
	public void ParseBroadcast(syvelinSelectionManager.SelectionData oData)
	{
		if(syvelinHIDManager.lastTouchIDs[0] != syvelinHIDManager.touchIDs[0])
		{
			_status &= ~0x010010;
			_v2pixelTolleranceInit = syvelinHIDManager.position;
			_v2pixelDelta = Vector2.zero;
		}
		
		if((oData.eState & syvelinSelectionManager.EState.Down) == syvelinSelectionManager.EState.Down)
		{
			// DOWN
			_status |= 0x1;
			if((_status&0x8) != 0x8)
			{
				_dragStarted = false;
				_status &= ~0x010010;
				_v2pixelTolleranceInit = syvelinHIDManager.position;

				_v2pixelDelta = Vector2.zero;

				if(_onDownCallback!=null)
				_onDownCallback(oData);
				
				_status |= 0x8;
			}
		}
		else
			// UP
			if((oData.eState & syvelinSelectionManager.EState.Up) == syvelinSelectionManager.EState.Up)
		{
			_status |= 0x2;	// UP
			_status &= ~0x8; // no more DOWN
			
			if((_status & 0x010010) == 0x010010)
			{
				_status &= ~0x010010;
				if(_onDragEndCallback!=null)
				_onDragEndCallback(oData);
			}
			
			_v2pixelDelta = Vector2.zero;
			
			if(_onUpCallback!=null)
			_onUpCallback(oData);
		}
		
		// MOVE
		if((oData.eState & syvelinSelectionManager.EState.Move) == syvelinSelectionManager.EState.Move)
		{
			// move notification
			if(_onMoveCallback!=null)
			_onMoveCallback(oData);
			
			// drag!
			if((_status&0x10)!=0x10)
			{
				_v2pixelDelta = syvelinHIDManager.position - _v2pixelTolleranceInit;
				
				Vector2 v2pixelDeltaTollerance = _v2pixelDelta;
				if(v2pixelDeltaTollerance.x<0.0f){v2pixelDeltaTollerance.x *= -1.0f;}
				if(v2pixelDeltaTollerance.y<0.0f){v2pixelDeltaTollerance.y *= -1.0f;}
				
				_dragStarted = false;
				if(v2pixelDeltaTollerance.x >= _v2PixelTollerance.x)
				{
					_status |= 0x010010;
					_dragStarted = true;
				}
				if(v2pixelDeltaTollerance.y >= _v2PixelTollerance.y)
				{
					if((_status & 0x010010) != 0x010010)
					{
						_status |= 0x010010;
						_dragStarted = true;
					}
				}
				
				if(_dragStarted && _onDragStartCallback!=null)
				{
					_onDragStartCallback(oData);
				}
				
			}
			if((_status & 0x010010)==0x010010 && _onDragCallback!=null)
			_onDragCallback(oData);
		}
		
		// UP
		if(_status==0x3)
		{
			if(_dragStarted && _lostClickIfDragged)
			{
				if(_onLostClickCallback!=null)
				_onLostClickCallback(oData);
			}
			else
			{
				if(_onClickedCallback!=null)
				_onClickedCallback(oData);
			}
			_dragStarted = false;
			_status = 0x0;
		}
	}

}
