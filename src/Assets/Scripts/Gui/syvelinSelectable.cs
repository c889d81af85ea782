/*
 * Relays selection events. When the component is enabled, syvelinOnSelctionManager calls the
 * selection callback. If parentNotify is set, it also passes the same data to the parent object's
 * syvelinSelectable through that component's parent-notify callback.
 */
using UnityEngine;

public class syvelinSelectable : MonoBehaviour {

	// CALLBACK
	public delegate void syvelinOnSelection(syvelinSelectionManager.SelectionData oData);

	private syvelinOnSelection _onSelecitonCallBack; 

	public delegate void syvelinOnParentNotify(syvelinSelectionManager.SelectionData oData);

	private syvelinOnParentNotify _onParentNotifyCallBack;

	bool _parentNotify;


	public syvelinOnSelection onSelectionCallBack { set {_onSelecitonCallBack = value;} get { return _onSelecitonCallBack;} }
	public syvelinOnParentNotify onParentNotify { set {_onParentNotifyCallBack = value;} get { return _onParentNotifyCallBack;} }

	public bool parentNotify { set {_parentNotify = value;} get { return _parentNotify;} }
	
	// Use this for initialization
	void Awake () {
	
	}
	
	public void syvelinOnSelctionManager(syvelinSelectionManager.SelectionData oData)
	{
		if(!enabled)
		{
			return;
		}
		// callback scripting support
		if(_onSelecitonCallBack != null)
		{
			_onSelecitonCallBack(oData);
		}
	
		// Only the direct parent is called, and the parent's own parentNotify flag is not read, so
		// the relay stops after one level.
		if(_parentNotify && transform.parent!=null)
		{
			syvelinSelectable oSelectable = transform.parent.GetComponent<syvelinSelectable>();
			if(oSelectable!=null && oSelectable._onParentNotifyCallBack!=null)
			{
				oSelectable._onParentNotifyCallBack(oData);
			}
		}


	}
}
