/*
 * Hosts a syvelinEdenClientController and turns the driver's events into the look of its status
 * badge. Awake creates the controller and attaches one handler per driver event. Each handler
 * first restores empty text, the base size and bottom-right alignment, then sets a color, a wider
 * size or text for that event. Update pumps the driver's queue, and Unity pause, enable and quit
 * messages pause, resume or stop the driver. Two coroutines animate the badge alpha: co_start
 * pulses while connecting, and co_frame fades in after each frame.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using syvelin;
using syvelin.Eden;

public class syvelinEdenClient : MonoBehaviour 
{
	public syvelinIEdenClientController syvelinController { get { return m_controller; } }
	
	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private syvelinEdenClientController	m_controller;

	private void Awake()
	{
		useGUILayout = false;

		m_controller = new syvelinEdenClientController();
		m_controller.Init(transform);
		m_controller.driver.onStartCallback += (syvelin.Eden.DriverEve sender) =>
		{
			m_controller.view.text.text = "^_^";
			m_controller.view.item.mesh.color = m_controller.colorInit;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();
			
			// A coroutine started by name can only be stopped by name, so stopping first keeps a
			// single pulse running even when start fires repeatedly.
			StopCoroutine("co_start");
			StartCoroutine("co_start");
		};
		m_controller.driver.onStopCallback += (syvelin.Eden.DriverEve sender) =>
		{
			m_controller.view.text.text = "^_^";
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();
			
			// Both animations are stopped before the color is reset, so they cannot overwrite it
			// on the next frame.
			StopCoroutine("co_start");
			StopCoroutine("co_frame");
			m_controller.view.item.mesh.color = m_controller.colorInit;
		};
		m_controller.driver.onConnectedCallback += (syvelin.Eden.DriverEve sender, TcpClient.EState eState, object info) =>
		{
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();

			StopCoroutine("co_start");
		
			m_controller.view.text.text = string.Empty;
			// Any state other than Opened is shown as an error. The badge widens to six times the
			// base width, 0.1 to 0.6 with the default size, to carry info's text.
			if(eState == TcpClient.EState.Opened)
			{
				m_controller.view.item.mesh.color = m_controller.colorOk;
			}
			else
			{
				m_controller.view.item.size = new Vector3(m_controller.size.x * 6, m_controller.size.y, m_controller.size.z);
				m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
				m_controller.view.item.mesh.color = m_controller.colorError;
				m_controller.view.text.text = info.ToString();
			}
			m_controller.view.text.Update();
		};
		m_controller.driver.onDonwloadingDbCallback += 
			(syvelin.Eden.DriverEve sender, TcpClientEve.IDownloadConfiguration iDonwload) =>
			{
				m_controller.view.text.text = string.Empty;
				// Triples the base width, 0.1 to 0.3 with the default size, to hold the percentage
				// text.
				m_controller.view.item.size = new Vector3(m_controller.size.x * 3, m_controller.size.y, m_controller.size.z);
				m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
				m_controller.view.text.Update();

				if(iDonwload.isEnd == true)
				{
					if(iDonwload.error == TcpClient.EUnitError.NoError)
					{
						m_controller.view.item.mesh.color = m_controller.colorOk;
					}
					else
					{
						m_controller.view.item.mesh.color = m_controller.colorError;
					}
				}
				else
				{
					Color tmp = m_controller.colorDownload;
					// Alpha grows with progress from 0.3 to colorDownload.a; with alpha 1 and
					// percentage 0.5 it is 0.65. Mathf.Lerp clamps the fraction to the range 0 to
					// 1.
					tmp.a = Mathf.Lerp(0.3f, m_controller.colorDownload.a, iDonwload.percentage);
					m_controller.view.item.mesh.color = tmp;
				}
				m_controller.view.text.text = ((int)(iDonwload.percentage * 100)) + " %";
				m_controller.view.text.Update();
			};
		m_controller.driver.onDbReadyCallback += (syvelin.Eden.DriverEve sender, string strDbFile, string strUser) =>
		{
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();
		
			m_controller.view.item.mesh.color = m_controller.colorDownload;
		};
		m_controller.driver.onRefreshCallback += (syvelin.Eden.DriverEve sender) =>
		{
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();
			
			m_controller.view.item.mesh.color = m_controller.colorOk;
		};
		m_controller.driver.onErrorCallback += (syvelin.Eden.DriverEve sender, TcpClient.EType eType, TcpClient.EState eState, object info) =>
		{
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();

			m_controller.view.item.mesh.color = m_controller.colorError;
		};
		m_controller.driver.onFrameCallback += (syvelin.Eden.DriverEve sender, syvelin.Eden.IFrame iFrame) =>
		{
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;
			m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
			m_controller.view.text.Update();
			
			// Each incoming frame restarts co_frame from zero, so only one fade runs at a time.
			StopCoroutine("co_frame");
			StartCoroutine("co_frame");
			m_controller.view.item.mesh.color = m_controller.colorOk;
		};
	}

	private void Start()
	{
	
	}
	
	private void Update()
	{
		// Processes the driver's queued events once per rendered frame.
		m_controller.driver.UpdateQueueEvents();
	}

	private void OnApplicationPause(bool pause)
	{
		if(pause == true)
		{
			// Pausing the application and disabling the component both pause the driver; resuming
			// and enabling resume it.
			m_controller.driver.Pause();
		}
		else
		{
			m_controller.driver.Resume();
		}
	}
	
	private void OnApplicationQuit()
	{
		m_controller.driver.Stop();
	}
	

	private void OnDisable()
	{
		m_controller.driver.Pause();
	}

	private void OnEnable()
	{
		m_controller.driver.Resume();
	}
	
	IEnumerator co_start()
	{
		float duration 		= 1;
		float delta 		= 0;
		bool bSwap 			= true;
		Color colorBlend	= m_controller.colorInit;
		// Loops forever. Only the StopCoroutine calls in the start, stop and connected handlers
		// end it.
		while(true)
		{
			if(bSwap == true)
			{
				// delta ping-pongs between 0 and 1, taking duration seconds each way. At 60 fps it
				// moves about 0.0167 per frame and reaches 1 after 60 frames.
				delta += (Time.deltaTime / duration);
				if(delta >= 1)
				{
					delta	= 1;
					bSwap 	= false;
				}
			}
			else
			{
				delta -= (Time.deltaTime / duration);
				if(delta <= 0)
				{
					delta	= 0;
					bSwap 	= true;
				}
			}
			// Only alpha animates; colorBlend keeps the RGB of colorInit as read when the
			// coroutine started.
			colorBlend.a 								= syvelinAnimatorEase.OutExpo(0, m_controller.colorInit.a, delta);
			m_controller.view.item.mesh.color = colorBlend;
			
			yield return null;
		}
	}
	
	IEnumerator co_frame()
	{
		float duration 		= 1;
		float delta 		= 0;
		Color colorBlend	= m_controller.colorOk;
		// Runs for about one second; the last step can pass a delta slightly above 1 before the
		// loop ends.
		while(delta <= 1)
		{
			delta 										+= (Time.deltaTime / duration);
			colorBlend.a 								= syvelinAnimatorEase.OutExpo(0, m_controller.colorOk.a, delta);
			m_controller.view.item.mesh.color = colorBlend;
			
			yield return null;
		}
	}	
}
