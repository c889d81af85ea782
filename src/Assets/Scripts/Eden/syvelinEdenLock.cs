/*
 * Turns a 3D GUI button into a password-guarded control for one byte parameter. A click opens a
 * masked text field, and only an entry equal to the stored password lets the value change. On
 * success, the Classic and Hidden view modes flip the value between 0 and 1, while Modal mode
 * opens a box of choice buttons whose selected id becomes the value. Each look saved through the
 * component GUI adds one button to that box, and the current value picks which saved look the
 * button shows. Values go out through the parameter controller, incoming frames overwrite the
 * value, and the button is dimmed while a reply is pending.
 */
using UnityEngine;

public class syvelinEdenLock : MonoBehaviour
{

	/************************************************************************
	*
	* Types
	*
	************************************************************************/	
		
	public class State
	{
		/// <summary>
		/// Look of the button for one value: syvelin_OnSaveCurrentState copies it from the button's
		/// mesh and text, and refresh_status copies it back onto them.
		/// </summary>
		public Texture2D texture=null;
		public Vector2 textureOffset=Vector2.zero;
		public Vector2 textureSize=Vector2.zero;
		public Color color=Color.white;
		public Color textColor=Color.white;
	}
	
	/***********************************************************************************
	*
	* Data Memebers
	*
	***********************************************************************************/

	syvelinGui3dButton                       _btn       =null;	
	/// <summary>
	/// Current parameter byte. It selects which saved State is displayed and which box button is
	/// highlighted, and it is set either by a user choice or by an incoming frame.
	/// </summary>
	byte                                 _value     =0;
	syvelinIGui3dTextController              _textBox   =null;
	syvelinIGui3dButtonsBoxController        _btnBox    =null;
	syvelinEdenParameterController           _edenController = new syvelinEdenParameterController();
	syvelinEdenConponentGui                  _componentGui   = new syvelinEdenConponentGui();
	/// <summary>
	/// The typed text must equal this string exactly, using ordinal string equality, before any
	/// change is allowed; it is set through syvelinPassword.
	/// </summary>
	string                               _password       = string.Empty;


	/***********************************************************************************
	*
	* Members
	*
	***********************************************************************************/

	public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
	public syvelinIEdenConponentGui        syvelinIEdenConponentGui        { get { return _componentGui;   } }

	public string syvelinPassword 
	{ 
		get { return _password; } 
		set { _password=value;  } 
	}

	/***********************************************************************************
	*
	* Functions
	*
	***********************************************************************************/

	void Awake()
	{		
		// Nothing here uses OnGUI, so Unity can skip the GUI layout pass for this behaviour.
		useGUILayout=false;
		///--------------------
		_edenController.onDataCallback+=syvelin_eden_OnData;
		///--------------------
		_btn=this.GetComponent<syvelinGui3dButton>();
		// The GetComponent result is used without a check, so this script needs a
		// syvelinGui3dButton on the same GameObject.
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback+=syvelin_OnClicked;
		///--------------------
		_componentGui.onSaveCurrentStateCallback+=syvelin_OnSaveCurrentState;
		///--------------------
		syvelinGui3dButtonsBox btnBox=syvelinGui3dSystem.Create3dButtonsBox();
		btnBox.transform.parent=this.transform;
		// The box starts on the plane at the camera's z plus one; syvelin_OnEditEnd moves it to z
		// 0 when it is shown in Modal mode.
		btnBox.transform.position=new Vector3(0,0,syvelinGui3dSystem.mainCamera.transform.position.z+1);        
		///---------
		_btnBox=btnBox.syvelinController;
		_btnBox.onSelectCallback+=syvelin_OnBox_Select;
		///---------
		_btnBox.text.text=name;
		///---------
		_btnBox.item.layer=_btn.syvelinController.item.layer;
		///--------------------
		_textBox=syvelinGui3dSystem.Create3dText().syvelinController;
		_textBox.item.transform.parent=this.transform;
		_textBox.item.transform.position=new Vector3(0,0,syvelinGui3dSystem.mainCamera.transform.position.z+1);
		///---------
		_textBox.onEditBeginCallback+=syvelin_OnEditBegin;
		_textBox.onEditEndCallback+=syvelin_OnEditEnd;
		_textBox.onEditCancelCallback+=syvelin_OnEditCancel;
		///---------
		_textBox.item.gameObject.name="_textPassword";
		_textBox.item.layer=_btn.syvelinController.item.layer;
		_textBox.text.text=string.Empty;
		_textBox.text.textPlaceholder="Password ?";
		_textBox.text.editable=true;
		// Masked, editable input. Update applies these settings, and the field then stays inactive
		// until syvelin_OnClicked shows it.
		_textBox.text.password=true;
		_textBox.Update();
		_textBox.item.gameObject.SetActive(false);
	}

	void Start()
	{
		// The box is sized to its best fit, then hidden until a correct password in Modal mode
		// opens it.
		_btnBox.item.size=_btnBox.bestFitSize;
		_btnBox.item.gameObject.SetActive(false);
	}
    
	void Update()
	{}
	
	void OnEnable()
	{
		// Whenever the object is enabled, this reapplies either the saved look for the current
		// value or the dimmed look if a reply is pending.
		refresh_status();
	}
	
	void OnDisable()
	{}
	
	State syvelin_OnSaveCurrentState(int id)
	{
		// The component GUI calls this when it saves a state. The button's current texture region,
		// texture and colors are captured into a State for GetState to return later. One box
		// button with the same look is also added, so each save adds one Modal choice. The id
		// argument is not read here.
		State oState=new State();
		///-------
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
		///------
		return oState;
	}
	
	void 
	syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn,int id)
	{
		// The chosen box button's id becomes the value; set_value ignores it if the value is
		// unchanged.
		set_value((byte)id);
	}
    
	void syvelin_OnEditBegin(syvelinIGui3dTextController oText)
	{
		Vector3 pos=oText.item.transform.position;
		// Brings the field forward from the camera-plus-one plane it was created on to z 0, and
		// highlights it while typing.
		pos.z=0;
		oText.item.transform.position=pos;
		///----------------------------
		oText.item.mesh.color=syvelinGui3dSystem.selectionColor;
		oText.Update();
	}
	
	void syvelin_OnEditCancel(syvelinIGui3dTextController oText)
	{
		// Cancelling only clears the typed text; the field stays visible until focus is lost.
		oText.text.text=string.Empty;
		oText.Update();
	}
	
	void syvelin_OnEditEnd(syvelinIGui3dTextController oText)
	{
		///------------------
		oText.item.mesh.color=syvelinGui3dSystem.backgroundColor;
		///------------------
		bool bok=oText.text.text==_password;
		// The typed text is compared before it is cleared, and it is cleared on both outcomes so
		// no entry stays in the field.
		oText.text.text=string.Empty;
		oText.Update();
		///------------------
		if(bok)
		{
			// On success, the prompt's modal region is closed, the button's opacity is restored
			// and the field is hidden.
			syvelinGui3dSystem.HideModalRegion();
			///-----------
			_btn.syvelinController.item.mesh.isTrasparent=false;
			///------------
			_textBox.item.gameObject.SetActive(false);
			///------------
			switch(_componentGui.viewMode)
			{
			case syvelinEEdenConponentGuiViewMode.Classic:
			case syvelinEEdenConponentGuiViewMode.Hidden:
				// Toggles the value: 0 becomes 1, and any nonzero value, for example 2, becomes 0.
				set_value(_value==0 ? (byte)1 : (byte)0);
				break;
			case syvelinEEdenConponentGuiViewMode.Modal:
				///---------
				_btnBox.item.gameObject.SetActive(true);
				///---------
				_btnBox.SelectButton(_value);
				// Refreshes the title and selection, then resizes to fit before the box is placed.
				_btnBox.text.text=name;
				_btnBox.item.size=_btnBox.bestFitSize;
				///----------
				Vector3 btnBoxLocalScale=_btnBox.item.transform.lossyScale;
				// btnBoxLocalScale actually holds the lossy scale. Dividing local scale by lossy
				// scale on each axis cancels the parents' scale, leaving the box at world scale
				// one. For example, a local scale of 1 under a parent scale of 2 gives a lossy
				// scale of 2 and a new local scale of 0.5.
				Vector3 btnBoxScale=_btnBox.item.transform.localScale;
				btnBoxScale.x/=btnBoxLocalScale.x;
				btnBoxScale.y/=btnBoxLocalScale.y;
				btnBoxScale.z/=btnBoxLocalScale.z;
				_btnBox.item.transform.localScale=btnBoxScale;
				///-----------
				_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
				Vector3 vPos=((Renderer)_btn.renderer).bounds.center;
				// The position is the button's center moved left by half the box width and up by
				// half its height. For example, center (2,3) with size (1.6,0.8) gives (1.2,3.4).
				// AlignToScreen runs before and after this placement.
				_btnBox.item.transform.position=new Vector3(vPos.x-_btnBox.item.size.x*0.5f,vPos.y+_btnBox.item.size.y*0.5f,_btnBox.item.transform.position.z);
				_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
				///-----------
				Vector3 newPos=_btnBox.item.transform.position;
				// The box is pulled to z 0 last, after both alignment passes.
				newPos.z=0;
				_btnBox.item.transform.position=newPos;
				///-----------
				syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item,true,false,syvelin_OnLostFocus);
				break;
			}
		}
		else
		{			
			// On a wrong entry the field stays active, its modal region is shown again, and the
			// same touch-ended events as in syvelin_OnClicked are dispatched at its center.
			syvelinGui3dSystem.ShowModalRegionUnder(oText.item,true,true,syvelin_OnLostFocus);
			Vector3 ptCenter=syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(oText.item.bounds.center);
			Vector2 pClickingPosition=new Vector2(ptCenter.x,ptCenter.y);
			
			// Feeds touch-ended events for ids 1 and then 0 to the selection manager at the
			// field's screen position.
			syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus(1,TouchPhase.Ended,pClickingPosition);
			syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus(0,TouchPhase.Ended,pClickingPosition);
		}
	}

	void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		// All three view modes take the same path, so every click first asks for the password.
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Modal:
		case syvelinEEdenConponentGuiViewMode.Hidden:
			// The button stays transparent while the prompt is up; syvelin_OnLostFocus or a
			// correct entry makes it opaque again.
			_btn.syvelinController.item.mesh.isTrasparent=true;
			///---------
			_textBox.item.gameObject.SetActive(true);
			///---------		
			Vector3 txtBtnLossyScale=_textBox.item.transform.lossyScale;
			Vector3 txtBtnScale=_textBox.item.transform.localScale;
			// Same per-axis scale cancellation as the Modal branch of syvelin_OnEditEnd.
			txtBtnScale.x/=txtBtnLossyScale.x;
			txtBtnScale.y/=txtBtnLossyScale.y;
			txtBtnScale.z/=txtBtnLossyScale.z;
			_textBox.item.transform.localScale=txtBtnScale;			
			///---------
			_textBox.item.size=new Vector3(1,0.2f,0);
			Vector3 vPos=_btn.renderer.bounds.center;
			_textBox.item.transform.position=new Vector3(vPos.x-_textBox.item.size.x*0.5f,vPos.y+_textBox.item.size.y*0.5f,_textBox.item.transform.position.z);
			///---------
			_textBox.item.MoveInsideScreen();
			///---------
			syvelinGui3dSystem.ShowModalRegionUnder(_textBox.item,true,true,syvelin_OnLostFocus);
			///---------
			Vector3 ptCenter=syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(_textBox.item.bounds.center);
			// WorldToScreenPoint returns pixel coordinates with depth in z; only x and y are kept
			// for the dispatched touch.
			Vector2 pClickingPosition=new Vector2(ptCenter.x,ptCenter.y);
			///---------
			syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus(1,TouchPhase.Ended,pClickingPosition);
			syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus(0,TouchPhase.Ended,pClickingPosition);
			break;
		}
	}

	void syvelin_OnLostFocus()
	{
		// Any dismissal restores the button and hides both the field and the box, whichever was
		// open.
		_btn.syvelinController.item.mesh.isTrasparent=false;
		_textBox.item.gameObject.SetActive(false);
		_btnBox.item.gameObject.SetActive(false);
	}

	void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		// Incoming values replace the local one directly, without going through set_value, so
		// nothing is sent back.
		_value=iFrame.GetAsUChar();
		refresh_status();
	}	

	void set_value(byte value)
	{
		// Only a real change is sent; choosing the current value again does nothing.
		if(value!=_value)
		{
			_value=value;
			_edenController.SendValue(_value);
			// refresh_status runs after SendValue and reads waitingResponse, so the look reflects
			// the controller's state after the send.
			refresh_status();
		}
	}	

	void waiting_state()
	{
		Color oColorMesh=_btn.syvelinController.item.mesh.color;
		Color oColorText=_btn.syvelinController.text.color;
		// Alpha 0.25 on both the mesh and the text marks the button as awaiting a reply; the RGB
		// parts are kept.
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
			// The cast expects GetState to return the State objects built in
			// syvelin_OnSaveCurrentState. When it returns null, the current look, including any
			// dimming from waiting_state, stays as it is.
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
