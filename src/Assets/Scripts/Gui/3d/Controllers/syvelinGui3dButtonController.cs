/*
 * Wraps a 3d GUI item as a button by relaying the item's selection events (down, up, lost click
 * and clicked) to four optional delegates. Each delegate receives this controller rather than the
 * selection data. onAwake creates the base item, subscribes to its screen, layer, size and
 * selection callbacks, and adds a text mesh as a child. Screen and size changes resize the text to
 * the item, and a layer change moves the text to the item's layer. Each delegate slot holds one
 * value that assignment replaces, so a second assignment replaces the first handler instead of
 * adding to it.
 */
using UnityEngine;

public class syvelinGui3dButtonController : syvelinIGui3dBaseController, syvelinIGui3dButtonController
{
	//---------------------
	// members
	//
	private syvelinGui3dItem			_baseItem 			= null;
	private syvelinGui3dMeshText		_textItem 			= null;

	/// <summary>
	/// These start out null; a null slot makes the matching event do nothing.
	/// </summary>
	private	syvelinButtonOnDownCallback			_onDownCallback = null;
	private	syvelinButtonOnUpCallback			_onUpCallback = null;
	private	syvelinButtonOnLostCallback			_onLostCallback = null;
	private	syvelinButtonOnClickedCallback		_onClickedCallback = null;

	//---------------------
	// methods
	//
	
	// syvelin properties
	public syvelinIGui3dItem						item							{ get { return _baseItem; } }
	public syvelinIGui3dMeshText					text							{ get { return _textItem; } }
	
	public syvelinIGui3dBackgroundController		syvelinIGui3dBackgroundController	{ get { return null; } }
	public syvelinIGui3dBarGraphController			syvelinIGui3dBarGraphController		{ get { return null; } }
	public syvelinIGui3dNodeController				syvelinIGui3dNodeController			{ get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController			{ get { return null; } }
	public syvelinIGui3dButtonController			syvelinIGui3dButtonController		{ get { return this;} }
	public syvelinIGui3dTextController				syvelinIGui3dTextController			{ get { return null; } }
	public syvelinIGui3dLoginController				syvelinIGui3dLoginController		{ get { return null; } }
	public syvelinIGui3dSliderController			syvelinIGui3dSliderController		{ get { return null; } }
	public syvelinIGui3dTunerController				syvelinIGui3dTunerController		{ get { return null; } }
	public syvelinIGui3dTunerWeekController			syvelinIGui3dTunerWeekController	{ get { return null; } }
	public syvelinIGui3dButtonsBoxController			syvelinIGui3dButtonsBoxController	{ get { return null; } }
	public syvelinIGui3dDimmerController			syvelinIGui3dDimmerController		{ get { return null; } }
	public syvelinIGui3dMessageBoxController		syvelinIGui3dMessageBoxController	{ get { return null; } }
	public syvelinIGui3dImageSnapshotController		syvelinIGui3dImageSnapshotController{get{return null;}}
	public syvelinIGui3dColorController				syvelinIGui3dColorController		{get{return null;}}
	public syvelinIGui3dListController				syvelinIGui3dListController			{get{return null;}}
	public syvelinIGui3dTabListController			syvelinIGui3dTabListController		{get{return null;}}
	public syvelinIGui3dVideoStreamController		syvelinIGui3dVideoStreamController	{get{return null;}}

	/// <summary>
	/// The setter assigns rather than combines, so each new value replaces the handler held before
	/// it; assigning null turns the event off.
	/// </summary>
	public syvelinButtonOnDownCallback				onDownCallback					
	{ 
		set{ this._onDownCallback = value;} 
		get{ return this._onDownCallback; } 
	}
	public syvelinButtonOnUpCallback				onUpCallback				
	{ 
		set{ this._onUpCallback = value;} 
		get{ return this._onUpCallback; } 
	}
	public syvelinButtonOnLostCallback				onLostCallback				
	{ 
		set{ this._onLostCallback = value;} 
		get{ return this._onLostCallback; } 
	}
	public syvelinButtonOnClickedCallback			onClickedCallback					
	{ 
		set{ this._onClickedCallback = value;} 
		get{ return this._onClickedCallback; } 
	}

	public void onAwake(GameObject oObj)
	{
		this._baseItem = new syvelinGui3dItem();
		this._baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		this._baseItem.onScreenChangedCallback	+= onScreenChanged;		
		this._baseItem.onLayerChangedCallback	+= onLayerChanged;
		this._baseItem.onSizeChangedCallback	+= onSizeChanged;
		//--------------------------------------
		this._baseItem.selectionCallbacks.onDownCallback		+= onB_Down;
		this._baseItem.selectionCallbacks.onUpCallback			+= onB_Up;
		this._baseItem.selectionCallbacks.onLostClickCallback	+= onB_LostClick;
		this._baseItem.selectionCallbacks.onClickedCallback		+= onB_Clicked;
		//--------------------------------------
		this._textItem = new syvelinGui3dMeshText();
		this._textItem.Init();
		this._textItem.color = syvelinGui3dSystem.fontColor;
		this._textItem.gameObject.transform.parent = oObj.transform;
		// The text sits at local z -0.01, just off the item's plane.
		this._textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
	}
	public void onDestroy() 
	{
		// Only the base item is terminated; the delegates stay assigned.
		this._baseItem.Term();
	}
	
	//--------------
	void onScreenChanged(float w, float h)
	{
		this._textItem.containerSize = this._baseItem.size;
		this._textItem.Update();
	}
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
		// Keeps the text on the item's layer so that the text is rendered wherever the item is
		// rendered.
		this._textItem.gameObject.layer = oObj.layer;	
	}
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		this._textItem.containerSize = this._baseItem.size;
		this._textItem.Update();
	}

	
	///------------
	void onB_Down(syvelinSelectionManager.SelectionData oData) 
	{
		if (this._onDownCallback != null)
			this._onDownCallback(this);
	}
	void onB_Up(syvelinSelectionManager.SelectionData oData) 
	{
		if (this._onUpCallback != null)
			this._onUpCallback(this);
	}
	/// <summary>
	/// Relayed from the item's onLostClickCallback to onLostCallback.
	/// </summary>
	void onB_LostClick(syvelinSelectionManager.SelectionData oData)
	{
		if (this._onLostCallback != null)
			this._onLostCallback(this);
	}
	/// <summary>
	/// A click is relayed only if a handler is assigned; if none is, the event is ignored.
	/// </summary>
	void onB_Clicked(syvelinSelectionManager.SelectionData oData) 
	{
		if (this._onClickedCallback != null)
			this._onClickedCallback(this);
	}
}
