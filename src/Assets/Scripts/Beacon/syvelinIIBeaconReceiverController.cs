/*
 * Declares the contract for an object that reports beacons through five assignable delegate
 * properties, with Start and Stop methods. Each delegate type passes the controller as its sender,
 * so one handler can serve several controllers.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void syvelinOnBeaconScanStartCallback(syvelinIIBeaconReceiverController sender);
public delegate void syvelinOnBeaconScanStopCallback(syvelinIIBeaconReceiverController sender);
/// <summary>
/// Receives the whole beacon list in one call, while the arrived and out-of-range callbacks each
/// receive a single Beacon.
/// </summary>
public delegate void syvelinOnBeaconRangeChangedCallback(syvelinIIBeaconReceiverController sender, List<Beacon> beacons);
public delegate void syvelinOnBeaconArrivedCallback(syvelinIIBeaconReceiverController sender, Beacon beacon);
public delegate void syvelinOnBeaconOutOfRangeCallback(syvelinIIBeaconReceiverController sender, Beacon beacon);

public interface syvelinIIBeaconReceiverController
{
    #region Properties
    syvelinOnBeaconScanStartCallback onScanStart { get; set; }
    syvelinOnBeaconScanStopCallback onScanStop { get; set; }
    syvelinOnBeaconRangeChangedCallback onRangeChangedCallback { get; set; }
    syvelinOnBeaconArrivedCallback onArrivedCallback { get; set; }
    syvelinOnBeaconOutOfRangeCallback onOutOfRangeCallback { get; set; }
    #endregion

    #region Methods
    void Start();
    void Stop();
    #endregion
}
