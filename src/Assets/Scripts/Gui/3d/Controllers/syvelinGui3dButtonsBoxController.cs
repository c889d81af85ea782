/*
 * Arranges a variable number of 3D buttons in one horizontal row under an optional title and keeps
 * at most one of them selected. CreateButton parents each new button to the box's object and hooks
 * its click to onClicked, which routes into SelectButton. Selection changes go through the select
 * and deselect callbacks, whose defaults, added in onAwake, tint the chosen button with the
 * selection colour and clear the tint again. _selectedButton is the shared index into _buttons,
 * with -1 meaning no selection. Layout is reapplied on size changes and Update, while bestFitSize
 * is recomputed only when a button is added or buttonSize changes; onAwake must run before any
 * other member because it creates the base item and the title text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class syvelinGui3dButtonsBoxController: syvelinIGui3dBaseController, syvelinIGui3dButtonsBoxController
{
	private syvelinGui3dItem _baseItem = null;
	private syvelinGui3dMeshText _textItem = null;

	private List<syvelinIGui3dButtonController> _buttons = new List<syvelinIGui3dButtonController>();
	/// <summary>
	/// Index into _buttons of the highlighted button, or -1 when none; no member here removes
	/// buttons, so a non-negative index stays valid.
	/// </summary>
	private int _selectedButton = -1;

	private syvelinButtonsBoxSelectCallback _onSelectCallback = null;
	private syvelinButtonsBoxDeselectCallback _onDeselectCallback = null;

	/// <summary>
	/// Size the box would need to fit its title and button row; only update_bestfit writes it, and
	/// nothing here applies it to the item.
	/// </summary>
	private Vector3 _bestFitSize = new Vector3(1, 1, 0);
	/// <summary>
	/// Gap left before, between and after buttons, in the same local units as the button size.
	/// </summary>
	float _spaceBetweenItems = 0.01f;
	private float _buttonSize = 0.4f; // default size;

	#region IGUIBase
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

	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController { get { return this; } }
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return null; } }
	public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get { return null; } }
	public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get { return null; } }
	public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
	public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }
	#endregion

	public float buttonSize
	{
		get
		{
			return _buttonSize;
		}

		set
		{
			// Only the best-fit size is recomputed here; button sizes and positions change on the
			// next update_presentation, for example through Update or a size change.
			_buttonSize = value;
			update_bestfit();
		}
	}

	public Vector3 bestFitSize { get { return _bestFitSize; } }
	public int buttonsCount { get { return _buttons.Count; } }

	/// <summary>
	/// Creates a button as a child of the box, slightly in front of it (z -0.01) so it draws over
	/// the background, and subscribes onClicked so a click selects it. The new button is not placed
	/// in the row until the next update_presentation; only the best fit is refreshed here.
	/// </summary>
	public syvelinIGui3dButtonController CreateButton()
	{
		syvelinGui3dButton go = syvelinGui3dSystem.Create3dButton();
		go.transform.parent = _baseItem.gameObject.transform;
		go.transform.localPosition = new Vector3(0, 0, -0.01f);

		syvelinIGui3dButtonController oBtn = go.syvelinController;
		oBtn.onClickedCallback += onClicked;

		oBtn.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		oBtn.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;

		oBtn.text.editable = false;
		oBtn.item.mesh.Update();

		_buttons.Add(oBtn);

		Debug.LogWarning("Must be implemented");
		update_bestfit();

		return oBtn;
	}

	/// <summary>
	/// Returns null while nothing is selected, for example before the first click or after
	/// DeselectAll.
	/// </summary>
	public syvelinIGui3dButtonController GetSelectButton()
	{
		syvelinIGui3dButtonController oRet = null;
		if (_selectedButton != -1)
		{
			oRet = _buttons[_selectedButton];
		}

		return oRet;
	}

	/// <summary>
	/// Out-of-range ids are clamped rather than rejected: with three buttons, GetButton(7) returns
	/// the third and GetButton(-2) the first. An empty box returns null.
	/// </summary>
	public syvelinIGui3dButtonController GetButton(int id)
	{
		syvelinIGui3dButtonController oRet = null;
		if (_buttons.Count > 0)
		{
			if (id >= _buttons.Count) id = _buttons.Count - 1;
			if (id < 0) id = 0;

			oRet = _buttons[id];
		}

		return oRet;
	}

	/// <summary>
	/// Clamps id as GetButton does, notifies the deselect callback for the previous selection
	/// before storing the new index, then notifies the select callback. Reselecting the current
	/// button still runs both, deselect first, so its default highlight is cleared and set again.
	/// With no buttons it returns null and changes nothing.
	/// </summary>
	public syvelinIGui3dButtonController SelectButton(int id)
	{
		syvelinIGui3dButtonController oRet = null;
		if (_buttons.Count > 0)
		{
			if (id >= _buttons.Count) id = _buttons.Count - 1;
			if (id < 0) id = 0;

			oRet = _buttons[id];
			if (_selectedButton != -1) deselect_button(_buttons[_selectedButton], _selectedButton);

			_selectedButton = id;
			select_button(oRet, _selectedButton);
		}

		return oRet;
	}

	/// <summary>
	/// Clears the highlight with the default handler directly, so a custom _onDeselectCallback is
	/// not notified here, unlike in SelectButton.
	/// </summary>
	public void DeselectAll()
	{
		if (_selectedButton != -1) deselect_button_default(_buttons[_selectedButton], _selectedButton);
		_selectedButton = -1;
	}

	public void Update()
	{
		update_presentation();
	}

	/// <summary>
	/// The setters assign, so setting either property replaces the default highlight handlers added
	/// in onAwake, while += adds to them.
	/// </summary>
	public syvelinButtonsBoxSelectCallback onSelectCallback { get { return _onSelectCallback; } set { _onSelectCallback = value; } }
	public syvelinButtonsBoxDeselectCallback onDeselectCallback { get { return _onDeselectCallback; } set { _onDeselectCallback = value; } }

	/// <summary>
	/// Builds the background item and the title and subscribes to the item's screen, layer and size
	/// events. The title is anchored upper centre and shifted down by the corner radius so it sits
	/// inside the rounded top edge.
	/// </summary>
	public void onAwake(GameObject oObj)
	{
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
		_textItem.gameObject.name = "_textItem";
		_textItem.offset = new Vector3(0, -_baseItem.mesh.cornerRadius, 0);
		_textItem.editable = false;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;

		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = new Vector3(0, 0, -0.01f);

		// Added with += so that any callback set through the properties before onAwake stays
		// attached.
		_onDeselectCallback += deselect_button_default;
		_onSelectCallback += select_button_default;
		update_presentation();
	}

	public void onDestroy()
	{
		_baseItem.Term();
	}

	/// <summary>
	/// Only the title is refitted on a screen change; the button positions are left as they are.
	/// </summary>
	private void onScreenChanged(float w, float h)
	{
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
	}

	/// <summary>
	/// Moves the title and every button onto the box's new layer so they render and are picked
	/// along with it.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		_textItem.gameObject.layer = oObj.layer;
		foreach(syvelinIGui3dButtonController oBtn in _buttons) {
			oBtn.item.layer = oObj.layer;
		}
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}

	/// <summary>
	/// IndexOf returns -1 for a button that is not in _buttons, and SelectButton clamps that to
	/// index 0.
	/// </summary>
	private void onClicked(syvelinIGui3dButtonController oBtn)
	{
		int idx = _buttons.IndexOf(oBtn);
		SelectButton(idx);
	}

	/// <summary>
	/// Makes the highlight fully transparent; the default for _onDeselectCallback and used directly
	/// by DeselectAll.
	/// </summary>
	private void deselect_button_default(syvelinIGui3dButtonController oBtn, int id)
	{
		oBtn.item.mesh.alphaColor = new Color(0, 0, 0, 0);
	}

	private void deselect_button(syvelinIGui3dButtonController oBtn, int id)
	{
		if (_onDeselectCallback != null) {
			_onDeselectCallback(oBtn, id);
		}
	}

	private void select_button_default(syvelinIGui3dButtonController oBtn, int id)
	{
		oBtn.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
	}

	private void select_button(syvelinIGui3dButtonController oBtn, int id)
	{
		if (_onSelectCallback != null) {
			_onSelectCallback(oBtn, id);
		}
	}

	private void update_presentation()
	{
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();

		update_presentation_with_fix_button_size(_buttonSize);
	}

	/// <summary>
	/// Width is each button plus one gap, one more gap and one corner radius r: with three 0.4
	/// buttons and 0.01 gaps that is 1.24 + r. Height is two corner radii, twice the title height
	/// and one button, with the gap terms cancelling, so 0.4 + 2r + 2·titleHeight. The title counts
	/// only when it has text.
	/// </summary>
	private void update_bestfit() 
	{
		Vector3 title = Vector3.zero;
		if (_textItem.text != string.Empty)
			title = _textItem.textBounds.size;

		_bestFitSize.x = (_buttonSize + _spaceBetweenItems) * _buttons.Count + _spaceBetweenItems + _baseItem.mesh.cornerRadius;
		_bestFitSize.y = _baseItem.mesh.cornerRadius + (title.y * 2) + (_spaceBetweenItems + _buttonSize) * 1 + (_baseItem.mesh.cornerRadius - _spaceBetweenItems);
	}

	/// <summary>
	/// Places buttons left to right from half a corner radius in: button i starts at x = r/2 + 0.01
	/// + (size + 0.01)·i, so with size 0.4 and r = 0.1 the first three start at 0.06, 0.47 and
	/// 0.88. All share y = -(2·titleHeight + r), below the title, and z -0.01 in front of the
	/// background.
	/// </summary>
	private void update_presentation_with_fix_button_size(float btnFixedSize)
	{
		float x = _baseItem.mesh.cornerRadius * 0.5f;
		Vector3 title = Vector3.zero;
		if (_textItem.text != string.Empty)
			title = _textItem.textBounds.size;

		Vector3 szButtons = new Vector3(btnFixedSize, btnFixedSize, 0);
		Vector3 pstButtons = new Vector3(x, title.y * (-2) - _baseItem.mesh.cornerRadius, -0.01f);
		for (int i = 0; i < _buttons.Count; i++) {
			pstButtons.x = x + _spaceBetweenItems + (szButtons.x + _spaceBetweenItems) * i;
			syvelinIGui3dButtonController oBtn = _buttons[i];
			oBtn.item.size = szButtons;
			oBtn.item.transform.localPosition = pstButtons;
		}
	}
}
