/*
 * Makes a 3D button an on/off switch for a byte parameter held by a parameter controller. In
 * Classic and Hidden modes a click toggles the value directly. In Modal mode it opens a buttons
 * box whose selection toggles the value and fades the chosen entry. Each saved state also adds a
 * matching entry to the box. refresh_status picks the saved look indexed by the current value. It
 * dims the button while a response is pending and pulses its alpha while the value is 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class syvelinEdenVRScenario : MonoBehaviour
{
	/// <summary>
	/// Button look for one saved state: texture, texture rectangle, mesh color and text color.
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
	/// <summary>
	/// Current switch value; the toggles only ever produce 0 or 1, while values from the controller
	/// are taken as sent.
	/// </summary>
	private byte						_value = 0;
	private syvelinIGui3dButtonsBoxController _btnBox = null;
	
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
		_componentGui.onSaveCurrentStateCallback	+= syvelin_OnSaveCurrentState;
		
		// The box is built once, placed one unit past the main camera in z, and uses the button's
		// layer.
		syvelinGui3dButtonsBox	l_oBtnBox				= syvelinGui3dSystem.Create3dButtonsBox();
		l_oBtnBox.transform.parent					= transform;
		l_oBtnBox.transform.position				= new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z+1);
		_btnBox										= l_oBtnBox.syvelinController;
		_btnBox.onSelectCallback					+= syvelin_OnBox_Select;
		_btnBox.text.text							= name;
		_btnBox.item.layer							= _btn.syvelinController.item.layer;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Sized to fit its content and hidden until a Modal click shows it.
		_btnBox.item.size		= _btnBox.bestFitSize;
		_btnBox.item.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnEnable()
	{
		// Reapplies the look for the current value on every enable.
		refresh_status();
	}

	void OnDisable()
	{
	}
	
	#endregion
	
	#region Private Functions
	
	/// <summary>
	/// Besides returning the snapshot, every call adds one new box button copying the current look,
	/// so the box gains one entry per saved state.
	/// </summary>
	private State syvelin_OnSaveCurrentState(int id)
	{
		State l_oRet				= new State();

		l_oRet.textureOffset		= _btn.syvelinController.item.mesh.textureOffset;
		l_oRet.textureSize			= _btn.syvelinController.item.mesh.textureSize;
		l_oRet.texture				= _btn.syvelinController.item.mesh.texture;
		l_oRet.color				= _btn.syvelinController.item.mesh.color;
		l_oRet.textColor			= _btn.syvelinController.text.color;

		syvelinIGui3dButtonController l_oNewBtn							= _btnBox.CreateButton();
		l_oNewBtn.item.mesh.textureOffset							= _btn.syvelinController.item.mesh.textureOffset;
		l_oNewBtn.item.mesh.textureSize								= _btn.syvelinController.item.mesh.textureSize;
		l_oNewBtn.item.mesh.texture									= _btn.syvelinController.item.mesh.texture;
		l_oNewBtn.item.mesh.color									= _btn.syvelinController.item.mesh.color;
		l_oNewBtn.text.color										= _btn.syvelinController.text.color;
		
		return l_oRet;
	}
	
	private void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
	{
		Debug.Log("Clicked");
		// Any nonzero value switches to 0, and 0 switches to 1.
		if(_value == 0)
		{
			set_value(1);
		}
		else
		{
			set_value(0);
		}
		
        // Stops every running coroutine, the alpha pulse included, before fading the selected box
        // button.
        StopAllCoroutines();
        StartCoroutine("co_fade_out", oBtn);
	}

	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		// Clears any earlier box selection before handling the click.
		_btnBox.DeselectAll();
		
		switch(_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
		{
			// Direct toggle without showing the box.
			set_value((_value == 0) ? (byte)1 : (byte)0);
		}
		break;
		case syvelinEEdenConponentGuiViewMode.Modal:
		{
			_btnBox.item.gameObject.SetActive(true);
			// The title and best-fit size are renewed on every opening.
			_btnBox.text.text									= name;
			_btnBox.item.size									= _btnBox.bestFitSize;

			// Dividing local by world scale cancels parent scaling so the box keeps unit world
			// scale.
			Vector3 l_v3CurrentScale							= _btnBox.item.transform.lossyScale;
			Vector3 l_v3LocalScale								= _btnBox.item.transform.localScale;
			l_v3LocalScale.x									/= l_v3CurrentScale.x;
			l_v3LocalScale.y									/= l_v3CurrentScale.y;
			l_v3LocalScale.z									/= l_v3CurrentScale.z;
			_btnBox.item.transform.localScale					= l_v3LocalScale;
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			
			// center on button
			Vector3	l_v3Center									= _btn.renderer.bounds.center;
			// Places the box's origin half its width left of and half its height above the
			// button's bounds center, then aligns it again.
			_btnBox.item.transform.position						= new Vector3(
				l_v3Center.x - _btnBox.item.size.x * .5f,
				l_v3Center.y + _btnBox.item.size.y * .5f,
				0);
			
			_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, syvelin_OnLostFocus);
		}
		break;
		}
	}
	
	private void syvelin_OnLostFocus()
	{
		_btnBox.item.gameObject.SetActive(false);
	}
	
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		// Stores the received byte without calling set_value, so nothing is sent back.
		_value					= iFrame.GetAsUChar();
		refresh_status();
	}
	
	/// <summary>
	/// Stores, sends and refreshes only when the value changes.
	/// </summary>
	private void set_value(byte value)
	{
		if(value != _value)
		{
			_value					= value;
			_edenController.SendValue(_value);
			refresh_status();
		}
	}
	
	private void waiting_state()
	{
		Color l_oColorMesh			= _btn.syvelinController.item.mesh.color;
		// Drops the button's alpha to 0.25 while the controller waits for a response.
		l_oColorMesh.a				= .25f;
		_btn.syvelinController.item.mesh.color	= l_oColorMesh;
	}
	
	private void refresh_status()
	{
		if(_edenController.waitingResponse)
		{
			waiting_state();
		}
		else
		{			
			// The value selects the saved state, for example value 1 reads slot 1; if that slot
			// returns null the current look stays.
			State l_state				= (State)_componentGui.GetState(_value);
			if(l_state != null)
			{
				_btn.syvelinController.item.mesh.textureOffset	= l_state.textureOffset;
				_btn.syvelinController.item.mesh.textureSize	= l_state.textureSize;
				_btn.syvelinController.item.mesh.texture		= l_state.texture;
				_btn.syvelinController.item.mesh.color			= l_state.color;
				_btn.syvelinController.text.color				= l_state.textColor;
			}
			Color l_oColorMesh			= _btn.syvelinController.item.mesh.color;
			// Alpha is reset to fully opaque after the state is applied, clearing any dimming left
			// by waiting_state.
			l_oColorMesh.a				= 1;
			_btn.syvelinController.item.mesh.color	= l_oColorMesh;
			
			switch(_value)
			{
			case 0:
			{
				StopAllCoroutines();
			}
			break;
			case 1:
			{
				// The named stop keeps a single pulse running at speed 2.
				StopCoroutine("co_pulse_alpha");
				StartCoroutine("co_pulse_alpha", 2);
			}
			break;
			case 2:
			{
			}
			break;
			}
		}
	}
	
	/// <summary>
	/// Alpha bounces between 0 and 1 at speed units per second; at speed 2 and 60 frames per second
	/// it moves about 0.033 per frame. The loop ends once the value returns to 0.
	/// </summary>
	private IEnumerator co_pulse_alpha(float speed)
	{
		Color	oColorMesh			= _btn.syvelinController.item.mesh.color;
		float	alpha				= oColorMesh.a;
		bool	bSwap				= false;

		while(_value > 0)
		{
			// Reaching 1 turns the ramp down and reaching 0 turns it up, clamping at each end.
			if(alpha >= 1)
			{
				alpha						= 1;
				bSwap						= true;
			}
			else if(alpha <= 0)
			{
				alpha						= 0;
				bSwap						= false;
			}
			
			if(bSwap)
			{
				alpha -= Time.deltaTime * speed;	
			}
			else
			{
				alpha += Time.deltaTime * speed;
			}
			
			oColorMesh.a					= alpha;
			_btn.syvelinController.item.mesh.color	= oColorMesh;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Fades the box button's alpha color from 1 at 3 per second, about a third of a second; the
	/// last frame can leave alpha slightly below 0.
	/// </summary>
	private IEnumerator co_fade_out(syvelinIGui3dButtonController oBtn)
	{
		Color	oColorMesh				= oBtn.item.mesh.alphaColor;
		float	alpha					= 1;
		float	speed					= 3;
		while(alpha > 0)
		{
			alpha						-= Time.deltaTime * speed;
			oColorMesh.a				= alpha;
			oBtn.item.mesh.alphaColor	= oColorMesh;
			
			yield return null;
		}
	}
	#endregion
}
