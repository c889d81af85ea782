/*
 * Unity component that hosts a beacon scan controller. Awake gives the controller this GameObject
 * so it can find its iBeaconReceiver, OnDestroy stops any running scan, and syvelinController
 * exposes the controller.
 */
using UnityEngine;

public class syvelinIBeaconReceiver : MonoBehaviour
{
	//---------------------
	// members
	//
	syvelinIBeaconReceiverController	_controller = new syvelinIBeaconReceiverController();

	//---------------------
	// methods
	//
	public syvelinIBeaconReceiver() {}

	// syvelin properties
	public syvelinIIBeaconReceiverController syvelinController { get { return _controller; } }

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
}
