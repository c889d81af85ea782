/*
 * Runs a tabbed panel: a tab strip, driven by a list controller, sits above a content area. Each
 * content item is parented under a driver object and linked to one tab. `Init` must run first,
 * because most members use the tab-list item, the driver or the list controller it stores. When
 * the selection changes, the old tab's content is hidden and the new tab's content is shown and
 * resized. The change callback receives the linked content items, not the tabs. An optional camera
 * re-aligns the whole panel on screen changes and can stretch its height to the viewport.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dTabListController : syvelinIGui3dBaseController, syvelinIGui3dTabListController
{
	private syvelinIGui3dItem _tab3dList = null;
	private syvelinGui3dMeshText _textItem = null;
	private GameObject _driver = null;
	private Camera _alignCamera = null;
	private bool _alignCameraExend = false;
  private syvelinIGui3dListController _list_controller = null;
	private syvelinGui3dTabListOnTabChangeCallback _onTabChangeCallback = null;

  /// <summary>
  /// Maps each tab item to its content item. Only the first link for a given tab is kept; a later
  /// item for the same tab is reparented but stays active and is not recorded.
  /// </summary>
  Dictionary<syvelinIGui3dItem, syvelinIGui3dItem> _tabLinks = new Dictionary<syvelinIGui3dItem, syvelinIGui3dItem>();
  //  SCREEN CORRECTION
  private Vector2 _tabContentCanvas = Vector2.zero;
  /// <summary>
  /// Alignment used only against the attached camera, separate from the tab strip's own align mode.
  /// </summary>
  private syvelinAlignUtility.EMode _eAlignMode = syvelinAlignUtility.EMode.Center;
  
  //  LIST DRIVER
	private syvelinAlignUtility.EMode _list_eAlignMode = syvelinAlignUtility.EMode.TopLeft;
  /// <summary>
  /// Tab strip size. Its y is the strip height: added tab items are scaled by it, and it is
  /// subtracted from the content height.
  /// </summary>
  private Vector3 _list_size = Vector3.one;

  //  PUBLIC INTERFACE

  //  IMPLEMENTATION syvelinIGui3dTabListController
  //  syvelinIGui3dController Interface
  public syvelinIGui3dItem item
  {
    get { return _tab3dList; }
  }

  public syvelinIGui3dMeshText text
  {
    get { return _textItem; }
  }

  /// <summary>
  /// Every controller-kind accessor returns null except the tab-list one, which returns this, so
  /// callers can find out which kind of controller they hold.
  /// </summary>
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

  public syvelinIGui3dTextController syvelinIGui3dTextController
  {
		get { return null; }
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
    get { return this; }
  }

  public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController
  {
    get { return null; }
  }

	public syvelinIGui3dListController tabsList
	{
		get { return _list_controller; }
	}

	/// <summary>
	/// The setter moves the driver down by the strip height, so content starts below the tabs. For
	/// example, value.y = 0.5 puts the driver at (0, -0.5, 0). Because it uses the driver, it needs
	/// `Init` to have run.
	/// </summary>
	public Vector3 tabsSize
	{
    get{ return _list_size; }
    set{ 
      _list_size = value;
      _driver.transform.localPosition = new Vector3(0,-value.y,0); 
    }
	}

  /// <summary>
  /// Used as the content size only when both components are nonzero. Otherwise `update_tab_content`
  /// derives the size from the panel.
  /// </summary>
  public Vector2 tabContentCanvas
  {
    get { return _tabContentCanvas; }
    set { _tabContentCanvas = value; }
  }

	/// <summary>
	/// Only affects the strip layout in `update_list_view`, not the camera alignment.
	/// </summary>
	public syvelinAlignUtility.EMode alignMode
	{
		get { return _list_eAlignMode; }
    set { _list_eAlignMode = value;}
  }

	public Vector3 size
	{
    get{return _tab3dList.size;}
    set{ _tab3dList.size = value; }
  }


	public syvelinGui3dTabListOnTabChangeCallback onTabChangeCallback
	{
	  get{return _onTabChangeCallback;}
	  set{_onTabChangeCallback = value;}
	}

  public void AddGui3dItem( syvelinIGui3dItem oItem, float scaleY = 1 )
  {
    // Scales the item by the strip height. For example, a (2,1,0) item with strip y 0.5 and scaleY
    // 1 becomes (1,0.5,0). The list controller's current driver width is passed as the x of the
    // first vector.
    oItem.size *= _list_size.y * scaleY;
    _list_controller.AddGui3dItem( oItem, new Vector3(_list_controller.driverSize.x,0,0), oItem.size );
  }

  public void AddGui3dItem( syvelinIGui3dItem oItem, Vector3 offset, float scaleY = 1 )
  {
	// The y offset is taken from the item's unscaled height, so it must be computed before the
	// next line rescales the item.
	Vector3 oOffset = new Vector3(offset.x,oItem.size.y*_list_size.y,0);
    oItem.size *= _list_size.y * scaleY;
    // Centres the scaled item in a slot of width offset.x. For example, offset.x 3 and scaled
    // width 1 give a half-gap of 1, so oOffset.x = 2 and the position x = driverSize.x + 1.
    oOffset.x -= (offset.x-oItem.size.x)*0.5f;
    _list_controller.AddGui3dItem( oItem, new Vector3(_list_controller.driverSize.x+(offset.x-oItem.size.x)*0.5f,0,0), oOffset );
  }

  public void AddGui3dItemToTab( syvelinIGui3dItem oItem, syvelinIGui3dItem oTab )
  {
    // Content is placed under the driver at z -0.1, in front of the panel. A newly linked item
    // stays hidden until its tab is selected.
    oItem.gameObject.transform.parent = _driver.transform;
    oItem.gameObject.transform.localPosition = new Vector3(0,0,-0.1f);
    if(_tabLinks.ContainsKey(oTab)==false)
    {
      _tabLinks.Add( oTab, oItem );
      oItem.gameObject.SetActive(false);
    }
  }

  public syvelinIGui3dItem Get3dItemTab( syvelinIGui3dItem oTab )
  {
    syvelinIGui3dItem oItem = null;
    // Returns null for a null tab or a tab with no linked content.
    if(oTab!=null && _tabLinks.ContainsKey(oTab)==true)
    {
      oItem = _tabLinks[oTab];
    }
    return oItem;
  }
    
	public void AttachAlignCamera( Camera oCamera, syvelinAlignUtility.EMode eMode, bool extend = false )
  {
		_alignCamera = oCamera; _eAlignMode = eMode; _alignCameraExend = extend;
		// Re-aligns at once using the camera's pixel size. A null camera only clears the alignment
		// state.
		if(_alignCamera!=null) { onScreenChanged( _alignCamera.pixelWidth, _alignCamera.pixelHeight ); }
  }

	public Camera DetachAlignCamera()
  {
		// Returns the previous camera and leaves the panel where the last alignment put it.
		Camera oCamera = _alignCamera;
		_alignCamera = null;
		return oCamera;
  }
  
  public void ForceUpdate()
  {
		// Recomputes the tab strip size, for example after the panel size or align mode changes.
		update_list_view();
  }

  //  IMPLEMENTATION

  public void Init( syvelinIGui3dItem oTabList, GameObject oDriver, syvelinIGui3dListController oTabs )
  {
    // Must be called before any property or method that touches the panel, driver or list
    // controller. The caption text is placed just in front at z -0.01.
    _tab3dList = oTabList;
    _textItem = new syvelinGui3dMeshText();
    _textItem.Init();
    _textItem.color = syvelinGui3dSystem.fontColor;
    _textItem.gameObject.transform.parent = oTabList.transform;
    _textItem.gameObject.transform.localPosition = new Vector3(0,0,-0.01f);
    _driver = oDriver;
    _list_controller = oTabs;
  }

  public void onTabSelectionChange(syvelinIGui3dItem selected, syvelinIGui3dItem lost)
  {
    // Hides the lost tab's content before showing the selected one. If both are the same tab, it
    // ends up active and resized.
    syvelinIGui3dItem old = null;
    if(lost!=null && _tabLinks.ContainsKey(lost))
    {
      syvelinIGui3dItem oTab = _tabLinks[lost];
      oTab.gameObject.SetActive(false);
      old = oTab;
    }
    syvelinIGui3dItem current = null;
    if(selected!=null && _tabLinks.ContainsKey(selected))
    {
      syvelinIGui3dItem oTab = _tabLinks[selected];
      oTab.gameObject.SetActive(true);
      update_tab_content(oTab);
      current = oTab;
    }
    if(_onTabChangeCallback!=null)
    {
  		// Arguments are the controller, then the new and old content items. Either is null when
  		// its tab has no linked content.
  		_onTabChangeCallback( this, current, old  );
    }  
  }

	public void onScreenChanged(float w, float h)
  {
		if(_alignCamera!=null)
		{
			// Moves the whole panel to the screen position computed from its bounds and the camera
			// align mode.
			Vector3 vPos = syvelinAlignUtility.ObjectBoundsToScreen( _eAlignMode, _alignCamera, _tab3dList.gameObject.transform.position, _tab3dList.bounds );
			_tab3dList.gameObject.transform.position = vPos;

			if(_alignCameraExend==true)
			{
			  Vector3 vTOP_LEFT = _alignCamera.ViewportToWorldPoint( new Vector3( 0, 0, 0 ) );
			  Vector3 vBOTTOM_RIGHT = _alignCamera.ViewportToWorldPoint( new Vector3( 1, 1, 0 ) );
			  // vDELTA.y is the world-space height between the viewport's (0,0) and (1,1) points.
			  // In TopLeft mode the panel takes that height and keeps its mesh width and depth.
			  Vector3 vDELTA = vBOTTOM_RIGHT - vTOP_LEFT;
        switch(_eAlignMode)
        {
          case syvelinAlignUtility.EMode.TopLeft: { size = new Vector3( _tab3dList.mesh.size.x, vDELTA.y, _tab3dList.mesh.size.z ); _tab3dList.mesh.Update(); } break;
          default:
          Debug.LogError("MUST BE IMPLEMENTED");
          break;
        }
			}
		}
  }

  //  HELPER

  private void update_tab_content( syvelinIGui3dItem oItem )
  {
    // Uses the canvas if both parts are set. Otherwise the content gets the panel width and the
    // panel height minus the strip height: for example, panel (4,3) and strip y 0.5 give
    // (4,2.5,0).
    Vector3 vSIZE = Vector3.zero;
    if( _tabContentCanvas.x!=0 && _tabContentCanvas.y!=0 )
    {
      vSIZE = _tabContentCanvas;
    }
    else
    {
      vSIZE.x = _tab3dList.size.x;
      vSIZE.y = _tab3dList.size.y - _list_size.y;
    }
    oItem.size = vSIZE;
  }
	
	private void update_list_view()
	{
    // Keeps the strip height, flattens z, and in TopLeft mode stretches the width to the full
    // panel width.
    Vector3 vDriverSize = _list_size;
    vDriverSize.z = 0;
    switch(_list_eAlignMode)
    {
			case syvelinAlignUtility.EMode.TopLeft: 
      {
        vDriverSize.x = _tab3dList.size.x;
      } 
      break;
      
      default:
      Debug.LogError("MUST BE IMPLEMENTED");
      break;
    }
		_list_controller.size = vDriverSize;
	}
}
