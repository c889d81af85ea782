/*
 * Turns a button into a color parameter: a click opens a color picker, and chosen colors go out as
 * packed uint values through the parameter controller. Awake wires the button click, the picker's
 * change, change-up and change-down callbacks and its black and white shortcuts, and creates the
 * picker as a hidden child. _interactTime throttles plain change events to one send per 1.5
 * seconds. Incoming data also resets that window. set_value sends only when the value differs.
 * refresh_status then dims the button while a response is pending, or restores saved state 1 or 0
 * depending on the value.
 */
using syvelin;
using syvelin.Eden;
using UnityEngine;

public class syvelinEdenColor : MonoBehaviour {
	private syvelinGui3dButton _btn;
	private syvelinGui3dColorController _controller;
	/// <summary>
	/// Last value sent or received. set_value compares against it to skip duplicate sends.
	/// </summary>
	private uint _value;
	/// <summary>
	/// Realtime of the last interaction or incoming data. syvelin_OnColorChange measures its 1.5
	/// second window from here.
	/// </summary>
	private float _interactTime = 0f;
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

	public syvelinIEdenParameterController syvelinIEdenParameterController {
		get { return _edenController; }
	}

	public syvelinIEdenConponentGui syvelinIEdenConponentGui {
		get { return _componentGui; }
	}

	private void Awake() {
		base.useGUILayout = false;

		_edenController.onDataCallback += syvelin_eden_OnData;

		_btn = base.GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;

		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

		_controller = syvelinGui3dSystem.Create3dColor().syvelinController;
		_controller.onChangeCallback += syvelin_OnColorChange;
		_controller.onChangeUpCallback += syvelin_OnColorChangeUp;
		_controller.onChangeDownCallback += syvelin_OnColorChangeDown;
		_controller.black.onClickedCallback += syvelin_OnChangeToBlack;
		_controller.white.onClickedCallback += syvelin_OnChangeToWhite;
		_controller.item.transform.parent = base.transform;
		_controller.item.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		// The picker stays hidden until syvelin_OnClicked shows it.
		_controller.item.gameObject.SetActive(false);
	}

	private void Start() {
	}

	private void Update() {
	}

	private void OnEnable() {
		refresh_status();
	}

	private void OnDisable() {
	}

	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData) {
		// Hidden and Classic place the picker beside the button, Modal centers it on screen, and
		// any other mode ignores the click.
		switch(_componentGui.viewMode) {
			case syvelinEEdenConponentGuiViewMode.Hidden:
			case syvelinEEdenConponentGuiViewMode.Classic:
				_controller.item.gameObject.SetActive(true);

				// Dividing local scale by world scale cancels the parent's scaling. With a parent
				// scale of 2 and local scale 1, lossy is 2, so local becomes 0.5 and world scale
				// ends at 1. Repeat clicks then leave it at 0.5.
				Vector3 targetScale = _controller.item.transform.lossyScale;
				Vector3 newScale = _controller.item.transform.localScale;
				newScale.x /= targetScale.x;
				newScale.y /= targetScale.y;
				newScale.z /= targetScale.z;
				_controller.item.transform.localScale = newScale;

				Vector3 centerPos =  _btn.renderer.bounds.center;
				// Offsets from the button's bounds center by half the picker size, with z set to
				// 0.
				_controller.item.transform.position = new Vector3(centerPos.x - _controller.item.size.x * 0.5f, centerPos.y + _controller.item.size.y * 0.5f, 0);
				_controller.item.MoveInsideScreen();

				// Hiding on lost focus is done by syvelin_OnLostFocus.
				syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, true, syvelin_OnLostFocus);
				break;
			case syvelinEEdenConponentGuiViewMode.Modal:
				_controller.item.gameObject.SetActive(true);

				Vector3 targetScale2 = _controller.item.transform.lossyScale;
				Vector3 newScale2 = _controller.item.transform.localScale;
				newScale2.x /= targetScale2.x;
				newScale2.y /= targetScale2.y;
				newScale2.z /= targetScale2.z;
				_controller.item.transform.localScale = newScale2;

				_controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);

				Vector3 pos = _controller.item.transform.position;
				pos.z = 0;
				_controller.item.transform.position = pos;

				syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, syvelin_OnLostFocus);
				break;
		}
	}

	private void syvelin_OnLostFocus() {
		_controller.item.gameObject.SetActive(false);
	}

	private void syvelin_OnChangeToBlack(syvelinIGui3dButtonController oBtn) {
		// The black and white shortcuts send at once and restart the throttle window.
		_interactTime = Time.realtimeSinceStartup;
		set_value(syvelinMathUtility.ColorUint32FromColor(Color.black));
	}

	private void syvelin_OnChangeToWhite(syvelinIGui3dButtonController oBtn) {
		_interactTime = Time.realtimeSinceStartup;
		set_value(syvelinMathUtility.ColorUint32FromColor(Color.white));
	}
	
	/// <summary>
	/// Change-up sends at once, without waiting for the 1.5 second window.
	/// </summary>
	private void syvelin_OnColorChangeUp(Color color) {
		set_value(syvelinMathUtility.ColorUint32FromColor(color));
		_interactTime = Time.realtimeSinceStartup;
	}

	private void syvelin_OnColorChangeDown(Color color) {
		// Change-down only restarts the window. Plain changes in the next 1.5 seconds are then not
		// sent.
		_interactTime = Time.realtimeSinceStartup;
	}

	private void syvelin_OnColorChange(Color color) {
		// Throttle: after an interaction at time 0, changes at 0.5 s and 1.0 s are dropped. A
		// change at 1.6 s is sent and starts a new window.
		if(Time.realtimeSinceStartup - _interactTime >= 1.5f) {
			set_value(syvelinMathUtility.ColorUint32FromColor(color));
			_interactTime = Time.realtimeSinceStartup;
		}
	}

	private syvelinEdenColor.State syvelin_OnSaveCurrentState(int id) {
		State state = new State();
		state.textureOffset = _btn.syvelinController.item.mesh.textureOffset;
		state.textureSize = _btn.syvelinController.item.mesh.textureSize;
		state.texture = _btn.syvelinController.item.mesh.texture;
		state.color = _btn.syvelinController.item.mesh.color;
		state.textColor = _btn.syvelinController.text.color;
		return state;
	}

	private void syvelin_eden_OnData(IFrame iFrame) {
		// Resetting the window first means plain changes in the next 1.5 seconds are not sent.
		// _value is set directly rather than through set_value, so the received value is not sent
		// back.
		_interactTime = Time.realtimeSinceStartup;
		_value = iFrame.GetAsUInt();
		Color c = syvelinMathUtility.ColorFromUint32(_value);
		// Alpha is forced to 1 so the picker gets an opaque color whatever the top bits held.
		c.a = 1;
		_controller.SetColor(c);

		refresh_status();
	}

	private void set_value(uint value) {
		if (value == _value) {
			return;
		}

		_value = value;

		// Calling refresh_status right after sending shows the dimmed look if the controller now
		// reports a pending response.
		_edenController.SendValue(_value);

		refresh_status();
	}

	private void waiting_state() {
		Color color = _btn.syvelinController.item.mesh.color;
		Color textColor = _btn.syvelinController.text.color;
		// Dims both the button and its text to alpha 0.25 while waiting.
		color.a = textColor.a = 0.25f;
		_btn.syvelinController.item.mesh.color = color;
		_btn.syvelinController.text.color = textColor;
	}

	private void refresh_status() {
		if (_edenController.waitingResponse == true) {
			waiting_state();
			return;
		}

		// A value whose low 24 bits are all zero uses slot 0, and any other value uses slot 1.
		State state = ((_value & 0xffffff) > 0) ? (syvelinEdenColor.State)_componentGui.GetState(1) : (syvelinEdenColor.State)_componentGui.GetState(0);
		if (state != null) {
			_btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
			_btn.syvelinController.item.mesh.textureSize = state.textureSize;
			_btn.syvelinController.item.mesh.texture = state.texture;
			_btn.syvelinController.item.mesh.color = state.color;
			_btn.syvelinController.text.color = state.textColor;
		}
	}

	public class State {
		public Texture2D texture;
		public Vector2 textureOffset = Vector2.zero;
		public Vector2 textureSize = Vector2.zero;
		public Color color = Color.white;
		public Color textColor = Color.white;
	}
}
