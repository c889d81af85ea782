/*
 * Hosts a video stream controller on a GameObject. Its Update drives the controller each frame,
 * and enabling or disabling the object starts or stops the controller. Awake runs before OnEnable,
 * so onAwake precedes the first Start.
 */
using UnityEngine;

public class syvelinGui3dVideoStream : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dVideoStreamController	_controller = new syvelinGui3dVideoStreamController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dVideoStream() {}
	public syvelinIGui3dVideoStreamController syvelinController { get { return _controller; } }

	//---------------------
	// MonoBehaviour methods
	//
	void Awake () 
	{
		useGUILayout = false;

		// controller init
		this._controller.onAwake(this.gameObject);
	}
	void Start () {}
	void Update() 
	{
		this._controller.onUpdate();
	}
	void OnDestroy()
	{
		this._controller.onDestroy();
	}
	void OnEnable() 
	{ 
		this._controller.Start();
	}
	void OnDisable() 
	{ 
		this._controller.Stop();
	}
}
