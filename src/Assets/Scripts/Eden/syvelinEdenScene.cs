/*
 * Scene root component. Awake builds a syvelinEdenSceneController under this transform, Start
 * tries a connection when autoConnect is set, and OnDestroy tears the controller down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class syvelinEdenScene : MonoBehaviour
{
	public syvelinIEdenSceneController syvelinController { get { return m_controller; } }
	
	private syvelinEdenSceneController m_controller;
	
	private void Awake()
	{
		useGUILayout = false;

		m_controller = new syvelinEdenSceneController();
		m_controller.Init(transform);
	}
	
	private void OnDestroy()
	{
		m_controller.Term();
		m_controller = null;
	}	
	
	private void Start()
	{
		try 
		{
			if(m_controller.autoConnect == true)
			{
				// The coroutine runs synchronously up to its first yield, so the connect call
				// happens during Start.
				StartCoroutine("co_auto_connect");
			}
		}
		catch(Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	
	System.Collections.IEnumerator co_auto_connect()
	{
		m_controller.ConnectCurrentLogin();
		yield return null;	
	}
}
