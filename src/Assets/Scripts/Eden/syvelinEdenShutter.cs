/*
 * Drives a multi-position control from a 3D button. Clicking opens a box of choice buttons, and
 * picking one sends the choice through the parameter controller, while incoming data moves the box
 * selection. Each state saved through the component GUI records the button's look and also adds
 * one matching box button, so box button N goes with saved state N and with value N + 1. Outgoing
 * values pass through set_value and incoming ones through syvelin_eden_OnData, and both end in
 * refresh_status, which dims the button while a response is pending and otherwise applies the
 * saved look for the current value.
 */
using UnityEngine;

public class syvelinEdenShutter : MonoBehaviour {
	//##################################################################
	public class State {
		public Texture2D texture;
		public Vector2	 textureOffset	= Vector2.zero;
		public Vector2	 textureSize = Vector2.zero;
		public Color	 color = Color.white;
		public Color	 textColor = Color.white;
	}

	//##################################################################
	private syvelinGui3dButton	_btn;
	private syvelinIGui3dButtonsBoxController _controller;
	/// <summary>
	/// Current value, counted from 1 against the box buttons: value N selects box button N - 1 and
	/// shows saved state N - 1.
	/// </summary>
	private byte _value;
	//----------------------------------------------------    
	private syvelinEdenParameterController	_edenController		= new syvelinEdenParameterController();
	private syvelinEdenConponentGui			_componentGui		= new syvelinEdenConponentGui();
	//#####################################################
	public syvelinIEdenParameterController syvelinIEdenParameterController{
		get{return _edenController;}
	}
	//------------------------------------------------------
	public syvelinIEdenConponentGui syvelinIEdenConponentGui{
		get{return _componentGui;}
	}
	//------------------------------------------------------
	void Awake() {
		useGUILayout = false;
		//----------------------------------------------------    
		_edenController.onDataCallback	+= syvelin_eden_OnData; 
		//----------------------------------------------------    
		_btn		= GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
		//----------------------------------------------------    
		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;
		//----------------------------------------------------
		syvelinGui3dButtonsBox oGui3dButtonsBox = syvelinGui3dSystem.Create3dButtonsBox();
		oGui3dButtonsBox.transform.parent = transform;	
		oGui3dButtonsBox.transform.position =  new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		//----------------------------------------------------
		_controller = oGui3dButtonsBox.syvelinController;
		_controller.onSelectCallback += syvelin_onSelected;
		_controller.onDeselectCallback += syvelin_onDeselect;
		_controller.text.text = this.name;
		_controller.item.layer = _btn.syvelinController.item.layer;
		//----------------------------------------------------
	}
	// Use this for initialization
	void Start () {
		// The box is fitted to its current buttons and stays hidden until the button is clicked.
		_controller.item.size = _controller.bestFitSize;
		_controller.item.gameObject.SetActive(false);
	}	
	//---------------------------------------------------------------------
	void Update() {
		
	}

	//---------------------------------------------------------------------
	void OnEnable() {
		refresh_status();
	}
	//---------------------------------------------------------------------
	void OnDisable() {
	}
	//---------------------------------------------------------------------
	private State syvelin_OnSaveCurrentState(int id){
		// Besides returning the snapshot, each call appends a box button styled like the button,
		// so box buttons are created in the same order as states are saved; id is not used.
		State oState = new State();
		oState.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		oState.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		oState.texture = _btn.syvelinController.item.mesh.texture; 
		oState.color = _btn.syvelinController.item.mesh.color;
		oState.textColor = _btn.syvelinController.text.color;
		syvelinIGui3dButtonController btn = _controller.CreateButton();
		btn.item.mesh.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		btn.item.mesh.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		btn.item.mesh.texture = _btn.syvelinController.item.mesh.texture; 
		btn.item.mesh.color = _btn.syvelinController.item.mesh.color;
		btn.text.color = _btn.syvelinController.text.color;
		return oState;
	}
	//---------------------------------------------------------------------
	private void syvelin_OnLostFocus(){
		_controller.item.gameObject.SetActive(false);
		_btn.syvelinController.item.mesh.isTrasparent = false;
	}

	//---------------------------------------------------------------------
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData){
		// Hidden and Classic open the box as an untitled popup next to the button, which turns
		// transparent; Modal opens it titled and centred on screen. Other modes do nothing.
		switch(_componentGui.viewMode){
		case syvelinEEdenConponentGuiViewMode.Hidden:
		case syvelinEEdenConponentGuiViewMode.Classic:
			_btn.syvelinController.item.mesh.isTrasparent = true;
			_controller.item.gameObject.SetActive(true);
			_controller.text.text				= string.Empty;
			_controller.buttonSize = 0.2f;
			_controller.item.size				= _controller.bestFitSize ;
			//--- Remove lossyScale
			Vector3 scale = _controller.item.transform.lossyScale;
			Vector3 localScale = _controller.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			_controller.item.transform.localScale = localScale;
			//-----
			Vector3 centerBtn = _btn.renderer.bounds.center;
			// The box is offset half its width to the left and half its height up from the
			// button's centre at z 0, then kept on screen. Losing focus on the modal region calls
			// syvelin_OnLostFocus, which hides the box and restores the button.
			_controller.item.transform.position = new Vector3(centerBtn.x - _controller.item.size.x * 0.5f, centerBtn.y + _controller.item.size.y * 0.5f, 0f);
			_controller.item.MoveInsideScreen();
			syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, true, syvelin_OnLostFocus);
			break;
		case syvelinEEdenConponentGuiViewMode.Modal:
			_controller.item.gameObject.SetActive(true);
			_controller.text.text				= name;
			_controller.item.size				= _controller.bestFitSize ;
			//--- Remove lossyScale
			scale = _controller.item.transform.lossyScale;
			localScale = _controller.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			_controller.item.transform.localScale = localScale;
			//-----
			_controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 v = _controller.item.transform.position;
			v.z = 0f;
			_controller.item.transform.position = v;
			syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, syvelin_OnLostFocus);
			break;
		}

	}
	//---------------------------------------------------------------------
	private void syvelin_onSelected(syvelinIGui3dButtonController oBtn, int id){
		// Box button ids start at 0 and values start at 1: picking button 2 sends value 3.
		set_value((byte)(id + 1));
	}
	//---------------------------------------------------------------------
	private void syvelin_onDeselect(syvelinIGui3dButtonController oBtn, int id){

	}
	//----------------------------------------------
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame){
		_value = iFrame.GetAsUChar();	
		// The select callback is detached while the box is synced to the received value, so the
		// programmatic selection does not run syvelin_onSelected and send the value back out. It
		// is attached again straight after.
		_controller.onSelectCallback -= syvelin_onSelected;
		_controller.SelectButton(_value - 1);
		_controller.onSelectCallback += syvelin_onSelected;
		//----
		refresh_status();
	}
	//----------------------------------------------
	private void set_value(byte value){
		// An unchanged value sends nothing and skips the refresh.
		if(value == _value)
			return;
		_value = value;
		_edenController.SendValue(_value);
		//----
		refresh_status();
	}
	//----------------------------------------------
	private void waiting_state(){
		Color btnColor		= _btn.syvelinController.item.mesh.color;
		Color textColor		= _btn.syvelinController.text.color;
		// Only alpha changes, to 0.25, and the hue is kept; the full colours return when
		// refresh_status next applies a saved state.
		btnColor.a = textColor.a = 0.25f;
		_btn.syvelinController.item.mesh.color = btnColor;
		_btn.syvelinController.text.color = textColor;
	}
	//----------------------------------------------
	private void refresh_status(){
		if(_edenController.waitingResponse){
			waiting_state();
			return;
		}
		//--------
		State oState = (State)_componentGui.GetState(_value - 1);
		if(oState != null){
			_btn.syvelinController.item.mesh.textureOffset = oState.textureOffset; 
			_btn.syvelinController.item.mesh.textureSize = oState.textureSize; 
			_btn.syvelinController.item.mesh.texture = oState.texture; 
			_btn.syvelinController.item.mesh.color = oState.color;
			_btn.syvelinController.text.color = oState.textColor;
		}
	}
} //End syvelinEdenShutter class
