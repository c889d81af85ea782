/*
 * Drives a three-button message box: onAwake builds the background, a read-only text block and
 * three child buttons, and then subscribes to the item's screen, layer and size callbacks. Update
 * and size changes both run update_presentation, which fits the text to the box and lays the
 * buttons out in a row along the bottom. enableButtonsMask decides which buttons are shown. A
 * click highlights that button through select_button and then reports its index to
 * onButtonCallback. selectedButton changes only the highlight and never fires the callback.
 */
using UnityEngine;

public class syvelinGui3dMessageBoxController : syvelinIGui3dBaseController, syvelinIGui3dMessageBoxController
{
    syvelinGui3dItem _baseItem = null;
    syvelinGui3dMeshText _textItem = null;
    syvelinIGui3dButtonController _buttonLeft;
    syvelinIGui3dButtonController _buttonCenter;
    syvelinIGui3dButtonController _buttonRight;
    /// <summary>
    /// Index of the highlighted button: 0 is left, 1 is center, 2 is right; select_button caps any
    /// larger value at 2.
    /// </summary>
    byte _selectedButton = 0;
    /// <summary>
    /// Bit 1 shows the left button, bit 2 the center one and bit 4 the right one; with 0 all are
    /// hidden and the text is centred vertically.
    /// </summary>
    int _buttonsMask = 0;
    syvelinMessageBoxOnButtonCallback _onButtonCallback = null;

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
    public syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get { return null; } }
    public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get { return this; } }
    public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get { return null; } }
    public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
    public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
    public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
    public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }

    public syvelinIGui3dButtonController buttonLeft { get { return _buttonLeft; } }
    public syvelinIGui3dButtonController buttonCenter { get { return _buttonCenter; } }
    public syvelinIGui3dButtonController buttonRight { get { return _buttonRight; } }

    /// <summary>
    /// Setting this recolours the buttons through select_button but does not invoke
    /// onButtonCallback.
    /// </summary>
    public byte selectedButton {
        get { return _selectedButton; }
        set { select_button(value); }
    }
    /// <summary>
    /// The setter only stores the mask; buttons appear or hide on the next Update or size change,
    /// when update_presentation reads it.
    /// </summary>
    public int enableButtonsMask {
        get { return _buttonsMask; }
        set { _buttonsMask = value; }
    }
    public syvelinMessageBoxOnButtonCallback onButtonCallback {
        get { return _onButtonCallback; }
        set { _onButtonCallback = value; }
    }

    public void Update()
    {
        update_presentation();
    }

    /// <summary>
    /// Must run before any other member is used, because every other method dereferences the text
    /// and button fields created here.
    /// </summary>
    public void onAwake(GameObject oObj)
    {
        // The small negative z keeps the text and buttons slightly in front of the background mesh
        // along the local z axis.
        Vector3 zOffset = new Vector3(0.0f, 0.0f, -0.01f);
        _baseItem = new syvelinGui3dItem();
        _baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
        // These three subscriptions are what keep the text, the button layers and the button
        // layout in step with later changes to the base item.
        _baseItem.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
        _baseItem.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
        _baseItem.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);

        _baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
        _baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        // The mesh is rebuilt once here so the new colour and corner settings take effect before
        // the first layout pass.
        _baseItem.mesh.Update();

        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.editable = false;
        _textItem.anchor = TextAnchor.UpperCenter;
        _textItem.text = string.Empty;
        _textItem.color = syvelinGui3dSystem.fontColor;
        _textItem.gameObject.transform.parent = oObj.transform;
        _textItem.gameObject.transform.localPosition = zOffset;
        _textItem.Update();

        // The three buttons are children of oObj, so they move with the box; update_presentation
        // later sets their size and x/y position.
        syvelinGui3dButton btnInst = null;
        btnInst = syvelinGui3dSystem.Create3dButton();
        btnInst.name = "_buttonLeft";
        btnInst.transform.parent = oObj.transform;
        btnInst.transform.localPosition = zOffset;
        _buttonLeft = btnInst.syvelinController;
        // Only the bottom-left corner is rounded, so the left button follows the box's rounded
        // bottom-left corner; the right button gets the matching bottom-right treatment.
        _buttonLeft.item.mesh.cornerMask = syvelinGui3dMesh.TCornerMask.BottomLeft;
        _buttonLeft.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _buttonLeft.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _buttonLeft.text.color = syvelinGui3dSystem.fontColor;
        _buttonLeft.onClickedCallback += onL_Clicked;

        btnInst = syvelinGui3dSystem.Create3dButton();
        btnInst.name = "_buttonCenter";
        btnInst.transform.parent = oObj.transform;
        btnInst.transform.localPosition = zOffset;
        _buttonCenter = btnInst.syvelinController;
        // The center button gets no corner mask or radius here and keeps whatever Create3dButton
        // gave it.
        _buttonCenter.text.color = syvelinGui3dSystem.fontColor;
        _buttonCenter.onClickedCallback += onC_Clicked;

        btnInst = syvelinGui3dSystem.Create3dButton();
        btnInst.name = "_buttonRight";
        btnInst.transform.parent = oObj.transform;
        btnInst.transform.localPosition = zOffset;
        _buttonRight = btnInst.syvelinController;
        _buttonRight.item.mesh.cornerMask = syvelinGui3dMesh.TCornerMask.BottomRight;
        _buttonRight.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _buttonRight.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _buttonRight.text.color = syvelinGui3dSystem.fontColor;
        _buttonRight.onClickedCallback += onR_Clicked;
    }

    public void onDestroy() {
        _baseItem.Term();
    }

    /// <summary>
    /// A screen change only refits the text to the current box size; the button layout is not
    /// recomputed here.
    /// </summary>
    void onScreenChanged(float w, float h) {
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();
    }
    /// <summary>
    /// Copies the box's new layer to all three buttons and the text so they stay on the same layer
    /// as the background.
    /// </summary>
    void onLayerChanged(GameObject oObj, int previousLayer) {
        int layer = oObj.layer;
        _buttonLeft.item.layer = layer;
        _buttonCenter.item.layer = layer;
        _buttonRight.item.layer = layer;
        _textItem.gameObject.layer = layer;
    }
    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// The highlight is applied before the callback runs, so the handler already sees the new
    /// selectedButton value.
    /// </summary>
    void onL_Clicked(syvelinIGui3dButtonController oBtn) {
        select_button(0);
        if (_onButtonCallback != null) {
            _onButtonCallback(0);
        }
    }
    void onC_Clicked(syvelinIGui3dButtonController oBtn) {
        select_button(1);
        if (_onButtonCallback != null) {
            _onButtonCallback(1);
        }
    }
    void onR_Clicked(syvelinIGui3dButtonController oBtn) {
        select_button(2);
        if (_onButtonCallback != null) {
            _onButtonCallback(2);
        }
    }
    /// <summary>
    /// Exactly one button gets the selection colours and the other two are reset to the normal font
    /// and background colours, so the previous highlight is always cleared.
    /// </summary>
    void select_button(byte id) {
        // Out-of-range ids do not throw; for example select_button(7) highlights the right button
        // and stores 2.
        if (id > 2) {
            id = 2;
        }
        _selectedButton = id;
        switch(id) {
            case 0:
            {
                _buttonLeft.item.mesh.color = syvelinGui3dSystem.selectionColor;
                _buttonLeft.text.color = syvelinGui3dSystem.selectionFontColor;
                _buttonCenter.text.color = _buttonRight.text.color = syvelinGui3dSystem.fontColor;
                _buttonCenter.item.mesh.color = _buttonRight.item.mesh.color = syvelinGui3dSystem.backgroundColor;
            }
            break;
            case 1:
            {
                _buttonCenter.item.mesh.color = syvelinGui3dSystem.selectionColor;
                _buttonCenter.text.color = syvelinGui3dSystem.selectionFontColor;
                _buttonLeft.text.color = _buttonRight.text.color = syvelinGui3dSystem.fontColor;
                _buttonLeft.item.mesh.color = _buttonRight.item.mesh.color = syvelinGui3dSystem.backgroundColor;
            }
            break;
            case 2:
            {
                _buttonRight.item.mesh.color = syvelinGui3dSystem.selectionColor;
                _buttonRight.text.color = syvelinGui3dSystem.selectionFontColor;
                _buttonCenter.text.color = _buttonLeft.text.color = syvelinGui3dSystem.fontColor;
                _buttonLeft.item.mesh.color = _buttonCenter.item.mesh.color = syvelinGui3dSystem.backgroundColor;
            }
            break;
        }

        // All three text meshes are refreshed because every call changes the text colour of all
        // three buttons.
        _buttonLeft.text.Update();
        _buttonCenter.text.Update();
        _buttonRight.text.Update();
    }

    /// <summary>
    /// Fits the message text to the box, lays the enabled buttons out in three fixed slots along
    /// the bottom edge, and then places the text above them.
    /// </summary>
    void update_presentation()
    {
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();

        // Half the corner radius is used as an inset, so the row of buttons clears the rounded
        // corners on each side.
        float offset_val = _baseItem.mesh.cornerRadius * 0.5f;
        // Each button is a third of the inner width and 0.15 high; for example width 1.2 and
        // corner radius 0.1 give an inset of 0.05 and a button width of (1.2 - 0.1) / 3 ≈ 0.367.
        Vector3 size = new Vector3((_baseItem.size.x - offset_val * 2.0f) / 3.0f, 0.15f, 0.0f);
        // Continuing the example with a box height of 0.6, y = -(0.6 - (0.05 + 0.15)) = -0.4,
        // which puts the row 0.05 above the lower edge; x starts at the inset 0.05.
        Vector3 pos = new Vector3(offset_val, -(_baseItem.size.y - (offset_val + size.y)), 0.0f);

        if ((_buttonsMask & 1) == 1) {
            _buttonLeft.item.gameObject.SetActive(true);
            _buttonLeft.item.size = size;
            // Each button keeps its own current z, so only x and y come from the layout and the z
            // offset set in onAwake is preserved.
            pos.z = _buttonLeft.item.gameObject.transform.localPosition.z;
            _buttonLeft.item.gameObject.transform.localPosition = pos;
        }
        else {
            _buttonLeft.item.gameObject.SetActive(false);
        }
        if ((_buttonsMask & 2) == 2) {
            _buttonCenter.item.gameObject.SetActive(true);
            _buttonCenter.item.size = size;
            // Slots are fixed rather than packed: the center button stays at inset + width (0.417
            // in the example) even when the left button is hidden.
            pos.x = offset_val + size.x;
            pos.z = _buttonCenter.item.gameObject.transform.localPosition.z;
            _buttonCenter.item.gameObject.transform.localPosition = pos;
        }
        else {
            _buttonCenter.item.gameObject.SetActive(false);
        }
        if ((_buttonsMask & 4) == 4) {
            _buttonRight.item.gameObject.SetActive(true);
            _buttonRight.item.size = size;
            // The right slot is inset + 2 * width, 0.783 in the example, so the three slots span
            // the inner width with no gaps.
            pos.x = offset_val + size.x * 2.0f;
            pos.z = _buttonRight.item.gameObject.transform.localPosition.z;
            _buttonRight.item.gameObject.transform.localPosition = pos;
        }
        else {
            _buttonRight.item.gameObject.SetActive(false);
        }

        // When any button is shown, the text is pinned to the top and pushed down by the inset;
        // with no buttons it sits in the middle of the box with no offset.
        if (_buttonsMask != 0) {
            _textItem.anchor = TextAnchor.UpperCenter;
            _textItem.offset = new Vector3(0.0f, -offset_val, 0.0f);
        }
        else {
            _textItem.anchor = TextAnchor.MiddleCenter;
            _textItem.offset = new Vector3();
        }

        _textItem.Update();
    }

}
