/*
 * Shows a video stream over a 3D button that is non-interactive and has an empty mesh. The
 * stream's url and format come from controller frames holding XML fragments. The stream is a child
 * slightly offset in z that follows the button's size. While it loads, a percentage is shown and
 * its color approaches opaque. At full progress the overlay fades to transparent black.
 * refresh_status styles the stream from saved slot 0 with the system selection and font colors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


public class syvelinEdenVideoStream : MonoBehaviour
{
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
	private syvelinGui3dVideoStream			_image = null;
	
	private syvelinEdenParameterController	_edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui			_componentGui = new syvelinEdenConponentGui();
	/// <summary>
	/// Last received url and format; a frame missing either element keeps the previous value.
	/// </summary>
	private string						_valueUrl = string.Empty;
	private string						_valueFormat = string.Empty;
	#endregion
	
	#region Unity interface
	
	private void Awake()
	{		
		useGUILayout			= false;
		
		_edenController.onDataCallback				+= syvelin_eden_OnData;
		
		_btn				= GetComponent<syvelinGui3dButton>();
		// Keeps the stream the same size as the button whenever the button resizes.
		_btn.syvelinController.item.onSizeChangedCallback += syvelin_on_size_change;
		_btn.syvelinController.item.isInteractive = false;
		_btn.syvelinController.item.mesh.isEmpty = true;
		_btn.syvelinController.item.mesh.Update();
		
		_image				= syvelinGui3dSystem.Create3dVideoStream();
		_image.syvelinController.item.isInteractive = false;
		_image.syvelinController.onFirstFrameCallback += syvelin_onFirstFrame;
		_image.transform.parent						= transform;
		// Offset 0.01 along negative z relative to this object.
		_image.transform.localPosition				= new Vector3(0, 0, -0.01f);
		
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
		refresh_status();
	}

	void OnDisable()
	{
	}
	
	#endregion
	
	#region Private Functions
	
	/// <summary>
	/// Callback for the component GUI; the id argument is ignored.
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

	
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{			
		// Wrapping in a root element lets a fragment of sibling elements parse as one document;
		// for example "<url>u</url><format>f</format>" becomes
		// "<a><url>u</url><format>f</format></a>".
		string	l_strXML		= "<a>" + iFrame.GetAsString() + "</a>";
		try
		{
			XmlDocument		l_oXML		= new XmlDocument();
			l_oXML.LoadXml(l_strXML);
			XmlNodeList		l_oNodeList	= l_oXML.DocumentElement.ChildNodes;
			foreach(XmlNode l_oNode in l_oNodeList)
			{
				if(l_oNode.Name == "url")
				{
					// An empty element has no first child and leaves the stored value unchanged.
					if(l_oNode.FirstChild != null)
					{
						_valueUrl		= l_oNode.FirstChild.Value;
					}
				}
				else if(l_oNode.Name == "format")
				{
					if(l_oNode.FirstChild != null)
					{
						_valueFormat	= l_oNode.FirstChild.Value;
					}
				}
			}
			l_oXML						= null;
			
			_image.syvelinController.url	= _valueUrl;
			_image.syvelinController.format	= _valueFormat;
			// The stream is restarted only while this object's renderer is visible; otherwise the
			// new url and format are only stored.
			if(renderer.isVisible)	_image.syvelinController.Start();
		}
		catch(System.Exception l_except)
		{
			// LoadXml throws before any field changes, so a malformed frame is logged and the old
			// url, format and stream stay as they were.
			syvelin.Console.WriteLine(l_except);
		}
	}
	
	private void syvelin_on_size_change(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		_image.syvelinController.item.size=_btn.syvelinController.item.size;
	}
	
	private void syvelin_onFirstFrame(syvelinIGui3dVideoStreamController sender, float progress)
	{
		Color	oColorMesh							= _image.syvelinController.item.mesh.color;
		// Moves alpha toward 1 by the progress fraction; progress 0.37 also shows "37 %".
		oColorMesh.a								= Mathf.Lerp(oColorMesh.a, 1, progress);
		_image.syvelinController.item.mesh.color			= oColorMesh;
		_image.syvelinController.text.text					= ((int)(progress * 100)).ToString() + " %";
		// Only an exact progress of 1 clears the label and starts the fade.
		if(progress == 1)
		{
			_image.syvelinController.text.text				= string.Empty;
			_image.syvelinController.item.mesh.isTrasparent	= true;
			StartCoroutine("co_fade_out");
		}
		_image.syvelinController.text.Update();
	}
	
	private void refresh_status()
	{
		// Only the texture rectangle comes from slot 0; the texture is cleared and the colors come
		// from the system, so the stream shows as a plain tinted panel until frames arrive.
		State l_state				= (State)_componentGui.GetState(0);
		if(l_state != null)
		{
			_image.syvelinController.item.mesh.textureOffset	= l_state.textureOffset;
			_image.syvelinController.item.mesh.textureSize		= l_state.textureSize;
			_image.syvelinController.item.mesh.texture			= null;
			_image.syvelinController.item.mesh.color			= syvelinGui3dSystem.selectionColor;
			_image.syvelinController.text.color					= syvelinGui3dSystem.fontColor;
		}
	}
	
	private IEnumerator co_fade_out()
	{
		Color	cOut					= new Color(0, 0, 0, 0);
        float time						= 0;
		while(true)
		{
			time						+= Time.deltaTime;
			// The lerp factor is the accumulated time, so each frame moves further toward
			// transparent black; once time reaches 1 the color equals it exactly and the loop
			// exits.
			_image.syvelinController.item.mesh.color = Color.Lerp(_image.syvelinController.item.mesh.color, cOut, time);
			if(time >= 1)
			{
				break;
			}
			
			yield return null;
		}
	}
	#endregion
	
}
