/*
 * Declares the contracts for the Eden scene: a scene controller exposing a login, a client and an
 * auto-connect flag, a client controller with its driver, button view, size and status colors, a
 * parameter controller that sends values, a plant controller that builds from a database path and
 * a user, a component GUI that keeps states and components, and position animators.
 */
using System;
using UnityEngine;

using syvelin.Eden;

	public interface syvelinIEdenParameterController {
		syvelinIEdenClientController edenDriver { get; set; }

		UInt32 uid { get; set; }

		String tag { get; set; }

		Boolean withoutCache { get; set; }

		Boolean waitingResponse { get; }

		/// <summary>
		/// The callback type is the delegate nested in syvelinEdenParameterController.
		/// </summary>
		syvelinEdenParameterController.PtrOnData onDataCallback { get; set; }

		/// <summary>
		/// SendValue is overloaded for a string, a float, a single byte and a byte array.
		/// </summary>
		void SendValue(String value);

		void SendValue(float value);

		void SendValue(byte value);

		void SendValue(byte[] value);
	}

	public interface syvelinIEdenScenePlantController {

		syvelinEdenScenePlantController.PtrOnNavigatorChangeCallback onNavigatorChangeCallback { get; set; }

		syvelinEdenScenePlantController.PtrOnStartBuildCallback onStartBuildCallback { get; set; }

		syvelinEdenScenePlantController.PtrOnEndBuildCallback onEndBuildCallback { get; set; }

		syvelinEdenScenePlantController.PtrOnLogoutCallback onLogoutCallback { get; set; }

		/// <summary>
		/// StartBuild takes the client, a database path and a user name; the four callbacks above
		/// report navigator changes, the start and end of a build, and logout.
		/// </summary>
		void StartBuild(syvelinIEdenClientController client, String strDbPath, String strUser);

		void StopBuild();

		void DispatchData(IFrame iFrame);

		void RefreshValues();

		void Pause(Boolean bPause);
	}

	public interface syvelinIEdenSceneController {
		syvelinIGui3dLoginController login { get; }

		syvelinIEdenClientController client { get; }
		
		Boolean autoConnect { get; }

		void ConnectCurrentLogin();
	}

	public interface syvelinIAnimatorBase {

		syvelinIAnimatorPosition syvelinIAnimatorPosition { get; }

		syvelinOnAnimatorStart onStartCallback { get; set; }

		syvelinOnAnimatorUpdate onUpdateCallback { get; set; }

		syvelinOnAnimatorEnd onEndCallback { get; set; }

		syvelinAnimatorEase.EType easeType { get; set; }

		Transform transform { get; set; }

		float duration { get; set; }

		float delta { get; }

		void Start();

		void Stop();

		void Update();
	}

	public interface syvelinIAnimatorPosition : syvelinIAnimatorBase {

		/// <summary>
		/// Redeclared with new, which hides the base interface's member of the same name and type.
		/// </summary>
		new syvelinIAnimatorPosition syvelinIAnimatorPosition { get; }

		Vector3 start { get; set; }

		Vector3 end { get; set; }
	}

	public interface syvelinIEdenClientController {

		DriverEve driver { get; }

		syvelinIGui3dButtonController view { get; }

		Vector3 size { get; set; }

		Color colorInit { get; set; }

		Color colorDownload { get; set; }

		Color colorError { get; set; }

		Color colorOk { get; set; }
	}

	public interface syvelinIEdenConponentGui {

		syvelinEEdenConponentGuiViewMode viewMode { get; set; }

		/// <summary>
		/// States are keyed by an int id, and components by a string id.
		/// </summary>
		System.Object GetState(int id);
		
		void AddState(int id, System.Object state);
		
		void AddCurrentStateAs(int id);

		GameObject GetComponent(String strId);
		
		void AddComponent(String strId, GameObject component);
	}
