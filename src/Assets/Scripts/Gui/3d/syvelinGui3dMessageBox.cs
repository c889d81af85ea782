using UnityEngine;

public class syvelinGui3dMessageBox : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dMessageBoxController	_controller = new syvelinGui3dMessageBoxController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dMessageBox() {}

	// syvelin properties
	public syvelinIGui3dMessageBoxController syvelinController { get { return _controller; } }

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
