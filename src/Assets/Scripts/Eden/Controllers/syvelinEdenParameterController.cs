/*
 * Wraps one remote parameter, identified by uid. The SendValue overloads push a typed value
 * through the client's driver and mark a response as pending, and the onDataCallback chain clears
 * that flag when a physical or response frame arrives. The flag starts true, so anything reading
 * waitingResponse treats the parameter as pending until its first such frame.
 */
using UnityEngine;
using syvelin;
using syvelin.Eden;
using syvelin.Storage.Data;

public class syvelinEdenParameterController : syvelinIEdenParameterController
{
	public delegate void PtrOnData(IFrame iFrame);

	public syvelinIEdenClientController edenDriver 
	{ 
		get 
		{ 
			return _edenDriver; 
		} 
		set 
		{
			_edenDriver = value; 
		} 
	}
	public uint uid 
	{ 
		get 
		{ 
			return _uid; 
		} 
		set 
		{ 
			_uid = value;
		} 
	}
	public string tag
	{
		get
		{
			return _tag;
		}
		set
		{
			_tag = value;
		}
	}
	public bool withoutCache
	{
		get
		{
			return _withoutCache;
		}
		set
		{
			_withoutCache = value;
		}
	}
	public bool waitingResponse 
	{ 
		get 
		{ 
			return _bWaitingResponse;
		} 
	}

	public PtrOnData onDataCallback
	{
		get
		{
			return _onDataCallback;
		}
		set
		{
			// Null restores the built-in _onData handler instead of clearing the delegate, so
			// waiting-state tracking survives removing the last subscriber with -=. A caller's +=
			// through this property combines with the current chain, which keeps _onData first.
			if(value == null)
			{
				_onDataCallback = _onData;
			}
			else
			{
				_onDataCallback = value;
			}
		}
	}
	
	////////////////////////////////////////////////////////////
	// VARS ////////////////////////////////////////////////////
	private syvelinIEdenClientController	_edenDriver;
	private uint						_uid;
	private string						_tag					= string.Empty;
	private bool						_withoutCache;
	private	bool						_bWaitingResponse		= true;
	private	PtrOnData					_onDataCallback;	
	
	public syvelinEdenParameterController()
	{
		_onDataCallback += _onData;
	}

	public void SendValue(string value)
	{
		// With no client controller assigned, the send is skipped and waitingResponse keeps its
		// previous value.
		if(_edenDriver != null)
		{
			_bWaitingResponse = true;
			_edenDriver.driver.eve.SendParameterValueAsString(_uid, value, false);
		}
	}
	
	public void SendValue(float value)
	{
		if(_edenDriver != null)
		{
			_bWaitingResponse = true;
			_edenDriver.driver.eve.SendParameterValueAsFloat(_uid, value, false);
		}
	}
	
	public void SendValue(uint value)
	{
		if(_edenDriver != null)
		{
			_bWaitingResponse = true;
			_edenDriver.driver.eve.SendParameterValueAsUint(_uid, value, false);
		}
	}
	
	public void SendValue(byte value)
	{
		if(_edenDriver != null)
		{
			_bWaitingResponse = true;
			_edenDriver.driver.eve.SendParameterValueAsByte(_uid, value, false);
		}
	}

	public void SendValue(byte[] value)
	{
		if (_edenDriver != null)
		{
			_bWaitingResponse = true;
			_edenDriver.driver.eve.SendParameterValueAsArray(_uid, value, false);
		}
	}
	
	private void _onData(IFrame iFrame)
	{
		// Frames of any other scope leave the flag set, so only these two kinds count as an
		// answer.
		if(iFrame.scope == EProtocolDataFrameScope.Physical || iFrame.scope == EProtocolDataFrameScope.Response)
		{
			_bWaitingResponse = false;
		}
	}
}
