/*
 * Runs a 3D text field that can be edited through the touch-screen keyboard. `onAwake` builds the
 * base item and mesh text and subscribes to the item's screen, layer, size and selection events.
 * Clicking an editable field opens the keyboard and shows a cursor; keyboard actions then write
 * the text back and fire the begin, change, end or cancel callbacks. All instances share one
 * static cursor object and one static "current" field, so only the last clicked field moves the
 * cursor. `Update` keeps the layout and cursor position in sync and is meant to be called every
 * frame.
 */
using UnityEngine;
using syvelin;
using syvelin.Unity;

public class syvelinGui3dTextController : syvelinIGui3dBaseController, syvelinIGui3dTextController
{
    //  MEMBER
    private syvelinGui3dItem _baseItem = null;
    private syvelinGui3dMeshText _textItem = null;
	
    /// <summary>
    /// Field that last started an edit. `update_cursor` positions the shared cursor only for this
    /// instance.
    /// </summary>
    private static syvelinIGui3dTextController _currentCursorTextObject = null;
    /// <summary>
    /// Shared cursor, created by the first instance to awake and reused by every other instance.
    /// </summary>
    private static syvelinIGui3dBackgroundController _cursor = null;

    //  PUBLIC INTERFACE
	
    static public syvelinIGui3dTextController currentCursorTextObject { get { return _currentCursorTextObject; } }

    /// <summary>
    /// Keyboard options passed through to `OpenTouchScreenKeyboard` when an editable field is
    /// clicked.
    /// </summary>
    private TouchScreenKeyboardType _keyboadType;
    private bool _keyboadAlert;
    private bool _keyboadAutoCorrection;

    /// <summary>
    /// Text at the moment the edit began.
    /// </summary>
    private string _lastValue = string.Empty;

    syvelinTextOnEditBeginCallback _onEditBeginCallback;
    syvelinTextOnEditChangeCallback _onEditChangeCallback;
    syvelinTextOnEditEndCallback _onEditEndCallback;
    syvelinTextOnEditCancelCallback _onEditCancelCallback;

	
    //  IMPLEMENTATION syvelinIGui3dTextController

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
    
    /// <summary>
    /// Every controller-kind accessor returns null except the text one, which returns this, so
    /// callers can find out which kind of controller they hold.
    /// </summary>
    public syvelinIGui3dTextController syvelinIGui3dTextController
    {
        get { return this; }
    }

	public syvelinIGui3dLoginController syvelinIGui3dLoginController
    {
        get { return null; }
    }
    
	public syvelinIGui3dSliderController syvelinIGui3dSliderController
    {
        get { return null; }
    }

	public syvelinIGui3dTunerController syvelinIGui3dTunerController
    {
        get { return null; }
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
    
    //  PROPERTIES

    public TouchScreenKeyboardType keyboadType
    {
        get { return _keyboadType; }
        set { _keyboadType = value; }
    }

    /// <summary>
    /// Stored as the mesh text's password flag rather than a field here; it is also passed to the
    /// keyboard as its secure option.
    /// </summary>
    public bool keyboadSecure
    {
        get { return _textItem.password; }
		set { _textItem.password = value; }
    }

    public bool keyboadAlert
    {
        get { return _keyboadAlert; }
        set { _keyboadAlert = value; }
    }

    public bool keyboadAutoCorrection
    {
        get { return _keyboadAutoCorrection; }
        set { _keyboadAutoCorrection = value; }
    }
	
    //	ELEMENTS BLOCK ATTRIBUTE

    public syvelinTextOnEditBeginCallback onEditBeginCallback
    {
        get { return _onEditBeginCallback; }
        set { _onEditBeginCallback = value; }
    }

    public syvelinTextOnEditChangeCallback onEditChangeCallback
    {
        get { return _onEditChangeCallback; }
        set { _onEditChangeCallback = value; }
    }

    public syvelinTextOnEditEndCallback onEditEndCallback
    {
        get { return _onEditEndCallback; }
        set { _onEditEndCallback = value; }
    }

    public syvelinTextOnEditCancelCallback onEditCancelCallback
    {
        get { return _onEditCancelCallback; }
        set { _onEditCancelCallback = value; }
    }

    public void Update()
    {
        // Layout first, so `update_cursor` reads text bounds that match the current container
        // size.
        update_presentation();
        update_cursor();
    }

    //  IMPLEMENTATION

    public void onAwake(GameObject oObj)
    {
        _baseItem = new syvelinGui3dItem();
        // The base item takes the object's `BoxCollider` as its hit area and this controller as
        // its owner.
        _baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);

        _baseItem.onScreenChangedCallback += onScreenChanged;
        _baseItem.onLayerChangedCallback += onLayerChanged;
        _baseItem.onSizeChangedCallback += onSizeChanged;
        _baseItem.selectionCallbacks.onClickedCallback += onClicked;
        _baseItem.selectionCallbacks.onLostClickCallback += onLostClick;
        _baseItem.selectionCallbacks.onLostFocusCallback += onLostFocus;

        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.color = syvelinGui3dSystem.fontColor;
        _textItem.gameObject.transform.parent = oObj.transform;
        _textItem.gameObject.transform.localPosition = new Vector3(0, 0, -0.01f);
		
        // The first instance builds the cursor and turns off interaction, gestures and dragging.
        // Calling `init_cursor` then `term_cursor` leaves it configured with this field's layer
        // and colour, but hidden.
        if (_cursor == null)
        {
            _cursor = syvelinGui3dSystem.Create3dBackground().syvelinController;
            _cursor.item.isInteractive = _cursor.item.isGesturable = _cursor.item.isDraggable = false;
            _cursor.item.gameObject.name = "text_cursor";

            init_cursor();
            term_cursor();
        }
    }

    public void onDestroy()
    {
        _baseItem.Term();
    }

    bool _bSwap;
    /// <summary>
    /// Pulses the shared cursor's alpha in a triangle wave. For example, at speed 2 and a 0.1 s
    /// frame, alpha rises by 0.2 per frame until it reaches 1, then falls back to 0. The direction
    /// flag belongs to this instance, while the cursor is shared.
    /// </summary>
    public void UpdateCursorPulse(float speed)
    {
        var oColor = _cursor.item.mesh.color;
        if (oColor.a >= 1)
        {
            oColor.a = 1;
            _bSwap = true;

        }
        else if (oColor.a <= 0)
        {
            oColor.a = 0;
            _bSwap = false;
        }

        if (_bSwap)
        {
            oColor.a -= Time.deltaTime*speed;

        }
        else
        {
            oColor.a += Time.deltaTime * speed;
        }

        _cursor.item.mesh.color = oColor;
    }
    //  HELPER

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        _textItem.gameObject.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onOpenTouchScreenKeyboard(syvelin.Unity.syvelinSystem.EKeybordAction eAction, string strText )
    {
        switch (eAction)
        {
            // Live typing: mirrors the keyboard text, moves the cursor and fires the change
            // callback.
            case syvelinSystem.EKeybordAction.Active:
                {
                    _textItem.text = strText;
                    _textItem.Update();
                    update_cursor();
                    
                    if (_onEditChangeCallback != null)
                    {
                        _onEditChangeCallback(this);
                    }
                }
                break;
            // Both done actions commit the text, hide the cursor and fire the end callback.
            case syvelinSystem.EKeybordAction.DoneWithoutConfirm:
                {
                    _textItem.text = strText;
                    _textItem.Update();
                    term_cursor();

                    if (_onEditEndCallback != null)
                    {
                        _onEditEndCallback(this);
                    }
                }
                break;
            case syvelinSystem.EKeybordAction.Done:
                {
                    _textItem.text = strText;
                    _textItem.Update();
                    term_cursor();

                    if (_onEditEndCallback != null)
                    {
                        _onEditEndCallback(this);
                    }
                }
                break;
            case syvelinSystem.EKeybordAction.Cancel:
                {
                    // Cancel still applies whatever text the keyboard passes, then hides the
                    // cursor and fires the cancel callback.
                    _textItem.text = strText;
                    _textItem.Update();
                    _cursor.item.gameObject.SetActive(false);

                    if (_onEditCancelCallback != null)
                    {
                        _onEditCancelCallback(this);
                    }
                }
                break;
        }
    }

    private void onClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_textItem.editable)
        {
            // Becoming the current field must happen before `update_cursor`, which returns early
            // for any other instance.
            _currentCursorTextObject = this;
            _lastValue = _textItem.text;
            syvelinSystem.OpenTouchScreenKeyboard(onOpenTouchScreenKeyboard, _textItem.text, _textItem.textPlaceholder, _keyboadType, _textItem.password, _keyboadAlert, false, _keyboadAutoCorrection);

            init_cursor();
            update_cursor();

            if (_onEditBeginCallback != null)
            {
                _onEditBeginCallback(this);
            }

        }
    }

    private void onLostClick(syvelinSelectionManager.SelectionData oData)
    {
        // Losing the click closes the keyboard and hides the cursor without firing the end or
        // cancel callbacks.
        syvelinSystem.CloseTouchScreenKeyboard(true);
        term_cursor();
    }

    private void onLostFocus(syvelinSelectionManager.SelectionData oData)
    {
        syvelinSystem.CloseTouchScreenKeyboard(true);
        term_cursor();
    }

    private void update_presentation()
    {
        // Fits the text to the item's current size.
        _textItem.containerSize = _baseItem.size;
        _textItem.Update();
    }

    private void init_cursor()
    {
        _cursor.item.gameObject.SetActive(true);
        _cursor.item.layer = _baseItem.layer;
		// The cursor takes the text colour, including its alpha, which `UpdateCursorPulse` then
		// animates.
		_cursor.item.mesh.color = _textItem.color;
    }

    private void term_cursor()
    {
        _cursor.item.gameObject.SetActive(false);
    }

    private void update_cursor()
    {
        // Does nothing while the cursor is hidden or another field owns it.
        if (_cursor.item.gameObject.activeSelf == false || _currentCursorTextObject != this) { return; }

        int iTrailingSpaces = 0;
        // Trailing spaces are counted and added as space widths. For example, "ab  " adds 2 ×
        // `MeasureSpace()` to the x position.
        if (_textItem.text.EndsWith(" "))
        {
            //  NOTE : BAD CODE USE NATIVE PARSTRING
            iTrailingSpaces = _textItem.text.Length - _textItem.text.TrimEnd(' ').Length;
        }

        Bounds oBounds = _textItem.textBounds;
        Vector3 vPos = oBounds.max;
        //  CURRENT MESH AND FONT DON'T RETURN SPACE SIZE
        vPos.x += iTrailingSpaces*_textItem.MeasureSpace();
        // The cursor follows the end of the text horizontally and is centred on the item
        // vertically.
        vPos.y = _baseItem.transform.position.y;
        // With empty text there are no bounds to follow, so the cursor goes to the text object's x
        // and z at the item's y.
        if (_textItem.text.Length == 0)
        {
            var oTextPos = _textItem.transform.position;
            vPos = _baseItem.transform.position;
            vPos.x = oTextPos.x;
            vPos.z = oTextPos.z;
        }
        // The cursor is as wide as the font size and as tall as the field.
        _cursor.item.size = new Vector3(_textItem.fontSize, _baseItem.size.y, 0);
		_cursor.item.transform.position = vPos;
    }

}
