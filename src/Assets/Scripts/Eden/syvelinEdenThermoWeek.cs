/*
 * Connects a 3D button to a weekly schedule editor. Clicking opens a full-width tuner popup in
 * every view mode except Widget, and closing it sends the whole schedule through the parameter
 * controller. Incoming data is either a single byte selecting manual mode or a binary block of one
 * mode byte followed by 168 float values, which is loaded into the tuner. The button shows saved
 * state 0 when manual and state 1 otherwise, while saved states 0 to 4 also style the tuner's Off,
 * On, Copy, Paste and Edit buttons. A pending response does not dim anything here.
 */
using UnityEngine;

public class syvelinEdenThermoWeek : MonoBehaviour {
	//##################################################################
	public class State {
		public Texture2D texture;
		public Vector2	 textureOffset	= Vector2.zero;
		public Vector2	 textureSize = Vector2.zero;
		public Color	 color = Color.white;
		public Color	 textColor = Color.white;
	}

	//##################################################################
	private syvelinGui3dButton				_btn;
	/// <summary>
	/// Schedule popup; it is created and hidden in Awake and shown on each click.
	/// </summary>
	private syvelinGui3dTunerWeek			_tunerWeek;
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
		//----------------------------------------------
		_edenController.onDataCallback	+= syvelin_eden_OnData; 
		//----------------------------------------------
		_btn = GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
		//----------------------------------------------
		_tunerWeek = syvelinGui3dSystem.Create3dTunerWeek();
		_tunerWeek.transform.parent = transform;	
		_tunerWeek.transform.localPosition =  new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		//----------------------------------------------
		syvelinIGui3dTunerWeekController oTunerWeek = _tunerWeek.syvelinController;
		oTunerWeek.text.text = name;
		Debug.LogWarning ( "Remove these lines when get from project" );
		// The formatter gives one decimal place, so 21.5 shows as "21.5".
		oTunerWeek.SetParameters ( 15.0f, 30.0f, 0.5f, string.Empty, syvelin_OnFormatSliderValue );
		// The tuner starts manual and not editing, so the button shows state 0 until data arrives.
		oTunerWeek.manual = true;
		oTunerWeek.edit = false;
		// Mode changes made in the tuner restyle the button at once through syvelin_onModeChange,
		// before anything is sent.
		oTunerWeek.onModeChangeCallback += syvelin_onModeChange;
		oTunerWeek.Update();
		_tunerWeek.gameObject.SetActive(false);
		//----------------------------------------------
		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;
		//----------------------------------------------
	}
	//----------------------------------------------
	// Use this for initialization
	void Start () {
	}	
	//----------------------------------------------
	void Update() {
	}

	//----------------------------------------------
	void OnEnable() {
		refresh_status();
	}
	//----------------------------------------------
	void OnDisable() {
	}
	//----------------------------------------------
	private State syvelin_OnSaveCurrentState(int id){
		State oState = new State();
		oState.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		oState.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		oState.texture = _btn.syvelinController.item.mesh.texture; 
		oState.color = _btn.syvelinController.item.mesh.color;
		oState.textColor = _btn.syvelinController.text.color;
		syvelinIGui3dButtonController btn = null;
		// The id picks which tuner button gets the saved look: 0 is Off, 1 is On, 2 is Copy, 3 is
		// Paste and 4 is Edit. The text colour is stored in the snapshot but not applied to that
		// button.
		switch ( id ) {
		case 0:
			btn = _tunerWeek.syvelinController.btnOff;
			break;
		case 1:
			btn = _tunerWeek.syvelinController.btnOn;
			break;
		case 2:
			btn = _tunerWeek.syvelinController.btnCopy;
			break;
		case 3:
			btn = _tunerWeek.syvelinController.btnPaste;
			break;
		case 4:
			btn = _tunerWeek.syvelinController.btnEdit;
			break;
		}
		btn.item.mesh.color = oState.color;
		btn.item.mesh.texture = oState.texture;
		btn.item.mesh.textureSize = oState.textureSize;
		btn.item.mesh.textureOffset = oState.textureOffset;
		return oState;
	}
	//---------------------------------------------------------------------
	private string syvelin_OnFormatSliderValue ( float val ){
		return val.ToString ( "F1" );
	}

	//---------------------------------------------------------------------
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData){
		switch(_componentGui.viewMode){
		case syvelinEEdenConponentGuiViewMode.Hidden:
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Modal:
			// The width is the camera's visible world width less 0.1, so the popup spans the
			// screen; the height is 1.5.
			Vector3 visibleDelta = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta;
			//--- Remove lossyScale
			_tunerWeek.gameObject.SetActive(true);
			syvelinIGui3dTunerWeekController oTunerWeek = _tunerWeek.syvelinController;
			Vector3 scale = oTunerWeek.item.transform.lossyScale;
			Vector3 localScale = oTunerWeek.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			oTunerWeek.item.transform.localScale = localScale;
			//-----
			oTunerWeek.item.size = new Vector3(visibleDelta.x - 0.1f, 1.5f, 0f);
			oTunerWeek.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 v = oTunerWeek.item.transform.position;
			v.z = 0f;
			oTunerWeek.item.transform.position = v;
			// The tuner is refreshed after resizing and then moved to today's day.
			oTunerWeek.Update ();
			oTunerWeek.SelectToday();
			syvelinGui3dSystem.ShowModalRegionUnder(_tunerWeek.syvelinController.item, true, false, syvelin_OnLostFocus);
			break;
		case syvelinEEdenConponentGuiViewMode.Widget:
			break;
		}
	}
	//---------------------------------------------------------------------
	private void syvelin_OnLostFocus(){
		// Closing always leaves edit mode and sends the full schedule, even when nothing was
		// changed.
		_tunerWeek.syvelinController.edit = false;
		_tunerWeek.gameObject.SetActive(false);
		//-----
		send_all_data();
	}

	//---------------------------------------------------------------------
	private void syvelin_onModeChange(int state){
		State oState = null;
		// Bit 0 of the mode value chooses state 0: a value of 3 gives state 0, and 2 gives state
		// 1.
		if((state & 0x01) == 0x01) {
			oState = (State)_componentGui.GetState(0);	
		}else{
			oState = (State)_componentGui.GetState(1);	
		}
		if(oState != null){
			_btn.syvelinController.item.mesh.textureOffset = oState.textureOffset; 
			_btn.syvelinController.item.mesh.textureSize = oState.textureSize; 
			_btn.syvelinController.item.mesh.texture = oState.texture; 
			_btn.syvelinController.item.mesh.color = oState.color;
			_btn.syvelinController.text.color = oState.textColor;
		}
	}
	//----------------------------------------------
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame){
		switch(iFrame.typeValue){
		case syvelin.EValue.UChar:
			byte newValue = iFrame.GetAsUChar();
			// A byte of 0 means manual; any other byte turns manual off.
			_tunerWeek.syvelinController.manual = newValue == 0 ? true : false;	
			break;
		case syvelin.EValue.BinaryData:
			// In the payload, the byte at dataPtrIndex is the mode flag and the floats follow it.
			// A frame with no buffer, an empty payload or an index outside the buffer is skipped,
			// but refresh_status still runs.
			int dataIndex = (int)iFrame.dataPtrIndex;
			int dataCount = (int)iFrame.dataSize - 1;
			if(iFrame.bufferPtr == null || dataCount < 0 || dataIndex < 0 || dataIndex >= iFrame.bufferPtr.Length)
				break;
			_tunerWeek.syvelinController.manual = iFrame.bufferPtr[iFrame.dataPtrIndex] == 0 ? true : false;	
			float [] vals = new float[168];
			// The copy length is capped by the payload, by 168 floats of 4 bytes each, and by what
			// remains after the flag byte. With dataSize 673, index 10 and a 700-byte buffer,
			// min(672, 672, 689) gives 672 bytes; any floats not copied stay 0.
			dataCount = Mathf.Min(dataCount, vals.Length * 4, iFrame.bufferPtr.Length - dataIndex - 1);
			System.Buffer.BlockCopy(iFrame.bufferPtr, dataIndex + 1, vals, 0, dataCount);
			_tunerWeek.syvelinController.SetData(vals);
			break;
		}
		//----
		refresh_status();
	}
	//----------------------------------------------
	private void send_all_data(){
		syvelinIGui3dTunerWeekController oTunerWeek = _tunerWeek.syvelinController;
		// The buffer uses the same layout as received data: one flag byte (0 when manual, 1
		// otherwise) followed by 672 bytes copied from hoursWeekValues.
		byte [] buff = new byte[ 1 + 168 * 4 ];
		buff[0] = (byte)( oTunerWeek.manual ? 0 : 1 );
		System.Buffer.BlockCopy( oTunerWeek.hoursWeekValues, 0, buff, 1, 168 * 4 );
		_edenController.SendValue ( buff );
		refresh_status();
	}
	//----------------------------------------------
	private void waiting_state(){
	}
	//----------------------------------------------
	private void refresh_status(){
		if(_edenController.waitingResponse){
			waiting_state();
			return;
		}
		//----------
		State oState = null;
		// Manual mode shows state 0; otherwise the button shows state 1.
		if(_tunerWeek.syvelinController.manual ) {
			oState = (State)_componentGui.GetState(0);	
		}else{
			oState = (State)_componentGui.GetState(1);	
		}
		if(oState != null){
			_btn.syvelinController.item.mesh.textureOffset = oState.textureOffset; 
			_btn.syvelinController.item.mesh.textureSize = oState.textureSize; 
			_btn.syvelinController.item.mesh.texture = oState.texture; 
			_btn.syvelinController.item.mesh.color = oState.color;
			_btn.syvelinController.text.color = oState.textColor;
		}
	}
} //End syvelinEdenThermoWeek class
