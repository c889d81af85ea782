/*
 * MonoBehaviour holding a syvelinGui3dButtonController that gets the GameObject in Awake, with
 * OnGUI layout off, and is told onDestroy on destruction; callers reach it through
 * syvelinController.
 */
using UnityEngine;

public class syvelinGui3dButton : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dButtonController	_controller = new syvelinGui3dButtonController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dButton() {}

	// syvelin properties
	public syvelinIGui3dButtonController syvelinController { get { return _controller; } }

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
