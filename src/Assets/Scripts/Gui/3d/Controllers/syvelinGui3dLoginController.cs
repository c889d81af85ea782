/*
 * Drives a 3D login form that steps through an in-memory list of saved connection entries, each
 * holding a name, host, user and password. onAwake must run first: it builds the container, title,
 * Prev/Next buttons, four labels, four editable value fields and the Connect/Cancel buttons, and
 * creates the list, which AddLogin and loginIndex need. update_presentation lays all widgets out
 * again on Update and whenever the screen or container size changes. Edits in any value field set
 * _currentLoginChanged, and each button handler, when that flag is set, first copies the fields
 * back into the current entry and reports it through the change callback. Prev and Next also store
 * a filled-in blank form as a new entry, drop an entry whose four fields were all emptied, and
 * move the index. An index equal to the entry count means a blank form for a new entry, and each
 * step is reported through optional callbacks that are skipped when null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*!
@class syvelinGui3dLoginController

@endcode
*/
public class syvelinGui3dLoginController : syvelinIGui3dBaseController, syvelinIGui3dLoginController {
	/*
	** Local classes
	*/
	private class Login {
		/// <summary>
		/// One stored entry; the handlers overwrite these fields in place from the value fields, so
		/// a list item changes without being replaced.
		/// </summary>
		public string name = string.Empty;

		public string host = string.Empty;

		public string user = string.Empty;

		public string password = string.Empty;
	}

	/*
	** Private
	*/
	private List<Login> _logins = null;
	/// <summary>
	/// Index of the entry shown in the value fields, kept in the range 0 to _logins.Count; the
	/// value Count means the blank form for a new entry, with no list item behind it.
	/// </summary>
	private int _loginIndex = 0;
	/// <summary>
	/// Set by each value field's edit-change handler and cleared by the button handlers once the
	/// fields have been copied back, or once the edit is dropped because no entry is shown.
	/// </summary>
	private bool _currentLoginChanged = false;
	private syvelinGui3dItem _baseItem = null;
	private syvelinGui3dMeshText _textItem = null;
	private syvelinGui3dList _listConnections = null;
	private syvelinIGui3dTextController _txtName = null;
	private syvelinIGui3dTextController _txtHost = null;
	private syvelinIGui3dTextController _txtUser = null;
	private syvelinIGui3dTextController _txtPassword = null;
	private syvelinIGui3dTextController _txtNameValue = null;
	private syvelinIGui3dTextController _txtHostValue = null;
	private syvelinIGui3dTextController _txtUserValue = null;
	private syvelinIGui3dTextController _txtPasswordValue = null;
	private syvelinIGui3dButtonController _btnOk = null;
	private syvelinIGui3dButtonController _btnCancel = null;
	private syvelinIGui3dButtonController _btnNext = null;
	private syvelinIGui3dButtonController _btnPrev = null;
	private syvelinLoginOnCancelCallback _onCancelCallback;
	private syvelinLoginOnOkCallback _onOkCallback;
	private syvelinLoginOnPrevCallback _onPrevCallback;
	private syvelinLoginOnNextCallback _onNextCallback;
	private syvelinLoginOnCreateLoginCallback _onCreateLoginCallback;
	private syvelinLoginOnDeleteLoginCallback _onDeleteLoginCallback;
	private syvelinLoginOnChangeLoginCallback _onChangeLoginCallback;
	/*
	** Public
	*/
	public syvelinIGui3dItem item { get { return _baseItem; } }
	/// <summary>
	/// Of the interface accessors below, only the login one returns this controller; all the others
	/// return null, so a caller can test which kind of controller it holds.
	/// </summary>
	public syvelinIGui3dMeshText text { get { return _textItem; } }
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController { get { return null; } }
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController { get { return null; } }
	public syvelinIGui3dNodeController syvelinIGui3dNodeController { get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController { get { return null; } }
	public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
	public syvelinIGui3dTextController syvelinIGui3dTextController { get { return null; } }
	public syvelinIGui3dLoginController syvelinIGui3dLoginController { get { return this; } }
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
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get { return null; } }

	/// <summary>
	/// These expose the editable value widgets, not the fixed label widgets such as _txtName.
	/// </summary>
	public syvelinIGui3dTextController textName { get { return _txtNameValue; } }
	public syvelinIGui3dTextController textHost { get { return _txtHostValue; } }
	public syvelinIGui3dTextController textUser { get { return _txtUserValue; } }
	public syvelinIGui3dTextController textPassword { get { return _txtPasswordValue; } }
	public syvelinIGui3dButtonController btnOk { get { return _btnOk; } }
	public syvelinIGui3dButtonController btnCancel { get { return _btnCancel; } }
	public syvelinIGui3dButtonController btnPrev { get { return _btnPrev; } }
	public syvelinIGui3dButtonController btnNext { get { return _btnNext; } }


	/// <summary>
	/// Callbacks are optional; every call site checks for null first.
	/// </summary>
	public syvelinLoginOnCancelCallback onCancelCallback { get { return _onCancelCallback; } set { _onCancelCallback = value; } }
	public syvelinLoginOnOkCallback onOkCallback { get { return _onOkCallback; } set { _onOkCallback = value; } }
	public syvelinLoginOnPrevCallback onPrevCallback { get { return _onPrevCallback; } set { _onPrevCallback = value; } }
	public syvelinLoginOnNextCallback onNextCallback { get { return _onNextCallback; } set { _onNextCallback = value; } }
	public syvelinLoginOnCreateLoginCallback onCreateLoginCallback { get { return _onCreateLoginCallback; } set { _onCreateLoginCallback = value; } }
	public syvelinLoginOnDeleteLoginCallback onDeleteLoginCallback { get { return _onDeleteLoginCallback; } set { _onDeleteLoginCallback = value; } }
	public syvelinLoginOnChangeLoginCallback onChangeLoginCallback { get { return _onChangeLoginCallback; } set { _onChangeLoginCallback = value; } }

	/// <summary>
	/// Setting the index also refreshes the form: 5 with 3 entries becomes 3 (the blank slot) and
	/// clears the fields, while -2 becomes 0 and shows the first entry.
	/// </summary>
	public int loginIndex {
		get { 
			return this._loginIndex; 
		}
		set {
			bool display = true;

			this._loginIndex = value;
			if (this._loginIndex < 0) {
				this._loginIndex = 0;
				display = true;
			}
			// With an empty list Count - 1 is -1, so any value ends here as 0 and clears the form.
			if (this._loginIndex > (this._logins.Count - 1)) {
				this._loginIndex = this._logins.Count;
				display = false;
			}
			if (display) {
				login_update();
			} else {
				login_clear();
			}
		}
	}

	/*
	** Methods
	*/
	public void Update() {
		// Rebuilds the whole layout on each call.
		update_presentation();
	}

	/// <summary>
	/// Only appends; the index and the fields are left as they are, so setting loginIndex
	/// afterwards shows an entry.
	/// </summary>
	public void AddLogin(string strName, string strHost, string strUser, string strPassword) {
		Login l = new Login();

		l.name = strName;
		l.host = strHost;
		l.user = strUser;
		l.password = strPassword;
		this._logins.Add(l);
	}

	/// <summary>
	/// Reads the on-screen fields rather than the stored entry, so the result includes edits not
	/// yet copied back.
	/// </summary>
	public void GetCurrentLogin(out string strName, out string strHost, out string strUser, out string strPassword) {
		strName = this._txtNameValue.text.text;
		strHost = this._txtHostValue.text.text;
		strUser = this._txtUserValue.text.text;
		strPassword = this._txtPasswordValue.text.text;
	}


	/*
	** User define events handlers
	*/
	public void onAwake(GameObject oObj) {
		// Small negative z sets each child just in front of the container; the x and y here are
		// provisional until update_presentation places the widgets.
		Vector3 vAnchor = new Vector3(0, 0, -0.01f);

		/*
		** Container
		*/
		this._baseItem = new syvelinGui3dItem();
		// The container's screen, layer and size events feed the layout and layer handlers below.
		this._baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		this._baseItem.onScreenChangedCallback += onScreenChanged;
		this._baseItem.onLayerChangedCallback += onLayerChanged;
		this._baseItem.onSizeChangedCallback += onSizeChanged;
		this._baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		this._baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		this._baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		this._baseItem.mesh.Update();

		this._textItem = new syvelinGui3dMeshText();
		this._textItem.Init();
		this._textItem.gameObject.name = "_txtItem";
		// Title at three times the system font size; its text height sets where the first row of
		// the form starts.
		this._textItem.text = "Welcome";
		this._textItem.fontSize = syvelinGui3dSystem.fontSize * 3;
		this._textItem.anchor = TextAnchor.UpperCenter;
		this._textItem.color = syvelinGui3dSystem.fontColor;
		this._textItem.gameObject.transform.parent = oObj.transform;
		this._textItem.gameObject.transform.localPosition = vAnchor;

		Color cActiveBackgroundColor = syvelinGui3dSystem.backgroundColor;
		// Label rows get the system background color at alpha 0.2, so they stand apart from the
		// editable value fields, which keep their default look.
		cActiveBackgroundColor.a = 0.2f;

		this._btnNext = syvelinGui3dSystem.Create3dButton().syvelinController;
		this._btnNext.item.gameObject.name = "_btnNext";
		this._btnNext.text.text = "Next";
		this._btnNext.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		this._btnNext.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		// Next rounds only its top-right corner and Prev only its top-left, matching the
		// container's top corners; OK and Cancel do the same for the bottom corners.
		this._btnNext.item.mesh.cornerMask = (int)syvelinGui3dItem.CornerMask.CORNER_RIGHT_TOP;
		this._btnNext.item.mesh.Update();
		this._btnNext.onClickedCallback += onBtnNext;
		this._btnNext.item.transform.parent = oObj.transform;

		this._btnPrev = syvelinGui3dSystem.Create3dButton().syvelinController;
		this._btnPrev.item.gameObject.name = "_btnPrev";
		this._btnPrev.text.text = "Prev";
		this._btnPrev.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		this._btnPrev.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		this._btnPrev.item.mesh.cornerMask = (int)syvelinGui3dItem.CornerMask.CORNER_LEFT_TOP;
		this._btnPrev.item.mesh.Update();
		this._btnPrev.onClickedCallback += onBtnPrev;
		this._btnPrev.item.transform.parent = oObj.transform;



		// Small x offset that insets the text of every label and value field from its box edge.
		Vector3 ofsValue = new Vector3(0.01f, 0, 0);

		this._txtName = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtName.item.gameObject.name = "_txtName";
		this._txtName.text.text = "Name";
		this._txtName.text.offset = ofsValue;
		// Labels only show text, so they are made non-interactive.
		this._txtName.item.isInteractive = false;
		this._txtName.item.mesh.color = cActiveBackgroundColor;
		this._txtName.item.transform.parent = oObj.transform;
		this._txtName.item.transform.localPosition = vAnchor;

		this._txtHost = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtHost.item.gameObject.name = "_txtHost";
		this._txtHost.text.text = "Host";
		this._txtHost.text.offset = ofsValue;
		this._txtHost.item.mesh.color = cActiveBackgroundColor;
		this._txtHost.item.isInteractive = false;
		this._txtHost.item.transform.parent = oObj.transform;
		this._txtHost.item.transform.localPosition = vAnchor;

		this._txtUser = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtUser.item.gameObject.name = "_txtUser";
		this._txtUser.text.text = "User";
		this._txtUser.text.offset = ofsValue;
		this._txtUser.item.mesh.color = cActiveBackgroundColor;
		this._txtUser.item.isInteractive = false;
		this._txtUser.item.transform.parent = oObj.transform;
		this._txtUser.item.transform.localPosition = vAnchor;

		this._txtPassword = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtPassword.item.gameObject.name = "_txtPassword";
		this._txtPassword.text.text = "Password";
		this._txtPassword.text.offset = ofsValue;
		this._txtPassword.item.mesh.color = cActiveBackgroundColor;
		this._txtPassword.item.isInteractive = false;
		this._txtPassword.item.transform.parent = oObj.transform;
		this._txtPassword.item.transform.localPosition = vAnchor;

		this._txtNameValue = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtNameValue.item.gameObject.name = "_txtNameValue";
		this._txtNameValue.text.text = string.Empty;
		this._txtNameValue.text.offset = ofsValue;
		this._txtNameValue.text.textPlaceholder = "Name e.g. jalrovex Office";
		this._txtNameValue.text.editable = true;
		this._txtNameValue.keyboadAlert = false;
		this._txtNameValue.keyboadSecure = false;
		this._txtNameValue.keyboadAutoCorrection = true;
		this._txtNameValue.keyboadType = TouchScreenKeyboardType.Default;
		this._txtNameValue.item.transform.parent = oObj.transform;
		this._txtNameValue.item.transform.localPosition = vAnchor;
		// Any edit marks the form as changed; the handlers use this flag to decide whether to
		// write the fields back into the current entry.
		this._txtNameValue.onEditChangeCallback += delegate(syvelinIGui3dTextController oText) {
			this._currentLoginChanged = true;
		};

		this._txtHostValue = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtHostValue.item.gameObject.name = "_txtHostValue";
		this._txtHostValue.text.text = string.Empty;
		this._txtHostValue.text.offset = ofsValue;
		this._txtHostValue.text.textPlaceholder = "Host e.g. demo.jalrovex.example:18000";
		this._txtHostValue.text.editable = true;
		this._txtHostValue.keyboadAlert = false;
		this._txtHostValue.keyboadSecure = false;
		this._txtHostValue.keyboadAutoCorrection = false;
		// Host field gets the URL keyboard without autocorrection.
		this._txtHostValue.keyboadType = TouchScreenKeyboardType.URL;
		this._txtHostValue.item.transform.parent = oObj.transform;
		this._txtHostValue.item.transform.localPosition = vAnchor;
		this._txtHostValue.onEditChangeCallback += delegate(syvelinIGui3dTextController oText) {
			this._currentLoginChanged = true;
		};

		this._txtUserValue = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtUserValue.item.gameObject.name = "_txtUserValue";
		this._txtUserValue.text.text = string.Empty;
		this._txtUserValue.text.offset = ofsValue;
		this._txtUserValue.text.textPlaceholder = "User e.g. demo";
		this._txtUserValue.text.editable = true;
		this._txtUserValue.keyboadAlert = false;
		this._txtUserValue.keyboadSecure = false;
		this._txtUserValue.keyboadAutoCorrection = false;
		this._txtUserValue.keyboadType = TouchScreenKeyboardType.Default;
		this._txtUserValue.item.transform.parent = oObj.transform;
		this._txtUserValue.item.transform.localPosition = vAnchor;
		this._txtUserValue.onEditChangeCallback += delegate(syvelinIGui3dTextController oText) {
			this._currentLoginChanged = true;
		};

		this._txtPasswordValue = syvelinGui3dSystem.Create3dText().syvelinController;
		this._txtPasswordValue.item.gameObject.name = "_txtPasswordValue";
		this._txtPasswordValue.text.text = string.Empty;
		this._txtPasswordValue.text.offset = ofsValue;
		this._txtPasswordValue.text.textPlaceholder = "User password ?";
		this._txtPasswordValue.text.editable = true;
		// The password field masks its text and requests the secure keyboard.
		this._txtPasswordValue.text.password = true;
		this._txtPasswordValue.keyboadAlert = true;
		this._txtPasswordValue.keyboadSecure = true;
		this._txtPasswordValue.keyboadAutoCorrection = false;
		this._txtPasswordValue.keyboadType = TouchScreenKeyboardType.Default;
		this._txtPasswordValue.item.transform.parent = oObj.transform;
		this._txtPasswordValue.item.transform.localPosition = vAnchor;
		this._txtPasswordValue.onEditChangeCallback += delegate(syvelinIGui3dTextController oText) {
			this._currentLoginChanged = true;
		};



		// Connect and Cancel use twice the system font size and split the bottom row between them.
		this._btnOk = syvelinGui3dSystem.Create3dButton().syvelinController;
		this._btnOk.item.gameObject.name = "_btnOk";
		this._btnOk.item.mesh.cornerMask = (int)syvelinGui3dItem.CornerMask.CORNER_RIGHT_BOTTOM;
		this._btnOk.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		this._btnOk.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		this._btnOk.text.fontSize = syvelinGui3dSystem.fontSize * 2;
		this._btnOk.text.text = "Connect";
		this._btnOk.onClickedCallback += onBtnOk;
		this._btnOk.item.transform.parent = oObj.transform;
		this._btnOk.item.transform.localPosition = vAnchor;

		this._btnCancel = syvelinGui3dSystem.Create3dButton().syvelinController;
		this._btnCancel.item.gameObject.name = "_btnCancel";
		this._btnCancel.item.mesh.cornerMask = (int)syvelinGui3dItem.CornerMask.CORNER_LEFT_BOTTOM;
		this._btnCancel.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		this._btnCancel.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		this._btnCancel.text.fontSize = syvelinGui3dSystem.fontSize * 2;
		this._btnCancel.text.text = "Cancel";
		this._btnCancel.onClickedCallback += onBtnCancel;
		this._btnCancel.item.transform.parent = oObj.transform;
		this._btnCancel.item.transform.localPosition = vAnchor;

		// The list is created last, so AddLogin or loginIndex used before onAwake fails on a null
		// list.
		this._logins = new List<Login>();
	}

	public void onDestroy() {
		// Only the container is terminated here; the child widgets are parented to its game
		// object.
		this._baseItem.Term();
	}

	private void onScreenChanged(float w, float h) {
		update_presentation();
	}


	private void onLayerChanged(GameObject oObj, int previousLayer) {
		// Copies the container's layer to each of the thirteen child widgets, title included, so
		// they all render and take input on the same layer as the form.
		this._btnNext.item.layer = oObj.layer;
		this._btnPrev.item.layer = oObj.layer;
		this._btnCancel.item.layer = oObj.layer;
		this._btnOk.item.layer = oObj.layer;
		this._txtPasswordValue.item.layer = oObj.layer;
		this._txtUserValue.item.layer = oObj.layer;
		this._txtHostValue.item.layer = oObj.layer;
		this._txtNameValue.item.layer = oObj.layer;
		this._txtPassword.item.layer = oObj.layer;
		this._txtUser.item.layer = oObj.layer;
		this._txtHost.item.layer = oObj.layer;
		this._txtName.item.layer = oObj.layer;
		this._textItem.gameObject.layer = oObj.layer;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
		update_presentation();
	}

	/// <summary>
	/// Writes pending edits into the shown entry, then reports cancel; cancel does not restore the
	/// earlier values.
	/// </summary>
	private void onBtnCancel(syvelinIGui3dButtonController oBtn) {
		Login current = get_current_login();

		// At the blank slot there is no current entry, so the edit is not stored, yet the flag is
		// still cleared below.
		if (this._currentLoginChanged) {
			string previousLoginName = string.Empty;

			if (current != null) {
				previousLoginName = current.name;
				current.name = this._txtNameValue.text.text;
				current.host = this._txtHostValue.text.text;
				current.user = this._txtUserValue.text.text;
				current.password = this._txtPasswordValue.text.text;
				if (this.onChangeLoginCallback != null) {
					this.onChangeLoginCallback(this, previousLoginName, current.name, current.host, current.user, current.password);
				}
			}
			this._currentLoginChanged = false;
		}
		if (this.onCancelCallback != null) {
			this.onCancelCallback(this);
		}
	}

	/// <summary>
	/// Same write-back as cancel, then the OK callback; the caller can read the final values with
	/// GetCurrentLogin.
	/// </summary>
	private void onBtnOk(syvelinIGui3dButtonController oBtn) {
		Login current = get_current_login();

		if (this._currentLoginChanged) {
			string previousLoginName = string.Empty;

			if (current != null) {
				previousLoginName = current.name;
				current.name = this._txtNameValue.text.text;
				current.host = this._txtHostValue.text.text;
				current.user = this._txtUserValue.text.text;
				current.password = this._txtPasswordValue.text.text;
				if (this.onChangeLoginCallback != null) {
					this.onChangeLoginCallback(this, previousLoginName, current.name, current.host, current.user, current.password);
				}
			}
			this._currentLoginChanged = false;
		}
		if (this.onOkCallback != null) {
			this.onOkCallback(this);
		}
	}

	/// <summary>
	/// Order matters: write back edits, store a filled blank form as a new entry, drop an emptied
	/// entry, then step back.
	/// </summary>
	private void onBtnPrev(syvelinIGui3dButtonController oBtn) {
		Login current = get_current_login();

		if (this._currentLoginChanged) {
			// Save current login
			string previousLoginName = string.Empty;

			if (current != null) {
				previousLoginName = current.name;
				current.name = this._txtNameValue.text.text;
				current.host = this._txtHostValue.text.text;
				current.user = this._txtUserValue.text.text;
				current.password = this._txtPasswordValue.text.text;
				if (this.onChangeLoginCallback != null) {
					this.onChangeLoginCallback(this, previousLoginName, current.name, current.host, current.user, current.password);
				}
			}
			this._currentLoginChanged = false;
		}

		// At the blank slot, any non-empty field appends the form as a new entry, which then sits
		// at the current index, so the removal check below sees it as the current entry.
		if (this._loginIndex == this._logins.Count) {
			// Save new remaining login (if not existing)
			if (!string.IsNullOrEmpty(this._txtNameValue.text.text) ||
				!string.IsNullOrEmpty(this._txtHostValue.text.text) ||
				!string.IsNullOrEmpty(this._txtUserValue.text.text) ||
				!string.IsNullOrEmpty(this._txtPasswordValue.text.text)
			) {
				// Example: two entries, index 2, name typed: the list grows to three, index 2 now
				// holds the new entry, and the step below moves to index 1.
				AddLogin(this._txtNameValue.text.text, this._txtHostValue.text.text, this._txtUserValue.text.text, this._txtPasswordValue.text.text);
				if (this.onCreateLoginCallback != null) {
					this.onCreateLoginCallback(this, this._txtNameValue.text.text, this._txtHostValue.text.text, this._txtUserValue.text.text, this._txtPasswordValue.text.text);
				}
			}
		}

		// Try to remove current login
		Login removed = login_remove_empty();

		// login_remove_empty drops the current entry when all four fields are empty, e.g. index 1
		// of three with every field cleared: the list shrinks to two before the step back.
		if (removed != null && this.onDeleteLoginCallback != null) {
			this.onDeleteLoginCallback(this, removed.name, removed.host, removed.user, removed.password);
		}

		// Stepping back from 0 stays at 0, and login_update then reloads that entry into the
		// fields.
		this._loginIndex--;
		if (this._loginIndex < 0) {
			this._loginIndex = 0;
		}
		login_update();
		if (this.onPrevCallback != null) {
			this.onPrevCallback(this);
		}
	}

	/// <summary>
	/// Same save, create and remove steps as Prev, but the move forward depends on whether an entry
	/// was removed.
	/// </summary>
	private void onBtnNext(syvelinIGui3dButtonController oBtn) {
		Login current = get_current_login();

		if (this._currentLoginChanged) {
			// Save current login
			string previousLoginName = string.Empty;

			if (current != null) {
				previousLoginName = current.name;
				current.name = this._txtNameValue.text.text;
				current.host = this._txtHostValue.text.text;
				current.user = this._txtUserValue.text.text;
				current.password = this._txtPasswordValue.text.text;
				if (this.onChangeLoginCallback != null) {
					this.onChangeLoginCallback(this, previousLoginName, current.name, current.host, current.user, current.password);
				}
			}
			this._currentLoginChanged = false;
		}

		if (this._loginIndex == this._logins.Count) {
			// Save new remaining login (if not existing)
			if (!string.IsNullOrEmpty(this._txtNameValue.text.text) ||
				!string.IsNullOrEmpty(this._txtHostValue.text.text) ||
				!string.IsNullOrEmpty(this._txtUserValue.text.text) ||
				!string.IsNullOrEmpty(this._txtPasswordValue.text.text)
			) {
				AddLogin(this._txtNameValue.text.text, this._txtHostValue.text.text, this._txtUserValue.text.text, this._txtPasswordValue.text.text);
				if (this.onCreateLoginCallback != null) {
					this.onCreateLoginCallback(this, this._txtNameValue.text.text, this._txtHostValue.text.text, this._txtUserValue.text.text, this._txtPasswordValue.text.text);
				}
			}
		}

		// Try to remove current login
		Login removed = login_remove_empty();

		if (removed != null && this.onDeleteLoginCallback != null) {
			this.onDeleteLoginCallback(this, removed.name, removed.host, removed.user, removed.password);
		}

		// A removal shifts the next entry into the current index, so the index only advances when
		// nothing was removed; e.g. three entries, index 1 emptied: the old index 2 is shown at
		// index 1.
		if (removed == null) {
			this._loginIndex++;
		}
		// Passing the last entry lands on the blank slot and clears the form without calling the
		// next callback; e.g. two entries at index 1 step to index 2.
		if (this._loginIndex >= this._logins.Count) {
			this._loginIndex = this._logins.Count;
			login_clear();
		} else {
			login_update();
			if (this.onNextCallback != null) {
				this.onNextCallback(this);
			}
		}
	}

	/// <summary>
	/// Empties the four value fields and redraws them; the label widgets are not touched.
	/// </summary>
	private void login_clear() {
		this._txtNameValue.text.text = string.Empty;
		this._txtHostValue.text.text = string.Empty;
		this._txtUserValue.text.text = string.Empty;
		this._txtPasswordValue.text.text = string.Empty;

		this._txtNameValue.Update();
		this._txtHostValue.Update();
		this._txtUserValue.Update();
		this._txtPasswordValue.Update();
	}

	/// <summary>
	/// Loads the entry at the index into the value fields; at the blank slot or with an empty list
	/// it leaves the fields unchanged.
	/// </summary>
	private void login_update() {
		if (this._logins.Count > 0 && this._loginIndex <= (this._logins.Count - 1)) {
			Login l = this._logins[this._loginIndex];

			this._txtNameValue.text.text = l.name;
			this._txtHostValue.text.text = l.host;
			this._txtUserValue.text.text = l.user;
			this._txtPasswordValue.text.text = l.password;

			this._txtNameValue.Update();
			this._txtHostValue.Update();
			this._txtUserValue.Update();
			this._txtPasswordValue.Update();
		}
	}

	/// <summary>
	/// Emptiness is judged from the four on-screen fields, not from the stored entry; returns the
	/// removed entry, or null when it was kept or no entry is shown.
	/// </summary>
	private Login login_remove_empty() {
		Login l = null;

		if (this._logins.Count > 0 && this._loginIndex <= (this._logins.Count - 1)) {
			l = this._logins[this._loginIndex];

			if (string.IsNullOrEmpty(this._txtNameValue.text.text) &&
				string.IsNullOrEmpty(this._txtHostValue.text.text) &&
				string.IsNullOrEmpty(this._txtUserValue.text.text) &&
				string.IsNullOrEmpty(this._txtPasswordValue.text.text)
			) {
			// Remove by reference works here because each Login is a separate object made by
			// AddLogin.
			this._logins.Remove(l);
			} else {
				l = null;
			}
		}
		return (l);
	}

	/// <summary>
	/// Returns null at the blank slot (index equal to Count) or when the list is empty.
	/// </summary>
	private Login get_current_login() {
		Login l = null;

		if (this._logins.Count > 0 && this._loginIndex <= (this._logins.Count - 1)) {
			l = this._logins[this._loginIndex];
		}
		return (l);
	}

	/// <summary>
	/// Lays out in local coordinates with y growing downward as negative values, from the top-left
	/// inner corner inset by the corner radius.
	/// </summary>
	private void update_presentation() {
		this._baseItem.mesh.Update();

		/*
		** Title
		*/
		this._textItem.containerSize = this._baseItem.size;
		// The title starts one corner radius in from the top-left so it clears the rounded corner.
		this._textItem.offset = new Vector3(this._baseItem.mesh.cornerRadius, -this._baseItem.mesh.cornerRadius, 0);
		this._textItem.Update();

		/*
		** Compute sizes
		*/
		float ofsInterline = 0.01f;
		float ofsSide = this._baseItem.mesh.cornerRadius;
		Vector3 vTotal;
		// Label column width is a third of the inner width minus the gap, row height a tenth of
		// the container height; e.g. size 1 x 1 with radius 0.05 gives 0.9 x 0.3333 - 0.01 =
		// 0.28997 wide and 0.1 high.
		Vector3 vElement = new Vector3((this._baseItem.size.x - (this._baseItem.mesh.cornerRadius * 2.0f)) * 0.3333f - ofsInterline, (this._baseItem.size.y) * 0.1f, 0.0f);
		// Rows start below the title text height, one corner radius in from the left.
		Vector3 vAnchor = new Vector3(ofsSide, -this._textItem.textBounds.size.y, -0.01f);

		// Prev and Next are each half a label width, about 0.145 in the 1 x 1 example, and share
		// the top row.
		this._btnPrev.item.size = new Vector3(vElement.x * 0.5f, vElement.y, 0.0f);
		this._btnPrev.item.transform.localPosition = new Vector3(this._baseItem.mesh.cornerRadius, -this._baseItem.mesh.cornerRadius, -0.01f);
		this._btnNext.item.size = new Vector3(vElement.x * 0.5f, vElement.y, 0.0f);
		// Next is right-aligned: 1 - 0.05 - 0.145 = 0.805 in the 1 x 1 example.
		this._btnNext.item.transform.localPosition = new Vector3(this._baseItem.size.x - this._baseItem.mesh.cornerRadius - this._btnNext.item.size.x, -this._baseItem.mesh.cornerRadius, -0.01f);
		// Moves down one row plus the 0.01 gap, leaving room for the Prev/Next row before the
		// labels.
		vAnchor.y += -(vElement.y + ofsInterline);

		/*
		** Labels
		*/
		vAnchor.x = ofsSide;
		// All four labels share one size and stack one row plus gap apart.
		this._txtName.item.size = this._txtHost.item.size = this._txtUser.item.size = this._txtPassword.item.size = vElement;
		this._txtName.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtHost.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtUser.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtPassword.item.transform.localPosition = vAnchor;

		/*
		** Values
		*/
		vAnchor.x += vElement.x + ofsInterline;
		// The value column restarts from the title height and drops one row, so each value field
		// lines up with its label; its x is one label width plus gap right of the labels, 0.34997
		// in the example.
		vAnchor.y = -this._textItem.textBounds.size.y;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtNameValue.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtHostValue.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtUserValue.item.transform.localPosition = vAnchor;
		vAnchor.y += -(vElement.y + ofsInterline);
		this._txtPasswordValue.item.transform.localPosition = vAnchor;
		
		// Value fields take the remaining two thirds of the inner width, 0.59994 in the 1 x 1
		// example.
		vElement.x = (this._baseItem.size.x - (this._baseItem.mesh.cornerRadius * 2.0f)) * 0.6666f;
		this._txtNameValue.item.size = this._txtHostValue.item.size = this._txtUserValue.item.size = this._txtPasswordValue.item.size = vElement;

		vAnchor.x = ofsSide;
		// Moves below the password row by one row height plus a gap of a tenth of the container
		// width.
		vAnchor.y -= (vElement.y + this._baseItem.size.x * 0.1f);

		/*
		** Buttons
		*/
		vElement.x = (this._baseItem.size.x - (this._baseItem.mesh.cornerRadius * 2.0f) - ofsInterline) * 0.5f;
		// Buttons fill the height left down to one corner radius above the bottom edge;
		// subtracting -vAnchor.y removes the height already used, since vAnchor.y is negative.
		// Each button is half the inner width minus half the gap: (1 - 0.1 - 0.01) x 0.5 = 0.445.
		vElement.y = this._baseItem.size.y - -vAnchor.y - this._baseItem.mesh.cornerRadius;
		this._btnCancel.item.size = vElement;
		this._btnCancel.item.transform.localPosition = vAnchor;
		// OK sits one button width plus the gap to the right of Cancel.
		vAnchor.x += vElement.x + ofsInterline;
		this._btnOk.item.size = vElement;
		this._btnOk.item.transform.localPosition = vAnchor;
	}
}
