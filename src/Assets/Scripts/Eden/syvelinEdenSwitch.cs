/*
 * Makes a 3D button a switch whose value is sent through the parameter controller and whose look
 * comes from saved states indexed directly by the value. In Hidden and Classic modes a click
 * toggles between 0 and 1. In Modal mode a click opens a box of buttons, one per saved state,
 * where button id N sets value N. Incoming byte data sets the value without touching the box,
 * which is synced to the value each time it opens. Every change ends in refresh_status, which dims
 * the button while a response is pending.
 */
using UnityEngine;

public class syvelinEdenSwitch : MonoBehaviour {
	//##################################################################
	public class State {
		public Texture2D texture;
		public Vector2	 textureOffset	= Vector2.zero;
		public Vector2	 textureSize = Vector2.zero;
		public Color	 color = Color.white;
		public Color	 textColor = Color.white;
	}

	//##################################################################
	private syvelinGui3dButton				_background;
	private syvelinGui3dButton				_btn;
	/// <summary>
	/// Current value; it is also the saved-state index and the box button id, with no offset.
	/// </summary>
	private byte						_value;
	//----------------------------------------------------    
	private syvelinIGui3dButtonsBoxController _btnBox = null;
	//----------------------------------------------------    
	private syvelinEdenParameterController	_edenController		= new syvelinEdenParameterController();
	private syvelinEdenConponentGui			_componentGui		= new syvelinEdenConponentGui();
	//#####################################################
	public syvelinIEdenParameterController syvelinIEdenParameterController{
		get{return _edenController;}
	}
	public syvelinIEdenConponentGui syvelinIEdenConponentGui{
		get{return _componentGui;}
	}
	//------------------------------------------------------
	void Awake() {
		useGUILayout = false;

		//----------------------------------------------
		_edenController.onDataCallback	+= syvelin_eden_OnData; 
		//----------------------------------------------
		_btn = GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
		//----------------------------------------------
		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

		//----------------------------------------------
		syvelinGui3dButtonsBox oGui3dButtonsBox = syvelinGui3dSystem.Create3dButtonsBox();
		oGui3dButtonsBox.transform.parent = transform;	
		// The box is placed one unit in front of the main camera on z and takes the button's
		// layer.
		oGui3dButtonsBox.transform.position =  new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		//----------------------------------------------
		_btnBox = oGui3dButtonsBox.syvelinController;
		_btnBox.onSelectCallback += syvelin_OnBox_Select;
		_btnBox.text.text = this.name;
		_btnBox.item.layer = _btn.syvelinController.item.layer;
		//----------------------------------------------
	}
	//----------------------------------------------
	// Use this for initialization
	void Start () 
	{
		_btnBox.item.size = _btnBox.bestFitSize;
		_btnBox.item.gameObject.SetActive(false);
	}	
	//----------------------------------------------
	void Update() 
	{
		
	}
	//----------------------------------------------
	//---------------------------------------------------------------------
	void OnEnable() {
		refresh_status();
	}
	//---------------------------------------------------------------------
	void OnDisable() {
	}
	//---------------------------------------------------------------------
	private State syvelin_OnSaveCurrentState(int id){
		State oState = new State();
		oState.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		oState.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		oState.texture = _btn.syvelinController.item.mesh.texture; 
		oState.color = _btn.syvelinController.item.mesh.color;
		oState.textColor = _btn.syvelinController.text.color;
		// Each saved state also adds a box button styled like the button, so box button ids match
		// state indices.
		syvelinIGui3dButtonController btn = _btnBox.CreateButton();
		btn.item.mesh.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		btn.item.mesh.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		btn.item.mesh.texture = _btn.syvelinController.item.mesh.texture; 
		btn.item.mesh.color = _btn.syvelinController.item.mesh.color;
		btn.text.color = _btn.syvelinController.text.color;
		return oState;
	}
	//---------------------------------------------------------------------
	private void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id){
		// No offset applies: button 1 gives value 1, which shows state 1.
		set_value((byte)id);
	}

	//---------------------------------------------------------------------
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData){
		switch(_componentGui.viewMode){
		case syvelinEEdenConponentGuiViewMode.Hidden:
		case syvelinEEdenConponentGuiViewMode.Classic:
			// Toggles the value: 0 becomes 1, and any nonzero value, such as 2, becomes 0.
			set_value(_value == 0 ? (byte)1 : (byte)0);
			break;
		case syvelinEEdenConponentGuiViewMode.Modal:
			//----
			_btnBox.item.gameObject.SetActive(true);
			// The box is synced to the current value first. If this raises onSelectCallback,
			// set_value sees an unchanged value and returns without sending.
			_btnBox.SelectButton(_value);
			_btnBox.text.text = this.name;
			_btnBox.item.size				= _btnBox.bestFitSize ;
			//--- Remove lossyScale
			Vector3 scale = _btnBox.item.transform.lossyScale;
			Vector3 localScale = _btnBox.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			_btnBox.item.transform.localScale = localScale;
			//-----
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 centerBtn = _btn.renderer.bounds.center;
			_btnBox.item.transform.position = new Vector3(centerBtn.x - _btnBox.item.size.x * 0.5f, centerBtn.y + _btnBox.item.size.y * 0.5f, 0f);
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, syvelin_OnLostFocus);
			break;
		}
	}
	//---------------------------------------------------------------------
	private void syvelin_OnLostFocus(){
		// Only the box is hidden; this class never makes the button transparent.
		_btnBox.item.gameObject.SetActive(false);
	}
	//----------------------------------------------
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame){
		// Received values do not move the box selection; opening the box in Modal mode syncs it.
		_value = iFrame.GetAsUChar();	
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
		// Only alpha drops to 0.25; the next saved state applied restores the full colours.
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
		//---------
		State oState = (State)_componentGui.GetState(_value);
		if(oState != null){
			_btn.syvelinController.item.mesh.textureOffset = oState.textureOffset; 
			_btn.syvelinController.item.mesh.textureSize = oState.textureSize; 
			_btn.syvelinController.item.mesh.texture = oState.texture; 
			_btn.syvelinController.item.mesh.color = oState.color;
			_btn.syvelinController.text.color = oState.textColor;
		}
	}
} //End syvelinEdenSwitch class
