/*
 * MonoBehaviour that owns a syvelinGui3dAnchorPointController, turns off OnGUI layout, hands the
 * controller its GameObject in Awake, and calls its onDestroy when the object is destroyed.
 */
using UnityEngine;

public class syvelinGui3dAnchorPoint : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dAnchorPointController	_controller = new syvelinGui3dAnchorPointController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dAnchorPoint() {}

	// syvelin properties
	public syvelinIGui3dAnchorPointController syvelinController { get { return _controller; } }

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
