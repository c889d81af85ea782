/*
 * Collects pointer state once per frame into static fields, so other code can read one pointer's
 * position, movement, speed, phase and tap count whether input comes from touch or from the mouse.
 * Awake allocates the finger-ID arrays, and Update's touch branch needs them. When
 * syvelinSystem.isTouch is true, Update copies these values from the first touch. Otherwise it
 * builds a touch-like phase from the left button and mouse movement, reads the scroll wheel as
 * zoom and counts clicks.
 */
using UnityEngine;
using syvelin.Unity;

public class syvelinHIDManager:MonoBehaviour
{


	static int[] _lastFingersID = null;
	static int[] _fingersID = null;
	static int _touchCountMax = 10;
	/// <summary>
	/// Stays -1 until Awake sets it to 0; in mouse mode 0 means the left button is up and 1 means
	/// it is held.
	/// </summary>
	static int _touchCount = -1;
	static TouchPhase _phase= TouchPhase.Canceled;
	static Vector2 _lastPosition = Vector2.zero;
	static Vector2 _position = Vector2.zero;
	static Vector2 _deltaPosition=Vector2.zero;
	static Vector2 _speed=Vector2.zero;
	static bool _noInputFromLastUpdate=true;
	static float _deltaTime=0.0f;
	static float _prevZoom=0.0f;
	static float _deltaZoom=0.0f;
	static float _offsetZoom=0.0f;
	static int _tapCount = 0;
	static float _clickTime=0.0f;
	static float _clickTimeDown=0.0f;
	static float _clickTimeUp=0.0f;
	/// <summary>
	/// Sums press durations plus the frame time between clicks; once it reaches 0.5 s, Update
	/// restarts the tap count at 1.
	/// </summary>
	static float _multipleClicksTime=0.0f;
	static float _multipleClicksThresholdTime=0.5f;

	public static bool multiTouchEnabled { get {return Input.multiTouchEnabled;}}
	public static int touchCount { get {return _touchCount;}}
	public static int[] touchIDs { get {return _fingersID;}}
	public static int[] lastTouchIDs { get {return _lastFingersID;}}
	public static int tapCount { get {return _tapCount;}}
	public static Vector2 position { get {return _position;}}
	public static Vector2 deltaPosition { get {return _deltaPosition;}}
	public static float deltaTime { get {return _deltaTime;}}
	public static float deltaZoom { get {return _deltaZoom;}}
	public static Vector2 speed { get { return _speed;} }
	public static TouchPhase phase { get {return _phase;}}
	// Use this for initialization
	void Awake () 
	{
		_touchCount = 0;
		_phase = TouchPhase.Stationary;
		_fingersID = new int[_touchCountMax];
		_lastFingersID = new int[_touchCountMax];
		for(int c0=0; c0<_touchCountMax; c0++)
		{
			_fingersID[c0] = _lastFingersID[c0] = 0;
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		_deltaTime =Time.deltaTime;
		if(syvelinSystem.isTouch)
		{
			_touchCount = Input.touchCount;
			if(_touchCount > 0)
			{
				if(_touchCount>_touchCountMax)
					_touchCount=_touchCountMax;
				for(int c0=0; c0<_touchCount; c0++)
					_fingersID[c0] = Input.touches[c0].fingerId;
				
				Touch oTouch = Input.touches[0]; 
				_phase=oTouch.phase;
				_tapCount=oTouch.tapCount;
				_deltaTime=oTouch.deltaTime;
				_position = oTouch.position;
				_deltaPosition=oTouch.deltaPosition;
				// Pixels per second, e.g. a delta of (10,0) over 0.02 s gives (500,0); a zero
				// deltaTime yields zero instead of dividing.
				_speed=(_deltaTime!=0.0f)?(_deltaPosition/_deltaTime):Vector2.zero;
			}
			else
			{
				// Runs on every frame without touches, so lastTouchIDs holds the released IDs for
				// only one frame before it becomes zeros.
				for(int c0=0; c0<_touchCountMax; c0++)
				{
					_lastFingersID[c0] = _fingersID[c0];
					_fingersID[c0] = 0;
				}				
			}
		}
		else
		{
			_lastPosition = _position;
	
			_deltaZoom = Input.GetAxis("Mouse ScrollWheel")*syvelinSystem.width;

			if(_multipleClicksTime>=_multipleClicksThresholdTime)
			{
				_multipleClicksTime=0.0f;
				_tapCount=1;
			}

			bool bBegan = false;
			if(Input.GetMouseButtonDown(0))
			{
				_clickTimeDown = Time.time;
				// A down while a press is already counted is not a new Began.
				if(_touchCount==0)
				{							
					_touchCount = 1;
					_phase = TouchPhase.Began;
					bBegan = true;
				}
			}

			// A press that began this frame is not checked for release in the same frame.
			if(!bBegan)
			{
				if(Input.GetMouseButtonUp(0))
				{
					_clickTimeUp = Time.time;
					// Example: down at 3.0 s and up at 3.2 s adds 0.2 to the multi-click timer.
					_clickTime = _clickTimeUp - _clickTimeDown;
					_multipleClicksTime += _clickTime;
					_tapCount++;
					_touchCount = 0;
					_phase = TouchPhase.Ended;					
				}
				else
				{
					// Idle time is only added after a click has been recorded, so time before the
					// first click is not counted.
					if(_multipleClicksTime!=0.0f)
					{
						_multipleClicksTime+=Time.deltaTime;
					}				
					// Compares with last frame's position before it is overwritten below, so Moved
					// means movement since the previous Update.
					if(_position.x != Input.mousePosition.x
					|| _position.y != Input.mousePosition.y)
					{
						_phase = TouchPhase.Moved;
					}
					else
					{
						_phase = TouchPhase.Stationary;
					}
				}
			}
			
			_position = Input.mousePosition;
			_deltaPosition = _position - _lastPosition;
			_speed=(_deltaTime!=0.0f)?(_deltaPosition/_deltaTime):Vector2.zero;
		}
	}
}
