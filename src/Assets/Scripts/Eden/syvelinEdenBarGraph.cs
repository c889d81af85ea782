/*
 * Shows a numeric parameter as a bar graph laid over the button on the same GameObject. Awake
 * turns off input on the button and the new child bar graph, and keeps the bar the same size as
 * the button. Each incoming frame is parsed into a float for the bar's value. refresh_status then
 * puts the button's saved look from slot 0 back on, unless a response is pending or the view mode
 * is one of the three named modes.
 */
using syvelin;
using syvelin.Eden;
using System;
using UnityEngine;

public class syvelinEdenBarGraph : MonoBehaviour {
	private syvelinGui3dButton _btn;
	private syvelinGui3dBarGraph _bar;
	/// <summary>
	/// These controllers are created with the component and exposed read-only through the
	/// interface-typed properties below.
	/// </summary>
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

	public syvelinIEdenParameterController syvelinIEdenParameterController {
		get { return _edenController; }
	}

	public syvelinIEdenConponentGui syvelinIEdenConponentGui {
		get { return _componentGui; }
	}

	/// <summary>
	/// _bar is assigned in Awake, so this property has no bar to return before then.
	/// </summary>
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController {
		get { return _bar.syvelinController; }
	}

	private void Awake() {
		base.useGUILayout = false;

		_edenController.onDataCallback += syvelin_eden_OnData;

		_btn = base.GetComponent<syvelinGui3dButton>();
		_btn.syvelinController.item.isInteractive = false;
		// Resizes the bar to the button's new size each time the button changes size.
		_btn.syvelinController.item.onSizeChangedCallback += syvelin_on_button_size;
		_btn.syvelinController.item.mesh.isTrasparent = true;

		_componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

		_bar = syvelinGui3dSystem.Create3dBarGraph();
		_bar.syvelinController.item.isInteractive = false;
		// Parenting at local origin makes the bar move with the button.
		_bar.transform.parent = base.transform;
		_bar.transform.localPosition = new Vector3(0, 0, 0);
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

	/// <summary>
	/// Snapshot of the button's look that _componentGui keeps and later returns through GetState.
	/// </summary>
	private syvelinEdenBarGraph.State syvelin_OnSaveCurrentState(int id) {
		State state = new State();
		state.textureOffset = _btn.syvelinController.item.mesh.textureOffset;
		state.textureSize = _btn.syvelinController.item.mesh.textureSize;
		state.texture = _btn.syvelinController.item.mesh.texture;
		state.color = _btn.syvelinController.item.mesh.color;
		state.textColor = _btn.syvelinController.text.color;
		return state;
	}

	private void syvelin_on_button_size(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
		_bar.syvelinController.item.size = newSize;
	}

	private void syvelin_eden_OnData(IFrame iFrame) {
		string value = iFrame.GetAsString();
		// Only the text before the first space is parsed, so "42.5 units" becomes "42.5".
		int index = value.IndexOf(' ');
		if (index > -1) {
			value = value.Substring(0, index);
		}

		float fvalue = 0f;
		// Parsing uses the invariant culture and allows thousands separators, so "1,234.5" gives
		// 1234.5. Text that fails to parse sets the bar to 0.
		if(float.TryParse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out fvalue) == true) {
			_bar.syvelinController.value = fvalue;
		} else {
			_bar.syvelinController.value = 0f;
		}

		refresh_status();
	}

	private void waiting_state() {
	}

	private void refresh_status() {
		// While a response is pending the look stays as it is, because waiting_state does nothing
		// here.
		if (_edenController.waitingResponse == true) {
			waiting_state();
			return;
		}

		switch (_componentGui.viewMode) {
			case syvelinEEdenConponentGuiViewMode.TextOnly:
				break;
			case syvelinEEdenConponentGuiViewMode.Classic:
				break;
			case syvelinEEdenConponentGuiViewMode.Modal:
				break;
			default:
				// The cast expects slot 0 to hold a syvelinEdenBarGraph.State. A null result skips
				// the restore.
				State state = (syvelinEdenBarGraph.State)_componentGui.GetState(0);
				if (state != null) {
					_btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
					_btn.syvelinController.item.mesh.textureSize = state.textureSize;
					_btn.syvelinController.item.mesh.texture = state.texture;
					_btn.syvelinController.item.mesh.color = state.color;
					_btn.syvelinController.text.color = state.textColor;
				}
				break;
		}
	}

	/// <summary>
	/// Defaults are no texture, zero offset and size, and white for both colors.
	/// </summary>
	public class State {
		public Texture2D texture;
		public Vector2 textureOffset = Vector2.zero;
		public Vector2 textureSize = Vector2.zero;
		public Color color = Color.white;
		public Color textColor = Color.white;
	}
}
