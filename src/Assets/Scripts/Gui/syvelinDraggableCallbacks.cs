/*
 * Drags a transform by the pointer: ParseBegin records how far the object sits from the pointer's
 * world point at the object's screen depth, and ParseDrag moves that point with the pointer and
 * keeps the same offset. Locked axes are held either along the object's own axes or at its current
 * world coordinates. Results are stored in position and prevPosition for the caller to apply; this
 * class never moves the transform itself.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinDraggableCallbacks
{
	/// <summary>
	/// When true, the locks refer to the object's right, up and forward axes; when false, they
	/// refer to world x, y and z.
	/// </summary>
	private bool _local = false;
	private bool _lockX = false;
	private bool _lockY = false;
	private bool _lockZ = false;
	private Vector3 _prevPosition = Vector3.zero;
	private Vector3 _position = Vector3.zero;
	private Vector3 _screenPoint = Vector3.zero;
	private Vector3 _offset = Vector3.zero;
	/// <summary>
	/// Position of the object along its own right, up and forward axes at drag start, used to hold
	/// locked local axes.
	/// </summary>
	private Vector3 _projection = Vector3.zero;
	
	public bool local { get { return _local; } set { _local = value; } }
	public bool lockX { get { return _lockX; } set { _lockX = value; } }
	public bool lockY { get { return _lockY; } set { _lockY = value; } }
	public bool lockZ { get { return _lockZ; } set { _lockZ = value; } }
	
	public Vector3 prevPosition { get { return _prevPosition; } }
	public Vector3 position { get { return _position; } }
	
	public Vector3 GetDeltaPosition()
	{
		return _position - _prevPosition;
	}
	
	public void ParseBegin(syvelinSelectionManager.SelectionData oData, Transform transform)
	{
	   // Records the starting position along each local axis so a locked axis can be pinned to
	   // that value during the drag.
	   _projection.x = Vector3.Dot(transform.right, transform.position);
	   _projection.y = Vector3.Dot(transform.up, transform.position);
	   _projection.z = Vector3.Dot(transform.forward, transform.position);
	   _screenPoint = oData.camera.WorldToScreenPoint(transform.position);
	   // The offset keeps the object from jumping to the pointer; the pointer is projected at the
	   // object's screen depth.
	   _offset = transform.position - oData.camera.ScreenToWorldPoint(new Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, _screenPoint.z));
	   _prevPosition = _position = _offset;
	   // Position and previous position both start at the offset, then one drag step runs
	   // immediately, so the first GetDeltaPosition after a begin is the first drag result minus
	   // the offset.
	   ParseDrag(oData, transform);
	}

	public void ParseDrag(syvelinSelectionManager.SelectionData oData, Transform transform)
	{
		Vector3 currentScreenPoint = new Vector3(syvelinHIDManager.position.x, syvelinHIDManager.position.y, _screenPoint.z);
		Vector3 currentPosition = oData.camera.ScreenToWorldPoint(currentScreenPoint);
		Vector3 finalPosition = currentPosition + _offset;
		_prevPosition = _position;
		if (_local == true)
		{
			_position = finalPosition;
			if (_lockX == true)
			{
				// The added term is right times (start projection minus current projection), so
				// only the component along the local right axis is set back to its start value.
				// Because the axes are orthogonal, each lock corrects its own axis independently
				// even though all start from finalPosition.
				_position += finalPosition - transform.right * Vector3.Dot(transform.right, finalPosition) +
				transform.right * _projection.x - finalPosition;
			}
			if (_lockY == true)
			{
				_position += finalPosition - transform.up * Vector3.Dot(transform.up, finalPosition) +
				transform.up * _projection.y - finalPosition;
			}
			if (_lockZ == true)
			{
				_position += finalPosition - transform.forward * Vector3.Dot(transform.forward, finalPosition) +
				transform.forward * _projection.z - finalPosition;
			}
		}
		else
		{
			// World locks copy the transform's current coordinate, not the one from drag start.
			if (_lockX == true) finalPosition.x = transform.position.x;
			if (_lockY == true) finalPosition.y = transform.position.y;
			if (_lockZ == true) finalPosition.z = transform.position.z;
			_position = finalPosition;
		}
	}
	
	public void ParseEnd(syvelinSelectionManager.SelectionData oData, Transform transform)
	{
	}
}
