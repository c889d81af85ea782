/*
 * Attaches a dimmer popup to the syvelinGui3dButton on the same GameObject and mirrors two remote
 * parameters on that button: an on/off switch and an intensity. Clicking the button shows the
 * dimmer modally. A switch change or the end of an intensity change sends the value and marks it
 * pending, and frames received through each parameter's onDataCallback update the dimmer.
 * refresh_status then restores saved state 0 while a response is pending; otherwise it copies the
 * switchOn or switchOff look and a label.
 */
using UnityEngine;
using syvelin.Eden;
using syvelin;

public class syvelinEdenWidgetDimmer : MonoBehaviour 
{
	public syvelinIEdenParameterController syvelinIEdenParameterControllerSwitch { get { return _edenControllerSwitch; } }
	public syvelinIEdenParameterController syvelinIEdenParameterControllerIntensity { get { return _edenControllerIntensity; } }
	public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return _dimmer.syvelinController; } }
	/// <summary>
	/// Snapshot of the button's texture, color and text color. The save-state callback returns it,
	/// and it is read back as state 0 while a response is pending.
	/// </summary>
	public class State
	{
		public Texture2D 	texture;
		public Vector2 		textureOffset 	= Vector2.zero;
		public Vector2 		textureSize 	= Vector2.zero;
		public Color 		color 			= Color.white;
		public Color 		textColor		= Color.white;
	}
	
	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private syvelinGui3dButton 				_btn;
	private syvelinGui3dDimmer 				_dimmer;
	private syvelinGui3dDimmerController 	_controller;
	private syvelinEdenParameterController 	_edenControllerSwitch 	= new syvelinEdenParameterController();
	private syvelinEdenParameterController 	_edenControllerIntensity 	= new syvelinEdenParameterController();
	private syvelinEdenConponentGui			_componentGui 			= new syvelinEdenConponentGui();
	
	private void Awake()
	{
		useGUILayout = false;

		// Going through the property, += keeps each parameter's own _onData first in the chain, so
		// waitingResponse is cleared before these handlers call refresh_status.
		_edenControllerSwitch.onDataCallback 		+= syvelin_eden_switch_OnData;
		_edenControllerIntensity.onDataCallback 	+= syvelin_eden_intensity_OnData;
		_btn										= this.GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback	+= syvelin_OnClicked;
		_componentGui.onSaveCurrentStateCallback 	+= syvelin_OnSaveCurrentState;
		
		// Create Dimmer widget
		_dimmer 								= syvelinGui3dSystem.Create3dDimmer();
		_dimmer.transform.parent 				= transform;
		// Placed one unit past the main camera along z until syvelin_show_widget moves it to z =
		// 0.
		_dimmer.transform.position 				= new Vector3(0,0, syvelinGui3dSystem.mainCamera.transform.position.z + 1);
		_controller 							= _dimmer.syvelinController;
		_controller.onSwitchChanged 			+= syvelin_OnSwitchChanged;
		_controller.onIntensityChangedEnd 		+= syvelin_OnIntensityEnd;
		_controller.item.layer 					= _btn.syvelinController.item.layer;
		_controller.intensity.value   			= 0;
		_controller.Update();
		_dimmer.gameObject.SetActive(false);
	}

	private void Start()
	{
	
	}
	
	private void Update()
	{
	
	}

	private void OnEnable()
	{
		// On first enable both parameters are still pending, so the button shows saved state 0 if
		// there is one.
		refresh_status();
	}

	private void OnDisable()
	{
	
	}
	
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		syvelin_show_widget(true);
	}

	private void syvelin_OnSwitchChanged(byte value)
	{
		// Sends the dimmer's current selectedSwitch. When a client is assigned, the send sets
		// waitingResponse, so the refresh shows the waiting look.
		_edenControllerSwitch.SendValue(_controller.selectedSwitch);
		refresh_status();
	}
	
	private void syvelin_OnIntensityEnd(float value)
	{
		_edenControllerIntensity.SendValue(value);
		refresh_status();
	}

	private void syvelin_eden_switch_OnData(IFrame iFrame)
	{
		byte v = iFrame.GetAsUChar();
		// Writes the received byte back into the dimmer so it matches the remote value; 0 makes
		// refresh_status show Off.
		_controller.selectedSwitch = v;
		refresh_status();
	}
	
	private void syvelin_eden_intensity_OnData(IFrame iFrame)
	{
		float v = iFrame.GetAsFloat();
		_controller.intensity.value = v;
		refresh_status();
	}

	private State syvelin_OnSaveCurrentState(int id)
	{
		State state 			= new State();
		state.textureOffset 	= _btn.syvelinController.item.mesh.textureOffset;
		state.textureSize 		= _btn.syvelinController.item.mesh.textureSize;
		state.texture 			= _btn.syvelinController.item.mesh.texture;
		state.color				= _btn.syvelinController.item.mesh.color;
		state.textColor			= _btn.syvelinController.text.color;
		return state;
	}

	private void syvelin_show_widget(bool bShow = true)
	{
		if(bShow == true)
		{
			_dimmer.gameObject.SetActive(bShow);
			
			Vector3 parentScale 					= _controller.item.transform.lossyScale;
			Vector3 scale 							= _controller.item.transform.localScale;
			// Dividing by the world scale cancels parent scaling. With a parent scale of 2,
			// lossyScale is 2, so a local scale of 1 becomes 0.5 and the world scale becomes 1; a
			// second call leaves 0.5 unchanged.
			scale.x 								/= parentScale.x;
			scale.y 								/= parentScale.y;
			scale.z 								/= parentScale.z;
			_controller.item.transform.localScale 	= scale;
			_controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 pos 							= _controller.item.transform.position;
			// z is forced to 0 after centering, replacing the depth set in Awake.
			pos.z									= 0;
			_controller.item.transform.position 	= pos;
			// Dectect button used to lost focus
			syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, syvelin_OnLostFocus);
		}
		else
		{
			_dimmer.gameObject.SetActive(bShow);
		}
	}
	
	private void syvelin_OnLostFocus()
	{
		syvelin_show_widget(false);
	}
	
	private void waiting_state()
	{
		// When GetState(0) gives null, the button keeps its current look.
		State state 							= (State)_componentGui.GetState(0);
		if(state != null)
		{
			_btn.syvelinController.item.mesh.textureOffset 	= state.textureOffset;
			_btn.syvelinController.item.mesh.textureSize 	= state.textureSize;
			_btn.syvelinController.item.mesh.texture 		= state.texture;
			_btn.syvelinController.item.mesh.color 			= state.color;
			_btn.syvelinController.text.color				= state.textColor;
			_btn.syvelinController.text.Update();
		}	
	}
	
	private void refresh_status()
	{
		// One pending parameter is enough to show the waiting look; both must have answered before
		// the switch appearance is shown.
		if(_edenControllerSwitch.waitingResponse || _edenControllerIntensity.waitingResponse)
		{
			waiting_state();
		}
		else
		{

			syvelinIGui3dButtonController button 		= null;
			string								 label		= string.Empty;
			// Switch 0 copies switchOff with the label Off; any other value copies switchOn and
			// shows the intensity text.
			if(_controller.selectedSwitch == 0)
			{
				button 								= _controller.switchOff;
				label								= "Off";
			}
			else
			{
				button 								= _controller.switchOn;
				label								= _controller.intensity.text.text;
			}
			// Update Client widget
			_btn.syvelinController.item.mesh.textureOffset 	= button.item.mesh.textureOffset;
			_btn.syvelinController.item.mesh.textureSize 	= button.item.mesh.textureSize;
			_btn.syvelinController.item.mesh.texture 		= button.item.mesh.texture;
			_btn.syvelinController.item.mesh.color 			= button.item.mesh.color;
			_btn.syvelinController.text.text 				= label;
			_btn.syvelinController.text.Update();
		}	
	}
}
