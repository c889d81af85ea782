/*
 * Hosts a tuner controller and adds auto-repeat to its add and sub buttons. Pressing either button
 * starts a coroutine that waits one second and then changes the value by step every 0.05 seconds,
 * and releasing the button stops it. A press shorter than one second leaves the value unchanged
 * here.
 */
using UnityEngine;
using System.Collections;

public class syvelinGui3dTuner : MonoBehaviour 
{	
	//---------------------
	// members
	//
	syvelinGui3dTunerController	_controller = new syvelinGui3dTunerController();
		
	//---------------------
	// methods
	//
	public syvelinGui3dTuner() {}

	// syvelin properties
	public syvelinGui3dTunerController syvelinController { get { return _controller; } }

	//---------------------
	// MonoBehaviour methods
	//
	void Awake() 
	{
		useGUILayout = false;

		// controller init
		this._controller.onAwake(this.gameObject);
		
		// These hooks are added after onAwake because add and sub exist only once the controller
		// has been initialised.
		this._controller.add.item.selectionCallbacks.onDownCallback  += syvelin_add_down;
		this._controller.add.item.selectionCallbacks.onUpCallback    += syvelin_add_up;
		this._controller.sub.item.selectionCallbacks.onDownCallback  += syvelin_sub_down;
		this._controller.sub.item.selectionCallbacks.onUpCallback    += syvelin_sub_up;
	}
	public void OnDestroy()
	{
		this._controller.onDestroy();
	}							
	void Start() {}
	void Update() {}
	void OnEnable() {}
	void OnDisable() {}

	//////
	void syvelin_add_down(syvelinSelectionManager.SelectionData oData) 
	{
		// The coroutine is started by name so that the matching up handler can stop it by name.
		StartCoroutine("co_change", true);
	}
	void syvelin_add_up(syvelinSelectionManager.SelectionData oData) 
	{
		// StopCoroutine by name stops every co_change running on this behaviour, so releasing
		// either button ends both directions.
		StopCoroutine("co_change");
	}
	void syvelin_sub_down(syvelinSelectionManager.SelectionData oData) 
	{
		StartCoroutine("co_change", false);
	}
	void syvelin_sub_up(syvelinSelectionManager.SelectionData oData) 
	{
		StopCoroutine("co_change");
	}
	IEnumerator co_change(bool bIncrease)
	{
		// The one-second hold before the first repeat; from then on, a button held for about 1.5
		// seconds applies roughly ten steps.
		yield return new WaitForSeconds(1);
		while (true) 
		{
			if (bIncrease) 
			{
				this._controller.value += this._controller.step; 
			}
			else 
			{
				this._controller.value -= this._controller.step; 
			}
			yield return new WaitForSeconds(0.05f);
		}
	}
}
