/*
 * Start resets and arms the timer. Update adds Time.deltaTime and returns true on every frame it
 * was active, including the one where the time reaches duration, clamps to it and switches off.
 */
using UnityEngine;

// Timer for the List's animations: runs for duration seconds, advanced by Update each frame.
public class syvelinStateMachineTimer
{
    private float _duration = 1.0f;
    private float _time = 0.0f;
    private bool  _active = false;

    public float duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    public bool isActive
    {
        get { return _active; }
    }

    public void Start()
    {
        _time = 0.0f;
        _active = true;
    }

    public void Stop()
    {
        _time = 0.0f;
        _active = false;
    }

    public bool Update()
    {
        if (!_active) return false;

        _time += Time.deltaTime;
        if (_time >= _duration)
        {
            _time = _duration;
            _active = false;
        }
        return true;
    }

    /// <summary>
    /// For example, 0.25 s into a 0.5 s duration gives 0.5; after finishing, the result stays at 1
    /// until Start or Stop.
    /// </summary>
    public float GetNormalizedTime()
    {
        return _time / _duration;
    }
}
