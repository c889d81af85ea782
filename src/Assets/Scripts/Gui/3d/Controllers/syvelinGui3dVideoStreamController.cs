/*
 * Shows a live image from a URL inside a rounded 3D panel, with a "Waiting Data..." caption until
 * the first picture arrives. For format "jpeg" it keeps issuing WWW requests for the same URL, and
 * each finished one replaces the texture; for "mjpeg" it runs an MjpegStream and takes one queued
 * frame per update. onAwake must run first, because it builds the base item, the caption and the
 * image background that every other method dereferences. Each new picture goes through
 * update_presentation, which letterboxes the image inside the panel. _bFirstFrameDone makes the
 * caption clear and the first-frame callback fire once per Start.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinGui3dVideoStreamController : syvelinIGui3dBaseController, syvelinIGui3dVideoStreamController
{
	private syvelinGui3dItem _baseItem = null;
	private syvelinGui3dMeshText _textItem = null;
	private syvelinIGui3dBackgroundController _image = null;
	/// <summary>
	/// Set after the first decoded frame and cleared by Stop, so each restart clears the caption
	/// and fires the callback again.
	/// </summary>
	private bool _bFirstFrameDone = false;
	private syvelin.Video.MjpegStream _mjpeg = null;
	private WWW _www = null;
	private string _url = string.Empty;
	private string _format = string.Empty;
	private syvelinVideoStreamOnFirstFrameCallback _onFirstFrameCallback = null;
	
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
	public syvelinIGui3dColorController syvelinIGui3dColorController { get { return null; } }
	public syvelinIGui3dListController syvelinIGui3dListController { get { return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return null; } }
	
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return this; } }
	
	public syvelinIGui3dBackgroundController image { get { return _image; } }
	public string url { get { return _url; } set { _url = value; } }
	public string format { get { return _format; } set { _format = value; } }
	public syvelinVideoStreamOnFirstFrameCallback onFirstFrameCallback { get { return _onFirstFrameCallback; } set { _onFirstFrameCallback = value; } }
	
	public void Start()
	{
		// Stopping first lets Start be called repeatedly to switch URL or format without leaving
		// an old source running.
		Stop();
		// Only null is rejected; an empty URL still reaches the branches below, and a format other
		// than "jpeg" or "mjpeg" starts nothing.
		if (_url == null) return;
		if (_format == "jpeg")
		{
			_mjpeg = null;
			// Stop has just nulled _www, so a fresh request is always created here.
			if (_www == null)
			{
				_www = new WWW(_url);
			}
		}
		else if (_format == "mjpeg")
		{
			// The stream object is reused across restarts, so the error handler is subscribed only
			// once.
			if (_mjpeg == null)
			{
				_mjpeg = new syvelin.Video.MjpegStream();
				_mjpeg.onErrorCallback += new syvelin.Video.MjpegStream.PtrOnErrorCallback(mjpeg_onError);
			}
			_mjpeg.source = _url;
			_mjpeg.Start();
		}
	}
	
	public void Stop()
	{
		_bFirstFrameDone = false;
		if (_mjpeg != null) _mjpeg.Stop();
		if (_www != null)
		{
			// Only a finished request is disposed here; an unfinished one is only released.
			if (_www.isDone)
			{
				_www.Dispose();
				_www = null;
			}
			else
			{
				_www = null;
			}
		}
	}
	
	public void Update()
	{
		update_presentation();
	}
	
	/// <summary>
	/// Builds the visual parts; it must run before onUpdate, update_presentation or onDestroy,
	/// which dereference _baseItem, _textItem and _image.
	/// </summary>
	public void onAwake(GameObject oObj)
	{
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		_baseItem.onScreenChangedCallback += new syvelinOnScreenChangedCallback(onScreenChanged);
		_baseItem.onLayerChangedCallback += new syvelinOnLayerChangedCallback(onLayerChanged);
		_baseItem.onSizeChangedCallback += new syvelinOnSizeChangedCallback(onSizeChanged);
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColor;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_baseItem.mesh.Update();
		
		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.anchor = TextAnchor.MiddleCenter;
		_textItem.text = "Waiting Data...";
		_textItem.color = syvelinGui3dSystem.fontColor;
		_textItem.gameObject.transform.parent = oObj.transform;
		// The negative z offset places the caption just in front of the panel surface.
		_textItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
		
		syvelinGui3dBackground oWidget = syvelinGui3dSystem.Create3dBackground();
		oWidget.gameObject.transform.parent = oObj.transform;
		oWidget.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);
		_image = oWidget.syvelinController;
		_image.item.isInteractive = false;
		// Starts at zero size; update_presentation gives it a letterboxed size once a picture is
		// loaded.
		_image.item.size = Vector3.zero;
		_image.item.mesh.color = Color.white;
		// A 0 x 0 placeholder texture owned by this controller; LoadImage and LoadImageIntoTexture
		// resize it to each decoded picture, and onDestroy destroys it.
		_image.item.mesh.texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
	}
	
	public void onUpdate()
	{
		if (_mjpeg != null)
		{
			// At most one frame is shown per call; the DeleteAllFrames call below discards any
			// backlog, so display stays on the newest data instead of falling behind.
			byte[] oImage = _mjpeg.DequeueFrame();
			if (oImage != null)
			{
				_image.item.mesh.texture.LoadImage(oImage);
				update_presentation();
				oImage = null;
				if (_bFirstFrameDone == false)
				{
					_bFirstFrameDone = true;
					_textItem.text = string.Empty;
					_textItem.Update();
    				// The callback always receives 1.0f here.
    				if (_onFirstFrameCallback != null) _onFirstFrameCallback(this, 1.0f);
				}
			}
			_mjpeg.DeleteAllFrames();
		}
		else if (_www != null)
		{
			if (_www.isDone)
			{
				// A finished JPEG request fills the texture and is immediately replaced by a new
				// request to the same URL, so the image refreshes as fast as requests complete.
				_www.LoadImageIntoTexture(_image.item.mesh.texture);
				update_presentation();
				_www.Dispose();
				_www = null;
				_www = new WWW(_url);
				if (_bFirstFrameDone == false)
				{
					_bFirstFrameDone = true;
					_textItem.text = string.Empty;
					_textItem.Update();
    				if (_onFirstFrameCallback != null) _onFirstFrameCallback(this, 1.0f);
				}
			}
		}
	}
	
	public void onDestroy()
	{
		Stop();
		Object.Destroy(_image.item.mesh.texture);
		_baseItem.Term();
	}
	
	private void onScreenChanged(float w, float h)
	{
		// A screen change only refits the caption; the image layout follows size changes in
		// onSizeChanged.
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
	}
	
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		GameObject oText = _textItem.gameObject;
		int iLayer = oObj.layer;
		// Keeps the image and the caption on the same layer as the panel so they are drawn and
		// culled with it.
		_image.item.layer = iLayer;
		oText.layer = iLayer;
	}
	
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	
	private void mjpeg_onError(syvelin.Video.IMjpegStream sender, object info)
	{
	}
	
	private void update_presentation()
	{
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
		// The fitted size comes from the panel size and the texture's pixel dimensions, so the
		// picture keeps its aspect ratio.
		Vector3 oSizeLetterBox = syvelinMathUtility.LetterBox(_baseItem.size, new Vector3(_image.item.mesh.texture.width, _image.item.mesh.texture.height, 0.0f));
		_image.item.mesh.size = oSizeLetterBox;
		Vector3 oPos = Vector3.zero;
		oPos.z = _image.item.gameObject.transform.localPosition.z;
		// If the width was reduced the picture is shifted right by half the spare width, otherwise
		// it is shifted down by half the spare height; for example a 3 x 3 result in a 4 x 3 panel
		// gives x = (4 - 3) * 0.5 = 0.5, y = 0.
		if (oSizeLetterBox.x != _baseItem.size.x)
		{
			oPos.x = (_baseItem.size.x - oSizeLetterBox.x) * 0.5f;
		}
		else
		{
			oPos.y = (_baseItem.size.y - oSizeLetterBox.y) * -0.5f;
		}
		_image.item.gameObject.transform.localPosition = oPos;
		_image.item.mesh.Update();
	}
}
