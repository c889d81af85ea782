/*
 * Declares the callback signatures and interfaces of a 3D GUI layer. Every specific controller
 * interface extends syvelinIGui3dBaseController, which links back to its syvelinIGui3dItem and its
 * text mesh and offers one property per controller kind, each named after its interface, so code
 * holding a base controller can reach the specific one. syvelinIGui3dItem wraps a GameObject with
 * its transform, mesh, controller, interaction flags, layer, size and bounds, and lists and tab
 * lists hold such items. Events are reported through the delegate types, which pass the sending
 * button or controller, an id, a color, a float intensity or a byte switch value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using syvelin;

	#region Callback definitions.

	/// <summary>
	/// Every button callback receives the button that raised it.
	/// </summary>
	public delegate void syvelinButtonOnClickedCallback(syvelinIGui3dButtonController oBtn);
	
	public delegate void syvelinButtonOnDownCallback(syvelinIGui3dButtonController oBtn);
	
	public delegate void syvelinButtonOnLostCallback(syvelinIGui3dButtonController oBtn);
	
	public delegate void syvelinButtonOnUpCallback(syvelinIGui3dButtonController oBtn);

	/// <summary>
	/// Buttons box callbacks pass an int id alongside the button.
	/// </summary>
	public delegate void syvelinButtonsBoxDeselectCallback(syvelinIGui3dButtonController oBtn, int id);
	
	public delegate void syvelinButtonsBoxSelectCallback(syvelinIGui3dButtonController oBtn, int id);

	public delegate void syvelinColorOnChangeCallback(Color color);

	public delegate void syvelinDimmerOnIntensityChangedCallback(float newValue);
	
	public delegate void syvelinDimmerOnIntensityChangedEndCallback(float newValue);
	
	/// <summary>
	/// The switch change passes a byte, the same type as
	/// syvelinIGui3dDimmerController.selectedSwitch.
	/// </summary>
	public delegate void syvelinDimmerSwitchOnChangedCallback(byte newValue);

	/// <summary>
	/// A tab change passes the tab list, the item now selected and the item that lost selection.
	/// </summary>
	public delegate void syvelinGui3dTabListOnTabChangeCallback(syvelinIGui3dTabListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost);

	#endregion

	#region Interface definition.
	
	/// <summary>
	/// Pairs a node with an anchorSource of the same anchor point interface.
	/// </summary>
	public interface syvelinIGui3dAnchorPointController : syvelinIGui3dBaseController {

		syvelinIGui3dNodeController node { get; set; }

		syvelinIGui3dAnchorPointController anchorSource { get; set; }
	}

	/// <summary>
	/// Holds a value with min and max bounds as read-write properties, plus an Update method and
	/// access to the bar graph mesh.
	/// </summary>
	public interface syvelinIGui3dBarGraphController : syvelinIGui3dBaseController {

		syvelinIGui3dMeshBarGraph meshBarGraph { get; }

		float min { get; set; }

		float max { get; set; }

		float value { get; set; }

		void Update();
	}

	public interface syvelinIGui3dBaseController {

		syvelinIGui3dItem item { get; }

		syvelinIGui3dMeshText text { get; }

		syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get; }

		syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get; }

		syvelinIGui3dNodeController syvelinIGui3dNodeController { get; }

		syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get; }

		syvelinIGui3dButtonController syvelinIGui3dButtonController { get; }

		syvelinIGui3dTextController syvelinIGui3dTextController { get; }

		syvelinIGui3dLoginController syvelinIGui3dLoginController { get; }

		syvelinIGui3dSliderController syvelinIGui3dSliderController { get; }

		syvelinIGui3dTunerController syvelinIGui3dTunerController { get; }

		syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController { get; }

		syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController { get; }

		syvelinIGui3dDimmerController syvelinIGui3dDimmerController { get; }

		syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get; }

		syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get; }

		syvelinIGui3dColorController syvelinIGui3dColorController { get; }

		syvelinIGui3dListController syvelinIGui3dListController { get; }

		syvelinIGui3dTabListController syvelinIGui3dTabListController { get; }
		
		syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get; }
	}

	public interface syvelinIGui3dButtonController : syvelinIGui3dBaseController {

		syvelinButtonOnDownCallback onDownCallback { get; set; }

		syvelinButtonOnUpCallback onUpCallback { get; set; }
		
		syvelinButtonOnLostCallback onLostCallback { get; set; }
		
		syvelinButtonOnClickedCallback onClickedCallback { get; set; }
	}

	/// <summary>
	/// Creates buttons and looks them up by int id, tracks one selected button, reports select and
	/// deselect through the two callbacks, and exposes bestFitSize and buttonsCount.
	/// </summary>
	public interface syvelinIGui3dButtonsBoxController : syvelinIGui3dBaseController {

		float buttonSize { get; set; }

		Vector3 bestFitSize { get; }

		int buttonsCount { get; }

		syvelinIGui3dButtonController CreateButton();

		syvelinIGui3dButtonController GetButton(int id);

		syvelinIGui3dButtonController SelectButton(int id);

		syvelinIGui3dButtonController GetSelectButton();

		void DeselectAll();

		void Update();

		syvelinButtonsBoxSelectCallback onSelectCallback { get; set; }

		syvelinButtonsBoxDeselectCallback onDeselectCallback { get; set; }
	}

	/// <summary>
	/// Three change callbacks share one delegate type and each receives a Color; white and black
	/// are buttons, and GetColor and SetColor read and write the current color.
	/// </summary>
	public interface syvelinIGui3dColorController : syvelinIGui3dBaseController {

		syvelinColorOnChangeCallback onChangeUpCallback { get; set; }

		syvelinColorOnChangeCallback onChangeDownCallback { get; set; }

		syvelinColorOnChangeCallback onChangeCallback { get; set; }

		syvelinIGui3dButtonController white { get; }

		syvelinIGui3dButtonController black { get; }

		Color GetColor();

		void SetColor(Color color);
	}

	/// <summary>
	/// Combines on and off buttons with an intensity slider; switch changes report a byte,
	/// intensity changes report a float, and a separate callback reports the end of an intensity
	/// change.
	/// </summary>
	public interface syvelinIGui3dDimmerController : syvelinIGui3dBaseController {

		syvelinIGui3dButtonController switchOn { get; }

		syvelinIGui3dButtonController switchOff { get; }

		syvelinIGui3dSliderController intensity { get; }

		syvelinDimmerSwitchOnChangedCallback onSwitchChanged { get; set; }

		syvelinDimmerOnIntensityChangedCallback onIntensityChanged { get; set; }

		syvelinDimmerOnIntensityChangedEndCallback onIntensityChangedEnd { get; set; }

		byte selectedSwitch { get; set; }

		void Update();
	}
	
	/// <summary>
	/// Has a url and a format, Start and Stop with isStarted, and start, stop and first-frame
	/// callbacks, with the picture held in the background controller image.
	/// </summary>
	public interface syvelinIGui3dImageSnapshotController : syvelinIGui3dBaseController {

		syvelinIGui3dBackgroundController image { get; }

		String url { get; set; }

		String format { get; set; }

		Boolean isStarted { get; }

		syvelinImageSnapshotOnStartCallback onStartCallback { get; set; }

		syvelinImageSnapshotOnStopCallback onStopCallback { get; set; }

		syvelinImageSnapshotOnFirstFrameCallback onFirstFrameCallback { get; set; }

		void Start();

		void Stop();

		void FitImage();
	}
	
	public interface syvelinIGui3dItem {
		
		String name { get; set; }

		GameObject gameObject { get; }
		
		Transform transform { get; }

		syvelinIGui3dMesh mesh { get; }

		syvelinIGui3dBaseController controller { get; }

		syvelinSelectable selectable { get; }

		syvelinSelectionCallbacks selectionCallbacks { get; }

		syvelinAnimator animator { get; }

		Boolean readOnly { get; set; }

		Boolean isInteractive { get; set; }

		Boolean isDraggable { get; set; }

		Boolean isGesturable { get; set; }

		Boolean isActive { get; set; }

		int layer { get; set; }

		Vector3 size { get; set; }

		Bounds bounds { get; }

		void AlignToScreen(syvelinAlignUtility.EMode eMode);

		void MoveInsideScreen();
		
		syvelinOnLayerChangedCallback onLayerChangedCallback { get; set; }
		
		syvelinOnSizeChangedCallback onSizeChangedCallback { get; set; }

		syvelinOnScreenChangedCallback onScreenChangedCallback { get; set; }

		syvelinOnGestureCallback onGestureCallback { get; set; }
	}

	/// <summary>
	/// Holds child items that AddGui3dItem places with a position and size, can scroll horizontally
	/// and vertically, and tracks the selected and the last index and item; selection is by index
	/// or by GameObject.
	/// </summary>
	public interface syvelinIGui3dListController : syvelinIGui3dBaseController {

		Boolean scrollHorizontal { get; set; }

		Boolean scrollVertical { get; set; }

		GameObject driver { get; }

		Vector3 driverSize { get; }

		Vector3 driverOffset { get; }

		List<syvelinIGui3dItem> children { get; }

		Vector3 size { get; set; }

		int selectedIndex { get; }

		syvelinIGui3dItem selectedItem { get; }

		int lastIndex { get; }

		syvelinIGui3dItem lastItem { get; }

		Color selectionColor { get; set; }

		syvelinOnSelectionChangeCallback onSelectionChangeCallback { get; set; }

		void AddGui3dItem(syvelinIGui3dItem oItem, Vector3 pos, Vector3 size);

		/// <summary>
		/// Each Attach has a matching Detach that returns a Camera; AttachAlignCamera also takes an
		/// alignment mode and an extend flag that defaults to false.
		/// </summary>
		void AttachCropCamera(Camera oCamera);

		Camera DetachCropCamera();

		void AttachAlignCamera(Camera oCamera, syvelinAlignUtility.EMode eMode, Boolean extend = false);

		Camera DetachAlignCamera();

		void SelectItemByIndex(int index);

		void SelectItem(GameObject oObj);

		void ForceUpdate();

		syvelinDraggableCallbacks draggable { get; }
	}
	
	#endregion
