/*
 * Creates a background item from a base item and a text mesh child placed just in front of it, and
 * of the role accessors only the background one returns this. Unlike the other controllers, it
 * subscribes to no screen, layer or size callbacks. As a result, the text's container size and
 * layer are not updated by this class after onAwake.
 */
using UnityEngine;

public class syvelinGui3dBackgroundController : syvelinIGui3dBaseController, syvelinIGui3dBackgroundController
{
	//---------------------
	// members
	//
	private syvelinGui3dItem		_baseItem 			= null;
	/// <summary>
	/// Created in onAwake; until then, both item and text return null.
	/// </summary>
	private syvelinGui3dMeshText	_textItem 			= null;
		
	//---------------------
	// methods
	//
	
	// syvelin properties
	public syvelinIGui3dItem				item							{ get { return _baseItem; } }
	public syvelinIGui3dMeshText			text							{ get { return _textItem; } }
	
	/// <summary>
	/// This is the only role accessor that returns this; every other role accessor returns null.
	/// </summary>
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController	{ get { return this; } }
	public syvelinIGui3dBarGraphController	syvelinIGui3dBarGraphController		{ get { return null; } }
	public syvelinIGui3dNodeController		syvelinIGui3dNodeController			{ get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController			{ get { return null; } }
	public syvelinIGui3dButtonController	syvelinIGui3dButtonController		{ get { return null; } }
	public syvelinIGui3dTextController		syvelinIGui3dTextController			{ get { return null; } }
	public syvelinIGui3dLoginController		syvelinIGui3dLoginController		{ get { return null; } }
	public syvelinIGui3dSliderController	syvelinIGui3dSliderController		{ get { return null; } }
	public syvelinIGui3dTunerController		syvelinIGui3dTunerController		{ get { return null; } }
	public syvelinIGui3dTunerWeekController	syvelinIGui3dTunerWeekController	{ get { return null; } }
	public syvelinIGui3dButtonsBoxController	syvelinIGui3dButtonsBoxController{ get { return null; } }
	public syvelinIGui3dDimmerController		syvelinIGui3dDimmerController	{ get { return null; } }
	public syvelinIGui3dMessageBoxController	syvelinIGui3dMessageBoxController	{ get { return null; } }
	public syvelinIGui3dImageSnapshotController		syvelinIGui3dImageSnapshotController{get{return null;}}
	public syvelinIGui3dColorController				syvelinIGui3dColorController		{get{return null;}}
	public syvelinIGui3dListController				syvelinIGui3dListController			{get{return null;}}
	public syvelinIGui3dTabListController			syvelinIGui3dTabListController		{get{return null;}}
	public syvelinIGui3dVideoStreamController		syvelinIGui3dVideoStreamController	{get{return null;}}


	public void onAwake(GameObject oObj)
	{
		this._baseItem = new syvelinGui3dItem();
		// The BoxCollider is fetched from oObj and passed to the item as it is; whether oObj has
		// one is decided by whoever builds the object.
		this._baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		//--------------------------------------
		this._textItem = new syvelinGui3dMeshText();
		this._textItem.Init();
		this._textItem.color = syvelinGui3dSystem.fontColor;
		this._textItem.gameObject.transform.parent = oObj.transform;
		this._textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
	}
	/// <summary>
	/// Only the base item is terminated; the text child is not released here.
	/// </summary>
	public void onDestroy() 
	{
		this._baseItem.Term();
	}
}
