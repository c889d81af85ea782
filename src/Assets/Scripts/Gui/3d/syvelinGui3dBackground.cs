/*
 * MonoBehaviour holding a syvelinGui3dBackgroundController that receives the GameObject in Awake,
 * with OnGUI layout off, and is told onDestroy on destruction; callers reach it through
 * syvelinController.
 */
using UnityEngine;

public class syvelinGui3dBackground : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dBackgroundController	_controller = new syvelinGui3dBackgroundController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dBackground() {}

	// syvelin properties
	public syvelinIGui3dBackgroundController syvelinController { get { return _controller; } }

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
