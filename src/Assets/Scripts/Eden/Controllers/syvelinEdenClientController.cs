/*
 * Builds the small non-interactive 3D button that acts as a connection status badge, then creates
 * the DriverEve it reports on. Init must run before driver or view is read, because both stay null
 * until then. The color and size properties only store values, and syvelinEdenClient applies them
 * to the view when driver events arrive.
 */
using UnityEngine;
using syvelin.Eden;
using syvelin;

public class syvelinEdenClientController : syvelinIEdenClientController
{
	public DriverEve driver { get { return m_driver; } }
	public syvelinIGui3dButtonController view { get { return m_view; } }
		
	public Vector3 size
	{
		get
		{
			return m_size;
		}
		set
		{
			m_size = value;
		}
	}
	
	public Color colorInit
	{
		get
		{
			return m_colorInit;
		}
		set
		{
			m_colorInit = value;
		}
	}
	
	public Color colorDownload
	{
		get
		{
			return m_colorDownload;
		}
		set
		{
			m_colorDownload = value;
		}
	}
	
	public Color colorError
	{
		get
		{
			return m_colorError;
		}
		set
		{
			m_colorError = value;
		}
	}
	
	public Color colorOk
	{
		get
		{
			return m_colorOk;
		}
		set
		{
			m_colorOk = value;
		}
	}
	
	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private DriverEve					m_driver;
	private	syvelinIGui3dButtonController	m_view;
	/// <summary>
	/// Default badge size. Changing size later does not resize the view by itself; the next driver
	/// event handler applies it again.
	/// </summary>
	private	Vector3						m_size		= new Vector3(0.1f, 0.1f, 0);
	private Color						m_colorInit		= new Color(1,0.5f,0,1);
	private Color						m_colorDownload	= new Color(1,0.5f,0,1);
	private Color						m_colorError	= new Color(1,0,0,1);
	private Color						m_colorOk		= new Color(0,1,0,0.5f);

	public void Init(Transform oParent)
	{
		m_view = syvelinGui3dSystem.Create3dButton().syvelinController;
		m_view.item.transform.parent = oParent.transform;
		m_view.item.name = "syvelinEdenClientView";
		m_view.item.isInteractive = false;
		m_view.item.size = m_size;
		m_view.item.mesh.cornerResolution = 5;
		m_view.item.mesh.cornerRadius = 0.05f;
		m_view.item.mesh.cornerMask = syvelinGui3dMesh.TCornerMask.BottomRight;
		m_view.item.mesh.Update();
		// Anchors the badge to the bottom-right corner again each time the screen dimensions
		// change, so it keeps that corner.
		m_view.item.onScreenChangedCallback += (float w, float h) => 
		{
			m_view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
		};
		
		m_view.item.mesh.color 	= m_colorInit;
		
		m_view.text.fontSize *= 0.7f;
		m_view.text.anchor 		= TextAnchor.MiddleCenter;
		m_view.text.text	  	= string.Empty;
		m_view.text.Update();
		// driver
		m_driver = new syvelin.Eden.DriverEve(true, true);
	}
}
