/*
 * MonoBehaviour that sets up a list on its own Gui3d item. In Awake it creates a child
 * "syvelinGui3dDriver" object at the local origin, with its own selection callbacks and
 * selectable, and a "cursor" background under that driver. It then passes the item, the driver and
 * the cursor item to the list controller. Presses and drags on either the list's collider or the
 * driver go to the same handlers, which move the driver and notify the controller. Update and
 * LateUpdate are forwarded every frame.
 */
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dList : MonoBehaviour
{
	private GameObject _driver;
	private syvelinGui3dBackground _cursor;
	private syvelinGui3dItem _gui3d = new syvelinGui3dItem();
	private syvelinGui3dListController _controller = new syvelinGui3dListController();

	public syvelinIGui3dItem syvelinIGui3dItem
	{
		get
		{
			return _gui3d;
		}
	}
	public syvelinIGui3dListController syvelinIGui3dListController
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
		syvelinSelectionCallbacks callbacks = _gui3d.selectionCallbacks;
		callbacks.onDownCallback += this.syvelin_OnDown;
		callbacks.onUpCallback += this.syvelin_OnUp;
		callbacks.onDragStartCallback += this.syvelin_OnDragStart;
		callbacks.onDragCallback += this.syvelin_OnDrag;
		callbacks.onDragEndCallback += this.syvelin_OnDragEnd;
		_driver = new GameObject("syvelinGui3dDriver");
		// The driver starts on the list's layer; later layer changes reach it through
		// syvelin_OnLayerChanged.
		_driver.layer = _gui3d.layer;
		_driver.transform.parent = base.transform;
		_driver.transform.localPosition = Vector3.zero;
		syvelinSelectionCallbacks driverCallbacks = new syvelinSelectionCallbacks(_driver);
		driverCallbacks.onDownCallback += this.syvelin_OnDown;
		driverCallbacks.onUpCallback += this.syvelin_OnUp;
		driverCallbacks.onDragStartCallback += this.syvelin_OnDragStart;
		driverCallbacks.onDragCallback += this.syvelin_OnDrag;
		driverCallbacks.onDragEndCallback += this.syvelin_OnDragEnd;
		// Events the driver's selectable passes on through onParentNotify are parsed by the
		// driver's own callbacks, which reach the same handlers as the list's.
		_driver.AddComponent<syvelinSelectable>().onParentNotify += driverCallbacks.ParseBroadcast;
		_cursor = syvelinGui3dSystem.Create3dBackground();
		_cursor.name = "cursor";
		_cursor.transform.parent = _driver.transform;
		_controller.Init(_gui3d, _driver, _cursor.syvelinController.item);
	}
	private void Start()
	{
	}
	private void Update()
	{
		_controller.Update();
	}
	private void LateUpdate()
	{
		_controller.LateUpdate();
	}
	public void OnDestroy()
	{
		_gui3d.Term();
	}
	/// <summary>
	/// Sends the current screen size each time the list is enabled, not only when a change event
	/// arrives.
	/// </summary>
	private void OnEnable()
	{
		_controller.onScreenChanged(global::syvelin.Unity.syvelinSystem.width, global::syvelin.Unity.syvelinSystem.height);
	}
	private void syvelin_OnScreenChanged(float w, float h)
	{
		_controller.onScreenChanged(w, h);
	}
	/// <summary>
	/// Copies the new layer to the driver, the cursor and every item in controller.children, so
	/// they keep matching the list.
	/// </summary>
	private void syvelin_OnLayerChanged(global::UnityEngine.GameObject oObj, int previousLayer)
	{
		_driver.layer = oObj.layer;
		_cursor.syvelinController.item.layer = oObj.layer;
		foreach (syvelinIGui3dItem each in _controller.children)
		{
			each.layer = oObj.layer;
		}
	}
	private void syvelin_OnDown(syvelinSelectionManager.SelectionData oData)
	{
		// Drag state is started from the press before the controller hears onDown.
		_controller.draggable.ParseBegin(oData, _driver.transform);
		_controller.onDown();
	}
	private void syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
	{
		_controller.onUp();
	}
	private void syvelin_OnDragStart(syvelinSelectionManager.SelectionData oData)
	{
		_controller.onDragStart();
	}
	private void syvelin_OnDrag(syvelinSelectionManager.SelectionData oData)
	{
		_controller.draggable.ParseDrag(oData, _driver.transform);
		// Only the driver moves, carrying the cursor and whatever else is parented under it; the
		// list's own item stays in place.
		_driver.transform.position = _controller.draggable.position;
		_controller.onDrag();
	}
	private void syvelin_OnDragEnd(syvelinSelectionManager.SelectionData oData)
	{
		_controller.draggable.ParseEnd(oData, _driver.transform);
		_controller.onDragEnd();
	}
}
