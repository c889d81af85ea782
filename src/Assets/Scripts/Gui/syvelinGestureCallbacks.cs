/*
 * Classifies one pointer stroke as up, down, left or right. Callers run ParseBegin, then ParseMove
 * for each movement, then ParseEnd. Each step projects the HID cursor onto the camera's near plane
 * and appends to parallel lists of positions, step directions and heading rotations. ParseBegin
 * captures the camera that ParseMove reuses, so that order is required. ParseEnd classifies the
 * stroke and clears every list for the next one.
 */
using System.Collections.Generic;

using UnityEngine;

using syvelin.Unity;

public class syvelinGestureCallbacks
{
	public enum EGesture : int
	{
		Unknown = 0,
		Up,
		Down,
		Right,
		Left
	}
	
	public delegate void syvelinGestureOnGestureCallback(syvelinGestureCallbacks sender, EGesture eGesture);
	
	private syvelinGestureOnGestureCallback m_onGestureCallback = null;
	private Camera m_oCamera = null;
	private Vector3 m_v3Direction = Vector3.zero;
	private float m_fAngleTolerance = 45.0f;
	private List<Vector3> m_aPositions = new List<Vector3>();
	private List<Vector3> m_aDirections = new List<Vector3>();
	private List<Quaternion> m_aRotation = new List<Quaternion>();
	private List<int> m_aIndices = new List<int>();
	
	public syvelinGestureOnGestureCallback onGestureCallback { get { return m_onGestureCallback; } set { m_onGestureCallback = value; } }
	public Vector3 direction { get { return m_v3Direction; } }
	public float angleTolerance { get { return m_fAngleTolerance; } set { m_fAngleTolerance = value; } }
	
	public void ParseBegin(syvelinSelectionManager.SelectionData oData)
	{
		m_oCamera = oData.camera;
		m_v3Direction = Vector3.zero;
		// Projecting at the near clip plane turns the HID screen position into a world point, so
		// directions are measured in world units.
		Vector3 v3ScreenPoint = m_oCamera.ScreenToWorldPoint(new Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, m_oCamera.nearClipPlane));
		m_aPositions.Add(v3ScreenPoint);
		m_aDirections.Add(Vector3.zero);
		m_aRotation.Add(Quaternion.identity);
	}
	
	public void ParseMove(syvelinSelectionManager.SelectionData oData)
	{
		Vector3 v3ScreenPoint = m_oCamera.ScreenToWorldPoint(new Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, m_oCamera.nearClipPlane)); 
		Vector3 v3Previous = m_aPositions[m_aPositions.Count - 1];
		Vector3 v3Direction = v3ScreenPoint - v3Previous;
		// The rotation faces the camera's forward axis with its up set to the step direction, so
		// the angle between consecutive rotations measures how sharply the stroke turned in the
		// view plane.
		Quaternion v3Rotation = Quaternion.LookRotation(m_oCamera.transform.forward, v3Direction);
		if (m_aRotation.Count > 0)
		{
			Quaternion v3PreviousRot = m_aRotation[m_aRotation.Count - 1];
			float fAngle = Quaternion.Angle(v3PreviousRot, v3Rotation);
			// Quaternion.Angle is in degrees, so with the default 45 a turn of 45 degrees or more
			// records a turning index, but only once two rotations exist.
			if (fAngle >= m_fAngleTolerance)
			{
				if (m_aRotation.Count >= 2)
				{
					m_aIndices.Add(m_aRotation.Count - 2);
				}
			}
		}
		m_aPositions.Add(v3ScreenPoint);
		m_aDirections.Add(v3Direction);
		m_aRotation.Add(v3Rotation);
	}
	
	public void ParseEnd(syvelinSelectionManager.SelectionData oData)
	{
		// A press with no movement has only the ParseBegin sample, so it is discarded without
		// invoking the callback.
		if (m_aPositions.Count < 2)
		{
			m_aPositions.Clear();
			m_aDirections.Clear();
			m_aRotation.Clear();
			m_aIndices.Clear();
			return;
		}
		
		// Dropping ParseBegin's zero placeholder and repeating the last entry moves each direction
		// and rotation to the sample where its step starts, while keeping the list counts equal to
		// positions.
		m_aDirections.RemoveAt(0);
		m_aDirections.Add(m_aDirections[m_aDirections.Count - 1]);
		
		m_aRotation.RemoveAt(0);
		m_aRotation.Add(m_aRotation[m_aRotation.Count - 1]);
		
		compute_gesture();
		
		m_aPositions.Clear();
		m_aDirections.Clear();
		m_aRotation.Clear();
		m_aIndices.Clear();
	}
	
	private void compute_gesture()
	{
		EGesture eGesture = EGesture.Unknown;
		int iSection = m_aIndices.Count;
		// Only the net displacement from the first sample to the last decides the gesture.
		m_v3Direction = m_aPositions[m_aPositions.Count - 1] - m_aPositions[0];
		
		Vector3 n1 = m_v3Direction.normalized;
		Vector3 v1a = new Vector3(-0.7853982f, 0.7853982f, 0.0f);
		Vector3 v1b = new Vector3(-0.7853982f, -0.7853982f, 0.0f);
		float proj1 = Vector3.Dot(v1a, n1);
		float proj2 = Vector3.Dot(v1b, n1);
		// Projections onto two diagonals map x and y to an angle in [0, 2π]. For Right (1,0), both
		// projections are -0.785, so atan2 gives -3π/4 and angleZ is π/4. For Up (0,1),
		// atan2(0.785,-0.785) is 3π/4, so angleZ is 7π/4. Down gives 3π/4 and Left 5π/4.
		float angleZ = Mathf.PI + Mathf.Atan2(proj1, proj2);
		// Each branch covers a quarter turn, and only an angleZ of exactly 2π leaves Unknown. A
		// zero displacement normalizes to zero, so atan2(0,0) is 0, angleZ is π and the result is
		// Left.
		if (angleZ >= 0.0f && angleZ < (Mathf.PI * 0.5f))
     	{
			eGesture = EGesture.Right;
     	}
     	else if (angleZ >= (Mathf.PI * 0.5f) && angleZ < Mathf.PI)
     	{
			eGesture = EGesture.Down;
     	}
     	else if (angleZ >= Mathf.PI && angleZ < (Mathf.PI * 1.5f))
     	{
			eGesture = EGesture.Left;
     	}
     	else if (angleZ >= (Mathf.PI * 1.5f) && angleZ < (Mathf.PI * 2.0f))
     	{
			eGesture = EGesture.Up;
     	}
		
		if(m_onGestureCallback != null) m_onGestureCallback(this, eGesture);
	}
}
