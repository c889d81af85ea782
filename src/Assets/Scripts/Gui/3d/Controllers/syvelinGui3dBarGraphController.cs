/*
 * Shows a value as a bar inside a 3d GUI item, with a text mesh and a bar mesh placed as children
 * of the item's object. onAwake creates both children, subscribes to the item's screen, layer and
 * size callbacks, and runs a first layout. Each layout copies the item's size to the text and to
 * the bar and then places the bar for the current value. A change to value places the bar again
 * right away, while changes to min or max only show up at the next layout or the next value
 * change.
 */
using UnityEngine;

public class syvelinGui3dBarGraphController : syvelinIGui3dBaseController, syvelinIGui3dBarGraphController
{
	//---------------------
	// members
	//
	private syvelinGui3dItem			_baseItem 			= null;
	private syvelinGui3dMeshText		_textItem 			= null;
	private syvelinGui3dMeshBarGraph	_barGraphItem 		= null;

	/// <summary>
	/// The range defaults to 0..1, so a value is read on that scale until min and max are set.
	/// </summary>
	private float								_min	= 0;
	private float								_value	= 0;
	private float								_max	= 1.0f;
	
	//---------------------
	// methods
	//
	
	// syvelin properties
	public syvelinIGui3dItem						item							{ get { return _baseItem; } }
	public syvelinIGui3dMeshText					text							{ get { return _textItem; } }
	
	public syvelinIGui3dBackgroundController		syvelinIGui3dBackgroundController	{ get { return null; } }
	public syvelinIGui3dBarGraphController			syvelinIGui3dBarGraphController		{ get { return this; } }
	public syvelinIGui3dNodeController				syvelinIGui3dNodeController			{ get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController			{ get { return null; } }
	public syvelinIGui3dButtonController			syvelinIGui3dButtonController		{ get { return null; } }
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

	public syvelinIGui3dMeshBarGraph				meshBarGraph					{ get { return _barGraphItem; } }
		
	/// <summary>
	/// Setting min or max stores the bound without moving the bar; the bar uses the new bound the
	/// next time update_value runs.
	/// </summary>
	public float min
	{
		get{ return this._min; }
		set{ this._min = value;}
	}
	public float max
	{
		get{ return this._max; }
		set{ this._max = value;}
	}
	public float value
	{
		get{ return this._value; }
		set 
		{ 
			// Assigning the same value again returns early, which skips an update of the bar.
			if (value != this._value)
			{
				this._value = value;
				update_value();
			}
		}
	}
	
	/// <summary>
	/// Public so that the owner can force a full layout, for example after changing min or max.
	/// </summary>
	public void Update()
	{
		this.update_presentation();
	}
	
	public void onAwake(GameObject oObj)
	{
		this._baseItem = new syvelinGui3dItem();
		this._baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		this._baseItem.mesh.isEmpty = true;
		this._baseItem.onScreenChangedCallback	+= onScreenChanged;		
		this._baseItem.onLayerChangedCallback	+= onLayerChanged;
		this._baseItem.onSizeChangedCallback	+= onSizeChanged;

        //--------------------------------------
		this._textItem = new syvelinGui3dMeshText();
		this._textItem.Init();
		this._textItem.color					= syvelinGui3dSystem.fontColor;
		this._textItem.gameObject.transform.parent= oObj.transform;
		this._textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
		//--------------------------------------
		this._barGraphItem = new syvelinGui3dMeshBarGraph();
		this._barGraphItem.Init();
		this._barGraphItem.color				= syvelinGui3dSystem.backgroundColor;
		this._barGraphItem.gameObject.transform.parent= oObj.transform;
		// The bar sits at z -0.02 and the text at -0.01, which keeps the two meshes at distinct
		// depths in front of the item's plane.
		this._barGraphItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.02f);
		
		// The first layout makes the bar reflect the default value before any value is set.
		this.update_presentation();
	}
	public void onDestroy() 
	{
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
		// Both children follow the item's layer, so they stay on the layer the item is rendered
		// on.
		this._barGraphItem.gameObject.layer = this._textItem.gameObject.layer = oObj.layer;	
	}
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		this.update_presentation();
	}

	void update_value()
	{
		// The bar's position is the value normalised over _min.._max by
		// syvelinMathUtility.NormalizedValueInRange, cast to float; clamping and the case of min
		// equal to max are decided by that helper.
		this._barGraphItem.SetPosition((float)syvelinMathUtility.NormalizedValueInRange(this._value, this._min, this._max));
	}
	void update_presentation()
	{
		this._textItem.containerSize		= this._baseItem.size;
		this._textItem.Update();
		
		// The sizes are set before update_value so that the bar's position is applied to the
		// resized bar.
		this._barGraphItem.size				= this._baseItem.size;
		this._barGraphItem.Update();

		this.update_value();
	}
}
