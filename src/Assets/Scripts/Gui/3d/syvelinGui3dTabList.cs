/*
 * Tab-list widget. Awake binds its item to the BoxCollider the factory added, creates a child
 * driver object and a child non-viewport list for the tabs, and hands both to the controller. Tab
 * selection changes, screen resizes and enable events are forwarded to the controller; layer
 * changes are copied onto the tab list.
 */
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dTabList : MonoBehaviour
{
	private syvelinGui3dList _tabs;
	private GameObject _driver;
	private syvelinGui3dItem _gui3d = new syvelinGui3dItem();
	private syvelinGui3dTabListController _controller = new syvelinGui3dTabListController();

	public syvelinIGui3dItem syvelinIGui3dItem
	{
		get
		{
			return _gui3d;
		}
	}
	public syvelinIGui3dTabListController syvelinIGui3dTabListController
	{
		get
		{
			return _controller;
		}
	}
	private void Awake()
	{
		base.useGUILayout = false;
		_gui3d.Init(base.gameObject, base.GetComponent<BoxCollider>(), _controller);
		_gui3d.onScreenChangedCallback += new syvelinOnScreenChangedCallback(this.syvelin_OnScreenChanged);
		_gui3d.onLayerChangedCallback += new syvelinOnLayerChangedCallback(this.syvelin_OnLayerChanged);
		_driver = new GameObject("syvelinGui3dDriver");
		// The driver takes the item's layer as it is during Awake, before Create3dTabList assigns
		// the final layer. Only the tab list follows later layer changes.
		_driver.layer = _gui3d.layer;
		_driver.transform.parent = base.transform;
		_tabs = syvelinGui3dSystem.Create3dList(false);
		_tabs.name = "tabs";
		_tabs.transform.parent = base.transform;
		_tabs.syvelinIGui3dListController.onSelectionChangeCallback += new syvelinOnSelectionChangeCallback(this.syvelin_OnTabSelectionChange);
		_controller.Init(_gui3d, _driver, _tabs.syvelinIGui3dListController);
		_controller.tabsSize = new Vector3(1f, 0.1f, 0f);
		_controller.ForceUpdate();
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
	public void OnDestroy()
	{
		_gui3d.Term();
	}
	private void OnEnable()
	{
		// Each time the widget is enabled, the controller is laid out for the current screen size.
		_controller.onScreenChanged(global::syvelin.Unity.syvelinSystem.width, global::syvelin.Unity.syvelinSystem.height);
	}
	private void syvelin_OnTabSelectionChange(syvelinIGui3dItem selected, syvelinIGui3dItem lost)
	{
		_controller.onTabSelectionChange(selected, lost);
	}
	private void syvelin_OnScreenChanged(float w, float h)
	{
		_controller.onScreenChanged(w, h);
	}
	private void syvelin_OnLayerChanged(global::UnityEngine.GameObject oObj, int previousLayer)
	{
		_tabs.syvelinIGui3dItem.layer = oObj.layer;
	}
}
