/*
 * Builds an anchor-point GUI item that has a text mesh child and a hidden two-point line, which is
 * shown while the item is dragged and drawn from the item's bounds centre to the current hit
 * point. onAwake must run before any callback can fire, because it creates the item, the text and
 * the line, and then subscribes to the item's screen, layer, size and drag callbacks. Those
 * callbacks keep the text and line on the item's layer, resize them with the item, and move the
 * line's end point during a drag. Of the role accessors, only the anchor-point one returns this.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dAnchorPointController : syvelinIGui3dBaseController, syvelinIGui3dAnchorPointController
{
	//---------------------
	// members
	//
	private syvelinGui3dItem						_baseItem 			= null;
	private syvelinGui3dMeshText					_textItem 			= null;

	/// <summary>
	/// Created in create_line as a child of the base item's transform; it stays inactive except
	/// between drag start and drag end.
	/// </summary>
	private GameObject							_line =null;
	private LineRenderer						_lineRender = null;
	
	private syvelinIGui3dNodeController				_node = null;
	private syvelinIGui3dAnchorPointController		_anchorSource = null;
	private List<syvelinIGui3dAnchorPointController>_anchorPoints=new List<syvelinIGui3dAnchorPointController>();
		
	//---------------------
	// methods
	//
	
	// syvelin properties
	public syvelinIGui3dItem						item							{ get { return _baseItem; } }
	public syvelinIGui3dMeshText					text							{ get { return _textItem; } }
	
	/// <summary>
	/// Of these role accessors, only the anchor-point one returns this; each other role is null, so
	/// a caller holding the base controller can test for its role without a cast.
	/// </summary>
	public syvelinIGui3dBackgroundController		syvelinIGui3dBackgroundController	{ get { return null; } }
	public syvelinIGui3dBarGraphController			syvelinIGui3dBarGraphController		{ get { return null; } }
	public syvelinIGui3dNodeController				syvelinIGui3dNodeController			{ get { return null; } }
	public syvelinIGui3dAnchorPointController		syvelinIGui3dAnchorPointController	{ get { return this; } }
	public syvelinIGui3dButtonController			syvelinIGui3dButtonController		{ get { return null; } }
	public syvelinIGui3dTextController				syvelinIGui3dTextController			{ get { return null; } }
	public syvelinIGui3dLoginController				syvelinIGui3dLoginController		{ get { return null; } }
	public syvelinIGui3dSliderController			syvelinIGui3dSliderController		{ get { return null; } }
	public syvelinIGui3dTunerController				syvelinIGui3dTunerController		{ get { return null; } }
	public syvelinIGui3dTunerWeekController			syvelinIGui3dTunerWeekController	{ get { return null; } }
	public syvelinIGui3dButtonsBoxController		syvelinIGui3dButtonsBoxController	{ get { return null; } }
	public syvelinIGui3dDimmerController			syvelinIGui3dDimmerController		{ get { return null; } }
	public syvelinIGui3dMessageBoxController		syvelinIGui3dMessageBoxController	{ get { return null; } }
	public syvelinIGui3dImageSnapshotController		syvelinIGui3dImageSnapshotController{get{return null;}}
	public syvelinIGui3dColorController				syvelinIGui3dColorController		{get{return null;}}
	public syvelinIGui3dListController				syvelinIGui3dListController			{get{return null;}}
	public syvelinIGui3dTabListController			syvelinIGui3dTabListController		{get{return null;}}
	public syvelinIGui3dVideoStreamController		syvelinIGui3dVideoStreamController	{get{return null;}}

	/// <summary>
	/// Stores whatever reference it is given, null included; no link to the node is made here.
	/// </summary>
	public syvelinIGui3dNodeController				node
	{
		get{ return this._node; }
		set{ this._node = value;}
	}
	public syvelinIGui3dAnchorPointController		anchorSource
	{
		get{ return this._anchorSource; }
		set{ this._anchorSource = value;}
	}

	/// <summary>
	/// The base item is initialised first because create_line parents the line under the item's
	/// transform, so creating the line earlier would fail.
	/// </summary>
	public void onAwake(GameObject oObj)
	{
		this._baseItem = new syvelinGui3dItem();
		this._baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		this._baseItem.onScreenChangedCallback	+= onScreenChanged;		
		this._baseItem.onLayerChangedCallback	+= onLayerChanged;
		this._baseItem.onSizeChangedCallback	+= onSizeChanged;
		
		this._baseItem.selectionCallbacks.onDragStartCallback += onDragStart;
		this._baseItem.selectionCallbacks.onDragCallback += onDrag;
		this._baseItem.selectionCallbacks.onDragEndCallback += onDragEnd;
		//--------------------------------------
		this._textItem = new syvelinGui3dMeshText();
		this._textItem.Init();
		this._textItem.color = syvelinGui3dSystem.fontColor;
		this._textItem.gameObject.transform.parent = oObj.transform;
		// The small negative local z keeps the text off the item's own plane.
		this._textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
		
		create_line();
	}

	/// <summary>
	/// Only the base item is terminated here; the text and line objects are children of the item's
	/// object and are not touched directly.
	/// </summary>
	public void onDestroy() 
	{
		this._baseItem.Term();
	}
	
	//--------------
	void onScreenChanged(float w, float h)
	{

	}
	/// <summary>
	/// Copying the item's layer to both children keeps them on the same layer as the item, so a
	/// camera culling by that layer still draws them.
	/// </summary>
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
		this._textItem.gameObject.layer = this._line.layer = oObj.layer;	
	}
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		this.update_presentaion();
	}
	/// <summary>
	/// The start point is written in world space because the renderer uses world space. Until the
	/// first onDrag, the end point keeps its previous value, which is zero before any drag.
	/// </summary>
	void onDragStart(syvelinSelectionManager.SelectionData oData)
	{
		this._lineRender.SetPosition(0, this._baseItem.bounds.center);
		this._line.SetActive(true);

		 
	}
	/// <summary>
	/// The hit point's z is replaced by the item's centre z so that the line lies in the item's
	/// plane; for example, a hit at (2, 1, 5) with the centre at z 0 gives an end point of (2, 1,
	/// 0).
	/// </summary>
	void onDrag(syvelinSelectionManager.SelectionData oData)
	{
		Vector3 hitPoint = oData.selectionManager.syvelinHitInfo.point;
		hitPoint.z = this._baseItem.bounds.center.z;
		this._lineRender.SetPosition( 1, hitPoint);

	}
	void onDragEnd(syvelinSelectionManager.SelectionData oData)
	{
		this._line.SetActive(false);

	}
	void update_presentaion()
	{
		this._textItem.containerSize = this._baseItem.size;
		this._textItem.Update();

		// The line width is 30% of the item's height at both ends; for example, a height of 0.5
		// gives a width of 0.15.
		float lineSize = this._baseItem.size.y*0.3f;
		this._lineRender.SetWidth(lineSize, lineSize);
	}
	void create_line()
	{
		this._line = new GameObject();
		this._line.name = "line";
		this._line.transform.parent = this._baseItem.transform;
		this._line.transform.localPosition = new Vector3(0, 0, 0.1f);
		
		// Sets up a line renderer with two vertices, both at the origin, that uses world-space
		// positions, casts and receives no shadows, and starts inactive.
		this._lineRender = this._line.AddComponent<LineRenderer>();
		this._lineRender.material = syvelinGui3dSystem.materialRgbaUV;
		// Clears the texture slot _Texture0 on the line's material.
		this._lineRender.material.SetTexture("_Texture0", null);
		
		this._lineRender.castShadows = false;
		this._lineRender.receiveShadows = false;
		this._lineRender.useWorldSpace = true;
		
		this._lineRender.SetVertexCount(2);
		this._lineRender.SetPosition(0, Vector3.zero);
		this._lineRender.SetPosition(1, Vector3.zero);
		
		this._line.SetActive(false);
	}
}
