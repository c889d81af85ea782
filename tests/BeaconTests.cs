/*
 * Drives a receiver made by syvelinFactory.CreateIBeaconReceiver through three scans fed to its
 * stub plug-in, and checks the order in which its controller's callbacks fire. It then checks that
 * DestroyIBeaconReceiver removes the IBeaconReceiver object within two frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Eden.Tests
{
	public class BeaconTests
	{
		const string Uuid = "B9407F30-F5F8-466E-AFF9-25556B57FE6D";

		[Fact]
		public void Receiver_ReportsArrivalsRangeChangesAndDepartures()
		{
			using (var s = new EdenSession(withGateway: false, seedLogin: false)) {
				syvelinIBeaconReceiver receiver = syvelinFactory.CreateIBeaconReceiver(Uuid, "office");
				syvelinIIBeaconReceiverController c = receiver.syvelinController;
				List<string> log = new List<string>();
				c.onScanStart += x => log.Add("start");
				c.onScanStop += x => log.Add("stop");
				c.onArrivedCallback += (x, b) => log.Add("arrived " + b.minor);
				c.onOutOfRangeCallback += (x, b) => log.Add("out " + b.minor);
				c.onRangeChangedCallback += (x, l) => log.Add("range " + string.Join("+", l.ConvertAll(b => b.minor.ToString()).ToArray()));
				c.Start();
				// The stub plug-in's Report drops every scan until Scan has been called on it, so
				// the frame after Start comes before the first report.
				s.player.Frames(1);

				iBeaconReceiver plugin = receiver.GetComponent<iBeaconReceiver>();
				plugin.Report(new List<Beacon> { new Beacon(Uuid, 1, 1) });
				plugin.Report(new List<Beacon> { new Beacon(Uuid, 1, 1), new Beacon(Uuid, 1, 2) });
				plugin.Report(new List<Beacon> { new Beacon(Uuid, 1, 2) });
				c.Stop();
				// Within each scan, arrivals and departures come before that scan's range list.
				// Scan {1} gives "arrived 1, range 1", scan {1,2} gives "arrived 2, range 1+2",
				// and scan {2} gives "out 1, range 2".
				Assert.Equal(new[] { "start", "arrived 1", "range 1", "arrived 2", "range 1+2", "out 1", "range 2", "stop" }, log);

				syvelinFactory.DestroyIBeaconReceiver();
				s.player.Frames(2);
				Assert.Null(s.Find("IBeaconReceiver"));
			}
		}
	}
}
