/*
 * Drives a 3D button that sends a byte value to an Eden parameter and shows the look saved for the
 * current value. In Hidden and Classic view modes a click sends 1 directly. In Modal it opens a
 * centred box of choices built from the saved states, and picking one sends its id and fades that
 * choice out. Incoming frames update _value. refresh_status then either dims the button while a
 * reply is pending, or applies the matching State and restores full alpha. Awake wires the
 * callbacks and creates the box, which Start sizes and hides.
 */
using UnityEngine;
using System.Collections;
using syvelin.Eden;

public class syvelinEdenHDScenario : MonoBehaviour
{
    /// <summary>
    /// Snapshot of the button's look for one value, applied by refresh_status when _value matches
    /// its key.
    /// </summary>
    public class State
    {
        public Texture2D texture = null;
        public Vector2 textureOffset = Vector2.zero;
        public Vector2 textureSize = Vector2.zero;
        public Color color = Color.white;
        public Color textColor = Color.white;
    };

    syvelinGui3dButton _btn = null;
    /// <summary>
    /// Last value sent or received; it selects the State shown.
    /// </summary>
    byte _value = 0;
    syvelinIGui3dButtonsBoxController _controller;
    syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
    syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

    public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }

    // Use this for initialization
    void Awake()
    {
        useGUILayout = false;
        _edenController.onDataCallback += syvelin_eden_OnData;

        _btn = GetComponent<syvelinGui3dButton>();
        _btn.syvelinController.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;

        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

        syvelinGui3dButtonsBox _box = syvelinGui3dSystem.Create3dButtonsBox();
        _box.transform.parent = this.transform;
        _box.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _controller = _box.syvelinController;
        // Only selection is handled; there is no deselect handler here.
        _controller.onSelectCallback += syvelin_OnBox_Select;
        _controller.text.text = this.name;
        _controller.item.layer = _btn.syvelinController.item.layer;
    }
    // Use this for initialization
    void Start()
    {
        _controller.item.size = _controller.bestFitSize;
        _controller.item.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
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
    /// Saves the button's look as the State for id and adds a matching button to the box, so each
    /// saved state is also a Modal choice.
    /// </summary>
    private syvelinEdenHDScenario.State syvelin_OnSaveCurrentState(int id)
    {
        syvelinEdenHDScenario.State _toReturn = new State();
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

    #endregion

    #region Componenti BOX
    /// <summary>
    /// A box choice sends its id at once, then that button fades out. StopAllCoroutines halts any
    /// earlier fade first, so a previously faded button stays at whatever alpha it had reached.
    /// </summary>
    private void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        set_value((byte)id);
        this.StopAllCoroutines();
        StartCoroutine("co_fade_out", oBtn);
    }
    #endregion

    #region Componenti Gui
    private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        // Any previous selection in the box is cleared on every click, whichever mode follows.
        _controller.DeselectAll();

        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.Hidden:
            case syvelinEEdenConponentGuiViewMode.Classic:
                {
                    // Hidden and Classic show no box: a click sends the fixed value 1 directly.
                    set_value(1);
                }
                break;
            case syvelinEEdenConponentGuiViewMode.Modal:
                {
                    // Modal opens the titled box at unit world scale, with the same scale
                    // cancelling as the combo, and leaves it at z 0.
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

                    Vector3 dstPosition = _btn.renderer.bounds.center;
                    _controller.item.transform.position =
                        new Vector3(dstPosition.x - _controller.item.size.x * 0.5f,
                                    dstPosition.y + _controller.item.size.y * 0.5f,
                      0f);

                    _controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    Vector3 pos = _controller.item.transform.position;
                    pos.z = 0; // come se fosse sul piano 0
                    _controller.item.transform.position = pos;
                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, syvelin_OnLostFocus);
                }
                break;
        }

    }

    /// <summary>
    /// Hides the box; the button's alpha is left to refresh_status.
    /// </summary>
    private void syvelin_OnLostFocus()
    {
        _controller.item.gameObject.SetActive(false);
    }

    #endregion

    #region Rete Eden e Status
    /// <summary>
    /// Incoming data updates only _value and the button's look; the box selection is not changed.
    /// </summary>
    private void syvelin_eden_OnData(IFrame iFrame)
    {
        _value = iFrame.GetAsUChar();
        refresh_status();
    }

    /// <summary>
    /// Always sends, even when value equals _value, so each Classic click resends 1.
    /// </summary>
    private void set_value(byte value)
    {
        _value = value;
        _edenController.SendValue(_value);
        refresh_status();
    }

    /// <summary>
    /// Dims only the mesh alpha to 0.25; the label keeps its colour.
    /// </summary>
    private void waiting_state()
    {
        Color oMesh = _btn.syvelinController.item.mesh.color;
        oMesh.a = 0.25f;
        _btn.syvelinController.item.mesh.color = oMesh;
    }

    private void refresh_status()
    {
        if (_edenController.waitingResponse)
        {
            waiting_state();
            return;
        }

        State state = (State)_componentGui.GetState(_value);
        if (state != null)
        {
            _btn.syvelinController.item.mesh.textureOffset = state.textureOffset;
            _btn.syvelinController.item.mesh.textureSize = state.textureSize;
            _btn.syvelinController.item.mesh.texture = state.texture;
            _btn.syvelinController.item.mesh.color = state.color;
            _btn.syvelinController.text.color = state.textColor;
        }
        // Alpha is forced back to 1 after every refresh that is not waiting, so the dim from
        // waiting_state is undone even when no State is saved for _value.
        Color mesh = _btn.syvelinController.item.mesh.color;
        mesh.a = 1;
        _btn.syvelinController.item.mesh.color = mesh;
    }

    #endregion

    #region Effetti
    private IEnumerator co_fade_out(syvelinIGui3dButtonController oBtn)
    {
        // Keeps the mesh's RGB and lowers alpha from 1 by 3 per second. At 60 frames per second
        // each frame takes off about 0.05, so the fade lasts about 20 frames, a third of a second;
        // the last step can leave alpha just below 0.
        Color oColorMesh = oBtn.item.mesh.alphaColor;
        float alpha = 1;
        float speed = 3f;
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * speed;
            oColorMesh.a = alpha;
            oBtn.item.mesh.alphaColor = oColorMesh;
            yield return null;
        }
    }
    #endregion
}
