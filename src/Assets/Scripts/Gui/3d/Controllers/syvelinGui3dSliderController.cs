/*
 * Drives a horizontal slider made of a base item, a fill bar and a value label. The value stays
 * within [min, max], and the fill bar's width is its share of that range times the base width.
 * Values arrive either through the value, min and max setters, which go through
 * updateSliderFromValue, or from pointer input on the base item, which goes through
 * updateSliderFromEvent. Both paths snap to step, resize the fill, rewrite the label through the
 * format callback and suffix, and then notify onChangedCallback. The fill width is cached in
 * _sliderLocalExtension.
 */
using UnityEngine;

public class syvelinGui3dSliderController : syvelinIGui3dBaseController, syvelinIGui3dSliderController
{
    syvelinGui3dItem _baseItem = null;
    syvelinGui3dMeshText _textItem = null;
    syvelinIGui3dBackgroundController _slider;

    /// <summary>
    /// Cached size of the fill bar; x is the filled width in the base item's local units.
    /// </summary>
    Vector3 _sliderLocalExtension = Vector3.zero;

    float _min = 0.0f;
    float _max = 1.0f;
    float _value = 0.0f;
    /// <summary>
    /// A step of 0 turns snapping off; any other value makes snapTransform round the value to
    /// multiples of it.
    /// </summary>
    float _step = 0.0f;
    string _suffix = string.Empty;
    bool _moveInfoWithSlider = false;
    /// <summary>
    /// Without this callback the label text is never written by the slider, and the suffix is not
    /// shown.
    /// </summary>
    syvelinSliderFormatInfoCallback _onFormatInfoCallback = null;
    syvelinSliderOnChangedCallback _onChangedCallback = null;

    public syvelinIGui3dItem item { get { return _baseItem; } }
    public syvelinIGui3dMeshText text { get { return _textItem; } }
    public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
    public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return null; } }
    public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get { return null; } }
    public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
    public syvelinIGui3dTextController syvelinIGui3dTextController { get { return null; } }
    public syvelinIGui3dLoginController syvelinIGui3dLoginController { get { return null; } }
    public syvelinIGui3dSliderController syvelinIGui3dSliderController { get { return this; } }
    public syvelinIGui3dTunerController syvelinIGui3dTunerController { get { return null; } }
    public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController { get { return null; } }
    public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController { get { return null; } }
    public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return null; } }
    public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get { return null; } }
    public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get { return null; } }
    public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
    public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
    public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
    public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }

    public syvelinIGui3dItem slider { get { return _slider.item; } }
    /// <summary>
    /// Raising min above the current value pulls the value up to the new min; a value already
    /// inside the range is left alone and is not re-snapped.
    /// </summary>
    public float min {
        get { return _min; }
        set {
            _min = value;
            if (_value < _min) {
                updateSliderFromValue(_min);
            }
        }
    }
    public float max {
        get { return _max; }
        set {
            _max = value;
            if (_value > _max) {
                updateSliderFromValue(_max);
            }
        }
    }
    /// <summary>
    /// Clamps to [min, max] before updating, so value = 5 with max = 1 stores 1.
    /// </summary>
    public float value {
        get { return _value; }
        set {
            if (value > _max) {
                value = _max;
            }
            if (value < _min) {
                value = _min;
            }
            updateSliderFromValue(value);
        }
    }
    public float step {
        get { return _step; }
        set { _step = value; }
    }
    public string suffix {
        get { return _suffix; }
        set { _suffix = value; }
    }
    public bool moveInfoWithSlider {
        get { return _moveInfoWithSlider; }
        set { _moveInfoWithSlider = value; }
    }
    public void SetValueFromRayCast(RaycastHit hit)
    {
        updateSliderFromRayCastValue(hit);
    }
    /// <summary>
    /// Redraws fill and label from the stored value; it also fires onChangedCallback if clamping or
    /// snapping changes that value.
    /// </summary>
    public void Update()
    {
        updateSliderFromValue(_value);
    }
    public syvelinSliderFormatInfoCallback onFormatInfoCallback {
        get { return _onFormatInfoCallback; }
        set { _onFormatInfoCallback = value; }
    }
    public syvelinSliderOnChangedCallback onChangedCallback {
        get { return _onChangedCallback; }
        set { _onChangedCallback = value; }
    }

    public void onAwake(GameObject oObj)
    {
        _baseItem = new syvelinGui3dItem();
        _baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
        _baseItem.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
        _baseItem.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
        _baseItem.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);
        // Pointer down and pointer move both go through updateSliderFromEvent.
        _baseItem.selectionCallbacks.onDownCallback += onSliderDown;
        _baseItem.selectionCallbacks.onMoveCallback += onMove;
        _baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
        _sliderLocalExtension = _baseItem.size;

        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.editable = false;
        _textItem.anchor = TextAnchor.MiddleCenter;
        _textItem.color = syvelinGui3dSystem.fontColor;
        _textItem.gameObject.transform.parent = oObj.transform;
        // The label at z -0.02 sits in front of the fill bar at -0.01, so the text is drawn over
        // the fill.
        _textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.02f);

        syvelinGui3dBackground inst = syvelinGui3dSystem.Create3dBackground();
        inst.transform.parent = oObj.transform;
        inst.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
        _slider = inst.syvelinController;
        _slider.item.mesh.alphaColor = syvelinGui3dSystem.selectionColor;
        _slider.item.mesh.color = syvelinGui3dSystem.selectionColor;
        // The fill bar is marked non-interactive; selection callbacks are registered only on the
        // base item.
        _slider.item.isInteractive = false;

        Update();
    }

    public void onDestroy() {
        _baseItem.Term();
    }

    void onScreenChanged(float w, float h) {
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();
    }
    void onLayerChanged(GameObject oObj, int previousLayer) {
        _textItem.gameObject.layer = oObj.layer;
    }
    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        // Rescales the fill to the new width while keeping the same value; for example, when the
        // value is halfway through its range on a width of 3, the fill becomes 1.5 wide.
        _slider.item.size = new Vector3(Mathf.Lerp(0.0f, _baseItem.size.x, (_value - _min) / (_max - _min)), _baseItem.size.y, _baseItem.size.z);
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();
    }

    void onSliderDown(syvelinSelectionManager.SelectionData oData) {
        updateSliderFromEvent(oData);
    }
    void onDrag(syvelinSelectionManager.SelectionData oData) {
        updateSliderFromEvent(oData);
    }
    void onMove(syvelinSelectionManager.SelectionData oData) {
        updateSliderFromEvent(oData);
    }

    /// <summary>
    /// Sets _value, clamps and snaps it, and redraws from it; change is measured against the
    /// incoming value before clamping and snapping.
    /// </summary>
    void updateSliderFromValue(float value) {
        bool change = _value != value;

        _value = value;
        // The width written here is replaced by the Lerp a few lines below, so only the clamped
        // _value carries forward.
        if (_value < _min) {
            _value = _min;
            _sliderLocalExtension.x = 0.0f;
        }
        if (_value > _max) {
            _value = _max;
            _sliderLocalExtension.x = _baseItem.size.x;
        }
        snapTransform();

        _sliderLocalExtension.y = _slider.item.size.y;
        // Fill width is the value's fraction of the range times the base width; min 0, max 10,
        // value 2.5 and width 2 give a fill of 0.5.
        _sliderLocalExtension.x = Mathf.Lerp(0.0f, _baseItem.size.x, (_value - _min) / (_max - _min));
        _slider.item.size = _sliderLocalExtension;
        if (_onFormatInfoCallback != null) {
            _textItem.text = _onFormatInfoCallback(_value) + _suffix;
        }

        // The label is updated once first so textBounds reflects the new text before its width is
        // read.
        if (moveInfoWithSlider) {
            _textItem.Update();// bounds
            float textWith = _textItem.textBounds.size.x;
            float offx = 0.0f;
            // With the label centred in a container the size of the base, this puts its right edge
            // at the fill's end: width 2, text 0.4 and fill 1.5 give offx = 1.5 - 1.2 = 0.3, so
            // the text spans 1.1 to 1.5.
            if (_sliderLocalExtension.x >= textWith) {
                offx = _sliderLocalExtension.x + (_baseItem.size.x + textWith) * -0.5f;
            }
            else {
                // When the fill is narrower than the text, the label is left-aligned instead; the
                // same numbers give offx = -0.8, so the text spans 0 to 0.4.
                offx = (_baseItem.size.x - textWith) * -0.5f;
            }
            _textItem.offset = new Vector3(offx, 0.0f, 0.0f);
        }
        _textItem.Update();

        // Only a differing value fires the callback, so setting the current value again is silent.
        if (change && _onChangedCallback != null) {
            _onChangedCallback(_value);
        }
    }
    /// <summary>
    /// The hit is not used: passing null makes updateSliderFromEvent use the main camera and the
    /// current HID pointer position.
    /// </summary>
    void updateSliderFromRayCastValue(RaycastHit hit) {
        updateSliderFromEvent(null);
    }
    /// <summary>
    /// Turns the pointer's screen position into a value: it unprojects the pointer at the fill
    /// bar's depth, converts that point to the base item's local space and maps its x onto [min,
    /// max].
    /// </summary>
    void updateSliderFromEvent(syvelinSelectionManager.SelectionData oData) {
        Camera c = (oData == null)? syvelinGui3dSystem.mainCamera.syvelinCamera: oData.camera;
        // Projecting the fill bar gives the screen depth (z) to use, so ScreenToWorldPoint returns
        // a point on the slider's own plane.
        Vector3 ssPt = c.WorldToScreenPoint(_slider.item.gameObject.transform.position);
        Vector3 mpos2d = new Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, ssPt.z);
        Vector3 wsDstPt = c.ScreenToWorldPoint(mpos2d);
        Vector3 osDstPt = _baseItem.gameObject.transform.InverseTransformPoint(wsDstPt);
        // Clamping x to [0, width] keeps pointer positions past either end at min or max.
        if (osDstPt.x < 0.0f) {
            osDstPt.x = 0.0f;
        }
        if (osDstPt.x > _baseItem.size.x) {
            osDstPt.x = _baseItem.size.x;
        }
        _sliderLocalExtension = new Vector3(osDstPt.x, _slider.item.size.y, _slider.item.size.z);
        // Inverse of the fill mapping: local x 1.5 on a width of 2 with range 0..10 gives 7.5.
        _value = Mathf.Lerp(_min, _max, _sliderLocalExtension.x / _baseItem.size.x);
        // When snapping happens the fill is redrawn from the snapped value, so the bar jumps to
        // step positions instead of following the pointer exactly.
        if (snapTransform()) {
            _sliderLocalExtension.x = Mathf.Lerp(0.0f, _baseItem.size.x, (_value - _min) / (_max - _min));
        }
        _slider.item.size = _sliderLocalExtension;
        if (_onFormatInfoCallback != null) {
            _textItem.text = _onFormatInfoCallback(_value) + _suffix;
        }

        if (moveInfoWithSlider) {
            _textItem.Update();// bounds
            float textWith = _textItem.textBounds.size.x;
            float offx = 0.0f;
            if (_sliderLocalExtension.x >= textWith) {
                offx = _sliderLocalExtension.x + (_baseItem.size.x + textWith) * -0.5f;
            }
            else {
                offx = (_baseItem.size.x - textWith) * -0.5f;
            }
            _textItem.offset = new Vector3(offx, 0.0f, 0.0f);
        }
        _textItem.Update();

        // Unlike updateSliderFromValue, this path notifies on every pointer event, even when the
        // value did not change.
        if (_onChangedCallback != null) {
            _onChangedCallback(_value);
        }
    }

    /// <summary>
    /// Returns true only when a nonzero step was applied, which tells callers that the fill width
    /// must be recomputed from the snapped _value.
    /// </summary>
    bool snapTransform()
    {
        if (_step != 0.0f) {
            _value = (float)syvelinMathUtility.RoundWithStep(_value, _step);
            return true;
        }
        return false;
    }
}
