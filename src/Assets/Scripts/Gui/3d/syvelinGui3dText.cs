/*
 * Hosts a text controller on a GameObject and runs a per-frame cursor pulse while the text is
 * being edited. The coroutine is started when editing begins and stopped when editing ends or is
 * cancelled.
 */
using UnityEngine;
using System.Collections;

public class syvelinGui3dText : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dTextController	_controller = new syvelinGui3dTextController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dText() {}

	// syvelin properties
	public syvelinIGui3dTextController		syvelinController { get { return _controller; } }

	//---------------------
	// MonoBehaviour methods
	//
	void Awake() 
	{
		useGUILayout = false;
		
		// controller init
		this._controller.onAwake(this.gameObject);
		this._controller.onEditBeginCallback  += syvelin_onBeginEdit;
		// Cancel and end share one handler, so either of them stops the pulse.
		this._controller.onEditCancelCallback += syvelin_onEndEdit;
		this._controller.onEditEndCallback    += syvelin_onEndEdit;
	}
	public void OnDestroy()
	{
		this._controller.onDestroy();
	}							
	void Start() {}
	void Update()
	{
		
	}
	void OnEnable() {}
	void OnDisable() {}

	/////////////////////////////
	void syvelin_onBeginEdit(syvelinIGui3dTextController oCtrl)
	{
		// Stopping before starting ensures that a repeated begin-edit event leaves only one pulse
		// coroutine running.
		StopCoroutine("co_update_cursor");
		StartCoroutine("co_update_cursor", 3);	
	}
	void syvelin_onEndEdit(syvelinIGui3dTextController oCtrl) {	StopCoroutine("co_update_cursor");}
	/// <summary>
	/// Loops once per frame without an end, until StopCoroutine by name halts it.
	/// </summary>
	IEnumerator co_update_cursor(float speed)
	{
		while (true) 
		{
			this._controller.UpdateCursorPulse(speed);
			yield return null;
		}
	}
}
