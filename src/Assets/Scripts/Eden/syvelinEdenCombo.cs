/*
 * Lets the user pick a byte value for an Eden parameter from a popup box of buttons, and shows the
 * look saved for the current value on the 3D button this component sits on. Awake wires the
 * parameter controller's data callback, the button click and the save-state callback, and creates
 * the child box, which Start sizes and hides. A click opens the box, and a choice in it goes
 * through set_value, which sends the value and refreshes. Incoming frames set _value and select
 * the matching box button. refresh_status applies the State saved under _value in _componentGui,
 * or dims the button while a reply is pending.
 */
using syvelin.Eden;
using UnityEngine;

public class syvelinEdenCombo : MonoBehaviour
{
    /// <summary>
    /// Snapshot of the button's look for one value: texture region, tint and label colour.
    /// refresh_status copies it back onto the button when _value matches its key in _componentGui.
    /// </summary>
    public class State
    {
        public Texture2D texture = null;
        public Vector2 textureOffset = Vector2.zero;
        public Vector2 textureSize = Vector2.zero;
        public Color color = Color.white;
        public Color textColor = Color.white;
    };

    /// <summary>
    /// _btn is the on-screen button that shows the current value; _controller is the popup box of
    /// choices created in Awake.
    /// </summary>
    syvelinGui3dButton _btn = null;
    syvelinIGui3dButtonsBoxController _controller;
    /// <summary>
    /// Last value received or sent; the key used to look up a State and the index passed to
    /// SelectButton.
    /// </summary>
    byte _value = 0;
    syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
    syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

    public syvelinIEdenParameterController syvelinIEdenParameterController { get{ return _edenController; } }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }

    // Use this for initialization
    void Awake()
    {
        useGUILayout = false;
        _edenController.onDataCallback += syvelin_eden_OnData;

        // _btn must be set here: OnEnable runs after Awake and before Start, and its
        // refresh_status reads _btn.
        _btn = GetComponent<syvelinGui3dButton>();
        _btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;

        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

        // The box is parented to this object and placed one unit beyond the main camera's z; it
        // stays visible until Start sizes and hides it.
        syvelinGui3dButtonsBox _box = syvelinGui3dSystem.Create3dButtonsBox();
        _box.transform.parent = this.transform;
        _box.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _controller = _box.syvelinController;
        _controller.onSelectCallback += syvelin_onSelected;
        _controller.onDeselectCallback += syvelin_onDeselect;
        _controller.text.text = this.name;
        // Puts the box on the same layer as the button that opens it.
        _controller.item.layer = _btn.syvelinController.item.layer;
    }
	// Use this for initialization
	void Start () 
    {
        _controller.item.size = _controller.bestFitSize;
        _controller.item.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnEnable()
    {
        refresh_status();
    }

    void OnDisable()
    {

    }

    #region Componenti GUI

    /// <summary>
    /// Called through AddCurrentStateAs. Records the button's present look as the State for id and
    /// adds a box button with the same look, so each saved state also becomes a choice in the
    /// popup. Calling it twice for one id replaces the State but adds a second box button.
    /// </summary>
    private syvelinEdenCombo.State syvelin_OnSaveCurrentState(int id)
    {
        syvelinEdenCombo.State _toReturn = new State();
        _toReturn.textureOffset = _btn.syvelinController.item.mesh.textureOffset;
        _toReturn.textureSize = _btn.syvelinController.item.mesh.textureSize;
        _toReturn.texture = _btn.syvelinController.item.mesh.texture;
        _toReturn.color = _btn.syvelinController.item.mesh.color;
        _toReturn.textColor = _btn.syvelinController.text.color;

        syvelinIGui3dButtonController _bbCtrl = _controller.CreateButton();
        _bbCtrl.item.mesh.textureOffset = _btn.syvelinController.item.mesh.textureOffset;
        _bbCtrl.item.mesh.textureSize = _btn.syvelinController.item.mesh.textureSize;
        _bbCtrl.item.mesh.texture = _btn.syvelinController.item.mesh.texture;
        _bbCtrl.item.mesh.color = _btn.syvelinController.item.mesh.color;
        _bbCtrl.text.color = _btn.syvelinController.text.color;
        return _toReturn;
    }

    /// <summary>
    /// Passed to ShowModalRegionUnder as the handler that closes the popup: hides the box and makes
    /// the button opaque again after a Hidden or Classic open made it transparent.
    /// </summary>
    private void syvelin_OnLostFocus()
    {
        _controller.item.gameObject.SetActive(false);
        _btn.syvelinController.item.mesh.isTrasparent = false;
    }

    private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        // A read-only button ignores clicks, so the popup never opens and no value can be sent
        // from it.
        if (_btn.syvelinController.item.readOnly) return;

        // Only Hidden, Classic and Modal open the box; the default Widget and any other mode leave
        // the switch without doing anything.
        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.Hidden:
            case syvelinEEdenConponentGuiViewMode.Classic:
                {
                    // Hidden and Classic open a compact box with no title and 0.2-sized buttons
                    // near the button, which is made see-through meanwhile.
                    _btn.syvelinController.item.mesh.isTrasparent = true;
                    _controller.item.gameObject.SetActive(true);
                    _controller.text.text = "";
                    _controller.buttonSize = 0.2f;
                    _controller.item.size = _controller.bestFitSize;
                    Vector3 oScale = _controller.item.transform.lossyScale;
                    Vector3 oLocalScale = _controller.item.transform.localScale;

                    // Dividing local by lossy scale cancels the parents' scale so the box is drawn
                    // at unit world scale; for a parent scaled 2 with local scale 1, lossy is 2
                    // and local becomes 0.5.
                    oLocalScale.x /= oScale.x;
                    oLocalScale.y /= oScale.y;
                    oLocalScale.z /= oScale.z;
                    _controller.item.transform.localScale = oLocalScale;
                    
                    // The box is moved left by half its width and up by half its height from the
                    // button's rendered centre, at z 0, then handed to MoveInsideScreen.
                    Vector3 dstPosition = _btn.renderer.bounds.center;
                    _controller.item.transform.position = 
                        new Vector3(dstPosition.x - _controller.item.size.x * 0.5f,
                                    dstPosition.y + _controller.item.size.y * 0.5f,
                      0f);

                    _controller.item.MoveInsideScreen();
                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, true, syvelin_OnLostFocus);
                    
                } break;
            case syvelinEEdenConponentGuiViewMode.Modal:
                {
                    // Modal shows the titled box centred on the screen instead of next to the
                    // button, and leaves the button opaque.
                    _controller.item.gameObject.SetActive(true);
                    _controller.text.text = this.name;
                    _controller.item.size = _controller.bestFitSize;
                    Vector3 oScale = _controller.item.transform.lossyScale;
                    Vector3 oLocalScale = _controller.item.transform.localScale;

                    oLocalScale.x /= oScale.x;
                    oLocalScale.y /= oScale.y;
                    oLocalScale.z /= oScale.z;
                    _controller.item.transform.localScale = oLocalScale;
                    
                    _controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    Vector3 pos = _controller.item.transform.position;
                    pos.z = 0; // come se fosse sul piano 0
                    _controller.item.transform.position = pos;

                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, syvelin_OnLostFocus);
                } break;
        }

    }

    #endregion

    #region Componenti BOX

    /// <summary>
    /// The box reports the selected button's id; the byte cast keeps only its low eight bits in an
    /// unchecked context, so ids above 255 wrap.
    /// </summary>
    private void syvelin_onSelected(syvelinIGui3dButtonController oBtn, int id)
    {
        set_value((byte)id);
    }

    private void syvelin_onDeselect(syvelinIGui3dButtonController oBtn, int id)
    {

    }

    #endregion

    #region Eden and status

    private void syvelin_eden_OnData(IFrame iFrame)
    {
        _value = iFrame.GetAsUChar();

        // The select handler is detached while the box is made to match the incoming value, so
        // that if SelectButton raises onSelectCallback, the received value is not sent back
        // through set_value.
        _controller.onSelectCallback -= syvelin_onSelected;
        _controller.SelectButton(_value);
        _controller.onSelectCallback += syvelin_onSelected;

        refresh_status();
    }

    private void set_value(byte value)
    {
        // With withoutCache set, every selection is sent, repeats included; otherwise a selection
        // equal to _value is dropped, so picking 3 twice sends only once.
        if (_edenController.withoutCache)
        {
            _value = value;
            _edenController.SendValue(_value);
            refresh_status();
        }
        else
        {
            if (value != _value)
            {
                _value = value;
                _edenController.SendValue(_value);
                refresh_status();
            }
        }
    }

    private void waiting_state()
    {
        // Keeps the colours' RGB and lowers only alpha, to 0.25, on both mesh and label; the next
        // refresh_status that finds a saved State restores that State's colours.
        Color oMesh = _btn.syvelinController.item.mesh.color;
        Color oText = _btn.syvelinController.text.color;
        oMesh.a = oText.a = 0.25f;
        _btn.syvelinController.item.mesh.color = oMesh;
        _btn.syvelinController.text.color = oText;
    }

    private void refresh_status()
    {
        // While the parameter controller waits for a reply, the button is dimmed and no State is
        // applied.
        if (_edenController.waitingResponse)
        {
            waiting_state();
            return;
        }

        // GetState returns null for a value with no saved State, which leaves the button as it is;
        // a non-null entry must be this class's State or the cast throws.
        State state = (State)_componentGui.GetState(_value);
        if (state != null)
        {
            _btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
            _btn.syvelinController.item.mesh.textureSize = state.textureSize;
            _btn.syvelinController.item.mesh.texture = state.texture;
            _btn.syvelinController.item.mesh.color = state.color;
            _btn.syvelinController.text.color = state.textColor;
        }
    }
    #endregion

}

/// <summary>
/// Stores the saved visual states keyed by int value and named GameObjects keyed by string, plus
/// the view mode that decides how the owning component reacts.
/// </summary>
public class syvelinEdenConponentGui : syvelinIEdenConponentGui
{
    /// <summary>
    /// Returns object so each component can save its own State type; when several handlers are
    /// combined, invoking returns only the last one's result.
    /// </summary>
    public delegate object syvelinOnSaveCurrentStateCallback(int id);
    private syvelinOnSaveCurrentStateCallback _onSaveCurrentStateCallback = null;

    /// <summary>
    /// Defaults to Widget, which none of the components here treat like Classic, Hidden or Modal.
    /// </summary>
    private syvelinEEdenConponentGuiViewMode _viewMode = syvelinEEdenConponentGuiViewMode.Widget;

    private System.Collections.Generic.Dictionary<int, object> _states = new System.Collections.Generic.Dictionary<int, object>();
    public System.Collections.Generic.Dictionary<string, GameObject> _components = new System.Collections.Generic.Dictionary<string,GameObject>();

    #region Componenti GUI

    public syvelinOnSaveCurrentStateCallback onSaveCurrentStateCallback { get { return _onSaveCurrentStateCallback; } set { _onSaveCurrentStateCallback = value; } }
    public syvelinEEdenConponentGuiViewMode viewMode { get { return _viewMode; } set { _viewMode = value; } }

    /// <summary>
    /// Returns null when id has no entry rather than throwing.
    /// </summary>
    public object GetState(int id)
    {
        if (_states.ContainsKey(id))
            return _states[id];
        return null;
    }

    /// <summary>
    /// Adding an id that already exists replaces its state instead of throwing, so the last save
    /// for an id wins.
    /// </summary>
    public void AddState(int id, object oState)
    {
        if (!_states.ContainsKey(id))
            _states.Add(id, oState);
        else
            _states[id] = oState;
    }

    /// <summary>
    /// Does nothing when no save callback is set; otherwise stores whatever the callback returns,
    /// null included, under id.
    /// </summary>
    public void AddCurrentStateAs(int id)
    {
        if (_onSaveCurrentStateCallback != null)
        {
            object oState = _onSaveCurrentStateCallback(id);
            AddState(id, oState);
        }
    }

    public GameObject GetComponent(string strId)
    {
        if (_components.ContainsKey(strId))
            return _components[strId];
        return null;
    }

    /// <summary>
    /// Same replace-on-duplicate rule as AddState, keyed by string.
    /// </summary>
    public void AddComponent(string strId, GameObject component) 
    {
        if (!_components.ContainsKey(strId))
            _components.Add(strId, component);
        else
            _components[strId] = component;
    }
    #endregion
}
