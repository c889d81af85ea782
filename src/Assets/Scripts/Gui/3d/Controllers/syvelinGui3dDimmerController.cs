/*
 * Drives a dimmer panel made of a title, an off and an on button acting as a two-way switch, and a
 * slider for intensity from 0 to 1. A click on either button highlights it through select_button
 * and reports 0 or 1 to onSwitchChanged. Slider changes are forwarded to onIntensityChanged while
 * it moves, and its release reports the final value to onIntensityChangedEnd. _selectedSwitch
 * holds the switch state shared by the clicks and the selectedSwitch property. onAwake creates all
 * children and must run first, and update_presentation sizes and places them as fractions of the
 * background's size.
 */
using UnityEngine;


public class syvelinGui3dDimmerController: syvelinIGui3dBaseController, syvelinIGui3dDimmerController
{
	private syvelinGui3dItem _baseItem = null;
	private syvelinGui3dMeshText _textItem = null;
	private syvelinIGui3dButtonController _switchOn = null;
	private syvelinIGui3dButtonController _switchOff = null;
	private syvelinIGui3dSliderController _intensity = null;
	private syvelinDimmerSwitchOnChangedCallback _onSwitchChanged = null;
	private syvelinDimmerOnIntensityChangedCallback _onIntensityChanged = null;
	private syvelinDimmerOnIntensityChangedEndCallback _onIntensityChangedEnd = null;

	#region implemented abstract members of syvelinIGui
	public syvelinIGui3dItem item { get { return _baseItem; } }
	public syvelinIGui3dMeshText text { get { return _textItem; } }

	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
	public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get { return null; } }
	public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
	public syvelinIGui3dTextController syvelinIGui3dTextController { get { return null; } }
	public syvelinIGui3dLoginController syvelinIGui3dLoginController { get { return null; } }
	public syvelinIGui3dSliderController syvelinIGui3dSliderController { get { return null; } }
	public syvelinIGui3dTunerController syvelinIGui3dTunerController { get { return null; } }
	public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController { get { return null; } }
	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController { get { return null; } }

	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return this; } }
	public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get { return null; } }
	public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get { return null; } }
	public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
	public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }
	#endregion

	public syvelinIGui3dButtonController switchOn { get { return _switchOn; } }
	public syvelinIGui3dButtonController switchOff { get { return _switchOff; } }
	public syvelinIGui3dSliderController intensity { get { return _intensity; } }

	public syvelinDimmerSwitchOnChangedCallback onSwitchChanged { get { return _onSwitchChanged; } set { _onSwitchChanged = value; } }
	public syvelinDimmerOnIntensityChangedCallback onIntensityChanged { get { return _onIntensityChanged; } set { _onIntensityChanged = value; } }
	public syvelinDimmerOnIntensityChangedEndCallback onIntensityChangedEnd { get { return _onIntensityChangedEnd; } set { _onIntensityChangedEnd = value; } }

	/// <summary>
	/// 0 means off and 1 means on; select_button reads it in that sense.
	/// </summary>
	private byte _selectedSwitch = 0;
	public byte selectedSwitch
	{
		get
		{
			return _selectedSwitch;
		}

		set
		{
			// Setting the property only highlights the matching button; unlike a click it does not
			// call onSwitchChanged. A value other than 0 or 1 is stored but leaves both highlights
			// as they were.
			_selectedSwitch = value;
			select_button(_selectedSwitch);
		}
	}

	/// <summary>
	/// Relays out the title, buttons and slider, and also updates the slider through
	/// update_presentation.
	/// </summary>
	public void Update()
	{
		update_presentation();
	}

	public void onAwake(GameObject oObj)
	{
		Vector3 zOffset = new Vector3(0, 0, -0.01f);
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;

		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_baseItem.mesh.Update();

		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.editable = false;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.offset = new Vector3(0, -0.01f, 0);
		_textItem.text = "Dimmer Light";
		_textItem.color = syvelinGui3dSystem.fontColor;

		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = zOffset;

		syvelinGui3dButton oBtnOn = syvelinGui3dSystem.Create3dButton();
		oBtnOn.transform.parent = oObj.transform;
		oBtnOn.transform.localPosition = zOffset;
		_switchOn = oBtnOn.syvelinController;
		_switchOn.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_switchOn.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_switchOn.item.selectionCallbacks.onClickedCallback += on_switch_on_Clicked;
		_switchOn.text.anchor = TextAnchor.LowerCenter;
		_switchOn.text.editable = false;
		_switchOn.text.offset = new Vector3(0, -_switchOn.text.textBounds.size.y, 0);

		syvelinGui3dButton oBtnOff = syvelinGui3dSystem.Create3dButton();
		oBtnOff.transform.parent = oObj.transform;
		oBtnOff.transform.localPosition = zOffset;
		_switchOff = oBtnOff.syvelinController;
		_switchOff.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_switchOff.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_switchOff.item.selectionCallbacks.onClickedCallback += on_switch_off_Clicked;
		_switchOff.text.anchor = TextAnchor.LowerCenter;
		_switchOff.text.editable = false;
		_switchOff.text.offset = new Vector3(0, -_switchOn.text.textBounds.size.y, 0);

		syvelinGui3dSlider oSlider = syvelinGui3dSystem.Create3dSlider();
		oSlider.transform.parent = oObj.transform;
		oSlider.transform.localPosition = zOffset;
		_intensity = oSlider.syvelinController;
		// Changes are forwarded live, while the selection manager's up event on the slider marks
		// the end of a drag.
		_intensity.onChangedCallback += on_intesity_changed;
		_intensity.item.selectionCallbacks.onUpCallback += on_intesity_changed_end;
		// A 0–1 range in steps of 0.01 gives 101 positions, one per percent.
		_intensity.step = 0.01f;
		_intensity.min = 0;
		_intensity.max = 1;
		_intensity.value = 0;
		// Shows the value as a whole percentage: 0.37 becomes "37 %".
		_intensity.onFormatInfoCallback = delegate(float value) {
			return (value * 100).ToString("F0") + " %";
		};

		// Lays the children out once now that they exist; until then they all sit at the panel's
		// origin, offset only in z.
		Update();
	}

	public void onDestroy()
	{
		_baseItem.Term();
	}

	/// <summary>
	/// Only the title is refitted; the buttons and slider keep their layout until a size change or
	/// Update.
	/// </summary>
	private void onScreenChanged(float w, float h)
	{
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
	}

	/// <summary>
	/// Puts the slider, both buttons and the title on the panel's new layer.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		GameObject goTitle = this._textItem.gameObject;
		int goLayer = oObj.layer;
		_intensity.item.layer = goLayer;
		_switchOff.item.layer = goLayer;
		_switchOn.item.layer = goLayer;
		goTitle.layer = goLayer;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();

		update_presentation();
	}

	/// <summary>
	/// Highlights first, then notifies, so a callback that reads selectedSwitch already sees 1.
	/// </summary>
	private void on_switch_on_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		select_button(1);

		if (_onSwitchChanged != null) {
			_onSwitchChanged(1);
		}
	}

	private void on_switch_off_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		select_button(0);

		if (_onSwitchChanged != null) {
			_onSwitchChanged(0);
		}
	}

	private void on_intesity_changed(float value)
	{
		if (_onIntensityChanged != null) {
			_onIntensityChanged(value);
		}
	}

	/// <summary>
	/// Reads the slider's current value rather than anything in the event data, so the end callback
	/// gets the value the drag settled on.
	/// </summary>
	private void on_intesity_changed_end(syvelinSelectionManager.SelectionData oData)
	{
		if (_onIntensityChangedEnd != null) {
			_onIntensityChangedEnd(_intensity.value);
		}
	}

	/// <summary>
	/// The button matching id gets the selection colour and the other a fully transparent one; both
	/// labels are updated afterwards in every case.
	/// </summary>
	private void select_button(byte id)
	{
		_selectedSwitch = id;

		switch (id) {
			case 0:
				_switchOff.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
				_switchOn.item.mesh.alphaColor = new Color(0,0,0,0);
				break;
			case 1:
				_switchOn.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
				_switchOff.item.mesh.alphaColor = new Color(0,0,0,0);
				break;
		}

		_switchOn.text.Update();
		_switchOff.text.Update();
	}

	/// <summary>
	/// Places children as fractions of the panel size. With a 2×1 panel the buttons are 0.8 wide
	/// and a fixed 0.4 tall, off at x 0.1 and on at x 1.1, both at y -0.1, leaving 0.1 on each
	/// side; the slider is 1.8 wide and 0.2 tall at x 0.1, y -0.7. Button and slider heights do not
	/// scale with the panel.
	/// </summary>
	private void update_presentation()
	{
		Vector3 v2 = _baseItem.size;
		_textItem.containerSize = v2;
		_textItem.Update();

		Vector3 v = v2 * 0.4f;
		v.y = 0.4f;

		_switchOn.item.size = v;
		_switchOff.item.size = v;
		_switchOff.item.gameObject.transform.localPosition = new Vector3(v2.x * 0.05f, v2.y * -0.1f, -0.01f);
		_switchOn.item.gameObject.transform.localPosition = new Vector3(v2.x * 0.55f, v2.y * -0.1f, -0.01f);

		v = v2 * 0.9f;
		v.y = 0.2f;

		_intensity.item.size = v;
		_intensity.item.gameObject.transform.localPosition = new Vector3(v2.x * 0.05f, v2.y * -0.7f, -0.01f);
		_intensity.Update();


	}
}
