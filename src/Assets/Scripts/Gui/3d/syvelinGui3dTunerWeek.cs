/*
 * Hosts a week tuner controller on a GameObject, initialising it in Awake and releasing it in
 * OnDestroy; the other Unity callbacks do nothing.
 */
using UnityEngine;

public class syvelinGui3dTunerWeek : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dTunerWeekController	_controller = new syvelinGui3dTunerWeekController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dTunerWeek() {}

	// syvelin properties
	public syvelinIGui3dTunerWeekController syvelinController { get { return _controller; } }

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
