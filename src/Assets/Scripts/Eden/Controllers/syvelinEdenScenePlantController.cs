// Builds the Eden components of the project JSON under the plant and routes the gateway values to them.
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using syvelin;
using syvelin.Eden;

/// <summary>
/// The built scene has three pieces of state. m_built owns every GameObject a build creates.
/// m_controllers maps parameter ids to the controllers fed by DispatchData and queried by
/// RefreshValues. m_textures caches decoded images; it survives StopBuild and is only released in
/// Term.
/// </summary>
public class syvelinEdenScenePlantController : syvelinIEdenScenePlantController
{
	public delegate void PtrOnNavigatorChangeCallback(syvelinIEdenScenePlantController sender);
	public delegate void PtrOnStartBuildCallback(syvelinIEdenScenePlantController sender);
	public delegate void PtrOnEndBuildCallback(syvelinIEdenScenePlantController sender);
	public delegate void PtrOnLogoutCallback(syvelinIEdenScenePlantController sender);

	/// <summary>
	/// Each property wraps one delegate field. Assigning through it replaces the handler, while +=
	/// through it reads, combines and writes back, so earlier handlers are kept.
	/// </summary>
	public PtrOnNavigatorChangeCallback onNavigatorChangeCallback	{ get { return m_onNavigatorChange; } set { m_onNavigatorChange = value; } }
	public PtrOnStartBuildCallback onStartBuildCallback				{ get { return m_onStartBuild; } set { m_onStartBuild = value; } }
	public PtrOnEndBuildCallback onEndBuildCallback					{ get { return m_onEndBuild; } set { m_onEndBuild = value; } }
	public PtrOnLogoutCallback onLogoutCallback						{ get { return m_onLogout; } set { m_onLogout = value; } }

	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private Transform											m_parent;
	/// <summary>
	/// Set by StartBuild and handed to every registered parameter controller as its edenDriver;
	/// Term sets it back to null, after which RefreshValues does nothing.
	/// </summary>
	private syvelinIEdenClientController							m_client;
	/// <summary>
	/// Database path of the current build, used by load_texture both to load images and as the
	/// prefix of the texture cache key.
	/// </summary>
	private string												m_strDbPath;
	private PtrOnNavigatorChangeCallback						m_onNavigatorChange;
	private PtrOnStartBuildCallback								m_onStartBuild;
	private PtrOnEndBuildCallback								m_onEndBuild;
	private PtrOnLogoutCallback									m_onLogout;
	/// <summary>
	/// Holds the logout button and every component GameObject, including components whose setup
	/// threw part way, so StopBuild can destroy them all.
	/// </summary>
	private List<GameObject>									m_built			= new List<GameObject>();
	/// <summary>
	/// Several components may share one uid, so each uid maps to a list. A Seeker or WidgetDimmer
	/// adds two entries, one under uid and one under uid2.
	/// </summary>
	private Dictionary<uint, List<syvelinIEdenParameterController>>	m_controllers	= new Dictionary<uint, List<syvelinIEdenParameterController>>();
	/// <summary>
	/// Keyed by "dbPath|imageName". An image that failed to load is cached as null, so it is not
	/// requested again.
	/// </summary>
	private Dictionary<string, Texture2D>						m_textures		= new Dictionary<string, Texture2D>();

	/// <summary>
	/// Must run before StartBuild, because create_logout and align_to_screen both use m_parent.
	/// </summary>
	public void Init(Transform oParent)
	{
		m_parent = oParent;
		align_to_screen();
	}

	/// <summary>
	/// StopBuild runs first, so the built objects and the controller map are gone before the cached
	/// textures are destroyed and the client reference is dropped.
	/// </summary>
	public void Term()
	{
		StopBuild();
		foreach(Texture2D texture in m_textures.Values)
		{
			UnityEngine.Object.Destroy(texture);
		}
		m_textures.Clear();
		m_client = null;
	}

	public void Update()
	{
	}

	public void Pause(bool bPause)
	{
	}

	/// <summary>
	/// This method does not call StopBuild. Objects and controllers from an earlier build stay and
	/// are added to unless StopBuild was called first.
	/// </summary>
	public void StartBuild(syvelinIEdenClientController client, string strDbPath, string strUser)
	{
		m_client	= client;
		m_strDbPath	= strDbPath;
		// The start callback fires before anything is created. The end callback fires after the
		// outer try, so it is reached even when loading or parsing fails.
		if(m_onStartBuild != null)
		{
			m_onStartBuild(this);
		}
		// A failure in create_logout, LoadProject or JArray.Parse skips the remaining components.
		// Because the foreach casts each array element to JObject outside the inner try, a
		// non-object element also ends the loop here.
		try
		{
			create_logout();
			string strJson = syvelin.Storage.Data.Eden.LoadProject(strDbPath);
			// A null or empty project leaves only the logout button.
			if(!string.IsNullOrEmpty(strJson))
			{
				foreach(JObject oComponent in JArray.Parse(strJson))
				{
					// One bad component is logged and the loop moves on to the next. Its
					// GameObject is already in m_built, so StopBuild still removes it.
					try
					{
						create_component(oComponent);
					}
					catch(Exception e)
					{
						syvelin.Console.WriteLine(e);
					}
				}
			}
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
		if(m_onEndBuild != null)
		{
			m_onEndBuild(this);
		}
	}

	/// <summary>
	/// Unity destroys the objects at the end of the frame. Clearing the controller map makes
	/// DispatchData ignore every frame until the next build. Cached textures are kept.
	/// </summary>
	public void StopBuild()
	{
		foreach(GameObject oGo in m_built)
		{
			UnityEngine.Object.Destroy(oGo);
		}
		m_built.Clear();
		m_controllers.Clear();
	}

	/// <summary>
	/// A frame whose parameterID has no registered controller is dropped. Otherwise every
	/// controller under that id gets it, in registration order.
	/// </summary>
	public void DispatchData(IFrame iFrame)
	{
		List<syvelinIEdenParameterController> controllers;
		if(!m_controllers.TryGetValue(iFrame.parameterID, out controllers))
		{
			return;
		}
		foreach(syvelinIEdenParameterController controller in controllers)
		{
			// Each callback runs in its own try, so one throwing controller does not stop delivery
			// to the rest.
			try
			{
				syvelinEdenParameterController.PtrOnData callback = controller.onDataCallback;
				if(callback != null)
				{
					callback(iFrame);
				}
			}
			catch(Exception e)
			{
				syvelin.Console.WriteLine(e);
			}
		}
	}

	/// <summary>
	/// Sends one query per distinct uid, not one per controller. For example, three components
	/// bound to uid 7 produce a single query for 7. Nothing is sent without a client whose driver
	/// is ready.
	/// </summary>
	public void RefreshValues()
	{
		if(m_client == null || !m_client.driver.isReady)
		{
			return;
		}
		foreach(uint uid in m_controllers.Keys)
		{
			m_client.driver.eve.QueryParameterValue(uid);
		}
	}

	/// <summary>
	/// Creates a 0.3 by 0.1 button under the parent; clicking it only raises the logout callback.
	/// It goes into m_built, so StopBuild removes it with the components.
	/// </summary>
	private void create_logout()
	{
		syvelinIGui3dButtonController oLogout	= syvelinGui3dSystem.Create3dButton().syvelinController;
		oLogout.item.transform.parent			= m_parent;
		oLogout.item.name						= "m_logout";
		oLogout.item.size						= new Vector3(0.3f, 0.1f, 0);
		oLogout.text.text						= "Logout";
		oLogout.text.Update();
		oLogout.onClickedCallback				+= (syvelinIGui3dButtonController oBtn) =>
		{
			if(m_onLogout != null)
			{
				m_onLogout(this);
			}
		};
		// The parent is re-aligned before the button. AlignToScreen sets the button's world
		// position, so moving the parent afterwards would shift the button away from the top-right
		// corner.
		oLogout.item.onScreenChangedCallback	+= (float w, float h) =>
		{
			align_to_screen();
			oLogout.item.AlignToScreen(syvelinAlignUtility.EMode.TopRight);
		};
		oLogout.item.AlignToScreen(syvelinAlignUtility.EMode.TopRight);
		m_built.Add(oLogout.item.gameObject);
	}

	/// <summary>
	/// Recomputes the parent's world position with syvelinAlignUtility's TopLeft mode against the
	/// GUI main camera.
	/// </summary>
	private void align_to_screen()
	{
		m_parent.position = syvelinAlignUtility.ObjectPositionToScreen(syvelinAlignUtility.EMode.TopLeft, syvelinGui3dSystem.mainCamera, m_parent.position);
	}

	/// <summary>
	/// Every component is a 3D button with an Eden component added according to "type". The keys
	/// name, type, x, y, w, h and uid are read without checks, and uid2 is also read for Seeker and
	/// WidgetDimmer. The keys view, states, withoutCache, password, min and max are optional.
	/// </summary>
	private void create_component(JObject oJson)
	{
		syvelinGui3dButton oBtn					= syvelinGui3dSystem.Create3dButton();
		GameObject oGo							= oBtn.gameObject;
		oGo.transform.parent					= m_parent;
		oGo.name								= (string)oJson["name"];
		// Added before configuration, so a throw in any later step still leaves the object where
		// StopBuild destroys it.
		m_built.Add(oGo);

		syvelinIEdenConponentGui gui				= null;
		syvelinIEdenParameterController pc		= null;
		syvelinIEdenParameterController pc2		= null;
		syvelinIGui3dDimmerController dimmer		= null;
		// Read before AddComponent and written back after the switch, so any change the added
		// component makes to the button's mesh and text colors is undone.
		Color color								= oBtn.syvelinController.item.mesh.color;
		Color textColor							= oBtn.syvelinController.text.color;
		// Most types give one parameter controller. Seeker gives two, prev and next. WidgetDimmer
		// gives a switch and an intensity controller and also exposes its dimmer for the state
		// looks below.
		switch((string)oJson["type"])
		{
		case "Switch":			{ syvelinEdenSwitch c = oGo.AddComponent<syvelinEdenSwitch>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Shutter":			{ syvelinEdenShutter c = oGo.AddComponent<syvelinEdenShutter>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Slider":			{ syvelinEdenSlider c = oGo.AddComponent<syvelinEdenSlider>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Color":			{ syvelinEdenColor c = oGo.AddComponent<syvelinEdenColor>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Thermostat":		{ syvelinEdenThermostat c = oGo.AddComponent<syvelinEdenThermostat>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Tuner":			{ syvelinEdenTuner c = oGo.AddComponent<syvelinEdenTuner>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "ThermoWeek":		{ syvelinEdenThermoWeek c = oGo.AddComponent<syvelinEdenThermoWeek>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "VideoStream":		{ syvelinEdenVideoStream c = oGo.AddComponent<syvelinEdenVideoStream>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Pulse":			{ syvelinEdenPulse c = oGo.AddComponent<syvelinEdenPulse>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Combo":			{ syvelinEdenCombo c = oGo.AddComponent<syvelinEdenCombo>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "InfoText":		{ syvelinEdenInfoText c = oGo.AddComponent<syvelinEdenInfoText>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "InfoColor":		{ syvelinEdenInfoColor c = oGo.AddComponent<syvelinEdenInfoColor>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "InfoTextColor":	{ syvelinEdenInfoTextColor c = oGo.AddComponent<syvelinEdenInfoTextColor>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "VRScenario":		{ syvelinEdenVRScenario c = oGo.AddComponent<syvelinEdenVRScenario>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "HDScenario":		{ syvelinEdenHDScenario c = oGo.AddComponent<syvelinEdenHDScenario>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController; } break;
		case "Lock":
			{
				syvelinEdenLock c = oGo.AddComponent<syvelinEdenLock>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController;
				if(oJson["password"] != null) c.syvelinPassword = (string)oJson["password"];
			}
			break;
		case "BarGraph":
			{
				syvelinEdenBarGraph c = oGo.AddComponent<syvelinEdenBarGraph>(); gui = c.syvelinIEdenConponentGui; pc = c.syvelinIEdenParameterController;
				if(oJson["min"] != null) c.syvelinIGui3dBarGraphController.min = (float)oJson["min"];
				if(oJson["max"] != null) c.syvelinIGui3dBarGraphController.max = (float)oJson["max"];
			}
			break;
		case "Seeker":
			{
				syvelinEdenSeeker c = oGo.AddComponent<syvelinEdenSeeker>(); gui = c.syvelinIEdenConponentGui;
				pc = c.syvelinIEdenParameterControllerPrev; pc2 = c.syvelinIEdenParameterControllerNext;
			}
			break;
		case "WidgetDimmer":
			{
				syvelinEdenWidgetDimmer c = oGo.AddComponent<syvelinEdenWidgetDimmer>(); gui = c.syvelinIEdenConponentGui;
				pc = c.syvelinIEdenParameterControllerSwitch; pc2 = c.syvelinIEdenParameterControllerIntensity; dimmer = c.syvelinIGui3dDimmerController;
			}
			break;
		// An unknown type is taken out of m_built, destroyed and never registered.
		default:
			syvelin.Console.WriteLine("Unknown component type " + oJson["type"]);
			m_built.Remove(oGo);
			UnityEngine.Object.Destroy(oGo);
			return;
		}

		oBtn.syvelinController.item.mesh.color	= color;
		oBtn.syvelinController.text.color		= textColor;
		// Enum.Parse is case-sensitive and throws on an unknown name; that throw is caught per
		// component in StartBuild. Without "view" the mode is Classic.
		gui.viewMode = oJson["view"] != null ? (syvelinEEdenConponentGuiViewMode)Enum.Parse(typeof(syvelinEEdenConponentGuiViewMode), (string)oJson["view"]) : syvelinEEdenConponentGuiViewMode.Classic;
		JArray states = (JArray)oJson["states"];
		// apply_look only touches the keys a state defines, so the button ends up showing the
		// accumulated look after the last state applied to it.
		for(int i = 0; states != null && i < states.Count; ++i)
		{
			// For a WidgetDimmer with three states, state 0 styles and records the button, state 1
			// styles dimmer.switchOff and state 2 styles dimmer.switchOn. Only state 0 is recorded
			// with AddCurrentStateAs.
			if(dimmer != null && i > 0)
			{
				apply_look(i == 1 ? dimmer.switchOff : dimmer.switchOn, states[i]);
				continue;
			}
			apply_look(oBtn.syvelinController, states[i]);
			gui.AddCurrentStateAs(i);
		}

		// x and y are local to the parent; z is the shared widget layer offset.
		oGo.transform.localPosition			= new Vector3((float)oJson["x"], (float)oJson["y"], syvelinGui3dSystem.layerOffsetWidget);
		oBtn.syvelinController.item.size	= new Vector3((float)oJson["w"], (float)oJson["h"], 0);

		// withoutCache is applied only to the first parameter controller, never to pc2.
		if(oJson["withoutCache"] != null) pc.withoutCache = (bool)oJson["withoutCache"];
		register(pc, (uint)oJson["uid"]);
		if(pc2 != null) register(pc2, (uint)oJson["uid2"]);

		// Deactivating and reactivating the object makes Unity run OnDisable and OnEnable on its
		// components once they are fully configured.
		oGo.SetActive(false);
		oGo.SetActive(true);
	}

	/// <summary>
	/// Binds the controller to uid and the current client, then appends it. Duplicates are allowed,
	/// and list order is the dispatch order.
	/// </summary>
	private void register(syvelinIEdenParameterController pc, uint uid)
	{
		pc.uid			= uid;
		pc.edenDriver	= m_client;
		List<syvelinIEdenParameterController> controllers;
		if(!m_controllers.TryGetValue(uid, out controllers))
		{
			controllers = new List<syvelinIEdenParameterController>();
			m_controllers.Add(uid, controllers);
		}
		controllers.Add(pc);
	}

	/// <summary>
	/// "offset" and "size" are two-element arrays and "image" is a texture name resolved through
	/// the cache. The text is refreshed even when no key was present.
	/// </summary>
	private void apply_look(syvelinIGui3dButtonController oBtn, JToken oState)
	{
		if(oState["image"] != null)		oBtn.item.mesh.texture			= load_texture((string)oState["image"]);
		if(oState["offset"] != null)	oBtn.item.mesh.textureOffset	= new Vector2((float)oState["offset"][0], (float)oState["offset"][1]);
		if(oState["size"] != null)		oBtn.item.mesh.textureSize		= new Vector2((float)oState["size"][0], (float)oState["size"][1]);
		if(oState["color"] != null)		oBtn.item.mesh.color			= to_color(oState["color"]);
		if(oState["textColor"] != null)	oBtn.text.color					= to_color(oState["textColor"]);
		if(oState["text"] != null)		oBtn.text.text					= (string)oState["text"];
		oBtn.text.Update();
	}

	/// <summary>
	/// Takes a four-element array as r, g, b, a with no scaling. For example, [1,0,0,1] is opaque
	/// red, but [255,0,0,255] is passed to Color unchanged.
	/// </summary>
	private Color to_color(JToken oColor)
	{
		return new Color((float)oColor[0], (float)oColor[1], (float)oColor[2], (float)oColor[3]);
	}

	/// <summary>
	/// The first request for a name loads and decodes it. Texture2D.LoadImage replaces the 2x2
	/// placeholder's size with the image's own. When LoadImage returns null, null is cached and
	/// returned.
	/// </summary>
	private Texture2D load_texture(string strName)
	{
		Texture2D texture;
		string strKey	= m_strDbPath + "|" + strName;
		if(!m_textures.TryGetValue(strKey, out texture))
		{
			byte[] data	= syvelin.Storage.Data.Eden.LoadImage(m_strDbPath, strName, false);
			if(data != null)
			{
				texture = new Texture2D(2, 2);
				texture.LoadImage(data);
			}
			m_textures.Add(strKey, texture);
		}
		return texture;
	}
}
