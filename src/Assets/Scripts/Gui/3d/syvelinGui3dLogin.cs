using UnityEngine;

public class syvelinGui3dLogin : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dLoginController	_controller = new syvelinGui3dLoginController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dLogin() {}

	// syvelin properties
	public syvelinIGui3dLoginController syvelinController { get { return _controller; } }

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
