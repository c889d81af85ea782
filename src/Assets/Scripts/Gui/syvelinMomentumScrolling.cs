/// <summary>
/// Decays a scroll offset independently on x, y and z. Start takes an amplitude and enables each
/// axis whose amplitude and time are both non-zero, so time must be set before Start. Update,
/// called once per frame, shrinks deltaPosition toward zero exponentially, using time as the time
/// constant. Stop clears one axis or all of them.
/// </summary>
public class syvelinMomentumScrolling {
	
	/// <summary>
	/// Bit 1 marks x as running, 2 marks y and 4 marks z; 0 means idle.
	/// </summary>
	private int _state = 0;
	private UnityEngine.Vector3 _amplitude = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _time = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _delta = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _deltaPosition = UnityEngine.Vector3.zero;
	
	public bool isActive { get { return !(_state == 0); } }
	public UnityEngine.Vector3 time { get { return _time; } set { _time = value; } }
	
	public UnityEngine.Vector3 deltaPosition { get { return _deltaPosition; } }
	
	public bool Update() {
		
		if( _state == 0 ) {
			return false;
		}
		
		if( (_state & 1) == 1 ) {
			_delta.x += UnityEngine.Time.deltaTime/_time.x;
			// deltaPosition = amplitude·e^(-delta). Once 99% has decayed, after about 4.6 time
			// constants (0.92 s when time is 0.2), the axis snaps to 0 and its bit clears.
			float step = 1 - UnityEngine.Mathf.Exp( -_delta.x );
			if( step >= 0.99 ) {
				step = 1.0f;
				_state &= ~1;
			}
			_deltaPosition.x = UnityEngine.Mathf.Lerp( _amplitude.x, 0, step );
		}
		
		if( (_state & 2) == 2 ) {
			_delta.y += UnityEngine.Time.deltaTime/_time.y;
			float step = 1 - UnityEngine.Mathf.Exp( -_delta.y );
			if( step >= 0.99 ) {
				step = 1.0f;
				_state &= ~2;
			}
			_deltaPosition.y = UnityEngine.Mathf.Lerp( _amplitude.y, 0, step );
		}
		
		if( (_state & 4) == 4 ) {
			_delta.z += UnityEngine.Time.deltaTime/_time.z;
			float step = 1 - UnityEngine.Mathf.Exp( -_delta.z );
			if( step >= 0.99 ) {
				step = 1.0f;
				_state &= ~4;
			}
			_deltaPosition.z = UnityEngine.Mathf.Lerp( _amplitude.z, 0, step );
		}

		// Returns true whenever some axis was running at the start of the call, including the
		// frame on which the last axis finishes.
		return true;
	}
	
	public void Stop( int axe ) {
		
		// Axis 3 clears the z bit, 4. Any other value, including the 0 that Start passes, resets
		// every axis.
		switch( axe ) {
		case 1:
			_state &= ~1;
			_amplitude.x = 0;
			_delta.x = 0;
			_deltaPosition.x = 0;
			break;
		case 2:
			_state &= ~2;
			_amplitude.y = 0;
			_delta.y = 0;
			_deltaPosition.y = 0;
			break;
		case 3:
			_state &= ~4;
			_amplitude.z = 0;
			_delta.z = 0;
			_deltaPosition.z = 0;
			break;
		default:
			_state = 0;
			_amplitude = UnityEngine.Vector3.zero;
			_delta = UnityEngine.Vector3.zero;
			_deltaPosition = UnityEngine.Vector3.zero;
			break;
		}
	}
	
	public void Start( UnityEngine.Vector3 amplitude ) {
		Stop( 0 );
		_amplitude = amplitude;
		if( _amplitude.x != 0 && _time.x != 0 ) _state |= 1;
		if( _amplitude.y != 0 && _time.y != 0 ) _state |= 2;
		if( _amplitude.z != 0 && _time.z != 0 ) _state |= 4;
	}
}
