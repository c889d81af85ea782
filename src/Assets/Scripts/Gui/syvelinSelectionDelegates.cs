/*
 * Callback shapes for selection changes between two items, per-event selection data and raycast
 * hits.
 */
using UnityEngine;

public delegate void syvelinOnSelectionChangeCallback(syvelinIGui3dItem selected, syvelinIGui3dItem lost);
public delegate void syvelinOnSelectionManageCallBack(syvelinSelectionManager.SelectionData oData);
public delegate void syvelinOnSelectionManageHitCallBack(RaycastHit hit);
