/*
 * Builds and drives a 3D week-schedule editor made of seven day buttons, twenty-four vertical hour
 * sliders with hour labels, on/off mode buttons and copy, paste and edit buttons, all created as
 * children of the object passed to onAwake. The schedule is a flat array of 168 floats ordered by
 * day, Monday first, and the sliders show one day at a time: selecting a day loads its 24 values
 * into them, and each slider's change handler writes back into the current day's slots. Edit mode
 * lets several days be marked, drives the sliders from raycast hits, and on exit copies the slider
 * values into every marked day. A static field shared by all instances holds the source that paste
 * reads from. onAwake must run before any other member, and update_presentation redoes the layout
 * whenever the screen or widget size changes.
 */
using UnityEngine;
using System;


public class syvelinGui3dTunerWeekController : syvelinIGui3dBaseController, syvelinIGui3dTunerWeekController
{
	// public stuff ---------
	public static syvelinGui3dTunerWeekController sourceCopy = null;

	#region syvelinIGui3dBaseController

	public syvelinIGui3dItem item { get { return _baseItem; } }
	public syvelinIGui3dMeshText text { get { return _textItem; } }

	/// <summary>
	/// Of these typed accessors only syvelinIGui3dTunerWeekController returns this object; every
	/// other one returns null for this controller.
	/// </summary>
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
    public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get { return null; } }
    public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
    public syvelinIGui3dTextController syvelinIGui3dTextController { get { return null; } }
    public syvelinIGui3dLoginController syvelinIGui3dLoginController { get { return null; } }
    public syvelinIGui3dSliderController syvelinIGui3dSliderController { get { return null; } }
	public syvelinIGui3dTunerController syvelinIGui3dTunerController { get { return null; } }
    public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController { get { return this; } }
	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController { get { return null; } }
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return null; } }
    public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get { return null; } }
    public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get { return null; } }
    public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
    public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
    public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
    public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }
	
	#endregion
		
	#region syvelinIGui3dTunerWeekController

	public syvelinIGui3dButtonController btnOn { get { return _on; } }
	public syvelinIGui3dButtonController btnOff { get { return _off; } }
	public syvelinIGui3dButtonController btnPaste { get { return _paste; } }
	public syvelinIGui3dButtonController btnCopy { get { return _copy; } }
	public syvelinIGui3dButtonController btnEdit { get { return _edit; } }

	/// <summary>
	/// Returns the live storage array, not a copy. An entry's index is day * 24 + hour with Monday
	/// as day 0, so Tuesday 13:00 is 1 * 24 + 13 = 37. Writing through it does not refresh the
	/// sliders.
	/// </summary>
	public float[] hoursWeekValues { get { return _weekHours; } }

	/// <summary>
	/// True while the Manual bit of _state is set, which select_button(0) does; that case
	/// highlights the off button and tints the sliders with the placeholder color. Setting it calls
	/// select_button directly, so unlike the on/off clicks it never fires onModeChangeCallback.
	/// </summary>
	public bool manual
	{
		get { return (_state & (1 << (byte)State.Manual)) == (1 << (byte)State.Manual) ? true : false; }
		set { select_button ( value ? (byte)0 : (byte)1 ); }
	}

	/// <summary>
	/// Reads the Edit bit. Setting it goes through edit_mode, so turning it off writes the slider
	/// values into every marked day.
	/// </summary>
	public bool edit
	{
		get { return (_state & (1 << (byte)State.Edit)) == (1 << (byte)State.Edit) ? true : false; }
		set { edit_mode(value); }
	}

	
	/// <summary>
	/// Ids above 6 are clamped to 6 (Sunday) instead of being rejected.
	/// </summary>
	public syvelinIGui3dButtonController GetDay(byte id)
	{
		if(id > 6) { id = 6; }
		return _days[id];
	}
	
	public void SelectToday()
	{
		// DayOfWeek counts Sunday as 0, while this widget counts Monday as 0. Adding 6 mod 7
		// converts between them: Wednesday (3) gives 9 % 7 = 2, and Sunday (0) gives 6.
		int day = ((int)System.DateTime.Now.DayOfWeek + 6) % 7;
		SelectDay((byte)day);
	}

	/// <summary>
	/// Outside edit mode this selects a single day and loads its hours into the sliders. Inside
	/// edit mode it toggles the day in the _multiDays mask and leaves the slider values alone, so
	/// they can later be written to every marked day.
	/// </summary>
	public void SelectDay(byte id)
	{
		if(id > 6) { id = 6; }

		byte flag = (byte)(1 << id);

		if((_state & (1 << (byte)State.Edit)) == (1 << (byte)State.Edit))
		{
			// Unmarking the current day moves it to the lowest day still marked. For example, with
			// Wed and Fri marked and Fri current, unmarking Fri makes Wed (2) current. If no day
			// stays marked, _currentDay keeps its old value.
			if((_multiDays & flag) == flag)
			{
				_multiDays &= (byte)~flag; _days[id].item.mesh.color = syvelinGui3dSystem.backgroundColor;
				if(id == _currentDay) { for(byte i = 0; i < 7; ++i) { if((_multiDays & (1 << i)) != 0) { _currentDay = i; break; } } }
			}
			else
			{
				_multiDays |= flag; _days[id].item.mesh.color = syvelinGui3dSystem.selectionColor;
				_currentDay = id;
			}
		}
		else
		{
			// The mask shrinks to the one chosen day. The old current day is unhighlighted before
			// _currentDay is overwritten, because its index is lost afterwards.
			_multiDays = flag;
			_days[_currentDay].item.mesh.color = syvelinGui3dSystem.backgroundColor; 
			_currentDay = id;

			// Copies the 24 entries starting at _currentDay * 24 into the sliders.
			for(int i = 0; i < 24; ++i)
			{
				_hours[i].value = _weekHours[_currentDay * 24 + i];
			}

			_days[_currentDay].item.mesh.color = syvelinGui3dSystem.selectionColor;
		}
	}

	/// <summary>
	/// Applies one range, step, suffix and optional label formatter to all 24 sliders, replacing
	/// the 0–100, step 0.5 defaults from init_hours. update_presentation also uses the formatter to
	/// size the slider label font.
	/// </summary>
	public void SetParameters(float min, float max, float step, string suffix, syvelinSliderFormatInfoCallback onFormatCallBack = null)
	{
		for(int i = 0; i < 24; ++i)
		{
			_hours[i].min = min;
			_hours[i].max = max;
			_hours[i].step = step;
			_hours[i].suffix = suffix;
			_hours[i].onFormatInfoCallback = onFormatCallBack;
			_hours[i].moveInfoWithSlider = true;

			_hours[i].Update();
		}
	}

	public void SetData(float[] hoursWeek)
	{
		// BlockCopy counts bytes, so 4 bytes per float times 168 entries. The source must hold at
		// least 168 floats or BlockCopy throws ArgumentException. Sliders are not reloaded here;
		// on_paste_messagebox reloads them itself after calling this.
		Buffer.BlockCopy(hoursWeek, 0 , _weekHours, 0, 4 * (24 * 7)); //4*(24*7) == 672 @ -> float
	}

	/// <summary>
	/// Receives the whole _state bitmask after the on or off button is clicked.
	/// </summary>
	public syvelinTunerWeekOnModeChangeCallback onModeChangeCallback { get { return _onModeChangeCallback; } set { _onModeChangeCallback = value; } }

	#endregion

	/// <summary>
	/// Only re-runs the layout pass.
	/// </summary>
	public void Update()
	{
		update_presentation();
	}

	// interface stuff -------
	public void onAwake(GameObject oObj)
	{
		// internal stuff
		_baseItem = new syvelinGui3dItem();
		// Every child element and field used by the other members is created here, so this has to
		// run first.
		_baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);

		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
		
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		
		_textItem = new syvelinGui3dMeshText(); _textItem.Init();
		_textItem.gameObject.name = "_textItem";
		_textItem.editable = false; _textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;
		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -syvelinGui3dSystem.layerOffsetWidget);

		//Events
		_on = init_btn(oObj, "_on", string.Empty); _on.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; _on.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_on.item.selectionCallbacks.onClickedCallback += on_on_Clicked; 

		_off = init_btn(oObj, "_off", string.Empty); _off.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; _off.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_off.item.selectionCallbacks.onClickedCallback += on_off_Clicked;

		_paste = init_btn(oObj, "_paste", string.Empty); _paste.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; _paste.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_paste.item.selectionCallbacks.onClickedCallback += paste_Clicked; 

		_copy = init_btn(oObj , "_copy", string.Empty); _copy.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; _copy.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_copy.item.selectionCallbacks.onClickedCallback += copy_Clicked; 

		_edit = init_btn(oObj, "_edit", string.Empty); _edit.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; _edit.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_edit.item.selectionCallbacks.onClickedCallback += on_edit_Clicked;

		_days = init_days(oObj);

        _hours = init_hours(oObj);
        _textHours = init_hours_text(oObj);


		//curly
		_textInteract = new syvelinGui3dMeshText(); _textInteract.Init();
		_textInteract.gameObject.name = "_textInteract";
		_textInteract.text = string.Empty; _textInteract.fontSize = syvelinGui3dSystem.fontSize * 2;
		_textInteract.editable = false; _textInteract.anchor = TextAnchor.UpperLeft;
		_textInteract.color = syvelinGui3dSystem.fontColor;
		_textInteract.gameObject.transform.parent = oObj.transform;
		_textInteract.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -syvelinGui3dSystem.layerOffsetHighlight);
		_textInteract.Update();
		_textInteract.gameObject.SetActive(false);


		// Allocated zero-filled after init_hours has set every slider to 1.0, so the sliders and
		// the data disagree until a day is selected.
		_weekHours = new float[24 * 7];


		// update stuff
		update_presentation();
	}

	public void onDestroy()
	{
		// Clearing the shared source stops later pastes from reading this destroyed widget.
		if(sourceCopy == this) { sourceCopy = null; }
		// Removes the raycast hook that edit mode adds; in C#, removing a delegate that was never
		// added does nothing.
		syvelinGui3dSystem.mainSelectionManager.onHitCallback -= on_selection_manager;
		_baseItem.Term();
	}

	/// <summary>
	/// Each value is a bit position inside _state and is tested as 1 &lt;&lt; value.
	/// </summary>
	private enum State : byte { Manual = 0, Edit = 2, Paste = 3, Copy = 4 };
	/// <summary>
	/// Starts with the Manual bit set and edit off, but neither mode button is highlighted until
	/// select_button runs.
	/// </summary>
	private int _state = (1 << (byte)State.Manual);

	// internal stuff --------
	private syvelinGui3dItem	 _baseItem;
	private syvelinGui3dMeshText _textItem;
	private syvelinIGui3dButtonController _on, _off, _paste, _copy, _edit;
	private syvelinGui3dMeshText _textInteract; 
	private syvelinGui3dMeshText[] _textHours;
	private syvelinIGui3dSliderController[] _hours;
	private syvelinIGui3dButtonController[] _days;
	/// <summary>
	/// 168 entries, indexed day * 24 + hour.
	/// </summary>
	private float[] _weekHours;
	/// <summary>
	/// Day 0–6, Monday first, whose values the sliders show and their change handlers write.
	/// </summary>
	private byte _currentDay;
	/// <summary>
	/// Bit i marks day i while in edit mode. Outside edit mode it holds only the current day's bit,
	/// and it is 0 briefly inside edit_mode(false) before SelectDay resets it.
	/// </summary>
	private byte _multiDays;

	// events and callbacks -
	private syvelinTunerWeekOnModeChangeCallback _onModeChangeCallback;

	private void onScreenChanged(float w, float h) { update_presentation(); }
	/// <summary>
	/// Copies the widget's new layer to every child element so they all move to the same layer
	/// together.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		_textItem.gameObject.layer = _textInteract.gameObject.layer = _edit.item.layer = _paste.item.layer = _copy.item.layer = _off.item.layer = _on.item.layer = oObj.layer;
		foreach(syvelinIGui3dButtonController control in _days) { control.item.layer = oObj.layer; }
		foreach(syvelinIGui3dSliderController control in _hours) { control.item.layer = oObj.layer; }
		foreach(syvelinGui3dMeshText control in _textHours) { control.gameObject.layer = oObj.layer; }
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{		
		update_presentation();
	}

	/// <summary>
	/// The on button clears the Manual bit, then reports the resulting state.
	/// </summary>
	private void on_on_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		select_button(1);
		if(_onModeChangeCallback != null) { _onModeChangeCallback(_state); }
	}

	private void paste_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		// The paste button is highlighted even when no copy source exists; in that case nothing
		// more happens.
		_paste.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;

		if(sourceCopy != null)
		{
			GameObject oParent = sourceCopy.item.gameObject;
			
			
			// The prompt names the source widget's parent object if it has one, otherwise the
			// source object itself.
			string sourceName = oParent.transform.parent != null ? oParent.transform.parent.name : oParent.name;
			
			// The OK and Cancel buttons answer on_paste_messagebox with ids 0 and 2.
			syvelinGui3dSystem.ShowMessageBox("Paste Setting from " + sourceName + " ?", false, 5, "OK", string.Empty, "Cancel", on_paste_messagebox);
		}
	}

	private void on_paste_messagebox(byte id)
	{
		switch(id)
		{
			// Reads the shared source again at answer time, overwrites this whole week and reloads
			// the current day's sliders. Every answer hides the box and removes the paste
			// highlight.
			case(0): // (0, OK) (2, Cancel)
				{
					var source = syvelinGui3dTunerWeekController.sourceCopy;
					SetData(source.hoursWeekValues);
					for(int i = 0; i < 24; ++i) { _hours[i].value = _weekHours[_currentDay * 24 + i]; }

					break;
				}
		}				
		
		syvelinGui3dSystem.HideMessageBox();
		
		_paste.item.mesh.alphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}

	private void copy_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		_copy.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
		
		syvelinGui3dSystem.ShowMessageBox("Copy Setting ?", false, 5, "OK", string.Empty, "Cancel", on_copy_messagebox);
	}

	private void on_copy_messagebox(byte id)
	{
		switch(id)
		{
			// OK makes this instance the shared source. Cancel clears the source even when another
			// instance had set it.
			case(0):
			{
				sourceCopy = this;
				break;
			}				
			case(2):
			{
				sourceCopy = null;
				break;
			}
		}				
		
		syvelinGui3dSystem.HideMessageBox();
		
		_copy.item.mesh.alphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f); 		
	}
	




	
	private void on_off_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		select_button(0);
		if(_onModeChangeCallback != null) { _onModeChangeCallback(_state); }
	}
	
	/// <summary>
	/// Toggles edit mode on and off.
	/// </summary>
	private void on_edit_Clicked(syvelinSelectionManager.SelectionData oData)
	{
		if((_state & (1 << (byte)State.Edit)) == (1 << (byte)State.Edit)) { edit_mode(false); }
		else															  { edit_mode(true);	}
	}

	// days_Clicked
	private void on_monday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(0); }
	private void on_tuesday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(1); }
	private void on_wednesday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(2); }
	private void on_thursday_clicked(syvelinSelectionManager.SelectionData oData)	{ SelectDay(3); }
	private void on_friday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(4); }
	private void on_saturday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(5); }
	private void on_sunday_clicked(syvelinSelectionManager.SelectionData oData) 	{ SelectDay(6); }

	// curly
	private void on_selection_manager(RaycastHit hit)
	{
		// Subscribed only while in edit mode, this runs for every hit the main selection manager
		// reports and ignores hits on anything but this widget's sliders. With at least one touch
		// down, the hit slider takes its value from the hit point and the readout shows; otherwise
		// the readout hides.
		syvelinIGui3dSliderController control = get_from_raycast(hit);
		if(control != null) 
		{
			if(syvelinHIDManager.touchCount > 0) {control.SetValueFromRayCast(hit);  _textInteract.gameObject.SetActive(true);}
			else															 { _textInteract.gameObject.SetActive(false);}
		}
	}

	// members
	private void edit_mode(bool bEdit)
	{
		if(bEdit)
		{
			// Entering edit mode marks only the current day, hooks raycast hits and turns off the
			// sliders' selectable components. While edit mode lasts, on_selection_manager sets
			// slider values from raycast hits.
			_state |= (1 << (byte)State.Edit);
			_multiDays = (byte)(1 << _currentDay); 
			_edit.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
			syvelinGui3dSystem.mainSelectionManager.onHitCallback += on_selection_manager;
			enable_hours_edit(false);
		}
		else
		{
			// Leaving edit mode unhooks the raycast handler, re-enables the sliders and copies the
			// shared slider values into each marked day.
			_state &= ~(1 << (byte)State.Edit);
			_edit.item.mesh.alphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			syvelinGui3dSystem.mainSelectionManager.onHitCallback -= on_selection_manager;
			enable_hours_edit(true);

			for(int i = 0; i < 7; ++i)
			{
				byte flag = (byte)(1 << i);
				if((_multiDays & flag) == flag)
				{
					_days[i].item.mesh.color = syvelinGui3dSystem.backgroundColor;

					for(int j = 0; j < 24; ++j)
					{
						// For example, with Mon and Thu marked (mask 0b1001), slider j is written
						// to slots j and 72 + j.
						_weekHours[i * 24 + j] = _hours[j].value;
					}
				}
			}

			// The mask is cleared, then SelectDay's single-day branch marks and highlights the
			// current day again and reloads it. When that day was marked, the sliders show the
			// values just written.
			_multiDays = 0;
			_days[_currentDay].item.mesh.color = syvelinGui3dSystem.selectionColor;
			SelectDay(_currentDay);
		}
	}

	/// <summary>
	/// Id 0 sets Manual, highlights off and tints the sliders with the placeholder color. Id 1
	/// clears Manual, highlights on and tints them with the selection color. Any other id changes
	/// nothing, but both button texts are still refreshed.
	/// </summary>
	private void select_button(byte id)
	{
		switch(id)
		{
			case(0):
			{
				_state |= (1 << (byte)State.Manual);

				_off.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
				_on.item.mesh.alphaColor  = new Color(0.0f, 0.0f, 0.0f, 0.0f);

				for(int i = 0; i < 24; ++i)
				{
					_hours[i].slider.mesh.color = syvelinGui3dSystem.fontColorPlaceholder;
				}

				break;
			}
			
			case(1):
			{
				_state &= ~(1 << (byte)State.Manual);
				
				_on.item.mesh.alphaColor  = syvelinGui3dSystem.selectionColor;
				_off.item.mesh.alphaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

				for(int i = 0; i < 24; ++i)
				{
					_hours[i].slider.mesh.color = syvelinGui3dSystem.selectionColor;
				}

				break;
			}
		}

		_on.text.Update();
		_off.text.Update();
	}
	
	private void select_multi_days(byte id)
	{
		
	}	
	
	// btn
	private void update_presentation()
	{
		// Recomputes every child's local size and position from the base item's size and corner
		// radius. Origin is the top-left corner, x grows rightward and y goes negative downward.
		_baseItem.mesh.Update();
		
		Vector3 size = _baseItem.size; _textInteract.containerSize = _textItem.containerSize = size;
		
		_textItem.offset = new Vector3(0.0f, -_baseItem.mesh.cornerRadius, 0.0f);
		
		_textItem.Update();
		
		float fontSize = syvelinGui3dSystem.fontSize;	
		
		float xSpace = _baseItem.mesh.cornerRadius * 0.50f;
		float ySep = syvelinGui3dSystem.buttonLayerDist;
		float ySep2 = ySep * 0.5f;
		
		float ySpace = 0.15f;
		
		// Top-row buttons are 0.225-unit squares (0.15 * 1.5). Off sits at xSpace and on sits one
		// button plus ySep to its right. Edit, paste and copy are stepped back from the right edge
		// by 1, 2 and 3 times (button + xSpace + ySep/2).
		Vector3 cSize = new Vector3(ySpace * 1.5f, ySpace * 1.5f, 0.0f);
		Vector3 cPos = new Vector3(xSpace, -_textItem.textBounds.size.y, -syvelinGui3dSystem.layerOffsetWidget);
		
		_off.item.size = cSize; _off.item.transform.localPosition = cPos;
		
		_on.item.size = cSize; cPos.x = xSpace + ySep + cSize.x; _on.item.transform.localPosition = cPos;
		
		_copy.item.size = cSize; cPos.x = _baseItem.size.x - ((cSize.x + xSpace + ySep2) * 3); _copy.item.transform.localPosition = cPos;
		
		_paste.item.size = cSize; cPos.x = _baseItem.size.x - ((cSize.x + xSpace + ySep2) * 2); _paste.item.transform.localPosition = cPos;
		
		_edit.item.size = cSize; cPos.x = _baseItem.size.x - (cSize.x + xSpace + ySep2); _edit.item.transform.localPosition = cPos;
		
		// Day row: the width inside the xSpace margins is split into 7 columns, and each button is
		// ySep narrower than its column. For example, width 5 with corner radius 0.2 gives xSpace
		// 0.1 and columns of 4.8 / 7 ≈ 0.686. The row sits xSpace + 0.15 above the bottom edge.
		cSize = new Vector3((_baseItem.size.x - xSpace * 2.0f) / 7.0f, ySpace, 0.0f);
		cPos = new Vector3(xSpace, -(_baseItem.size.y - (xSpace + cSize.y)), -syvelinGui3dSystem.layerOffsetWidget);
		
		Vector3 wSize = new Vector3(cSize.x - ySep, cSize.y, 0.0f);
		for(int i = 0; i < 7; ++i)
		{ 
			cPos.x = xSpace + ySep2 + (cSize.x * i);//text space ySep/2

			_days[i].item.size = wSize; _days[i].item.transform.localPosition = cPos;
		}

		// Sliders are turned 90°, so their size x is their on-screen height: widget height minus
		// the title and 3.5 * 0.15. Their size y is their width, one 24th of the inner width (0.2
		// in the example above) minus ySep.
		cSize.x = _baseItem.size.y - (_textItem.textBounds.size.y + ySpace * 3.5f);
		cSize.y = (_baseItem.size.x - xSpace * 2.0f) / 24.0f;
		
		// The slider row sits ySep + 0.075 above the day row.
		cPos.y += ySep + ySpace * 0.5f;
		
		for(int i = 0; i < 24; ++i)
		{
			cPos.x = xSpace + ySep2 + (cSize.y * i);//text space ySep/2

            _hours[i].item.size = new Vector3(cSize.x, cSize.y - ySep, cSize.z);
			_hours[i].item.transform.localPosition = cPos;

            //size for iosBold font on ios
            if(i == 0 && _hours[i].onFormatInfoCallback != null)
            {
                // Runs only for slider 0 with a formatter, and the resulting fontSize carries over
                // to all 24 sliders. The longer of the formatted max and min is measured, and if
                // it is wider than a slider the font shrinks by width / length; width 0.16 against
                // text 0.32 halves it.
                float vMax = _hours[i].max;

                string str = _hours[i].onFormatInfoCallback(_hours[i].max);
                string str2 = _hours[i].onFormatInfoCallback(_hours[i].min);
                if(str2.Length > str.Length) { str = str2; vMax = _hours[i].min; }
            
                Vector3 length = _hours[i].text.MeasureText(_hours[i].onFormatInfoCallback(vMax));
                if(length.x > _hours[i].item.size.y)
                {   fontSize = syvelinGui3dSystem.fontSize * (_hours[i].item.size.y / length.x); }
            }
            
			// Slider labels use three quarters of the fitted size.
			_hours[i].text.fontSize = fontSize * 0.75f;

			_hours[i].Update();
			
			_textHours[i].containerSize = _baseItem.size;
			// Each hour label is placed beside its slider column, 2 * ySep below the slider row.
			_textHours[i].offset = new Vector3(cPos.x + xSpace + ySep, cPos.y - ySep * 2.0f, 0.0f);
			_textHours[i].Update();
		}
	}

	/// <summary>
	/// Linear search that matches the hit collider's object against each slider's own object;
	/// returns null for anything else.
	/// </summary>
	private syvelinIGui3dSliderController get_from_raycast(RaycastHit hit)
	{
		foreach(syvelinIGui3dSliderController control in _hours)
		{
			if(control.item.gameObject == hit.collider.gameObject) { return control; }
		}

		return null;
	}

	/// <summary>
	/// Creates a button as a child of oParent with its name, label and font color. Callers then set
	/// the corner shape and click handler.
	/// </summary>
	private syvelinIGui3dButtonController init_btn(GameObject oParent, string name, string text)
	{
		syvelinGui3dButton btnControl = syvelinGui3dSystem.Create3dButton(); btnControl.name = name;
		btnControl.transform.parent = oParent.transform;
		btnControl.transform.localPosition = new Vector3(0.0f, 0.0f, -syvelinGui3dSystem.layerOffsetWidget);
		
		btnControl.syvelinController.text.text = text;
		btnControl.syvelinController.text.color = syvelinGui3dSystem.fontColor;

		return btnControl.syvelinController;
	}

	/// <summary>
	/// Only Monday and Sunday get rounded corners, bottom-left and bottom-right, at the ends of the
	/// row. Each day has its own handler because the click callback carries no day index.
	/// </summary>
	private syvelinIGui3dButtonController[] init_days(GameObject oParent)
	{
		syvelinIGui3dButtonController[] btns = new syvelinIGui3dButtonController[7];
		
		btns[0] = init_btn(oParent, "_monday", "Mon" ); btns[0].item.mesh.cornerMask = syvelinGui3dMesh.TCornerMask.BottomLeft; btns[0].item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; btns[0].item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		btns[0].item.selectionCallbacks.onClickedCallback += on_monday_clicked;
		
		btns[1] = init_btn(oParent, "_tuesday", "Tue" );
		btns[1].item.selectionCallbacks.onClickedCallback += on_tuesday_clicked;
		
		btns[2] = init_btn(oParent, "_wednesday", "Wed" );
		btns[2].item.selectionCallbacks.onClickedCallback += on_wednesday_clicked;
		
		
		btns[3] = init_btn(oParent, "_thursday", "Thu" );
		btns[3].item.selectionCallbacks.onClickedCallback += on_thursday_clicked;
		
		btns[4] = init_btn(oParent, "_friday", "Fri" );
		btns[4].item.selectionCallbacks.onClickedCallback += on_friday_clicked;
		
		
		btns[5] = init_btn(oParent, "_saturday", "Sat" );
		btns[5].item.selectionCallbacks.onClickedCallback += on_saturday_clicked;
		
		btns[6] = init_btn(oParent, "_sunday", "Sun" ); btns[6].item.mesh.cornerMask = syvelinGui3dMesh.TCornerMask.BottomRight; btns[6].item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget; btns[6].item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		btns[6].item.selectionCallbacks.onClickedCallback += on_sunday_clicked;
		
		return btns;
	}
	
	private syvelinIGui3dSliderController[] init_hours(GameObject oParent)
	{
		syvelinIGui3dSliderController[] sliders = new syvelinIGui3dSliderController[24];
		
		for(int i = 0; i < 24; ++i)
		{
			// Named with zero-padded hours, "00" to "23".
			syvelinGui3dSlider sliderControl = syvelinGui3dSystem.Create3dSlider(); sliderControl.name = (i < 10 ? "0" : "") + i.ToString();
			sliderControl.transform.parent = oParent.transform;
			sliderControl.transform.localPosition = new Vector3(0.0f, 0.0f, -syvelinGui3dSystem.layerOffsetWidget);
			sliders[i] = sliderControl.syvelinController;

			syvelinIGui3dSliderController control = sliders[i];
            // The item is turned 90° so the slider stands vertical, and its value text is turned
            // the opposite way.
            control.text.transform.Rotate(0.0f, 0.0f, -90.0f);
			// These defaults hold until SetParameters replaces them.
			control.min = 0.0f;
			control.max = 100.0f;
			control.step = 0.5f;
			control.value = 1.0f;
			control.item.transform.Rotate(0.0f, 0.0f, 90.0f);
			// Pressing any slider shows the readout and releasing it hides the readout.
			control.item.selectionCallbacks.onUpCallback += onSliderAnyUp;
			control.item.selectionCallbacks.onDownCallback += onSliderAnyDown;
		}

		// One handler per hour is needed because the change callback passes only the value; each
		// handler supplies its own hour index into _weekHours.
		sliders[0].onChangedCallback  += onSlider00Change;
		sliders[1].onChangedCallback  += onSlider01Change;
		sliders[2].onChangedCallback  += onSlider02Change;
		sliders[3].onChangedCallback  += onSlider03Change;
		sliders[4].onChangedCallback  += onSlider04Change;
		sliders[5].onChangedCallback  += onSlider05Change;
		sliders[6].onChangedCallback  += onSlider06Change;
		sliders[7].onChangedCallback  += onSlider07Change;
		sliders[8].onChangedCallback  += onSlider08Change;
		sliders[9].onChangedCallback  += onSlider09Change;
		sliders[10].onChangedCallback += onSlider10Change;
		sliders[11].onChangedCallback += onSlider11Change;
		sliders[12].onChangedCallback += onSlider12Change;
		sliders[13].onChangedCallback += onSlider13Change;
		sliders[14].onChangedCallback += onSlider14Change;
		sliders[15].onChangedCallback += onSlider15Change;
		sliders[16].onChangedCallback += onSlider16Change;
		sliders[17].onChangedCallback += onSlider17Change;
		sliders[18].onChangedCallback += onSlider18Change;
		sliders[19].onChangedCallback += onSlider19Change;
		sliders[20].onChangedCallback += onSlider20Change;
		sliders[21].onChangedCallback += onSlider21Change;
		sliders[22].onChangedCallback += onSlider22Change;
		sliders[23].onChangedCallback += onSlider23Change;
		


		return sliders;
	}

	/// <summary>
	/// Switches the selectable component of all 24 sliders together.
	/// </summary>
	private void enable_hours_edit(bool bEnable)
	{
		for(int i = 0; i < 24; ++i)
		{
			_hours[i].item.selectable.enabled = bEnable;
		}
	}

	private syvelinGui3dMeshText[] init_hours_text(GameObject oParent)
	{
		syvelinGui3dMeshText[] texts = new syvelinGui3dMeshText[24];

		for(int i = 0; i < 24; ++i)
		{
			syvelinGui3dMeshText text = new syvelinGui3dMeshText(); 
			// Both the object name and the shown text are the zero-padded hour.
			text.Init(); text.gameObject.name = text.text = (i < 10 ? "0" : "") + i.ToString();
			text.editable = false; text.anchor = TextAnchor.UpperLeft;
			text.color = syvelinGui3dSystem.fontColor;
			text.gameObject.transform.parent = oParent.transform;
			text.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -syvelinGui3dSystem.layerOffsetWidget);
			text.Update();

			texts[i] = text;
		}

		return texts;
	}

	/// <summary>
	/// Stores the value in the current day's slot for this hour; slider 7 on Friday writes index 4
	/// * 24 + 7 = 103. It then moves the readout with the slider's formatted text. In edit mode
	/// only the current day is written here, and edit_mode(false) spreads the values to the other
	/// marked days.
	/// </summary>
	private void onSlider00Change(float value) { _weekHours[(_currentDay * 24) + 0] = value; onSliderAnyChange(_hours[0].text.text); }
	private void onSlider01Change(float value) { _weekHours[(_currentDay * 24) + 1] = value; onSliderAnyChange(_hours[1].text.text); }
	private void onSlider02Change(float value) { _weekHours[(_currentDay * 24) + 2] = value; onSliderAnyChange(_hours[2].text.text); }
	private void onSlider03Change(float value) { _weekHours[(_currentDay * 24) + 3] = value; onSliderAnyChange(_hours[3].text.text); }
	private void onSlider04Change(float value) { _weekHours[(_currentDay * 24) + 4] = value; onSliderAnyChange(_hours[4].text.text); }
	private void onSlider05Change(float value) { _weekHours[(_currentDay * 24) + 5] = value; onSliderAnyChange(_hours[5].text.text); }
	private void onSlider06Change(float value) { _weekHours[(_currentDay * 24) + 6] = value; onSliderAnyChange(_hours[6].text.text); }
	private void onSlider07Change(float value) { _weekHours[(_currentDay * 24) + 7] = value; onSliderAnyChange(_hours[7].text.text); }
	private void onSlider08Change(float value) { _weekHours[(_currentDay * 24) + 8] = value; onSliderAnyChange(_hours[8].text.text); }
	private void onSlider09Change(float value) { _weekHours[(_currentDay * 24) + 9] = value; onSliderAnyChange(_hours[9].text.text); }
	private void onSlider10Change(float value) { _weekHours[(_currentDay * 24) + 10] = value; onSliderAnyChange(_hours[10].text.text); }
	private void onSlider11Change(float value) { _weekHours[(_currentDay * 24) + 11] = value; onSliderAnyChange(_hours[11].text.text); }
	private void onSlider12Change(float value) { _weekHours[(_currentDay * 24) + 12] = value; onSliderAnyChange(_hours[12].text.text); }
	private void onSlider13Change(float value) { _weekHours[(_currentDay * 24) + 13] = value; onSliderAnyChange(_hours[13].text.text); }
	private void onSlider14Change(float value) { _weekHours[(_currentDay * 24) + 14] = value; onSliderAnyChange(_hours[14].text.text); }
	private void onSlider15Change(float value) { _weekHours[(_currentDay * 24) + 15] = value; onSliderAnyChange(_hours[15].text.text); }
	private void onSlider16Change(float value) { _weekHours[(_currentDay * 24) + 16] = value; onSliderAnyChange(_hours[16].text.text); }
	private void onSlider17Change(float value) { _weekHours[(_currentDay * 24) + 17] = value; onSliderAnyChange(_hours[17].text.text); }
	private void onSlider18Change(float value) { _weekHours[(_currentDay * 24) + 18] = value; onSliderAnyChange(_hours[18].text.text); }
	private void onSlider19Change(float value) { _weekHours[(_currentDay * 24) + 19] = value; onSliderAnyChange(_hours[19].text.text); }
	private void onSlider20Change(float value) { _weekHours[(_currentDay * 24) + 20] = value; onSliderAnyChange(_hours[20].text.text); }
	private void onSlider21Change(float value) { _weekHours[(_currentDay * 24) + 21] = value; onSliderAnyChange(_hours[21].text.text); }
	private void onSlider22Change(float value) { _weekHours[(_currentDay * 24) + 22] = value; onSliderAnyChange(_hours[22].text.text); }
	private void onSlider23Change(float value) { _weekHours[(_currentDay * 24) + 23] = value; onSliderAnyChange(_hours[23].text.text); }

	/// <summary>
	/// Sets the readout text, then places it above the pointer: the pointer's screen position is
	/// converted through the main camera, centered on the text and raised by twice the text height,
	/// and z is kept.
	/// </summary>
	private void onSliderAnyChange(string strValue)
	{
		_textInteract.text = strValue; _textInteract.Update();
		
		Vector3 pos = syvelinGui3dSystem.mainCamera.syvelinCamera.ScreenToWorldPoint(new 
		                                                                         Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, 0.0f));
		
		// The result is clamped inside the widget's horizontal span. With left 0, width 5, text
		// width 0.6 and the pointer at 4.9, x starts at 4.6; 4.6 + 0.6 > 5, so x becomes 4.4.
		pos.x -= (_textInteract.textBounds.size.x * 0.5f);
		pos.y += (_textInteract.textBounds.size.y * 2.0f);
		pos.z = _textInteract.gameObject.transform.position.z;
		
		float left = _baseItem.transform.position.x;
		
		float right = left + _baseItem.size.x; if(((pos.x) + (_textInteract.textBounds.size.x)) > right)
		{
			pos.x = (right - (_textInteract.textBounds.size.x));
		}
		else if(pos.x < left)
		{
			pos.x = left;
		}
		
		_textInteract.gameObject.transform.position = pos;
	}

	/// <summary>
	/// Hides the readout on release.
	/// </summary>
	private void onSliderAnyUp(syvelinSelectionManager.SelectionData oData)
	{
		_textInteract.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the readout and positions it the same way as onSliderAnyChange, but keeps the previous
	/// text until the first value change.
	/// </summary>
	private void onSliderAnyDown(syvelinSelectionManager.SelectionData oData)
	{
		_textInteract.gameObject.SetActive(true);

		Vector3 pos = syvelinGui3dSystem.mainCamera.syvelinCamera.ScreenToWorldPoint(new 
		                                                                         Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, 0.0f));

		pos.x -= (_textInteract.textBounds.size.x * 0.5f);
		pos.y += (_textInteract.textBounds.size.y * 2.0f);
		pos.z = _textInteract.gameObject.transform.position.z;

		float left = _baseItem.transform.position.x;

		float right = left + _baseItem.size.x; if(((pos.x) + (_textInteract.textBounds.size.x)) > right)
		{
			pos.x = (right - (_textInteract.textBounds.size.x));
		}
		else if(pos.x < left)
		{
			pos.x = left;
		}

		_textInteract.gameObject.transform.position = pos;
	}


}
