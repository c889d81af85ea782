/*
 * Displays an Eden parameter as text on a non-interactive button. Incoming frames are read as
 * strings, normalised in syvelin_eden_OnData and written to the label, and then refresh_status
 * redraws according to the view mode. TextOnly mode, applied in Start, hides the mesh and anchors
 * the text top-left. The other modes, apart from Classic and Modal, apply the look saved as State
 * 0, since this component keeps no numeric value to key states by.
 */
using UnityEngine;
using syvelin.Eden;

public class syvelinEdenInfoText : MonoBehaviour
{
    public class State
    {
        public Texture2D texture = null;
        public Vector2 textureOffset = Vector2.zero;
        public Vector2 textureSize = Vector2.zero;
        public Color color = Color.white;
        public Color textColor = Color.white;
    }

    syvelinGui3dButton _btn = null;
    syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
    syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

    public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }

    // Use this for initialization
	void Awake ()
    {
        useGUILayout = false;
        _edenController.onDataCallback += syvelin_eden_OnData;

        _btn = GetComponent<syvelinGui3dButton>();

        _btn.syvelinController.item.isInteractive = false;

        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;
    }
	// Use this for initialization
	void Start () 
    {
        // viewMode is read once here, so it must be set before Start for the TextOnly layout to
        // apply.
        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.TextOnly:
                {
                    _btn.syvelinController.item.mesh.isEmpty = true;
                    _btn.syvelinController.item.isInteractive = false;
                    _btn.syvelinController.item.mesh.Update();
                    _btn.syvelinController.text.anchor = TextAnchor.UpperLeft;
                    _btn.syvelinController.text.Update();
                }
                break;
        }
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
    /// Saves the button's look; only the entry for 0 is ever read back, by refresh_status in the
    /// default view mode.
    /// </summary>
    private State syvelin_OnSaveCurrentState(int id)
    {
        return new State()
        {
            textureOffset = _btn.syvelinController.item.mesh.textureOffset,
            textureSize = _btn.syvelinController.item.mesh.textureSize,
            texture = _btn.syvelinController.item.mesh.texture,
            color = _btn.syvelinController.item.mesh.color,
            textColor = _btn.syvelinController.text.color,
        };
    }
    #endregion

    #region Rete Eden e Status

    private void syvelin_eden_OnData(IFrame iFrame)
    {
        string newValue = iFrame.GetAsString();
        if (newValue == "n.d.")
            newValue = "0.0";

        // Only text containing a space is reformatted: the part before the first space is parsed
        // with invariant culture and written with one decimal, and the rest is dropped. For
        // example "1,234.56 V" becomes "1234.6". "12.34", with no space, is shown unchanged, and
        // if the first word does not parse, the whole string is kept.
        int index = newValue.IndexOf(' ');
        if (index > -1)
        {
            string sub = newValue.Substring(0, index);
            float f = 0;
            if (float.TryParse(sub, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                // F1 formats with the current culture, so the decimal separator follows the
                // device's settings.
                newValue = f.ToString("F1");
            }
        }
        _btn.syvelinController.text.text = newValue;
        refresh_status();
    }

    private void waiting_state()
    {
    }

    private void refresh_status()
    {
        if (_edenController.waitingResponse)
        {
            waiting_state();
            return;
        }
        // TextOnly, Classic and Modal only rebuild the label; every other mode, including the
        // default Widget, applies the State saved under 0.
        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.TextOnly:
                {
                    _btn.syvelinController.text.Update();
                    break;
                }
            case syvelinEEdenConponentGuiViewMode.Classic:
                {
                    _btn.syvelinController.text.Update();

                    break;
                }
            case syvelinEEdenConponentGuiViewMode.Modal:
                {
                    _btn.syvelinController.text.Update();                    
                }
                break;
            default:
                {
                    State state = (State)_componentGui.GetState(0);
                    if (state != null)
                    {
                        _btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
                        _btn.syvelinController.item.mesh.textureSize = state.textureSize;
                        _btn.syvelinController.item.mesh.texture = state.texture;
                        _btn.syvelinController.item.mesh.color = state.color;

                        _btn.syvelinController.text.color = state.textColor;
                    }
                    break;
                }
        }
    }

    #endregion
}
