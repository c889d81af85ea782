/*
 * Coordinates the login panel, the client driver and the scene built from a downloaded database.
 * Init creates the login view, fills it from stored logins, creates the client and subscribes to
 * both. Confirming a login saves it and starts the driver on port 18000; the driver's
 * database-ready event builds a syvelinEdenScenePlant, the end of that build hides the login
 * panel, and a logout from the scene brings the panel back as a modal. Incoming frames go to the
 * current scene, and most handlers log exceptions to syvelin.Console instead of passing them on to
 * the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using syvelin;
using syvelin.Eden;

public class syvelinEdenSceneController : syvelinIEdenSceneController
{
	public syvelinIGui3dLoginController login 		{ get { return m_loginView; } }
	public syvelinIEdenClientController client 		{ get { return m_client.syvelinController; } }
	public bool autoConnect						{ get { return m_bAutoConnect; } }	

	/// <summary>
	/// Starts the driver with whichever login the panel currently shows, without saving it first.
	/// Any exception is logged and swallowed.
	/// </summary>
	public void ConnectCurrentLogin()
	{
		try 
		{
			string name;
			string host;
			string user;
			string password;
			m_loginView.GetCurrentLogin(out name, out host, out user, out password);
			m_client.syvelinController.driver.Start(host, 18000, user, password);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}	
	}
	
	private UnityEngine.Transform					m_parent;
	private syvelinEdenClient							m_client;
	private syvelinEdenScenePlant						m_scene;
	private syvelinIGui3dLoginController				m_loginView;
	/// <summary>
	/// Starts true and nothing in this class assigns it, so syvelinEdenScene always tries
	/// ConnectCurrentLogin at startup.
	/// </summary>
	private bool									m_bAutoConnect	= true;

	public void Init(UnityEngine.Transform oParent)
	{
		try 
		{
			m_parent = oParent;
			// Login Interface
			m_loginView							= syvelinGui3dSystem.Create3dLogin().syvelinController;
			m_loginView.item.name					= "m_loginView";
 			m_loginView.item.transform.parent 	= m_parent;
			m_loginView.item.size					= new Vector3(1.5f, 1.5f);
			m_loginView.item.AlignToScreen(syvelinAlignUtility.EMode.TopCenter);
			m_loginView.onCreateLoginCallback 	+= login_onCreateLogin;
			m_loginView.onDeleteLoginCallback 	+= login_onDeleteLogin;
			m_loginView.onChangeLoginCallback 	+= login_onChangeLogin;
			m_loginView.onCancelCallback		+= login_onCancel;
			m_loginView.onOkCallback			+= login_onOk;
			// Runs after the login callbacks are attached and before the client exists, so it
			// depends only on m_loginView.
			login_load_from_db();
	
			// Eden client
			m_client 							= syvelinBuilder.BuildEdenClient();
			m_client.name						= "m_client";
			m_client.gameObject.transform.parent= m_parent;
			// These handlers run on the same driver events as the status-badge handlers that
			// syvelinEdenClient attaches.
			syvelinIEdenClientController controller =  m_client.syvelinController;
			controller.driver.onStartCallback 		+= client_onStartCallback;
			controller.driver.onStopCallback 		+= client_onStopCallback;
			controller.driver.onConnectedCallback 	+= client_onConnectedCallback;
			controller.driver.onDonwloadingDbCallback+= client_onDonwloadingDbCallback;
			controller.driver.onDbReadyCallback 	+= client_onDbReadyCallback;
			controller.driver.onRefreshCallback 	+= client_onRefreshCallback;
			controller.driver.onErrorCallback 		+= client_onErrorCallback;
			controller.driver.onFrameCallback 		+= client_onFrameCallback;
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}

	public void Term()
	{
		// Stops the driver before destroying the client object, then removes any scene. Init must
		// have created both the login view and the client.
		UnityEngine.Object.Destroy(m_loginView.item.gameObject);
		m_client.syvelinController.driver.Stop();
		UnityEngine.Object.Destroy(m_client.gameObject);
		m_client = null;
		scene_destroy();
	}
	
	private void client_onStartCallback(syvelin.Eden.DriverEve sender)
	{
		syvelin.Console.WriteLine("Client Start");
	}
	
	private void client_onStopCallback(syvelin.Eden.DriverEve sender)
	{
		syvelin.Console.WriteLine("Client Stop");
	}
	
	private void client_onConnectedCallback(syvelin.Eden.DriverEve sender, TcpClient.EState eState, object info)
	{
		syvelin.Console.WriteLine("Client Connected with state " + eState);
	}
	
	private void client_onDonwloadingDbCallback(syvelin.Eden.DriverEve sender, TcpClientEve.IDownloadConfiguration iDonwload)
	{
		// percentage is a 0 to 1 fraction, so 0.456 becomes (int)45.6 = 45 %.
		syvelin.Console.WriteLine("Downlaod new db " + ((int)(iDonwload.percentage * 100)) + " %");
	}
	
	private void client_onDbReadyCallback(syvelin.Eden.DriverEve sender, string strDbFile, string strUser)
	{
		syvelin.Console.WriteLine("Build New Scene");
		try 
		{
			// Each database-ready event rebuilds the scene from the given file, replacing any
			// previous one.
			scene_create(strDbFile, strUser);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	private void client_onRefreshCallback(syvelin.Eden.DriverEve sender)
	{
		syvelin.Console.WriteLine("Refresh Scene");
		m_scene.syvelinController.RefreshValues();
	}
	
	private void client_onErrorCallback(syvelin.Eden.DriverEve sender, TcpClient.EType eType, TcpClient.EState eState, object info)
	{
	
	}
	
	private void client_onFrameCallback(syvelin.Eden.DriverEve sender, syvelin.Eden.IFrame iFrame)
	{
		try
		{
			// Frames that arrive before a scene exists, or after it is destroyed, are dropped.
			if(m_scene != null)
			{
				m_scene.syvelinController.DispatchData(iFrame);
			}
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	private void scene_create(string strDbPath, string strUserName = "unknown")
	{
		try 
		{
			// Removing the old scene first keeps m_scene to a single instance. Unity defers
			// Destroy, so the old object remains until the end of the frame while the new one is
			// built.
			scene_destroy();
			GameObject oSceneGo					= new GameObject("m_scene_" + strUserName);
			oSceneGo.transform.parent 			= m_parent;
			m_scene 							= oSceneGo.AddComponent<syvelinEdenScenePlant>();
			
			syvelinIEdenScenePlantController scene 	= m_scene.syvelinController;
			scene.onStartBuildCallback			+= scene_onStartBuild;
			scene.onEndBuildCallback			+= scene_onEndBuild;
			scene.onLogoutCallback				+= scene_onLogout;
			// The callbacks are attached before StartBuild, so the end-of-build handler is already
			// in place if the build finishes during this call.
			scene.StartBuild(m_client.syvelinController, strDbPath, strUserName);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	private void scene_destroy()
	{
		try 
		{
			if(m_scene != null)
			{
				UnityEngine.Object.Destroy(m_scene.gameObject);
				
				m_scene = null;
			}
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	private void scene_onLogout(syvelinIEdenScenePlantController scene)
	{
		// The login panel is activated again and shown modally; clicking outside it calls
		// login_modal_lost_focus.
		m_loginView.item.isActive = true;
		m_loginView.Update();
		syvelinGui3dSystem.ShowModalRegionUnder(m_loginView.item, true, false, login_modal_lost_focus );
	}
	
	private void scene_onStartBuild(syvelinIEdenScenePlantController scene)
	{
	}
	
	private void scene_onEndBuild(syvelinIEdenScenePlantController scene)
	{
		// Once the scene is built, the login UI is dismissed and RefreshValues loads current
		// values into the new scene.
		m_loginView.item.isActive = false;
		syvelinGui3dSystem.HideModalRegion();			
		syvelinGui3dSystem.HideMessageBox(false);			
		scene.RefreshValues();
	}
	
	private void login_load_from_db()
	{
		try 
		{
			List<syvelin.Storage.Data.Setting.Login> oLogin	= syvelin.Storage.Data.Setting.LoadAllLogins();
			for(int i = 0; i < oLogin.Count; ++i)
			{
				syvelin.Storage.Data.Setting.Login db 	= oLogin[i];
				m_loginView.AddLogin(db.NAME, db.HOST, db.USER, db.PASSWORD);
			}	
			m_loginView.loginIndex = 0;
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	private void login_onCreateLogin(syvelinIGui3dLoginController oLogin, string name, string host, string user, string password)
	{
		try
		{
			syvelin.Storage.Data.Setting.Login db 	= new syvelin.Storage.Data.Setting.Login();
			db.FAVORITE							= 1;
			db.NAME 							= name;
			db.HOST 							= host;
			db.USER 							= user;
			db.PASSWORD 						= password;
			syvelin.Storage.Data.Setting.SaveLogin(db);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}		
	}
	
	private void login_onDeleteLogin(syvelinIGui3dLoginController oLogin, string name, string host, string user, string password)
	{
		try
		{
			// Logins are removed by name alone, so the other arguments are not used here.
			syvelin.Storage.Data.Setting.DeleteLogin(name);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}	
	}
	
	private void login_onChangeLogin(syvelinIGui3dLoginController oLogin, string changedName, string name, string host, string user, string password)
	{
		try
		{
			// A rename is done as a delete by the old name followed by a save. FAVORITE is set to
			// 1, as in every other save in this class.
			syvelin.Storage.Data.Setting.DeleteLogin(changedName);
			syvelin.Storage.Data.Setting.Login db 	= new syvelin.Storage.Data.Setting.Login();
			db.FAVORITE							= 1;
			db.NAME 							= name;
			db.HOST 							= host;
			db.USER 							= user;
			db.PASSWORD 						= password;
			syvelin.Storage.Data.Setting.SaveLogin(db);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}	
	}

	private void login_onOk(syvelinIGui3dLoginController oLogin)
	{
		try
		{
			string name;
			string host;
			string user;
			string password;
			m_loginView.GetCurrentLogin(out name, out host, out user, out password);
			syvelin.Storage.Data.Setting.Login db 	= new syvelin.Storage.Data.Setting.Login();
			db.FAVORITE							= 1;
			db.NAME 							= name;
			db.HOST 							= host;
			db.USER 							= user;
			db.PASSWORD 						= password;
			// The current login is saved before connecting. If SaveLogin throws, the driver is not
			// started, because both steps share one try block.
			syvelin.Storage.Data.Setting.SaveLogin(db);
			m_client.syvelinController.driver.Start(host, 18000, user, password);
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}		
	}

	private void login_onCancel(syvelinIGui3dLoginController oLogin)
	{
		try
		{
			// Cancel disconnects and discards the scene but leaves the login panel as it is.
			m_client.syvelinController.driver.Stop();
			scene_destroy();
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}	
	}
	
	private void login_modal_lost_focus()
	{
		// Losing modal focus hides the login panel only when a scene exists; without one the panel
		// stays visible.
		if(m_scene != null)
		{
			m_loginView.item.isActive = false;
		}
	}
}
