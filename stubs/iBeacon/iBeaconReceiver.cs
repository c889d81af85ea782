// Stand-in for the iBeacon plug-in's iBeaconReceiver (a device): scans for the beacons of its uuid; the scans are delivered by whoever drives it (Report).
using System;
using System.Collections.Generic;
using UnityEngine;

public class iBeaconReceiver : MonoBehaviour
{
	public delegate void BeaconRangeChangedHandler(List<Beacon> beacons);

	public string uuid = "";
	public string region = "";

	private bool m_scanning = false;

	public event BeaconRangeChangedHandler BeaconRangeChangedEvent;

	public void Scan()
	{
		m_scanning = true;
	}

	public void Stop()
	{
		m_scanning = false;
	}

	public void Report(List<Beacon> beacons)
	{
		if (!m_scanning)
			return;
		List<Beacon> seen = new List<Beacon>();
		foreach (Beacon b in beacons)
		{
			if (string.Equals(b.UUID, uuid, StringComparison.OrdinalIgnoreCase))
				seen.Add(b);
		}
		if (BeaconRangeChangedEvent != null)
			BeaconRangeChangedEvent(seen);
	}
}
