/*
 * MonoBehaviour holding a syvelinGui3dBarGraphController that receives the GameObject in Awake,
 * with OnGUI layout off, and is told onDestroy on destruction; callers reach it through
 * syvelinController.
 */
using UnityEngine;

public class syvelinGui3dBarGraph : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dBarGraphController	_controller = new syvelinGui3dBarGraphController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dBarGraph() {}

	// syvelin properties
	public syvelinIGui3dBarGraphController syvelinController { get { return _controller; } }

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
