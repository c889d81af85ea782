/*
 * MonoBehaviour holding a syvelinGui3dColorController, exposed as the concrete class rather than
 * an interface, which receives the GameObject in Awake and is told onDestroy on destruction.
 */
using UnityEngine;

public class syvelinGui3dColor : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dColorController	_controller = new syvelinGui3dColorController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dColor() {}

	// syvelin properties
	public syvelinGui3dColorController syvelinController { get { return _controller; } }

	//---------------------
	// MonoBehaviour methods
	//
	void Awake() 
	{
		useGUILayout = false;

		// controller init
		this._controller.onAwake(this.gameObject);
	}
	public void OnDestroy()
	{
		this._controller.onDestroy();
	}							
	void Start() {}
	void Update() {}
	void OnEnable() {}
	void OnDisable() {}
}
