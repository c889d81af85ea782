/*
 * Static GUI context for 3D widgets. Init builds a root object, the main orthographic camera with
 * its selection manager, and a hidden modal region and message box. The widget factories then
 * create each widget as a child of that root, with a 1×1 BoxCollider, a default color and a layer.
 * Styling lives in static fields that Init and the factories copy at creation time, so SetSkin or
 * the setters only reach objects built afterwards. Init must run before any factory,
 * ShowMessageBox or ShowModalRegionUnder, because these dereference the root, camera, selection
 * manager, modal region and message box that Init creates.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dSystem
{
	/// <summary>
	/// ShowMessageBox reads this on every call, so a change takes effect the next time the box is
	/// shown.
	/// </summary>
	public static syvelinAlignUtility.EMode messageBoxAlign
	{
		get
		{
			return _messageBoxAlign;
		}
		set
		{
			_messageBoxAlign = value;
		}
	}
	public static Color colorEmpty
	{
		get
		{
			return _colorEmpty;
		}
		set
		{
			_colorEmpty = value;
		}
	}
	public static Color modalRegionColor
	{
		get
		{
			return _modalRegionColor;
		}
		set
		{
			_modalRegionColor = value;
		}
	}
	public static Color fontColor
	{
		get
		{
			return _fontColor;
		}
		set
		{
			_fontColor = value;
		}
	}
	public static Color selectionFontColor
	{
		get
		{
			return _selectionFontColor;
		}
		set
		{
			_selectionFontColor = value;
		}
	}
	public static Color cursorColor
	{
		get
		{
			return _cursorColor;
		}
		set
		{
			_cursorColor = value;
		}
	}
	public static Color selectionColor
	{
		get
		{
			return _selectionColor;
		}
		set
		{
			_selectionColor = value;
		}
	}
	public static Color backgroundColor
	{
		get
		{
			return _backgroundColor;
		}
		set
		{
			_backgroundColor = value;
		}
	}
	/// <summary>
	/// Init copies cameraColor and cameraTexture onto the main camera's background only once.
	/// Setting them after Init does not change the camera already built.
	/// </summary>
	public static Color cameraColor
	{
		get
		{
			return _cameraColor;
		}
		set
		{
			_cameraColor = value;
		}
	}
	public static Texture2D cameraTexture
	{
		get
		{
			return _cameraTexture;
		}
		set
		{
			_cameraTexture = value;
		}
	}
	public static Color backgroundColorWidget
	{
		get
		{
			return _backgroundColorWidget;
		}
		set
		{
			_backgroundColorWidget = value;
		}
	}
	public static float cornerRadiusWidget
	{
		get
		{
			return _cornerRadiusWidget;
		}
		set
		{
			_cornerRadiusWidget = value;
		}
	}
	public static int cornerResolutionWidget
	{
		get
		{
			return _cornerResolutionWidget;
		}
		set
		{
			_cornerResolutionWidget = value;
		}
	}
	/// <summary>
	/// These offsets are fixed by their field initializers because there are no setters.
	/// </summary>
	public static float layerOffsetWidget
	{
		get
		{
			return _layerOffsetWidget;
		}
	}
	public static float layerOffsetHighlight
	{
		get
		{
			return _layerOffsetHighlight;
		}
	}
	public static float buttonLayerDist
	{
		get
		{
			return _buttonLayerDist;
		}
	}
	public static Texture2D defaultBackgroundTexture
	{
		get
		{
			return _defaultBackgroundTexture;
		}
	}
	public static Texture2D colorMapTexture
	{
		get
		{
			return _colorMapTexture;
		}
	}
	public static float fadeTime
	{
		get
		{
			return _fadeTime;
		}
		set
		{
			_fadeTime = value;
		}
	}
	/// <summary>
	/// With null, a static root object is created. Otherwise the caller's object becomes the root
	/// that every widget and camera built later is parented to.
	/// </summary>
	public static void Init(GameObject oParent = null)
	{
		if (oParent == null)
		{
			_parent = new GameObject("syvelinGuiScene");
			_parent.isStatic = true;
		}
		else
		{
			_parent = oParent;
		}
		_materialColorUV = Resources.Load<Material>("syvelin/materials/syvelin_cg_color_uv");
		_materialRgbaUV = Resources.Load<Material>("syvelin/materials/syvelin_cg_rgba_uv");
		_materialBorder = Resources.Load<Material>("syvelin/materials/syvelin_cg_gui_border");
		_font = Resources.Load<Font>("syvelin/fonts/" + _fontName);
		_fontMaterial = Resources.Load<Material>("syvelin/materials/syvelin_cg_text");
		// The text material takes its glyph texture from the material stored beside the font under
		// the same name, bound to the shader's _Texture0 slot.
		Material material = Resources.Load<Material>("syvelin/fonts/" + _fontName);
		_fontMaterial.SetTexture("_Texture0", material.mainTexture);
		_colorMapTexture = Resources.Load<Texture2D>("syvelin/textures/rgb");
		// CreateMainCamera builds the camera only if none exists yet, so a repeated Init reuses
		// it. It is parented to the root only after it is built.
		CreateMainCamera();
		_mainCamera.transform.parent = _parent.transform;
		// The background takes the current static camera color and texture, so SetSkin must come
		// before Init for a skin's camera look to apply.
		_mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.color = _cameraColor;
		_mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.texture = _cameraTexture;
		// The selection manager lives on the main camera's object. Create3dPerspectiveCamera
		// registers viewports with it, so it must exist first.
		_selectionManager = _mainCamera.gameObject.AddComponent<syvelinSelectionManager>();
		// Create3dBackground uses _parent and assigns _backgroundColor, so the root must be set
		// before this call. The color is then replaced with the modal color.
		_modalRegion = Create3dBackground();
		_modalRegion.name = "_modalRegion";
		_modalRegion.syvelinController.item.mesh.color = _modalRegionColor;
		_modalRegion.gameObject.SetActive(false);
		// Clicks on the dimming region are routed to onFocusModalRegion.
		_modalRegion.syvelinController.item.selectionCallbacks.onClickedCallback = new syvelinSelectionCallbacks.syvelinOnClickedCallback(onFocusModalRegion);
		_messageBox = Create3dMessageBox();
		_messageBox.name = "_messageBox";
		// The box is placed one unit along z from the camera. It is updated once while still
		// active, so its layout exists before it is hidden.
		_messageBox.transform.position = new Vector3(0f, 0f, _mainCamera.transform.position.z + 1f);
		_messageBox.syvelinController.Update();
		_messageBox.gameObject.SetActive(false);
	}
	/// <summary>
	/// Only Hiqoo and Eve have branches; Quadera leaves every value unchanged. Hiqoo never sets
	/// _fontColorPlaceholder, so applying Eve and then Hiqoo keeps Eve's gray placeholder color.
	/// </summary>
	public static void SetSkin(ESkin eSkin)
	{
		if (eSkin == ESkin.Hiqoo)
		{
			messageBoxAlign = syvelinAlignUtility.EMode.BottomCenter;
			_defaultBackgroundTexture = Resources.Load<Texture2D>("syvelin/textures/app/hiqoo/backgrounds/bg_01");
			_cameraColor = Color.white;
			_cameraTexture = _defaultBackgroundTexture;
			_backgroundColor = new Color(1f, 1f, 1f, 0.8f);
			_backgroundColorWidget = new Color(1f, 1f, 1f, 0.8f);
			_selectionColor = new Color(1f, 0.6f, 0f, 0.6f);
			_fontColor = new Color(0f, 0f, 0f, 1f);
			_selectionFontColor = new Color(1f, 1f, 1f, 1f);
		}
		else if (eSkin == ESkin.Eve)
		{
			// Color32 converts to floats by dividing each channel by 255: (55, 194, 255) becomes
			// about (0.216, 0.761, 1.0). The selection color below keeps that hue with alpha 0.8.
			Color eveColor = new Color32(55, 194, byte.MaxValue, byte.MaxValue);
			messageBoxAlign = syvelinAlignUtility.EMode.BottomCenter;
			// Eve has no background texture, so the camera background shows only the gray color.
			_defaultBackgroundTexture = null;
			_cameraColor = Color.gray;
			_cameraTexture = _defaultBackgroundTexture;
			_backgroundColor = new Color(0.1f, 0.1f, 0.1f, 1f);
			_backgroundColorWidget = Color.black;
			_selectionColor = new Color(eveColor.r, eveColor.g, eveColor.b, 0.8f);
			_fontColor = Color.white;
			_selectionFontColor = Color.black;
			_fontColorPlaceholder = Color.gray;
		}
	}
	/// <summary>
	/// Reuses the single message box built by Init. Its texts and button mask are overwritten, its
	/// size is fixed at 1.5 by 0.3, and it is aligned to the screen with messageBoxAlign. The first
	/// button is selected before Update lays the box out.
	/// </summary>
	public static void ShowMessageBox(string strBody, bool bShowModalRegion = false, int buttonMask = 0, string left = "", string center = "", string right = "", syvelinMessageBoxOnButtonCallback buttonCallback = null)
	{
		_messageBox.gameObject.SetActive(true);
		syvelinIGui3dMessageBoxController syvelinController = _messageBox.syvelinController;
		syvelinController.enableButtonsMask = buttonMask;
		syvelinController.text.text = strBody;
		syvelinController.buttonLeft.text.text = left;
		syvelinController.buttonCenter.text.text = center;
		syvelinController.buttonRight.text.text = right;
		syvelinController.item.size = new Vector3(1.5f, 0.3f, 0f);
		syvelinController.item.AlignToScreen(_messageBoxAlign);
		syvelinController.selectedButton = 0;
		syvelinController.onButtonCallback = buttonCallback;
		syvelinController.Update();
		if (bShowModalRegion)
		{
			// The region is shown with hide-on-focus off and no callback, so clicks around the box
			// don't dismiss it. Only HideMessageBox(true) removes it.
			ShowModalRegionUnder(_messageBox.syvelinController.item, false, false, null);
		}
	}
	public static void HideMessageBox(bool bHideModalRegion = false)
	{
		_messageBox.gameObject.SetActive(false);
		// The handler is released together with the box, so the hidden controller keeps no
		// reference to the caller's callback.
		_messageBox.syvelinController.onButtonCallback = null;
		if (bHideModalRegion)
		{
			HideModalRegion();
		}
	}
	/// <summary>
	/// The hide-on-focus flag and the callback are single shared statics. Each call replaces what
	/// the previous call set, even with null.
	/// </summary>
	public static void ShowModalRegionUnder(syvelinIGui3dItem oItem, bool bHideOnFocus = true, bool bTrasparent = false, syvelinModalRegionFocusCallback callback = null)
	{
		_modalRegionExitOnFocus = bHideOnFocus;
		_modalRegion.gameObject.SetActive(true);
		_modalRegion.syvelinController.item.mesh.isTrasparent = bTrasparent;
		Vector3 syvelinCameraWorldViewDelta = _mainCamera.syvelinCameraWorldViewDelta;
		// The region's top-left corner is aligned to the screen's top-left through the main
		// camera. Its size is then set to the camera's world view extent with z zeroed, so it
		// spans the whole view.
		Vector3 v3Position = syvelinAlignUtility.ObjectBoundsToScreen(syvelinAlignUtility.EMode.TopLeft, _mainCamera.syvelinCamera, _modalRegion.transform.position, _modalRegion.collider.bounds);
		// Adding 0.001 to oItem's z keeps the region at its own depth instead of coplanar with the
		// item it sits under.
		v3Position.z = oItem.gameObject.transform.position.z + 0.001f;
		_modalRegion.gameObject.transform.position = v3Position;
		syvelinCameraWorldViewDelta.z = 0f;
		_modalRegion.syvelinController.item.size = syvelinCameraWorldViewDelta;
		_modalRegionCallback = callback;
	}
	public static void HideModalRegion()
	{
		_modalRegion.gameObject.SetActive(false);
	}
	/// <summary>
	/// Runs on a click on the region. The region is hidden only if the last ShowModalRegionUnder
	/// asked for that. The callback is then run and cleared, so each callback fires at most once
	/// even when the region stays visible.
	/// </summary>
	private static void onFocusModalRegion(syvelinSelectionManager.SelectionData oData)
	{
		if (_modalRegionExitOnFocus)
		{
			HideModalRegion();
		}
		if (_modalRegionCallback != null)
		{
			_modalRegionCallback();
		}
		_modalRegionCallback = null;
	}
	public static Font font
	{
		get
		{
			return _font;
		}
	}
	public static string fontName
	{
		get
		{
			return _fontName;
		}
	}
	public static Material fontMaterial
	{
		get
		{
			return _fontMaterial;
		}
	}
	public static TextAnchor fontAnchor
	{
		get
		{
			return _fontAnchor;
		}
	}
	public static FontStyle fontStyle
	{
		get
		{
			return _fontStyle;
		}
	}
	public static FontStyle fontStylePlaceholder
	{
		get
		{
			return _fontStylePlaceholder;
		}
	}
	public static Color fontColorStatic
	{
		get
		{
			return _fontColorStatic;
		}
	}
	public static Color fontColorPlaceholder
	{
		get
		{
			return _fontColorPlaceholder;
		}
	}
	public static float fontSize
	{
		get
		{
			return _fontSize;
		}
	}
	public static float fontResolution
	{
		get
		{
			return _fontResolution;
		}
	}
	public static char fontPasswordChar
	{
		get
		{
			return _fontPasswordChar;
		}
	}
	public static int layerID
	{
		get
		{
			return _layerID;
		}
	}
	public static Material materialColorUV
	{
		get
		{
			return _materialColorUV;
		}
	}
	public static Material materialRgbaUV
	{
		get
		{
			return _materialRgbaUV;
		}
	}
	public static Material materialBorder
	{
		get
		{
			return _materialBorder;
		}
	}
	public static float borderSize
	{
		get
		{
			return _borderSize;
		}
	}
	public static Color borderColor
	{
		get
		{
			return _borderColor;
		}
	}
	public static float cornerRadius
	{
		get
		{
			return _cornerRadius;
		}
	}
	public static int cornerResolution
	{
		get
		{
			return _cornerResolution;
		}
	}
	public static Color innerBorderColor
	{
		get
		{
			return _innerBorderColor;
		}
	}
	public static Color fieldColor
	{
		get
		{
			return _fieldColor;
		}
	}
	public static syvelinGui3dOrthogonalCamera mainCamera
	{
		get
		{
			return _mainCamera;
		}
	}
	/// <summary>
	/// Valid only after Init. The orthographic and crop cameras copy this depth.
	/// </summary>
	public static float mainCameraDepth
	{
		get
		{
			return _mainCamera.camera.depth;
		}
	}
	public static syvelinSelectionManager mainSelectionManager
	{
		get
		{
			return _selectionManager;
		}
	}
	/// <summary>
	/// The camera is built on layer _layerID with size 1, and the existing instance is returned on
	/// later calls.
	/// </summary>
	private static syvelinGui3dOrthogonalCamera CreateMainCamera()
	{
		if (_mainCamera == null)
		{
			_mainCamera = syvelinBuilder.BuildGuiOrthographicCamera(_layerID, 1f);
			_mainCamera.name = "syvelinGuiMainCamera";
		}
		return _mainCamera;
	}
	public static Camera Create3dOrthographicCamera()
	{
		int layer = _layerID;
		// Viewport layers count down from _viewportID (30) while it is at least _layerID -
		// _maxViewports (31 - 20 = 11). That hands out layers 30 down to 11, twenty in all. Once
		// the counter reaches 10, every later request falls back to the shared layer 31. The
		// counter is shared with Create3dPerspectiveCamera and viewport lists, and it never counts
		// back up.
		if (_viewportID >= _layerID - _maxViewports)
		{
			layer = _viewportID;
			_viewportID--;
		}
		Camera camera = syvelinFactory.CreateCamera("syvelinOrthographicCamera");
		camera.transform.position = Vector3.zero;
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		// Clearing only depth keeps what was already drawn, so this camera's layer renders over
		// it.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.backgroundColor = Color.black;
		camera.rect = new Rect(0f, 0f, 1f, 1f);
		camera.depth = mainCameraDepth;
		camera.useOcclusionCulling = false;
		// The camera renders only its own layer; for example, layer 30 gives mask 1 << 30. That
		// bit is removed from Camera.main, so the scene camera stops drawing the same objects.
		if (layer > -1)
		{
			camera.gameObject.layer = layer;
			camera.cullingMask = 1 << layer;
			if (Camera.main != null)
			{
				Camera.main.cullingMask &= ~camera.cullingMask;
			}
		}
		camera.gameObject.transform.parent = _parent.transform;
		return camera;
	}
	public static syvelinGui3dPerspectiveCamera Create3dPerspectiveCamera(bool bUnderGui = true)
	{
		Camera camera = syvelinFactory.CreateCamera("syvelinPerspectiveCamera");
		GameObject gameObject = camera.gameObject;
		int layer = _layerID;
		if (_viewportID >= _layerID - _maxViewports)
		{
			layer = _viewportID;
			_viewportID--;
		}
		// Parenting comes first, so the -10 z offset is relative to the GUI root.
		gameObject.transform.parent = _parent.transform;
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		camera.rect = new Rect(0f, 0f, 1f, 1f);
		syvelinGui3dPerspectiveCamera oPerspectiveCamera = gameObject.AddComponent<syvelinGui3dPerspectiveCamera>();
		// The layer is applied through the component's item, not set on the camera object here.
		oPerspectiveCamera.syvelinIGui3dItem.layer = layer;
		// Depth is fixed at 0 under the GUI or 2 above it, rather than copied from mainCameraDepth
		// as the orthographic cameras do.
		camera.depth = (!bUnderGui) ? 2 : 0;
		_selectionManager.syvelinRegisterViewport(camera);
		return oPerspectiveCamera;
	}
	public static syvelinGui3dTabList Create3dTabList(bool bViewport = false)
	{
		int layer = _layerID;
		// Only viewport tab lists draw a layer from the shared countdown; the others stay on layer
		// 31.
		if (bViewport && _viewportID >= _layerID - _maxViewports)
		{
			layer = _viewportID;
			_viewportID--;
		}
		GameObject gameObject = new GameObject("syvelinGui3dTabList");
		gameObject.transform.parent = _parent.transform;
		// The collider is added before the component because AddComponent runs the component's
		// Awake at once, and Awake looks up its BoxCollider there, as syvelinGui3dTabList does.
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dTabList oTabList = gameObject.AddComponent<syvelinGui3dTabList>();
		oTabList.syvelinIGui3dItem.mesh.color = _backgroundColor;
		// The layer is assigned after Awake has run, which raises the item's layer-change callback
		// for children built in Awake.
		oTabList.syvelinIGui3dItem.layer = layer;
		return oTabList;
	}
	public static syvelinGui3dList Create3dList(bool bViewport = false)
	{
		int layer = _layerID;
		if (bViewport && _viewportID >= _layerID - _maxViewports)
		{
			layer = _viewportID;
			_viewportID--;
		}
		GameObject gameObject = new GameObject("syvelinGui3dList");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dList oList = gameObject.AddComponent<syvelinGui3dList>();
		oList.syvelinIGui3dItem.mesh.color = _backgroundColor;
		oList.syvelinIGui3dItem.layer = layer;
		// A viewport list gets its own orthographic camera, set up the same way as in
		// Create3dOrthographicCamera and restricted to the list's layer. The camera is handed to
		// the list controller as its crop camera.
		if (bViewport)
		{
			Camera camera = syvelinFactory.CreateCamera("syvelinGui3dListCameraCrop");
			camera.transform.position = Vector3.zero;
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			camera.clearFlags = CameraClearFlags.Depth;
			camera.backgroundColor = Color.black;
			camera.rect = new Rect(0f, 0f, 1f, 1f);
			camera.depth = mainCameraDepth;
			camera.useOcclusionCulling = false;
			if (layer > -1)
			{
				camera.gameObject.layer = layer;
				camera.cullingMask = 1 << layer;
				if (Camera.main != null)
				{
					Camera.main.cullingMask &= ~camera.cullingMask;
				}
			}
			camera.gameObject.transform.parent = _parent.transform;
			oList.syvelinIGui3dListController.AttachCropCamera(camera);
		}
		return oList;
	}
	/// <summary>
	/// Init also uses this to build the modal region.
	/// </summary>
	public static syvelinGui3dBackground Create3dBackground()
	{
		GameObject gameObject = new GameObject("syvelinGui3dBackground");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dBackground oBackground = gameObject.AddComponent<syvelinGui3dBackground>();
		oBackground.syvelinController.item.mesh.color = _backgroundColor;
		oBackground.syvelinController.item.layer = layerID;
		return oBackground;
	}
	public static syvelinGui3dNode Create3dNode()
	{
		GameObject gameObject = new GameObject("syvelinGui3dNode");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dNode oNode = gameObject.AddComponent<syvelinGui3dNode>();
		oNode.syvelinController.item.mesh.color = _backgroundColor;
		oNode.syvelinController.item.layer = layerID;
		return oNode;
	}
	public static syvelinGui3dAnchorPoint Create3dAnchorPoint()
	{
		GameObject gameObject = new GameObject("syvelinGui3dAnchorPoint");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dAnchorPoint oAnchorPoint = gameObject.AddComponent<syvelinGui3dAnchorPoint>();
		oAnchorPoint.syvelinController.item.mesh.color = _backgroundColor;
		oAnchorPoint.syvelinController.item.layer = layerID;
		return oAnchorPoint;
	}
	public static syvelinGui3dText Create3dText()
	{
		GameObject gameObject = new GameObject("syvelinGui3dText");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dText oText = gameObject.AddComponent<syvelinGui3dText>();
		oText.syvelinController.item.mesh.color = _backgroundColor;
		// Text defaults are copied from the static font settings. Update applies them at once,
		// leaving an empty label with an empty placeholder.
		syvelinIGui3dMeshText text = oText.syvelinController.text;
		text.fontSize = _fontSize;
		text.fontResolution = _fontResolution;
		text.color = _fontColor;
		text.colorPlaceholder = _fontColorPlaceholder;
		text.textPlaceholder = string.Empty;
		text.text = string.Empty;
		text.Update();
		oText.syvelinController.item.layer = layerID;
		return oText;
	}
	public static syvelinGui3dButton Create3dButton()
	{
		GameObject gameObject = new GameObject("syvelinGui3dButton");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dButton oButton = gameObject.AddComponent<syvelinGui3dButton>();
		oButton.syvelinController.item.mesh.color = _backgroundColor;
		syvelinIGui3dMeshText text = oButton.syvelinController.text;
		// Button labels are centered, not editable and never masked as passwords.
		text.anchor = TextAnchor.MiddleCenter;
		text.editable = false;
		text.password = false;
		text.fontSize = _fontSize;
		text.fontResolution = _fontResolution;
		text.color = _fontColor;
		text.colorPlaceholder = _fontColorPlaceholder;
		text.textPlaceholder = string.Empty;
		text.text = string.Empty;
		text.Update();
		oButton.syvelinController.item.layer = layerID;
		return oButton;
	}
	public static syvelinGui3dSlider Create3dSlider()
	{
		GameObject gameObject = new GameObject("syvelinGui3dSlider");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dSlider oSlider = gameObject.AddComponent<syvelinGui3dSlider>();
		oSlider.syvelinController.item.mesh.color = _backgroundColor;
		oSlider.syvelinController.item.layer = layerID;
		return oSlider;
	}
	public static syvelinGui3dDimmer Create3dDimmer()
	{
		GameObject gameObject = new GameObject("syvelinGui3dDimmer");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dDimmer oDimmer = gameObject.AddComponent<syvelinGui3dDimmer>();
		oDimmer.syvelinController.item.mesh.color = _backgroundColor;
		oDimmer.syvelinController.item.layer = layerID;
		return oDimmer;
	}
	public static syvelinGui3dMessageBox Create3dMessageBox()
	{
		GameObject gameObject = new GameObject("syvelinGui3dmessageBox");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		// This and the factories after it set no default color here, only the layer.
		syvelinGui3dMessageBox oMessageBox = gameObject.AddComponent<syvelinGui3dMessageBox>();
		oMessageBox.syvelinController.item.layer = layerID;
		return oMessageBox;
	}
	public static syvelinGui3dVideoStream Create3dVideoStream()
	{
		GameObject gameObject = new GameObject("syvelinGui3dVideoStream");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dVideoStream oVideoStream = gameObject.AddComponent<syvelinGui3dVideoStream>();
		oVideoStream.syvelinController.item.layer = layerID;
		return oVideoStream;
	}
	public static syvelinGui3dTuner Create3dTuner()
	{
		GameObject gameObject = new GameObject("syvelinGui3dTuner");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dTuner oTuner = gameObject.AddComponent<syvelinGui3dTuner>();
		oTuner.syvelinController.item.layer = layerID;
		return oTuner;
	}
	public static syvelinGui3dTunerWeek Create3dTunerWeek()
	{
		GameObject gameObject = new GameObject("syvelinGui3dTunerWeek");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dTunerWeek oTunerWeek = gameObject.AddComponent<syvelinGui3dTunerWeek>();
		oTunerWeek.syvelinController.item.layer = layerID;
		return oTunerWeek;
	}
	public static syvelinGui3dButtonsBox Create3dButtonsBox()
	{
		GameObject gameObject = new GameObject("syvelinGui3dButtonsBox");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dButtonsBox oButtonsBox = gameObject.AddComponent<syvelinGui3dButtonsBox>();
		oButtonsBox.syvelinController.item.layer = layerID;
		return oButtonsBox;
	}
	public static syvelinGui3dBarGraph Create3dBarGraph()
	{
		GameObject gameObject = new GameObject("syvelinGui3dBarGraph");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dBarGraph oBarGraph = gameObject.AddComponent<syvelinGui3dBarGraph>();
		oBarGraph.syvelinController.item.layer = layerID;
		return oBarGraph;
	}
	public static syvelinGui3dColor Create3dColor()
	{
		GameObject gameObject = new GameObject("syvelinGui3dColor");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dColor oColor = gameObject.AddComponent<syvelinGui3dColor>();
		oColor.syvelinController.item.layer = layerID;
		return oColor;
	}
	public static syvelinGui3dLogin Create3dLogin()
	{
		GameObject gameObject = new GameObject("syvelinGui3dLogin");
		gameObject.transform.parent = _parent.transform;
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1f, 1f, 0f);
		syvelinGui3dLogin oLogin = gameObject.AddComponent<syvelinGui3dLogin>();
		oLogin.syvelinController.item.layer = layerID;
		return oLogin;
	}
	/// <summary>
	/// 31 is the highest of Unity's 32 layers. It is the shared GUI layer and the top of the
	/// viewport layer range.
	/// </summary>
	private static int _layerID = 31;
	private static GameObject _parent = null;
	private static syvelinGui3dOrthogonalCamera _mainCamera = null;
	private static syvelinGui3dBackground _modalRegion = null;
	private static bool _modalRegionExitOnFocus = false;
	private static syvelinModalRegionFocusCallback _modalRegionCallback = null;
	private static syvelinSelectionManager _selectionManager = null;
	private static syvelinGui3dMessageBox _messageBox = null;
	private static syvelinAlignUtility.EMode _messageBoxAlign = syvelinAlignUtility.EMode.Center;
	/// <summary>
	/// Fully transparent black.
	/// </summary>
	private static Color _colorEmpty = new Color(0f, 0f, 0f, 0f);
	private static Color _modalRegionColor = new Color(0f, 0f, 0f, 0.8f);
	private static Color _fontColor = new Color(0f, 0f, 0f, 1f);
	private static Color _selectionFontColor = new Color(1f, 1f, 1f, 1f);
	private static Color _cursorColor = new Color(0f, 0f, 0f, 1f);
	private static Color _selectionColor = new Color(1f, 0.6f, 0f, 0.6f);
	private static Color _backgroundColor = new Color(1f, 1f, 1f, 0.8f);
	private static Color _cameraColor = Color.white;
	private static Texture2D _cameraTexture = null;
	private static Color _backgroundColorWidget = new Color(1f, 1f, 1f, 0.8f);
	private static float _cornerRadiusWidget = 0.02f;
	private static int _cornerResolutionWidget = 6;
	private static float _layerOffsetWidget = 0.01f;
	private static float _layerOffsetHighlight = 0.05f;
	private static float _buttonLayerDist = 0.01f;
	private static Texture2D _defaultBackgroundTexture = null;
	private static Texture2D _colorMapTexture = null;
	private static float _fadeTime = 1f;
	private static Font _font = null;
	private static string _fontName = "syvelinDefault";
	private static Material _fontMaterial = null;
	private static TextAnchor _fontAnchor = TextAnchor.MiddleLeft;
	private static FontStyle _fontStyle = FontStyle.Normal;
	private static FontStyle _fontStylePlaceholder = FontStyle.Italic;
	private static Color _fontColorStatic = new Color32(150, 150, 150, byte.MaxValue);
	private static Color _fontColorPlaceholder = new Color32(150, 150, 150, byte.MaxValue);
	private static float _fontSize = 0.05f;
	private static float _fontResolution = 0.5f;
	private static char _fontPasswordChar = '●';
	private static Color _fieldColor = new Color(0f, 0f, 0f, 0.8f);
	private static Color _innerBorderColor = new Color(0f, 0f, 1f, 1f);
	private static Color _borderColor = new Color(0f, 0f, 1f, 0f);
	private static Color _sliderColor = new Color(1f, 1f, 0f, 0.8f);
	private static float _borderSize = 0.01f;
	private static float _cornerRadius = 0.01f;
	private static int _cornerResolution = 0;
	/// <summary>
	/// Next viewport layer to hand out; it is decremented on each allocation.
	/// </summary>
	private static int _viewportID = 30;
	private static int _maxViewports = 20;
	private static Material _materialColorUV = null;
	private static Material _materialRgbaUV = null;
	private static Material _materialBorder = null;

	/// <summary>
	/// Quadera has no branch in SetSkin.
	/// </summary>
	public enum ESkin
	{
		Hiqoo,
		Eve,
		Quadera
	}
}
