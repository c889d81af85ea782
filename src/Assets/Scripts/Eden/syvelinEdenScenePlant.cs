/*
 * Thin Unity host for syvelinEdenScenePlantController. Awake creates it and initializes it under
 * this transform; Update, application pause and OnDestroy are forwarded to its Update, Pause and
 * Term.
 */
using UnityEngine;
using syvelin.Eden;
using syvelin;

public class syvelinEdenScenePlant : MonoBehaviour 
{
	public syvelinIEdenScenePlantController syvelinController { get { return m_controller; } }
	
	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private syvelinEdenScenePlantController			m_controller;

	private void Awake()
	{
		useGUILayout = false;
		
		m_controller = new syvelinEdenScenePlantController();
		m_controller.Init(transform);
	}
	
	private void OnDestroy()
	{
		m_controller.Term();
		m_controller = null;
	}

	private void OnApplicationPause(bool bPause)
	{
		m_controller.Pause(bPause);
	}
	
	private void Start()
	{
	
	}
	
	private void Update()
	{
		m_controller.Update();
	}
}
