/*
 * Turns one- and two-pointer gestures on a selected object into a drag or a scale and reports the
 * targets through callbacks; it never moves the object itself. Init supplies the object whose
 * transform is read. Parse is then called each frame with selection data and reads pointer state
 * from syvelinHIDManager. A gesture starts only once the pointer leaves a pixel dead zone held in
 * two syvelinPixelTolerance instances. The first frame past the zone takes a snapshot
 * (on_begin_*), and later frames compute targets relative to it (on_update_*). With touch, one
 * finger drags and two fingers pinch-scale; with a mouse, left drags and left plus right scales.
 */
using UnityEngine;
using syvelin.Unity;

public class syvelinImageManipulatorCallbacks
{
   // CALLBACKS
	public delegate void syvelinImageManipulatorOnMoveCallback(syvelinImageManipulatorCallbacks sender, Vector3 position);
	public delegate void syvelinImageManipulatorOnTransformCallback(syvelinImageManipulatorCallbacks sender, Vector3 localScale, Quaternion rot, Vector3 position);

	private syvelinImageManipulatorOnMoveCallback _onMoveCallback;
	private syvelinImageManipulatorOnTransformCallback _onTransformCallback;


	public syvelinImageManipulatorOnMoveCallback onMoveCallback {set { _onMoveCallback = value;} get {return _onMoveCallback;} }
	public syvelinImageManipulatorOnTransformCallback onTransformCallback {set { _onTransformCallback = value;} get {return _onTransformCallback;} }


	Transform m_transform;
	Camera m_oCamera;	
	int m_lastTouchCount;
	

	syvelinPixelTolerance m_pixelTolerance0 = new syvelinPixelTolerance();
	syvelinPixelTolerance m_pixelTolerance1 = new syvelinPixelTolerance();
	
	
	bool m_bFirstUpdate = true;
	Vector3 m_position = Vector3.zero;
	Vector3 m_scale = Vector3.zero;
	Quaternion m_rot = Quaternion.identity;
	Vector3 m_v0 = Vector3.zero;
	Vector3 m_v1 = Vector3.zero;
	Vector3 m_vDelta = Vector3.zero;
	Vector3 m_vAverage = Vector3.zero;

	public syvelinPixelTolerance pixelTolerance { get {return m_pixelTolerance0;}}
	/// <summary>
	/// True once either tolerance has been exited since its last Init.
	/// </summary>
	public bool isWorking {get {return (m_pixelTolerance0.toleranceExit == 0 && m_pixelTolerance1.toleranceExit == 0)?false:true;}}

	public void Init(GameObject oObj)
	{
		m_transform = oObj.transform;
	}
	
	/// <summary>
	/// Makes the next Parse treat any pointer count as a new gesture and restart the dead zone.
	/// </summary>
	public void Reset()
	{
		m_lastTouchCount=0;
	}
	
	public void Parse(syvelinSelectionManager.SelectionData oData)
	{
		// Returns before m_lastTouchCount is updated.
		if(oData.eState == syvelinSelectionManager.EState.LostFocus)
		{
			return;
		}
		
		m_oCamera = oData.camera;

		int touchCount = syvelinHIDManager.touchCount;

		if(syvelinSystem.isTouch)
		{
			switch (touchCount)
			{
			case 1:
				// The count just became one, e.g. a second finger lifted, so the dead zone
				// restarts here and a fresh snapshot follows.
				if(m_lastTouchCount != 1)
				{
					m_bFirstUpdate = true;
					m_pixelTolerance0.Init(syvelinHIDManager.position);
					m_pixelTolerance1.Init(syvelinHIDManager.position);
				}
				m_pixelTolerance0.Update(syvelinHIDManager.position);
				if(m_pixelTolerance0.toleranceExit != 0)
				{
					if (m_bFirstUpdate) 
					{
						m_bFirstUpdate=false;
						on_begin_move();
					} 
					else 
					{
						on_update_move();
					}
				}
				break;
		
			case 2:
				// Fingers at (100,100) and (200,100) give midpoint (150,100) and delta (100,0).
				// The second tolerance catches a pure pinch, where the delta changes but the
				// midpoint does not.
				Vector2 position = Vector2.Lerp(Input.touches[0].position,Input.touches[1].position,0.5f);
				Vector2 deltaPosition = Input.touches[1].position - Input.touches[0].position;
				if(m_lastTouchCount!=2)
				{
					m_bFirstUpdate = true;
					m_pixelTolerance0.Init(position);
					m_pixelTolerance1.pixelToleranceRange = m_pixelTolerance0.pixelToleranceRange;
					m_pixelTolerance1.Init(deltaPosition);
				}

				m_pixelTolerance0.Update(position);
				m_pixelTolerance1.Update(deltaPosition);
				if(m_pixelTolerance0.toleranceExit != 0 || m_pixelTolerance1.toleranceExit != 0)
				{
					if (m_bFirstUpdate) 
					{
						m_bFirstUpdate=false;
						on_begin_trasform();
					} 
					else 
					{
						on_update_transform();
					}
				}
				break;
			}
			
			// Counts other than 1 or 2 are stored too, so going back to 1 or 2 restarts the
			// gesture.
			m_lastTouchCount = touchCount;
		}
		else
		{
			// Holding the right button counts as one more pointer, so right alone drags and left
			// plus right scales.
			if(Input.GetMouseButton(1))
			{
				touchCount++;
			}
			switch (touchCount)
			{
			case 1:
				if(m_lastTouchCount != 1)
				{
					m_bFirstUpdate = true;
					m_pixelTolerance0.Init(syvelinHIDManager.position);
					m_pixelTolerance1.Init(syvelinHIDManager.position);
				}
				m_pixelTolerance0.Update(syvelinHIDManager.position);
				if(m_pixelTolerance0.toleranceExit != 0)
				{
					if (m_bFirstUpdate) 
					{
						m_bFirstUpdate=false;
						on_begin_move();
					} 
					else 
					{
						on_update_move();
					}
				}
				break;
				
			case 2:
				if(m_lastTouchCount != 2)
				{
					m_bFirstUpdate = true; 
					m_pixelTolerance0.Init(syvelinHIDManager.position);
					m_pixelTolerance1.Init(syvelinHIDManager.position);
				}
				m_pixelTolerance0.Update(syvelinHIDManager.position);
				if(m_pixelTolerance0.toleranceExit != 0)
				{
					if (m_bFirstUpdate) 
					{
						m_bFirstUpdate=false;
						on_begin_trasform_by_mouse();
					} 
					else 
					{
						on_update_transform_by_mouse();
					}
				}
				break;
			}
			
			m_lastTouchCount = touchCount;
		}
	}
	
	void on_begin_move()
	{
		// Offset from the object to the grab point, both on the near clip plane, which keeps the
		// grab point under the pointer.
		m_v0 = m_oCamera.ScreenToWorldPoint(new Vector3(syvelinHIDManager.position.x,syvelinHIDManager.position.y, m_oCamera.nearClipPlane)) - m_transform.position;
	}
	
	void on_update_move()
	{
		// Example: object at origin, grabbed at (1,0,0), so m_v0 is (1,0,0); a pointer at world
		// (3,0,0) gives target (2,0,0).
		Vector3 v = m_oCamera.ScreenToWorldPoint(new Vector3(syvelinHIDManager.position.x,syvelinHIDManager.position.y, m_oCamera.nearClipPlane)) - m_v0;
		if(_onMoveCallback!=null)
		{
			_onMoveCallback(this, v);
		}
	}


	void on_begin_trasform()
	{
		m_scale = m_transform.localScale;
		m_rot = m_transform.rotation;
		m_position = m_transform.position;

		m_v0 = m_oCamera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, m_oCamera.nearClipPlane));
		m_v1 = m_oCamera.ScreenToWorldPoint(new Vector3(Input.touches[1].position.x, Input.touches[1].position.y, m_oCamera.nearClipPlane));

		m_vDelta = m_v1-m_v0;
		m_vAverage = Vector3.Lerp(m_v0, m_v1, 0.5f);
	}

	void on_update_transform()
	{
		Vector3 v0 = m_oCamera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, m_oCamera.nearClipPlane));
		Vector3 v1 = m_oCamera.ScreenToWorldPoint(new Vector3(Input.touches[1].position.x, Input.touches[1].position.y, m_oCamera.nearClipPlane));
		Vector3 vDelta = v1-v0;
		Vector3 vAverage = Vector3.Lerp(v0, v1, 0.5f);


		// Current finger spacing over the starting spacing, e.g. 1 to 2 world units gives 2 and
		// doubles the scale.
		float fMultiplier = vDelta.magnitude/m_vDelta.magnitude;
		Vector3 targetScale = m_scale * fMultiplier;
		
		// The object's offset from the starting midpoint scales by the same factor and attaches to
		// the current midpoint. The object thus grows about the fingers' centre and follows their
		// shift; rotation is passed on unchanged.
		Vector3 vDist = (m_position - m_vAverage); 
		Vector3 targetPosition = vAverage + (vDist) * fMultiplier;
		
		if(_onTransformCallback!=null)
		{
			_onTransformCallback(this, targetScale, m_rot, targetPosition);
		}		
	}
	
	void on_begin_trasform_by_mouse()
	{
		m_scale = m_transform.localScale;
		m_rot = m_transform.rotation;
		m_position = m_transform.position;
		
		Vector3 p1 = new Vector3(syvelinHIDManager.position.x,syvelinHIDManager.position.y, m_oCamera.nearClipPlane);
		m_v0 = m_oCamera.ScreenToWorldPoint(p1);
		
		// Unlike the touch path, this is the object position minus the grab point.
		m_vDelta = m_position-m_v0;
	}
	
	void on_update_transform_by_mouse()
	{
		Vector3 p0 = new Vector3(syvelinHIDManager.position.x,syvelinHIDManager.position.y, m_oCamera.nearClipPlane);
		Vector3 v0 = m_oCamera.ScreenToWorldPoint(p0);
		Vector3 vDelta = v0-m_v0;
		
		// The world-space drop in y since the grab, e.g. moving down 0.5 gives 0.5, so the scale
		// becomes 1.5 times the start.
		float fMultiplier = -1.0f * Vector3.Dot(Vector3.up, vDelta);
		Vector3 targetScale = m_scale + (m_scale * fMultiplier);
		
		// Equals grabPoint + offset*(1+multiplier), so the object scales about the grab point.
		Vector3 targetPosition = m_position + (m_vDelta * fMultiplier);
		
		if(_onTransformCallback!=null)
		{
			_onTransformCallback(this, targetScale, m_rot, targetPosition);
		}		
	}
}
