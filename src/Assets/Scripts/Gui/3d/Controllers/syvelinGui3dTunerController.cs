/*
 * Builds a numeric stepper from three child controls: a minus button, a slider and a plus button,
 * laid out left to right across the item. `step`, `min`, `max` and `value` are stored only in the
 * slider. The buttons change the value by one step through the `value` property and turn the
 * selection colour while pressed. Layout happens in `update_presentation`, which also installs the
 * slider's label formatter. That formatter shows as many decimals as the step has and appends the
 * suffix.
 */
using UnityEngine;
using System;

public class syvelinGui3dTunerController : syvelinIGui3dBaseController, syvelinIGui3dTunerController
{
    //  MEMBER

    private syvelinGui3dItem _baseItem = null;
    private syvelinGui3dMeshText _textItem = null;
    private syvelinIGui3dSliderController _tuner = null;
    private syvelinIGui3dButtonController _add = null;
    private syvelinIGui3dButtonController _sub = null;
    /// <summary>
    /// Shown after a space following the formatted slider value.
    /// </summary>
    String _suffix = String.Empty;

    //  PUBLIC INTERFACE

    //  IMPLEMENTATION syvelinIGui3dTunerController

    //  syvelinIGui3dController Interface

    public syvelinIGui3dItem item
    {
        get { return _baseItem; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _textItem; }
    }

    public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController
    {
        get { return null; }
    }

    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController
    {
        get { return null; }
    }

    public syvelinIGui3dNodeController syvelinIGui3dNodeController
    {
        get { return null; }
    }
	
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController
	{
		get { return null; }
	}

    public syvelinIGui3dButtonController syvelinIGui3dButtonController
    {
        get { return null; }
    }

    public syvelinIGui3dTextController syvelinIGui3dTextController
    {
        get { return null; }
    }
    
	public syvelinIGui3dLoginController syvelinIGui3dLoginController
    {
        get { return null; }
    }
    
	public syvelinIGui3dSliderController syvelinIGui3dSliderController
    {
        get { return null; }
    }

	/// <summary>
	/// Every controller-kind accessor returns null except the tuner one, which returns this, so
	/// callers can find out which kind of controller they hold.
	/// </summary>
	public syvelinIGui3dTunerController syvelinIGui3dTunerController
    {
        get { return this; }
    }

    public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController
    {
        get { return null; }
    }

    public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController
    {
        get { return null; }
    }

    public syvelinIGui3dDimmerController syvelinIGui3dDimmerController
    {
        get { return null; }
    }
    
    public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController
    {
        get { return null; }
    }

    public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController
    {
        get { return null; }
    }
    
    public syvelinIGui3dColorController syvelinIGui3dColorController
    {
        get { return null; }
    }
    
    public syvelinIGui3dListController syvelinIGui3dListController
    {
        get { return null; }
    }
    
    public syvelinIGui3dTabListController syvelinIGui3dTabListController
    {
        get { return null; }
    }

    public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController
    {
        get { return null; }
    }


    // PROPERTIES
    public syvelinIGui3dSliderController tuner { get { return _tuner; } }
    public syvelinIGui3dButtonController add { get { return _add; } }
    public syvelinIGui3dButtonController sub { get { return _sub; } }

    /// <summary>
    /// `step`, `min`, `max` and `value` only forward to the slider, so any range handling is the
    /// slider's.
    /// </summary>
    public float step
    {
        get { return _tuner.step; }
        set { _tuner.step = value; }
    }

    public float min {
        get { return _tuner.min; }
        set { _tuner.min = value; }
    }

    public float max {
        get { return _tuner.max; }
        set { _tuner.max = value; }
    }

    public float value {
        get { return _tuner.value; }
        set { _tuner.value = value; }
    }

    public String suffix {
        get { return _suffix; }
        set { _suffix = value; }
    }

    public void Update()
    {
        update_presentation();
    }

    //  IMPLEMENTATION

	public void onAwake( GameObject oObj )
	{
        // Every child starts just in front of the parent at z -0.01.
        Vector3 oOffset = new Vector3(0, 0, -0.01F);

        _baseItem = new syvelinGui3dItem();
        _baseItem.Init( oObj, oObj.GetComponent<BoxCollider>(), this );
        _baseItem.mesh.isEmpty = true;

		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;

		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = oOffset;

		syvelinGui3dSlider oTuner = syvelinGui3dSystem.Create3dSlider();
		oTuner.transform.parent = oObj.transform;
        oTuner.transform.localPosition = oOffset;
		_tuner = oTuner.syvelinController;
		_tuner.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_tuner.Update();
		
		syvelinGui3dButton oAdd = syvelinGui3dSystem.Create3dButton();
		oAdd.transform.parent = oObj.transform;
        oAdd.transform.localPosition = oOffset;
		_add = oAdd.syvelinController;
		// Press and release only change the button colour; the value changes on click.
		_add.item.selectionCallbacks.onDownCallback += onAddDown;
		_add.item.selectionCallbacks.onUpCallback += onAddUp;
		_add.item.selectionCallbacks.onClickedCallback += onAddClicked;
		_add.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_add.text.anchor = TextAnchor.MiddleCenter;
		_add.text.fontSize = syvelinGui3dSystem.fontSize*2;
		_add.text.text = "+";

		syvelinGui3dButton oSub = syvelinGui3dSystem.Create3dButton();
		oSub.transform.parent = oObj.transform;
        oSub.transform.localPosition = oOffset;
		_sub = oSub.syvelinController;
		_sub.item.selectionCallbacks.onDownCallback += onSubDown;
		_sub.item.selectionCallbacks.onUpCallback += onSubUp;
		_sub.item.selectionCallbacks.onClickedCallback += onSubClicked;
		_sub.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_sub.text.anchor = TextAnchor.MiddleCenter;
		_sub.text.fontSize = syvelinGui3dSystem.fontSize*2;
		_sub.text.text = "-";
	}

	public void onDestroy()
	{
		_baseItem.Term();
	}
	
	//  HELPER

	private void onScreenChanged( float w, float h )
	{
        // A screen change refits only the text; the full layout is rebuilt on size changes and in
        // `Update`.
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
		// Keeps every child on the same layer as the stepper.
		_sub.item.layer = oObj.layer;
		_add.item.layer = oObj.layer;
		_tuner.item.layer = oObj.layer;
        _textItem.gameObject.layer = oObj.layer;
	}
	
	private void onSizeChanged( syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize )
	{
        update_presentation();
	}

	private void onAddDown( syvelinSelectionManager.SelectionData oData )
	{
		_add.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}

	private void onAddUp( syvelinSelectionManager.SelectionData oData )
	{
		_add.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}

	private void onAddClicked( syvelinSelectionManager.SelectionData oData )
	{
		// Goes through the `value` property, so the new value is handed to the slider's setter.
		value += _tuner.step;
	}

	private void onSubDown( syvelinSelectionManager.SelectionData oData )
	{
		_sub.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}

	private void onSubUp( syvelinSelectionManager.SelectionData oData )
	{
		_sub.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}

	private void onSubClicked( syvelinSelectionManager.SelectionData oData )
	{
		value -= _tuner.step;
	}

	private void update_presentation()
	{
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();

        // Splits the width 20/60/20. For example, width 10 gives the minus button 2 at x 0, the
        // slider 6 at x 2, and the plus button 2 at x 6 + 2 = 8.
        float fSubExtend = 0.2f; 
        float fSliderExtend = 1 - fSubExtend * 2; 

        Vector3 oSubSize = Vector3.zero, oSubPos= Vector3.zero;
        oSubSize.y = _baseItem.size.y;
        oSubSize.x = _baseItem.size.x*fSubExtend;
        _sub.item.size = oSubSize;
        oSubPos = _sub.item.gameObject.transform.localPosition;
        oSubPos.x = 0;
        oSubPos.y = 0;
        oSubPos.z = -0.01f;
        _sub.item.gameObject.transform.localPosition = oSubPos;

        _add.item.size = oSubSize;

        oSubSize.x = _baseItem.size.x * fSliderExtend;
        _tuner.item.size = oSubSize;

        // The number of digits after the '.' in the invariant-culture step sets the format. For
        // example, step 0.25 gives "F2" and step 1 (no '.') gives "F0".
        string strStep = _tuner.step.ToString(System.Globalization.CultureInfo.InvariantCulture);
        int iLastComa = strStep.LastIndexOf('.');
        if(iLastComa < 0)
            strStep = "0";
        else
            strStep = strStep.Substring(iLastComa+1).Length.ToString();
        // Rebuilt on every layout pass. The lambda keeps this pass's digit count but reads
        // `_suffix` each time it formats.
        _tuner.onFormatInfoCallback = delegate(float value){return value.ToString("F"+strStep)+" "+ _suffix;};

        oSubPos = _tuner.item.gameObject.transform.localPosition;
        oSubPos.x = _sub.item.size.x;
        oSubPos.y = 0;
        _tuner.item.gameObject.transform.localPosition = oSubPos;

        // x, y and z are all overwritten before being applied as the plus button's local position.
        oSubPos = _add.item.gameObject.transform.position;
        oSubPos.x = oSubSize.x + _add.item.size.x;
        oSubPos.y = 0;
        oSubPos.z = -0.01f;
        _add.item.gameObject.transform.localPosition = oSubPos;

		// Refreshes the slider so its new size and formatter take effect.
		_tuner.Update();
	}
}
