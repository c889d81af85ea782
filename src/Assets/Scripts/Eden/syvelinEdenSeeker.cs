/*
 * Turns a 3D GUI button into a scene stepper backed by two parameter controllers, one for the
 * previous scene and one for the next. A click opens a box of buttons. Choosing id 0 sends 1
 * through the previous-scene controller, choosing id 1 sends 1 through the next-scene controller,
 * and the chosen button then fades out. The Classic and Hidden modes show a compact, untitled box
 * over the button, while Modal mode shows a titled box centered on screen. Incoming frames from
 * either controller only trigger refresh_status, which dims the button while either controller is
 * waiting for a reply.
 */
using UnityEngine;
using System.Collections;

public class syvelinEdenSeeker : MonoBehaviour
{

	/************************************************************************
	*
	* Types
	*
	************************************************************************/	
	
	public class State
	{
		/// <summary>
		/// Saved look for one box id, filled by syvelin_OnSaveCurrentState and applied by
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

	syvelinGui3dButton                       _btn       =null;
	/// <summary>
	/// Last chosen box id, which also selects the saved look that is displayed.
	/// </summary>
	byte                                 _value     =0;
	syvelinIGui3dButtonsBoxController        _btnBox    =null;
	/// <summary>
	/// Two independent channels; each selection sends through at most one of them.
	/// </summary>
	syvelinEdenParameterController           _edenPrevScene = new syvelinEdenParameterController();
	syvelinEdenParameterController           _edenNextScene = new syvelinEdenParameterController();
	syvelinEdenConponentGui                  _componentGui   = new syvelinEdenConponentGui();

	/***********************************************************************************
	*
	* Members
	*
	***********************************************************************************/

	public syvelinIEdenParameterController syvelinIEdenParameterControllerPrev { get { return _edenPrevScene; } }
	public syvelinIEdenParameterController syvelinIEdenParameterControllerNext { get { return _edenNextScene; } }
	public syvelinIEdenConponentGui        syvelinIEdenConponentGui            { get { return _componentGui;   } }
	
	/***********************************************************************************
	*
	* Functions
	*
	***********************************************************************************/
		
	void Awake()
	{
		useGUILayout=false;
		///--------------------
		_edenPrevScene.onDataCallback+=syvelin_eden_prev_OnData;
		_edenNextScene.onDataCallback+=syvelin_eden_next_OnData;
		///--------------------
		_btn=this.GetComponent<syvelinGui3dButton>();
		// A click always opens the box; the view mode decides only its layout.
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback+=syvelin_OnClicked;
		///--------------------
		_componentGui.onSaveCurrentStateCallback+=syvelin_OnSaveCurrentState;
		///----------------
		syvelinGui3dButtonsBox btnBox=syvelinGui3dSystem.Create3dButtonsBox();
		btnBox.transform.parent=this.transform;
		// The box starts at the camera's z plus one and is moved to z 0 when opened.
		btnBox.transform.position=new Vector3(0,0,syvelinGui3dSystem.mainCamera.transform.position.z+1);        
		///---------
		_btnBox=btnBox.syvelinController;
		_btnBox.onSelectCallback+=syvelin_onSelected;
		_btnBox.onDeselectCallback+=syvelin_onDeselect;
		///---------
		_btnBox.text.text=name;
		///---------
		_btnBox.item.layer=_btn.syvelinController.item.layer;
	}
	
	void Start()
	{
		// Sized to fit, then hidden until the first click.
		_btnBox.item.size=_btnBox.bestFitSize;
		_btnBox.item.gameObject.SetActive(false);
	}
	
	void Update()
	{		
	}
	
	void OnEnable()
	{
		refresh_status();
	}
	
	void OnDisable()
	{}
	
	void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		// Clears any earlier selection each time the box opens.
		_btnBox.DeselectAll();
		///-------------
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
			// The button goes transparent while the compact box covers it; syvelin_OnLostFocus
			// restores it.
			_btn.syvelinController.item.mesh.isTrasparent=true;
			///------------
			_btnBox.item.gameObject.SetActive(true);
			///------------
			_btnBox.text.text=string.Empty;
			// Compact layout with no title and 0.2-sized buttons. The Modal branch does not reset
			// buttonSize, so 0.2 persists once this branch has run.
			_btnBox.buttonSize=0.2f;
			_btnBox.item.size=_btnBox.bestFitSize;
			Vector3 btnBoxLossyScale=_btnBox.item.transform.lossyScale;
			Vector3 btnBoxScale=_btnBox.item.transform.localScale;
			// Cancels the parents' scale on each axis so the box ends at world scale one; for
			// example, local 1 over lossy 2 becomes 0.5.
			btnBoxScale.x/=btnBoxLossyScale.x;
			btnBoxScale.y/=btnBoxLossyScale.y;
			btnBoxScale.z/=btnBoxLossyScale.z;
			_btnBox.item.transform.localScale=btnBoxScale;
			///--------
			Vector3 vPos=_btn.renderer.bounds.center;
			// Placed half its size left of and above the button's center at z 0, then pushed
			// inside the screen.
			_btnBox.item.transform.position=new Vector3(vPos.x-_btnBox.item.size.x*0.5f,vPos.y+_btnBox.item.size.y*0.5f,0);
			_btnBox.item.MoveInsideScreen();
			///--------
			syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item,true,true,syvelin_OnLostFocus);
			///-------
			break;
		///-------
		case syvelinEEdenConponentGuiViewMode.Modal:
			///---------
			_btnBox.item.gameObject.SetActive(true);
			///---------
			_btnBox.text.text=name;
			// The Modal layout keeps the object's name as the title and centers the box on screen.
			_btnBox.item.size=_btnBox.bestFitSize;
			///----------
			Vector3 btnBoxLossyScale2=_btnBox.item.transform.lossyScale;
			Vector3 btnBoxScale2=_btnBox.item.transform.localScale;
			btnBoxScale2.x/=btnBoxLossyScale2.x;
			btnBoxScale2.y/=btnBoxLossyScale2.y;
			btnBoxScale2.z/=btnBoxLossyScale2.z;
			_btnBox.item.transform.localScale=btnBoxScale2;
			///-----------
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			// After centering, the box is brought to z 0.
			Vector3 newPos=_btnBox.item.transform.position;
			newPos.z=0;
			_btnBox.item.transform.position=newPos;
			///-----------
			syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item,true,false,syvelin_OnLostFocus);
			break;
		}
	}
	
	void syvelin_onSelected(syvelinIGui3dButtonController oBtn,int id)
	{
		///---------
		set_value((byte)id);        
		///---------
		StopAllCoroutines();
		// StopAllCoroutines ends any fade still running, so only the newest chosen button fades.
		// The coroutine is started by its name string, so that string must match co_fade_out.
		StartCoroutine("co_fade_out",oBtn);
	}
	
	void syvelin_onDeselect(syvelinIGui3dButtonController oBtn,int id)
	{}
	
	void set_value(byte value)
	{
		// There is no change check here: every selection sends, so choosing id 1 twice sends 1
		// twice. Ids other than 0 and 1 send nothing, but they still become _value.
		_value=value;
		switch(_value)
		{
		case 0: _edenPrevScene.SendValue((byte)1); break;
		case 1: _edenNextScene.SendValue((byte)1); break;
		}
		refresh_status();
	}

	void syvelin_eden_prev_OnData(syvelin.Eden.IFrame iFrame)
	{
		// The received byte is read but not used; the frame only triggers a refresh, which clears
		// the dim look if neither controller is still waiting.
		byte value=iFrame.GetAsUChar();
		refresh_status();
	}
	
	void syvelin_eden_next_OnData(syvelin.Eden.IFrame iFrame)
	{
		byte value=iFrame.GetAsUChar();
		refresh_status();
	}
	
	State syvelin_OnSaveCurrentState(int id)
	{
		// Captures the button's look for GetState and adds one box button with the same look; the
		// id argument is not read.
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
		///------
		return oState;
	}
	
	void waiting_state()
	{
		Color oMeshColor=_btn.syvelinController.item.mesh.color;
		// Only the mesh is dimmed to alpha 0.25; the text color is left unchanged.
		oMeshColor.a=0.25f;
		_btn.syvelinController.item.mesh.color=oMeshColor;
	}
	
	void syvelin_OnLostFocus()
	{		
		// Hides the box and makes the button opaque again after the modal region loses focus.
		_btnBox.item.gameObject.SetActive(false);
		///--------
		_btn.syvelinController.item.mesh.isTrasparent=false;
	}
	
	void refresh_status()
	{
		// A pending reply on either controller dims the button.
		if(_edenPrevScene.waitingResponse || _edenNextScene.waitingResponse)
			waiting_state();
		else
		{
			State oState=(State)_componentGui.GetState(_value);
			if(oState!=null)
			{
				_btn.syvelinController.item.mesh.textureOffset =oState.textureOffset;
				_btn.syvelinController.item.mesh.textureSize   =oState.textureSize;
				_btn.syvelinController.item.mesh.texture       =oState.texture;
				_btn.syvelinController.item.mesh.color         =oState.color;
				_btn.syvelinController.text.color              =oState.textColor;
			}
			///--------------
			Color oMeshColor=_btn.syvelinController.item.mesh.color;
			// Alpha is forced back to 1 even when there is no saved state, which undoes the
			// dimming from waiting_state.
			oMeshColor.a=1;
			_btn.syvelinController.item.mesh.color=oMeshColor;
		}
	}
	
	IEnumerator co_fade_out(syvelinIGui3dButtonController oBtn)
	{
		// Fades alpha from 1 at 3 per second, so the fade takes about a third of a second. At 60
		// frames per second each frame removes about 0.05, giving roughly 20 frames. The RGB parts
		// come from the button's alphaColor at the start, and the loop stops on the first alpha at
		// or below zero.
		Color oColorMesh=oBtn.item.mesh.alphaColor;
		float alpha=1;
		float speed=3;
		while(alpha>0)
		{
			alpha-=(Time.deltaTime*speed);
			oColorMesh.a=alpha;
			oBtn.item.mesh.alphaColor=oColorMesh;
			yield return null;
		}
	}
}
