/*
 * Lets the user pick a colour from a textured colour map or from fixed white and black buttons,
 * and shows the chosen colour half-transparent on the widget's background. Pointer down, move and
 * click events on the map raycast into its texture and pass the sampled colour to set_color, which
 * stores it in _color and fires the change callback; pointer down and up also fire their own
 * callbacks with the current colour. onAwake must run first, as it creates the background, the
 * title, the three buttons and the map's mesh collider, and update_presentation then lays them out
 * from the background's size.
 */
using UnityEngine;

public class syvelinGui3dColorController: syvelinIGui3dBaseController, syvelinIGui3dColorController
{
	private syvelinGui3dItem _baseItem = null;
	private syvelinGui3dMeshText _textItem = null;

	private syvelinIGui3dButtonController _colorMap = null;
	private syvelinIGui3dButtonController _colorWhite = null;
	private syvelinIGui3dButtonController _colorBlack = null;
	/// <summary>
	/// Unity fills RaycastHit.textureCoord only for hits on a MeshCollider, and update_hit_color
	/// needs those coordinates to sample the map.
	/// </summary>
	private MeshCollider _colorMapCollider = null;

	/// <summary>
	/// Last picked colour with its own alpha; the background shows it at alpha 0.5.
	/// </summary>
	private Color _color = Color.black;

	/// <summary>
	/// Down and up fire only from the map's pointer events, bracketing a drag; the plain change
	/// callback fires on every set_color, including SetColor and the white and black buttons.
	/// </summary>
	private syvelinColorOnChangeCallback _onColorChangeUpCallBack = null;
	private syvelinColorOnChangeCallback _onColorChangeDownCallBack = null;
	private syvelinColorOnChangeCallback _onColorChangeCallBack = null;

	#region implemented abstract members of syvelinIGui
	public syvelinIGui3dItem item { get { return _baseItem; } }
	public syvelinIGui3dMeshText text { get { return _textItem; } }

	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
	public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return null; } }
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

	public syvelinIGui3dColorController syvelinIGui3dColorController { get { return this; } }

	public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }
	#endregion

	public syvelinIGui3dButtonController white { get { return _colorWhite; } }
	public syvelinIGui3dButtonController black { get { return _colorBlack; } }

	/// <summary>
	/// Goes through set_color, so it also tints the background and fires onChangeCallback.
	/// </summary>
	public void SetColor(Color color)
	{
		set_color(color);
	}

	public Color GetColor()
	{
		return _color;
	}
		
	public syvelinColorOnChangeCallback onChangeUpCallback { get { return _onColorChangeUpCallBack; } set { _onColorChangeUpCallBack = value; } }
	public syvelinColorOnChangeCallback onChangeDownCallback { get { return _onColorChangeDownCallBack; } set { _onColorChangeDownCallBack = value; } }
	public syvelinColorOnChangeCallback onChangeCallback { get { return _onColorChangeCallBack; } set { _onColorChangeCallBack = value; } }

	public void onAwake(GameObject oObj)
	{
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
			
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_baseItem.mesh.Update();

		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();

		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;

		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = new Vector3(0, 0, -0.01f);

		syvelinGui3dButton oBColorMap = syvelinGui3dSystem.Create3dButton();
		oBColorMap.name = "_colorMap";
		this._colorMapCollider = oBColorMap.gameObject.AddComponent<MeshCollider>();
		this._colorMapCollider.isTrigger = true;
		oBColorMap.transform.parent = oObj.transform;
		oBColorMap.transform.localPosition = new Vector3(0, 0, -0.01f);
		this._colorMap = oBColorMap.syvelinController;
		this._colorMap.item.isInteractive = false;
		this._colorMap.item.selectable.enabled = true;
		this._colorMap.item.mesh.color = Color.white;
		this._colorMap.item.mesh.texture = syvelinGui3dSystem.colorMapTexture;
		// Clicks, presses and drags on the map all resample the colour under the pointer; release
		// only reports the last one.
		this._colorMap.item.selectionCallbacks.onClickedCallback += colormap_on_clicked;
		this._colorMap.item.selectionCallbacks.onDownCallback += colormap_on_down;
		this._colorMap.item.selectionCallbacks.onUpCallback += colormap_on_up;
		this._colorMap.item.selectionCallbacks.onMoveCallback += colormap_on_move;

		syvelinGui3dButton oBtnColorWhite = syvelinGui3dSystem.Create3dButton();
		oBtnColorWhite.name = "_colorWhite";
		oBtnColorWhite.transform.parent = oObj.transform;
		oBtnColorWhite.transform.localPosition = new Vector3(0, 0, -0.01f);
		this._colorWhite = oBtnColorWhite.syvelinController;
		this._colorWhite.item.mesh.color = Color.white;
		this._colorWhite.onClickedCallback += colorwhite_on_clicked;

		syvelinGui3dButton oBtnColorBlack = syvelinGui3dSystem.Create3dButton();
		oBtnColorBlack.name = "_colorBlack";
		oBtnColorBlack.transform.parent = oObj.transform;
		oBtnColorBlack.transform.localPosition = new Vector3(0, 0, -0.01f);
		this._colorBlack = oBtnColorBlack.syvelinController;
		this._colorBlack.item.mesh.color = Color.black;
		this._colorBlack.onClickedCallback += colorblack_on_clicked;

		update_presentation();
	}

	public void onDestroy()
	{
		_baseItem.Term();
	}

	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}

	/// <summary>
	/// Sets the layer on the child GameObjects directly so the title and all three buttons render
	/// and are picked on the widget's layer.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		GameObject goTitle = this._textItem.gameObject;
		int goLayer = oObj.layer;
		_colorBlack.item.gameObject.layer = goLayer;
		_colorWhite.item.gameObject.layer = goLayer;
		_colorMap.item.gameObject.layer = goLayer;
		goTitle.layer = goLayer;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}


	private void colorwhite_on_clicked(syvelinIGui3dButtonController oBtn)
	{
		set_color(Color.white);
	}

	private void colorblack_on_clicked(syvelinIGui3dButtonController oBtn)
	{
		set_color(Color.black);
	}

	private void colormap_on_clicked(syvelinSelectionManager.SelectionData oData)
	{
		update_hit_color(oData.selectionManager.syvelinHitInfo);
	}

	/// <summary>
	/// Samples before calling the down callback, so it receives the colour under the press point
	/// rather than the previous one.
	/// </summary>
	private void colormap_on_down(syvelinSelectionManager.SelectionData oData)
	{
		update_hit_color(oData.selectionManager.syvelinHitInfo);

		if (_onColorChangeDownCallBack != null) {
			_onColorChangeDownCallBack(_color);
		}
	}

	/// <summary>
	/// Does not sample; it reports whatever colour the last down, move or click left in _color.
	/// </summary>
	private void colormap_on_up(syvelinSelectionManager.SelectionData oData)
	{
		if (_onColorChangeUpCallBack != null) {
			_onColorChangeUpCallBack(_color);
		}
	}

	private void colormap_on_move(syvelinSelectionManager.SelectionData oData)
	{
		update_hit_color(oData.selectionManager.syvelinHitInfo);
	}

	/// <summary>
	/// Color is a struct, so lowering value.a after storing it affects only the background tint;
	/// _color and the callback keep the full alpha. Picking opaque red stores (1,0,0,1) but paints
	/// (1,0,0,0.5).
	/// </summary>
	private void set_color(Color value)
	{
		_color = value;
		value.a = 0.5f;
		_baseItem.mesh.color = value;

		if (_onColorChangeCallBack != null) {
			_onColorChangeCallBack(_color);
		}
	}

	/// <summary>
	/// Hits on any object other than the map are ignored. GetPixelBilinear takes the hit's UV
	/// coordinates in the 0–1 range and blends the nearest texels, so dragging gives smooth colours
	/// rather than texel steps.
	/// </summary>
	private void update_hit_color(RaycastHit oHit)
	{
		if (oHit.transform.gameObject == this._colorMap.item.gameObject)
		{
			set_color(this._colorMap.item.mesh.texture.GetPixelBilinear(oHit.textureCoord.x, oHit.textureCoord.y));
		}
	}

	/// <summary>
	/// Layout requested while the widget's object is inactive is skipped and waits for the next
	/// screen or size change.
	/// </summary>
	private void update_presentation()
	{
		if (!_baseItem.gameObject.activeSelf)
			return;
			
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();

		// Half the corner radius is the spacing unit; the map is inset ten units on the left and
		// gets the width minus twenty, that is 5r of margin on each side.
		float fSpacing = _baseItem.mesh.cornerRadius * 0.5f;
		float fMargin = 0.01f;

		Vector3 szColorMap = new Vector3( _baseItem.size.x - fSpacing * 20, _baseItem.size.y * 0.7f, 0.0f);
		Vector3 pstColorMap = new Vector3(fSpacing * 10, -_textItem.textBounds.size.y, -0.01f);

		this._colorMap.item.size = szColorMap;
		this._colorMap.item.transform.localPosition = pstColorMap;

		// Clearing sharedMesh before assigning the resized mesh makes the collider rebuild from it
		// instead of keeping the collision shape from before the resize.
		_colorMapCollider.sharedMesh = null;
		_colorMapCollider.sharedMesh = _colorMap.item.mesh.mesh;

		// White and black share one row 0.01 below the map, each half the map width minus 0.01
		// wide and 20% of the widget height tall. With a 2×1 widget and r = 0.1 the map is 1.0
		// wide at x 0.5; white spans 0.5 to 0.99 and black 1.01 to 1.5, so the pair lines up with
		// both map edges.
		pstColorMap.y += -(fMargin + szColorMap.y);
		szColorMap.x = szColorMap.x * 0.5f - fMargin;
		szColorMap.y = _baseItem.size.y * 0.2f;
		_colorWhite.item.size = szColorMap;
		_colorWhite.item.transform.localPosition = pstColorMap;

		pstColorMap.x += (szColorMap.x + fMargin * 2);
		_colorBlack.item.size = szColorMap;
		_colorBlack.item.transform.localPosition = pstColorMap;


	}
}
