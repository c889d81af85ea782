/*
 * Manages a graph node with two columns of connection points. Inputs are stacked down the left
 * side and outputs down the right. AddInputPort and AddOutputPort create an anchor-point object,
 * colour and name it, parent it under the node and link it back to this controller. The Remove
 * methods only drop an anchor from its list, and the Get methods look one up by position.
 * update_presentaion places every listed anchor. It runs on Update and on size changes, so newly
 * added ports are placed only on the next of those calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dNodeController : syvelinIGui3dBaseController, syvelinIGui3dNodeController
{
    syvelinGui3dItem _baseItem = null;
    syvelinGui3dMeshText _textItem = null;
    /// <summary>
    /// The list order is the port index used by GetInputPort and GetOutputPort, and it is also the
    /// top-to-bottom order in the layout.
    /// </summary>
    List<syvelinIGui3dAnchorPointController> _inputs = new List<syvelinIGui3dAnchorPointController>();
    List<syvelinIGui3dAnchorPointController> _outputs = new List<syvelinIGui3dAnchorPointController>();

    public syvelinIGui3dItem item { get { return _baseItem; } }
    public syvelinIGui3dMeshText text { get { return _textItem; } }
    public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
    public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return this; } }
    public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get { return null; } }
    public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
    public syvelinIGui3dTextController syvelinIGui3dTextController { get { return null; } }
    public syvelinIGui3dLoginController syvelinIGui3dLoginController { get { return null; } }
    public syvelinIGui3dSliderController syvelinIGui3dSliderController { get { return null; } }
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

    /// <summary>
    /// The new anchor is not positioned or sized here; that happens in the next update_presentaion.
    /// </summary>
    public syvelinIGui3dAnchorPointController AddInputPort(string name, Color color) {
        syvelinGui3dAnchorPoint inst = syvelinGui3dSystem.Create3dAnchorPoint();
        inst.name = name;
        inst.syvelinController.item.mesh.color = color;
        inst.syvelinController.item.transform.parent = _baseItem.transform;
        // Gives the anchor a back reference to its owning node.
        inst.syvelinController.node = this;
        _inputs.Add(inst.syvelinController);
        return inst.syvelinController;
    }
    /// <summary>
    /// Returns the same anchor if it was in the input list and null otherwise, including for a null
    /// argument; the anchor's game object is neither destroyed nor reparented.
    /// </summary>
    public syvelinIGui3dAnchorPointController RemoveInputPort(syvelinIGui3dAnchorPointController anchor) {
        if (anchor== null) {
            return null;
        }
        if (_inputs.Remove(anchor)) {
            return anchor;
        }
        return null;
    }
    /// <summary>
    /// Any index outside 0..Count-1 returns null instead of throwing.
    /// </summary>
    public syvelinIGui3dAnchorPointController GetInputPort(int index) {
        if (index >= 0 && index < _inputs.Count) {
            return _inputs[index];
        }
        return null;
    }
    public syvelinIGui3dAnchorPointController AddOutputPort(string name, Color color) {
        syvelinGui3dAnchorPoint inst = syvelinGui3dSystem.Create3dAnchorPoint();
        inst.name = name;
        inst.syvelinController.item.mesh.color = color;
        inst.syvelinController.item.transform.parent = _baseItem.transform;
        inst.syvelinController.node = this;
        _outputs.Add(inst.syvelinController);
        return inst.syvelinController;
    }
    /// <summary>
    /// Same rules as RemoveInputPort but for the output list; an input anchor passed here is not
    /// found and gives null.
    /// </summary>
    public syvelinIGui3dAnchorPointController RemoveOutputPort(syvelinIGui3dAnchorPointController anchor) {
        if (anchor== null) {
            return null;
        }
        if (_outputs.Remove(anchor)) {
            return anchor;
        }
        return null;
    }
    public syvelinIGui3dAnchorPointController GetOutputPort(int index) {
        if (index >= 0 && index < _outputs.Count) {
            return _outputs[index];
        }
        return null;
    }
    public void Update()
    {
        update_presentaion();
    }

    /// <summary>
    /// Sets up the base item and label; the anchor lists start empty and are filled by the Add
    /// methods.
    /// </summary>
    public void onAwake(GameObject oObj)
    {
        _baseItem = new syvelinGui3dItem();
        _baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
        _baseItem.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
        _baseItem.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
        _baseItem.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);

        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.color = syvelinGui3dSystem.fontColor;
        _textItem.gameObject.transform.parent = oObj.transform;
        // The label is placed 0.01 in front of the node along local z.
        _textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
    }

    public void onDestroy() {
        _baseItem.Term();
    }

    void onScreenChanged(float w, float h) {
    }
    /// <summary>
    /// Only the anchors get the new layer; the label's layer is left unchanged here.
    /// </summary>
    void onLayerChanged(GameObject oObj, int previousLayer) {
        foreach(syvelinIGui3dAnchorPointController anchor in _inputs) {
            anchor.item.gameObject.layer = oObj.layer;
        }
        foreach(syvelinIGui3dAnchorPointController anchor in _outputs) {
            anchor.item.gameObject.layer = oObj.layer;
        }
    }
    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentaion();
    }

    /// <summary>
    /// Lays anchors out as fixed 0.1 squares spaced 0.01 apart, outside the node's left and right
    /// edges.
    /// </summary>
    void update_presentaion()
    {
        Vector3 anchorSize = new Vector3(0.1f, 0.1f, 0.0f);
        Vector3 anchorMargin = new Vector3(0.01f, 0.01f, 0.0f);
        // Inputs start at x = -(0.1 + 0.01) = -0.11, just left of the node, and each following
        // input moves 0.11 down, so the third input sits at y = -0.22.
        Vector3 pos = new Vector3(-(anchorSize.x + anchorMargin.x) , 0.0f, 0.0f);
        foreach(syvelinIGui3dAnchorPointController anchor in _inputs) {
            anchor.item.size = anchorSize;
            anchor.item.transform.localPosition = pos;
            pos.y -= anchorSize.y + anchorMargin.y;
        }
        // Outputs start 0.01 past the node's right edge at the top (y = 0), so the column moves
        // with the node's current width.
        pos.x = _baseItem.size.x + anchorMargin.x;
        pos.y = 0.0f;
        foreach(syvelinIGui3dAnchorPointController anchor in _outputs) {
            anchor.item.size = anchorSize;
            anchor.item.transform.localPosition = pos;
            pos.y -= anchorSize.y + anchorMargin.y;
        }
    }
}
