using UnityEngine;

public class syvelinGui3dNode : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dNodeController	_controller = new syvelinGui3dNodeController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dNode() {}

	// syvelin properties
	public syvelinIGui3dNodeController syvelinController { get { return _controller; } }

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
	/// <summary>
	/// Unlike the other shells, this one forwards Update to its controller every frame.
	/// </summary>
	void Update() { this._controller.Update(); }
	void OnEnable() {}
	void OnDisable() {}
}
