/*
 * Decides whether a pointer has moved far enough from a start point to count as deliberate. Init
 * sets the start; Update sets bit 1 when |dx| reaches the x range and bit 2 when |dy| reaches the
 * y range. The flags stop changing until the next Init.
 */
using UnityEngine;

public class syvelinPixelTolerance
{

	int _iToleranceExit;
	float _toleranceExitTime;
	Vector2 _v2pixelToleranceInit = Vector2.zero;
	Vector2 _v2PixelToleranceRange = new Vector2(25.0f,25.0f);

	public int toleranceExit { get {return _iToleranceExit;}}
	public float toleranceExitTime { get {return _toleranceExitTime;}}

	public Vector2 pixelToleranceRange { get {return _v2PixelToleranceRange;} set{_v2PixelToleranceRange=value;}}

	public void Init(Vector2 vInitPosition)
	{
		_iToleranceExit=0;
		_toleranceExitTime=Time.time;
		_v2pixelToleranceInit = vInitPosition;
	}


	public void Update(Vector2 pos)
	{
		if(_iToleranceExit==0)
		{
			Vector2 v2pixelToleranceDelta = pos - _v2pixelToleranceInit;
			if(v2pixelToleranceDelta.x<0.0f){v2pixelToleranceDelta.x *= -1.0f;}
			if(v2pixelToleranceDelta.y<0.0f){v2pixelToleranceDelta.y *= -1.0f;}
			if(v2pixelToleranceDelta.x>=_v2PixelToleranceRange.x)
			{
				_iToleranceExit|=0x1;
			}
			if(v2pixelToleranceDelta.y>=_v2PixelToleranceRange.y)
			{
				_iToleranceExit|=0x2;
			}

			if(_iToleranceExit!=0)
			{
				// The field now holds the time elapsed from Init to exit instead of the start
				// time.
				_toleranceExitTime = Time.time-_toleranceExitTime;
			}
		}
	}
}
