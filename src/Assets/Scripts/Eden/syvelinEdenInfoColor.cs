/*
 * Shows an Eden parameter's byte value as one of several saved looks on a non-interactive button;
 * it only listens and never sends. Incoming frames set _value, and refresh_status applies the
 * State saved under that value in _componentGui. While a reply is pending the button is left
 * unchanged, because waiting_state does nothing. States are captured from the button's current
 * look through AddCurrentStateAs.
 */
using UnityEngine;
using syvelin; 
using syvelin.Eden;

public class syvelinEdenInfoColor : MonoBehaviour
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
    byte _value = 0;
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

        // Marked non-interactive: this component has no click handler and never sends a value.
        _btn.syvelinController.item.isInteractive = false;

        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;
	}
	// Use this for initialization
	void Start () 
    {
        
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
    /// Captures the button's look as the State for id; no box is involved here.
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
        _value = iFrame.GetAsUChar();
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
        // A value with no saved State leaves the button unchanged.
        State state = (State)_componentGui.GetState(_value);
        if (state != null)
        {
            _btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
            _btn.syvelinController.item.mesh.textureSize = state.textureSize;
            _btn.syvelinController.item.mesh.texture = state.texture;
            _btn.syvelinController.item.mesh.color = state.color;
            _btn.syvelinController.text.color = state.textColor;
            _btn.syvelinController.text.Update();
        }
    }

    #endregion
}
