/*
 * Connects a 3D button to a parameter controller, using a pop-up tuner limited to 5–40 in steps of
 * 0.5 with a °C suffix. Awake creates the hidden tuner and hooks every callback, so it must run
 * before any click or data arrives. A click shows the tuner, placed by the current view mode.
 * Tuner changes go through set_value to the controller, and incoming frames update the cached
 * value and the tuner. refresh_status restores the button's look from saved state slot 0 whenever
 * the controller is not waiting for a response.
 */
using UnityEngine;

public class syvelinEdenThermostat : MonoBehaviour
{
	/// <summary>
	/// Snapshot of the button's mesh texture, texture rectangle, mesh color and text color, built
	/// by syvelin_OnSaveCurrentState and reapplied in refresh_status.
	/// </summary>
	public class State
	{
		public Texture2D texture = null;
		public Vector2	textureOffset = Vector2.zero;
		public Vector2	textureSize = Vector2.zero;
		public Color	color = Color.white;
		public Color	textColor = Color.white;
	}
	
	#region Public Members
	
	public syvelinIEdenParameterController	syvelinIEdenParameterController							{ get { return _edenController; } }
	public syvelinIEdenConponentGui			syvelinIEdenConponentGui								{ get { return _componentGui; } }
	#endregion
	
	#region Protected Members
	#endregion
	
	#region Private Members
	
	private syvelinGui3dButton				_btn = null;
	private syvelinGui3dTuner				_tuner = null;
	/// <summary>
	/// Last value either sent to or received from the controller; set_value compares against it so
	/// an unchanged tuner sends nothing.
	/// </summary>
	private float						_value = 0;
	
	/// <summary>
	/// Both helpers are created with the component and shared through the two read-only properties
	/// above, so outside code registers and reads them without replacing them.
	/// </summary>
	private syvelinEdenParameterController	_edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui			_componentGui = new syvelinEdenConponentGui();
	#endregion
	
	#region Unity interface
	
	private void Awake()
	{		
		useGUILayout			= false;
		
		_edenController.onDataCallback				+= syvelin_eden_OnData;
		
		_btn				= GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback	+= syvelin_OnClicked;
		
		
		// The tuner is created once, parented to this object and kept for the component's
		// lifetime; clicks only toggle its active state.
		_tuner										= syvelinGui3dSystem.Create3dTuner();
		_tuner.transform.parent						= transform;
		// Places the tuner one unit past the main camera on the z axis.
		_tuner.transform.position					= new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z+1);

		syvelinIGui3dTunerController l_oTuner			= _tuner.syvelinController;
		
		l_oTuner.tuner.item.selectionCallbacks.onUpCallback += this.syvelin_OnUp;
		l_oTuner.add.item.selectionCallbacks.onClickedCallback += this.syvelin_OnClickedAddSub;
		l_oTuner.sub.item.selectionCallbacks.onClickedCallback += this.syvelin_OnClickedAddSub;
		
		l_oTuner.suffix								= "°C";
		l_oTuner.min								= 5;
		l_oTuner.max								= 40;
		l_oTuner.step								= .5f;
		// Seeds the tuner with the cached value, 0 at this point, and refreshes it before hiding
		// it until the first click.
		l_oTuner.value								= _value;
		l_oTuner.Update();			
		_tuner.gameObject.SetActive(false);
		
		_componentGui.onSaveCurrentStateCallback	+= syvelin_OnSaveCurrentState;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnEnable()
	{
		// Reapplies the saved look each time the object is enabled, so the button shows slot 0
		// again after reactivation.
		refresh_status();
	}

	void OnDisable()
	{
	}
	
	#endregion
	
	#region Private Functions
	
	/// <summary>
	/// Callback for the component GUI; the id argument is ignored and the current button look is
	/// always captured.
	/// </summary>
	private State syvelin_OnSaveCurrentState(int id)
	{
		State l_oRet				= new State();
		
		l_oRet.textureOffset		= _btn.syvelinController.item.mesh.textureOffset;
		l_oRet.textureSize			= _btn.syvelinController.item.mesh.textureSize;
		l_oRet.texture				= _btn.syvelinController.item.mesh.texture;
		l_oRet.color				= _btn.syvelinController.item.mesh.color;
		l_oRet.textColor			= _btn.syvelinController.text.color;
		
		return l_oRet;
	}
	
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		// Classic and Hidden attach a small tuner to the button and dim it; Modal shows a larger
		// tuner centered on screen.
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
		{
			_btn.syvelinController.item.mesh.isTrasparent	= true;
			_tuner.gameObject.SetActive(true);
			// Dividing local scale by world scale cancels the parents' scaling, leaving a world
			// scale near 1; with a parent scale of 2, local 1 gives lossy 2, so local becomes 0.5.
			Vector3 l_v3CurrentScale					= _tuner.syvelinController.item.transform.lossyScale;
			Vector3 l_v3LocalScale						= _tuner.syvelinController.item.transform.localScale;
			l_v3LocalScale.x							/= l_v3CurrentScale.x;
			l_v3LocalScale.y							/= l_v3CurrentScale.y;
			l_v3LocalScale.z							/= l_v3CurrentScale.z;
			_tuner.syvelinController.item.transform.localScale	= l_v3LocalScale;
			
			// tuner detail
			_tuner.syvelinController.item.size				= new Vector3(1f, .2f, 0f);
			// center on button
			Vector3	l_v3Center							= _btn.renderer.bounds.center;
			// With size (1, 0.2) the origin goes 0.5 left of and 0.1 above the button's bounds
			// center, at z 0.
			_tuner.syvelinController.item.transform.position	= new Vector3(
				l_v3Center.x - _tuner.syvelinController.item.size.x * .5f,
				l_v3Center.y + _tuner.syvelinController.item.size.y * .5f,
				0);
			
			_tuner.syvelinController.Update();
			_tuner.syvelinController.item.MoveInsideScreen();
			// On lost focus, syvelin_OnLostFocus hides the tuner and undoes the button's
			// transparency.
			syvelinGui3dSystem.ShowModalRegionUnder(_tuner.syvelinController.item, true, true, syvelin_OnLostFocus);
		}
		break;
		case syvelinEEdenConponentGuiViewMode.Modal:
		{
			_tuner.gameObject.SetActive(true);
			_tuner.syvelinController.item.size				= new Vector3(1.5f, .5f, 0f);
			// Here the controller is updated after resizing and before the scale is reset, the
			// reverse of the branch above.
			_tuner.syvelinController.Update();
			Vector3 l_v3CurrentScale					= _tuner.syvelinController.item.transform.lossyScale;
			Vector3 l_v3LocalScale						= _tuner.syvelinController.item.transform.localScale;
			l_v3LocalScale.x							/= l_v3CurrentScale.x;
			l_v3LocalScale.y							/= l_v3CurrentScale.y;
			l_v3LocalScale.z							/= l_v3CurrentScale.z;
			_tuner.syvelinController.item.transform.localScale	= l_v3LocalScale;
			_tuner.syvelinController.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 l_v3Pos								= _tuner.syvelinController.item.transform.position;
			// Screen alignment can move z, so it is reset to 0 as in the other branch.
			l_v3Pos.z									= 0;
			_tuner.syvelinController.item.transform.position	= l_v3Pos;
			// Passes false as the third flag where the Classic/Hidden branch passes true.
			syvelinGui3dSystem.ShowModalRegionUnder(_tuner.syvelinController.item, true, false, syvelin_OnLostFocus);
		}
		break;
		}
	}
	
	private void syvelin_OnLostFocus()
	{
		_btn.syvelinController.item.mesh.isTrasparent	= false;
		_tuner.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The add and sub buttons and the release on the tuner all read the tuner's current value;
	/// set_value discards it if unchanged.
	/// </summary>
	private void syvelin_OnClickedAddSub(syvelinSelectionManager.SelectionData oData)
	{
		set_value(_tuner.syvelinController.value);
	}
	
	private void syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
	{
		set_value(_tuner.syvelinController.value);
	}
	
	/// <summary>
	/// Takes the value straight from the frame and bypasses set_value, so a received value is never
	/// sent back to the controller.
	/// </summary>
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		float l_fValue				= iFrame.GetAsFloat();
		_value						= l_fValue;
		_tuner.syvelinController.value	= l_fValue;
		refresh_status();
	}
	
	/// <summary>
	/// Example: the cached value is 20 and add gives 20.5, which differs, so it is stored, sent and
	/// the look refreshed; a second read of 20.5 does nothing.
	/// </summary>
	private void set_value(float value)
	{
		if(value != _value)
		{
			_value						= value;
			_edenController.SendValue(_value);
			refresh_status();
		}
	}
	
	private void waiting_state()
	{
	}
	
	private void refresh_status()
	{
		// While a response is pending the saved look is not reapplied.
		if(_edenController.waitingResponse)
		{
			waiting_state();
		}
		else
		{			
			// Only slot 0 is used, whatever the value; a null result leaves the button unchanged.
			State l_state				= (State)_componentGui.GetState(0);
			if(l_state != null)
			{
				_btn.syvelinController.item.mesh.textureOffset	= l_state.textureOffset;
				_btn.syvelinController.item.mesh.textureSize	= l_state.textureSize;
				_btn.syvelinController.item.mesh.texture		= l_state.texture;
				_btn.syvelinController.item.mesh.color			= l_state.color;
				_btn.syvelinController.text.color				= l_state.textColor;
			}
		}
	}
	#endregion
}
