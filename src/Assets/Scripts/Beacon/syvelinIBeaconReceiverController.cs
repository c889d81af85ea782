/*
 * Turns each beacon report from an iBeaconReceiver into arrival, out-of-range and range-changed
 * callbacks by comparing it with the previous report. onAwake has to run before Start or Stop,
 * because both use the receiver it looks up on the GameObject. Start subscribes
 * onBeaconRangeChanged to the receiver's event and begins a scan. Stop ends the scan and
 * unsubscribes. Each returns at once if scanning is already in that state. Two beacons count as
 * the same when UUID, major and minor all match.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinIBeaconReceiverController : syvelinIIBeaconReceiverController
{
    private iBeaconReceiver                     _receiver = null;
    private List<Beacon>                        _beacons = new List<Beacon>();
    private bool                                _scanning = false;
    private syvelinOnBeaconScanStartCallback    _onScanStart = null;
    private syvelinOnBeaconScanStopCallback     _onScanStop = null;
    private syvelinOnBeaconRangeChangedCallback _onRangeChangedCallback = null;
    private syvelinOnBeaconArrivedCallback      _onArrivedCallback = null;
    private syvelinOnBeaconOutOfRangeCallback   _onOutOfRangeCallback = null;

    #region Properties
    public syvelinOnBeaconScanStartCallback onScanStart { get { return _onScanStart; } set { _onScanStart = value; } }
    public syvelinOnBeaconScanStopCallback onScanStop { get { return _onScanStop; } set { _onScanStop = value; } }
    public syvelinOnBeaconRangeChangedCallback onRangeChangedCallback { get { return _onRangeChangedCallback; } set { _onRangeChangedCallback = value; } }
    public syvelinOnBeaconArrivedCallback onArrivedCallback { get { return _onArrivedCallback; } set { _onArrivedCallback = value; } }
    public syvelinOnBeaconOutOfRangeCallback onOutOfRangeCallback { get { return _onOutOfRangeCallback; } set { _onOutOfRangeCallback = value; } }
    #endregion

    #region Methods
    public void Start()
    {
        if (_scanning) return;
        _scanning = true;
        // Emptying the stored list means beacons that are still in range when scanning restarts
        // are reported as arrivals again.
        _beacons.Clear();
        _receiver.BeaconRangeChangedEvent += onBeaconRangeChanged;
        _receiver.Scan();

        if (_onScanStart != null)
            _onScanStart(this);
    }

    public void Stop()
    {
        if (!_scanning) return;
        _scanning = false;
        _receiver.Stop();
        _receiver.BeaconRangeChangedEvent -= onBeaconRangeChanged;

        if (_onScanStop != null)
            _onScanStop(this);
    }
    #endregion

    public void onAwake(GameObject oObj)
    {
        _receiver = oObj.GetComponent<iBeaconReceiver>();
    }

    public void onDestroy()
    {
        Stop();
    }

    private void onBeaconRangeChanged(List<Beacon> beacons)
    {
        try
        {
            // Each new entry with no match in the previous report arrives, and each old entry with
            // no match in the new report goes out of range. Example: previous {A, B} and report
            // {B, C} give C arrived and A out of range, and {B, C} is stored.
            foreach (Beacon b in beacons)
            {
                if (find(_beacons, b) == null && _onArrivedCallback != null)
                    _onArrivedCallback(this, b);
            }
            foreach (Beacon b in _beacons)
            {
                if (find(beacons, b) == null && _onOutOfRangeCallback != null)
                    _onOutOfRangeCallback(this, b);
            }
            _beacons = new List<Beacon>(beacons);

            if (_onRangeChangedCallback != null)
                _onRangeChangedCallback(this, beacons);
        }
        catch (System.Exception e)
        {
            // A throw from any callback is logged and ends this pass. If it comes before the copy,
            // the stored list is unchanged, and the same changes are reported again on the next
            // event.
            syvelin.Console.WriteLine(e);
        }
    }

    private static Beacon find(List<Beacon> list, Beacon beacon)
    {
        foreach (Beacon b in list)
        {
            if (b.UUID == beacon.UUID && b.major == beacon.major && b.minor == beacon.minor)
                return b;
        }
        return null;
    }
}
