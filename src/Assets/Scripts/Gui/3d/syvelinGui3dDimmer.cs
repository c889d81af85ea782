/*
 * MonoBehaviour holding a syvelinGui3dDimmerController, exposed as the concrete class rather than
 * an interface, which receives the GameObject in Awake and is told onDestroy on destruction.
 */
using UnityEngine;

public class syvelinGui3dDimmer : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dDimmerController	_controller = new syvelinGui3dDimmerController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dDimmer() {}

	// syvelin properties
	public syvelinGui3dDimmerController syvelinController { get { return _controller; } }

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
