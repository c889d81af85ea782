/*
 * Keeps a perspective camera's background quad filling the view and turns touches on it into
 * camera orbiting. Awake creates the background as a child near the far plane, sizes it, and hooks
 * its layer, screen, selection and release events to this component. It then hands the background
 * to a manipulator, whose interest point every orbit and reset coroutine turns around. The
 * coroutines are started by name, so StopAllCoroutines on a manipulator start halts whichever one
 * is running. Releasing a drag starts a coasting orbit, a double tap eases back to the stored
 * pose, and an idle orbit runs from Awake onward.
 */
using UnityEngine;

/**
 * 08/29/13: cleaned re-implementation
 * 01/13/13: adapted portion of the class from the old file to refactor.
 */
public class syvelinGui3dPerspectiveCamera : MonoBehaviour
{
	#region Object lifetime
	private syvelinGui3dBackground _bg          = null;
	private syvelinCamera3dManipulatorCallbacks _manipulator;
	private Camera                          _camera;
	#endregion

	public syvelinIGui3dItem syvelinIGui3dItem
	{
		get { return _bg.syvelinController.item; }
	}

	public syvelinCamera3dManipulatorCallbacks syvelinManipulator
	{
		get { return _manipulator; }
	}

	// Use this for initialization
	void Awake ()
	{
		useGUILayout = false;
		_camera      = GetComponent<Camera>();

		// Create the background
		_bg = syvelinGui3dSystem.Create3dBackground();
		_bg.name = "syvelinGui3dPerspectiveCameraBackground";

		_bg.transform.parent        = transform;
		Vector3 p                   = _bg.transform.localPosition;
		// Sitting 1 unit inside the far clip plane keeps the quad behind other content without
		// being clipped.
		p.z                         = _camera.farClipPlane - 1.0f;
		_bg.transform.localPosition = p;

		// The controller. This will force an update on the scale
		syvelinIGui3dItem oItem = _bg.syvelinController.item;
		oItem.mesh.color    = Color.white;

		oItem.onLayerChangedCallback += syvelin_OnLayerChanged;
		oItem.onScreenChangedCallback += syvelin_OnScreenChanged;
		// Called once directly so the quad is sized before any screen change event fires.
		syvelin_OnScreenChanged(_camera.pixelWidth, _camera.pixelHeight);
		oItem.selectable.onSelectionCallBack += syvelin_OnSelection;

		syvelinSelectionCallbacks callbacks = oItem.selectionCallbacks;
		callbacks.onUpCallback += syvelin_OnUp;

		_manipulator = new syvelinCamera3dManipulatorCallbacks(
		_bg.gameObject, _camera);

		_manipulator.onTapCallback   += syvelin_OnManipulatorTap;
		_manipulator.onStartCallback += syvelin_OnManipulatorStart;

		// Captures the starting pose before the idle orbit begins moving the camera.
		_manipulator.StoreCurrentPose();

		startCoHorizontalOrbit(0.0f,0.5f);
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	#region ScreenControl
	/**
	 * Callback when the screen changes dimensions
	 */
	void syvelin_OnScreenChanged(float w, float h)
	{
		Vector3 p     = _bg.transform.localPosition;

		/**
		 * Simple trigo to find the visible extents at the given depth
		 */
		float screenH = 2.0f * p.z * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		// With fieldOfView 60 and z 999, screenH = 2 * 999 * tan(30°) ≈ 1153.5; at aspect 16/9,
		// screenW ≈ 2050.7.
		float screenW = screenH  * _camera.aspect;

		Vector3 s     = new Vector3(screenW, screenH, 1.0f);
		_bg.transform.localScale = s;

		// Offsets by half the extents, for example x ≈ -1025.35 and y ≈ 576.75 with the sizes
		// above.
		p.x           = s.x * -0.5f;
		p.y           = s.y *  0.5f;
		_bg.transform.localPosition = p;
	}

	void syvelin_OnLayerChanged(GameObject oObj, int previousLayer)
	{
		/**
		 * Must apply the culling mask
		 */
		_camera.gameObject.layer = oObj.layer;
		// Renders only the item's layer; layer 8 gives a mask of 256.
		_camera.cullingMask      = 1 << oObj.layer;

		/**
		 * Remove the items from the main camera
		 */
		if(Camera.main !=null)
		{
			// Clears that same bit so the main camera does not also draw these items.
			Camera.main.cullingMask &= ~_camera.cullingMask;
		}
	}
	#endregion

	#region Manipulator callbacks
	/**
	 * On item selection
	 */
	void syvelin_OnSelection(syvelinSelectionManager.SelectionData oData)
	{
		/**
		 *  Parse the data, and adjust values
		 */
		_manipulator.Parse(oData);
	}

	void syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
	{
		syvelin_OnManipulatorEnd();
	}

	void syvelin_OnManipulatorStart()
	{
		// Stops any running orbit or reset so it does not fight the user's drag.
		StopAllCoroutines();
	}

	void syvelin_OnManipulatorEnd()
	{
		// Passes the last drag delta on so the camera keeps coasting in that direction.
		startCoReleaseOrbit(_manipulator.deltaOrbit);
	}

	void syvelin_OnManipulatorTap(int count)
	{
		if(count == 2)
		{
			startCoResetPose();
		}
	}

	void syvelin_OnFocus(syvelinSelectionManager.SelectionData oData)
	{

	}

	void syvelin_OnLostFocus(syvelinSelectionManager.SelectionData oData)
	{

	}

	/**
	 * Double tap takes the camera back to its initial pose
	 */
	void startCoResetPose()
	{
		StartCoroutine("co_reset_pose");
	}

	System.Collections.IEnumerator co_reset_pose()
	{
		float duration    = 2.0f;
		float currentTime = 0.0f;
		while(currentTime < duration)
		{
			// delta rises from 0 toward 1 over two seconds, and each Slerp starts from the current
			// pose, so the camera closes in faster than linearly.
			float delta     = currentTime / duration;

			transform.position  = Vector3.Slerp(transform.position, _manipulator.resetPosePosition, delta);
			transform.rotation  = Quaternion.Slerp(transform.rotation, _manipulator.resetPoseRotation, delta);

			_manipulator.interest = Vector3.Slerp(_manipulator.interest, _manipulator.resetInterestPosePosition, delta);

			currentTime += Time.deltaTime;
			yield return null;
		}

		yield return null;
	}

	void startCoHorizontalOrbit(float delay, float speed)
	{
		object[] oParams = {delay, speed};
		// The string form of StartCoroutine passes only one argument, so both values travel in an
		// array.
		StartCoroutine("co_horizontal_orbit", oParams);
	}

	System.Collections.IEnumerator co_horizontal_orbit(object[] prms)
	{
		float delay = (float) prms[0];
		float speed = (float) prms[1];

		yield return new WaitForSeconds(delay);

		float goingin  = 0.0f;
		while(true)
		{
			// Each frame adds about deltaTime, roughly 0.0167 at 60 fps; Lerp clamps goingin at 1,
			// so after about one second val holds at speed degrees per frame.
			goingin += 1.0f - Mathf.Exp(-Time.deltaTime);

			float val   = Mathf.Lerp(0.0f, speed, goingin);

			transform.RotateAround(_manipulator.interest, Vector3.up, val);

			yield return null;
		}
	}

	void startCoReleaseOrbit(Vector2 lastDeltaOrbit)
	{
		StartCoroutine("co_release_orbit", lastDeltaOrbit);
	}

	System.Collections.IEnumerator co_release_orbit(Vector2 lastDeltaOrbit)
	{
		float magnitude = lastDeltaOrbit.magnitude;

		// A delta of (30, 40) has magnitude 50 and is scaled to (12, 16); magnitude itself keeps
		// the unclamped value.
		if(magnitude > 20.0f)
		{
		    lastDeltaOrbit = lastDeltaOrbit.normalized * 20.0f;
		}

		if(magnitude == 0.0f)
		{
			// A release with no motion resumes the idle orbit after five seconds at 1 degree per
			// frame.
			startCoHorizontalOrbit(5.0f, 1.0f);
		} else
		{
			/**
			 * Continue to orbit
			 * Probably should make this a little more 'damped'
			 */
	        while (true)
	        {
	            transform.RotateAround (_manipulator.interest, Vector3.up,    lastDeltaOrbit.x * 0.5f);
	            // Pitch turns about the camera's own right axis, while yaw turns about world up.
	            transform.RotateAround (_manipulator.interest, transform.right, lastDeltaOrbit.y * 0.5f);
	            yield return null;
	        }	
		}

		yield return null;
	}
	#endregion
}
