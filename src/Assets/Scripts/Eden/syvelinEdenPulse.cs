/*
 * Drives one byte parameter from a 3D GUI button, either as a momentary switch or as a chooser. In
 * the Classic and Hidden view modes, pressing sends 1 and releasing sends 0. In Modal mode, a
 * click opens a box with one button per saved look, and the chosen button's id becomes the value.
 * Values go out through the parameter controller, and incoming frames update both the value and
 * the box selection. refresh_status shows the saved look for the current value, or a dimmed look
 * while a reply is pending.
 */
using UnityEngine;

public class syvelinEdenPulse : MonoBehaviour
{

	/************************************************************************
	*
	* Types
	*
	************************************************************************/	

	public class State
	{
		/// <summary>
		/// Saved look for one value, filled by syvelin_OnSaveCurrentState and applied by
		/// refresh_status.
		/// </summary>
		public Texture2D texture       =null;
		public Vector2   textureOffset =Vector2.zero;
		public Vector2   textureSize   =Vector2.zero;
		public Color     color         =Color.white;
		public Color     textColor     =Color.white;
	}

	/***********************************************************************************
	*
	* Data Memebers
	*
	***********************************************************************************/

	syvelinGui3dButton                 _btn       =null;
	/// <summary>
	/// Current byte: 1 while the button is held in the momentary modes, otherwise the last chosen
	/// or received box id.
	/// </summary>
	byte                           _value     =0;
	syvelinIGui3dButtonsBoxController  _btnBox    =null;
	syvelinEdenParameterController     _edenController = new syvelinEdenParameterController();
	syvelinEdenConponentGui            _componentGui   = new syvelinEdenConponentGui();


	/***********************************************************************************
	*
	* Members
	*
	***********************************************************************************/

	public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
	public syvelinIEdenConponentGui        syvelinIEdenConponentGui        { get { return _componentGui;   } }
	
	/***********************************************************************************
	*
	* Functions
	*
	***********************************************************************************/

	void Awake()
	{
		useGUILayout=false;
		///--------------------
		_edenController.onDataCallback+=syvelin_eden_OnData;
		///--------------------
		_btn=this.GetComponent<syvelinGui3dButton>();
		// Press and release give the momentary behavior; the click handler acts only in Modal
		// mode.
		_btn.syvelinController.item.selectionCallbacks.onDownCallback+=syvelin_OnDown;
		_btn.syvelinController.item.selectionCallbacks.onUpCallback+=syvelin_OnUp;
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback+=syvelin_OnClicked;
		///--------------------
		_componentGui.onSaveCurrentStateCallback+=syvelin_OnSaveCurrentState;
		///--------------------
		syvelinGui3dButtonsBox btnBox=syvelinGui3dSystem.Create3dButtonsBox();
		btnBox.transform.parent=this.transform;
		// The box starts at the camera's z plus one; syvelin_OnClicked later places it at z 0.
		btnBox.transform.position=new Vector3(0,0,syvelinGui3dSystem.mainCamera.transform.position.z+1);        
		///---------
		_btnBox=btnBox.syvelinController;		
		_btnBox.onSelectCallback+=syvelin_OnBox_Select;
		///---------
		_btnBox.text.text=name;
		///---------
		_btnBox.item.layer=_btn.syvelinController.item.layer;
	}
	
	void Start()
	{
		// Sized to fit, then hidden until a Modal click shows it.
		_btnBox.item.size=_btnBox.bestFitSize;
		_btnBox.item.gameObject.SetActive(false);
	}
	
	void Update()
	{
		
	}
	
	void OnEnable()
	{
		// Reapplies the current value's look, or the dimmed look, whenever the object is enabled.
		refresh_status();
	}
	
	void OnDisable()
	{}
	
	State syvelin_OnSaveCurrentState(int id)
	{
		// Captures the button's current look for GetState and adds a matching box button, so every
		// saved state gives one Modal choice. The id argument is not read.
		State oState=new State();
		oState.textureOffset=_btn.syvelinController.item.mesh.textureOffset;
		oState.textureSize  =_btn.syvelinController.item.mesh.textureSize;
		oState.texture      =_btn.syvelinController.item.mesh.texture;
		oState.color        =_btn.syvelinController.item.mesh.color;
		oState.textColor    =_btn.syvelinController.text.color;
		///-------
		syvelinIGui3dButtonController oBtn=_btnBox.CreateButton();
		///-------
		oBtn.item.mesh.textureOffset=_btn.syvelinController.item.mesh.textureOffset;
		oBtn.item.mesh.textureSize  =_btn.syvelinController.item.mesh.textureSize;
		oBtn.item.mesh.texture      =_btn.syvelinController.item.mesh.texture;
		oBtn.item.mesh.color        =_btn.syvelinController.item.mesh.color;
		oBtn.text.color             =_btn.syvelinController.text.color;
		///-------
		return oState;
	}
	
	void 
	syvelin_OnDown(syvelinSelectionManager.SelectionData oData)
	{		
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
			// A press sends 1; set_value skips the send if the value is already 1.
			set_value(1);
			break;
		}
	}	
	
	void
	syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
	{		
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
			// A release sends 0. Modal mode ignores press and release, so only the box can change
			// the value there.
			set_value(0);
			break;
		}
	}

	void 
	syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn,int id)
	{
		set_value((byte)id);
	}
	
	void 
	syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{		
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Modal:		
			///---------
			_btnBox.item.gameObject.SetActive(true);
			///---------
			_btnBox.SelectButton(_value);
			_btnBox.text.text=name;
			_btnBox.item.size=_btnBox.bestFitSize;
			///----------
			Vector3 btnBoxLossyScale=_btnBox.item.transform.lossyScale;
			Vector3 btnBoxScale=_btnBox.item.transform.localScale;
			// Cancels the parents' scale on each axis; for example, a local scale of 1 with a
			// lossy scale of 2 becomes 0.5, leaving world scale one.
			btnBoxScale.x/=btnBoxLossyScale.x;
			btnBoxScale.y/=btnBoxLossyScale.y;
			btnBoxScale.z/=btnBoxLossyScale.z;
			_btnBox.item.transform.localScale=btnBoxScale;
			///-----------
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 vPos=_btn.renderer.bounds.center;
			// Placed half the box size left of and above the button's center, at z 0, between two
			// screen-centering passes.
			_btnBox.item.transform.position=new Vector3(vPos.x-_btnBox.item.size.x*0.5f,vPos.y+_btnBox.item.size.y*0.5f,0);
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			///-----------------
			syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item,true,false,syvelin_OnLostFocus);

			break;
		}
	}
	
	void 
	syvelin_OnLostFocus()
	{
		// Only the box needs hiding, because this class never makes the button transparent.
		_btnBox.item.gameObject.SetActive(false);
	}

	void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		_value=iFrame.GetAsUChar();
		// The select callback is detached while the box follows the incoming value, so this
		// programmatic selection never reaches syvelin_OnBox_Select as a user choice.
		_btnBox.onSelectCallback-=syvelin_OnBox_Select;
		_btnBox.SelectButton(_value);
		_btnBox.onSelectCallback+=syvelin_OnBox_Select;
		refresh_status();
	}	

	void set_value(byte value)
	{
		// Only a change is sent; repeated presses while already at 1 send nothing.
		if(value!=_value)
		{
			_value=value;
			_edenController.SendValue(_value);
			refresh_status();
		}
	}	
	
	void waiting_state()
	{
		Color oColorMesh=_btn.syvelinController.item.mesh.color;
		Color oColorText=_btn.syvelinController.text.color;
		// Dims both the mesh and the text to alpha 0.25 while a reply is pending.
		oColorMesh.a=oColorText.a=0.25f;
		_btn.syvelinController.item.mesh.color=oColorMesh;
		_btn.syvelinController.text.color=oColorText;
	}
	
	void refresh_status()
	{
		if(_edenController.waitingResponse)
			waiting_state();
		else
		{	
			// Applies the saved look for _value; if GetState returns null, the current look,
			// including any dimming, is left as it is.
			State oState=(State)_componentGui.GetState(_value);
			if(oState!=null)
			{
				_btn.syvelinController.item.mesh.textureOffset =oState.textureOffset;
				_btn.syvelinController.item.mesh.textureSize   =oState.textureSize;
				_btn.syvelinController.item.mesh.texture       =oState.texture;
				_btn.syvelinController.item.mesh.color         =oState.color;
				_btn.syvelinController.text.color              =oState.textColor;
			}
		}	
	}
}
