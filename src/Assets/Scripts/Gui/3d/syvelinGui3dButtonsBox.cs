/*
 * MonoBehaviour holding a syvelinGui3dButtonsBoxController that receives the GameObject in Awake,
 * with OnGUI layout off, and is told onDestroy on destruction; callers reach it through
 * syvelinController.
 */
using UnityEngine;

public class syvelinGui3dButtonsBox : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dButtonsBoxController	_controller = new syvelinGui3dButtonsBoxController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dButtonsBox() {}

	// syvelin properties
	public syvelinIGui3dButtonsBoxController syvelinController { get { return _controller; } }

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
