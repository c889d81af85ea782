/*
 * Turns a 3D button into a 0 to 1 percentage control. Clicking shows a slider popup, releasing the
 * slider sends its value through the parameter controller, and incoming float data moves the
 * slider. Both paths end in refresh_status, which dims the button while a response is pending and
 * otherwise applies saved state 0 whatever the value is. The slider is created and hidden in Awake
 * and is shown only in the Hidden, Classic and Modal view modes.
 */
using UnityEngine;

public class syvelinEdenSlider : MonoBehaviour {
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
	private syvelinGui3dSlider _slider;
	/// <summary>
	/// Last value sent or received, from 0 to 1. It is compared with the slider's value on release
	/// to decide whether to send.
	/// </summary>
	private float _value;
	//----------------------------------------------------    
	private syvelinEdenParameterController			_edenController		= new syvelinEdenParameterController();
	private syvelinEdenConponentGui					_componentGui		= new syvelinEdenConponentGui();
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
		_slider = syvelinGui3dSystem.Create3dSlider();
		_slider.transform.parent = transform;
		// Parented to this object and placed one unit in front of the main camera on z.
		_slider.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		syvelinIGui3dSliderController c = _slider.syvelinController;
		c.item.selectionCallbacks.onUpCallback += syvelin_OnUp;
		// The range is 0 to 1 in steps of 0.01; the info callback formats it as a whole
		// percentage, so 0.37 gives "37", with the suffix " %".
		c.step = 0.01f;
		c.min = 0f;
		c.max = 1f;
		c.suffix = " %";
		// _value still holds its default of 0 here, so the slider starts at 0 until data arrives.
		c.value = _value;
		c.onFormatInfoCallback = delegate( float value ){ 
			return (value * 100f).ToString("F0"); 
		};
		// Update applies these settings before the slider is hidden.
		c.Update();
		_slider.gameObject.SetActive(false);
		//----------------------------------------------------
		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;
		//----------------------------------------------------
	}
	//---------------------------------------------------------------------
	// Use this for initialization
	void Start () {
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
		// Unlike the box-based controls, saving a state here only records the button's look; id is
		// not used.
		State oState = new State();
		oState.textureOffset = _btn.syvelinController.item.mesh.textureOffset; 
		oState.textureSize = _btn.syvelinController.item.mesh.textureSize; 
		oState.texture = _btn.syvelinController.item.mesh.texture; 
		oState.color = _btn.syvelinController.item.mesh.color;
		oState.textColor = _btn.syvelinController.text.color;
		return oState;
	}
	//---------------------------------------------------------------------
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData){
		switch(_componentGui.viewMode){
		case syvelinEEdenConponentGuiViewMode.Hidden:
		case syvelinEEdenConponentGuiViewMode.Classic:
			// The button stays transparent while the popup is open; syvelin_OnLostFocus restores
			// it and hides the slider.
			_btn.syvelinController.item.mesh.isTrasparent = true;
			//--- Remove lossyScale
			_slider.gameObject.SetActive(true);
			// Dividing by lossyScale cancels the parents' scaling: a parent scale of 2 gives
			// lossyScale 2, and localScale 1 becomes 0.5, so the slider shows at world scale 1.
			Vector3 scale = _slider.syvelinController.item.transform.lossyScale;
			Vector3 localScale = _slider.syvelinController.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			_slider.syvelinController.item.transform.localScale = localScale;
			//-----
			_slider.syvelinController.item.size = new Vector3(1f, 0.2f, 0f);
			Vector3 centerBtn = _btn.renderer.bounds.center;
			_slider.syvelinController.item.transform.position = new Vector3(centerBtn.x - _slider.syvelinController.item.size.x * 0.5f, centerBtn.y + _slider.syvelinController.item.size.y * 0.5f, 0f);
			_slider.syvelinController.item.MoveInsideScreen();
			syvelinGui3dSystem.ShowModalRegionUnder(_slider.syvelinController.item, true, true, syvelin_OnLostFocus);
			break;
		case syvelinEEdenConponentGuiViewMode.Modal:
			_slider.gameObject.SetActive(true);
			// Modal uses a larger 1.5 by 0.5 slider centred on screen at z 0, and the button is
			// not made transparent.
			_slider.syvelinController.item.size = new Vector3(1.5f, 0.5f, 0f);
			scale = _slider.syvelinController.item.transform.lossyScale;
			localScale = _slider.syvelinController.item.transform.localScale;
			localScale.x /= scale.x;
			localScale.y /= scale.y;
			localScale.z /= scale.z;
			_slider.syvelinController.item.transform.localScale = localScale;
			//-----
			_slider.syvelinController.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 v = _slider.syvelinController.item.transform.position;
			v.z = 0f;
			_slider.syvelinController.item.transform.position = v;
			syvelinGui3dSystem.ShowModalRegionUnder(_slider.syvelinController.item, true, false, syvelin_OnLostFocus);
			break;
		case syvelinEEdenConponentGuiViewMode.Widget:
			// Widget mode shows nothing on click.
			break;
		}
	}
	//---------------------------------------------------------------------
	private void syvelin_OnLostFocus(){
		_btn.syvelinController.item.mesh.isTrasparent = false;
		_slider.gameObject.SetActive(false);
	}

	//---------------------------------------------------------------------
	private void syvelin_OnUp(syvelinSelectionManager.SelectionData oData){
		// The value is read only when the slider is released, so dragging sends nothing until
		// then.
		set_value(_slider.syvelinController.value);
	}
	//---------------------------------------------------------------------
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame){
		float newValue = iFrame.GetAsFloat();
		// The slider and _value are both set to the received value, so the next release is
		// compared against what came in.
		_slider.syvelinController.value = newValue;	
		_value = newValue;
		//----
		refresh_status();
	}
	//----------------------------------------------
	private void set_value(float value){
		// Floats are compared exactly: releasing at the position already held sends nothing.
		if(value == _value)
			return;
		_value = value;
		_edenController.SendValue(_value);
		refresh_status();
	}
	//----------------------------------------------
	private void waiting_state(){
		Color btnColor		= _btn.syvelinController.item.mesh.color;
		Color textColor		= _btn.syvelinController.text.color;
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

		// Index 0 is used for every value, so the button's look changes only between waiting and
		// not waiting.
		State oState = (State)_componentGui.GetState(0);
		if(oState != null){
			_btn.syvelinController.item.mesh.textureOffset = oState.textureOffset; 
			_btn.syvelinController.item.mesh.textureSize = oState.textureSize; 
			_btn.syvelinController.item.mesh.texture = oState.texture; 
			_btn.syvelinController.item.mesh.color = oState.color;
			_btn.syvelinController.text.color = oState.textColor;
		}
	}
} //End syvelinEdenSlider class
