using System;
using System.IO;
using System.Linq;
using System.Threading;
using EdenGateway;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Setting = syvelin.Storage.Data.Setting;

// The engine stand-in and the app keep global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eden.Tests
{
	// One run of the program as a user starts it: a gateway stand-in on a loopback port (optional), a fresh data
	// folder (optionally seeded with a favourite login for that gateway), and eden_main started in the player.
	public sealed class EdenSession : IDisposable
	{
		/// <summary>
		/// Walks up from the test binaries to the folder holding Eden.slnx; null if none has it.
		/// </summary>
		public static readonly string Root = FindRoot();
		public static readonly string SampleProject = Path.Combine(Root, "stubs", "EdenGateway", "project");

		public readonly string dataPath;
		public Gateway gateway;
		public Player player;

		public EdenSession(bool withGateway = true, bool seedLogin = true, string projectJson = null, string password = "admin", bool start = true)
		{
			dataPath = Path.Combine(Path.GetTempPath(), "eden-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			// Environment variables are process-wide, one more reason tests don't run in parallel.
			Environment.SetEnvironmentVariable("EDEN_DATA_PATH", dataPath);
			Environment.SetEnvironmentVariable("EDEN_RESOURCES", Path.Combine(Root, "src", "Assets", "Resources"));
			if (withGateway) {
				gateway = new Gateway(projectJson ?? Path.Combine(SampleProject, "project.json"), SampleProject, Path.Combine(dataPath, "gateway")) { quiet = true };
				gateway.Start(0, 0);
			}
			if (seedLogin) {
				// The settings DB is pointed into this session's folder before it is created and
				// seeded.
				Setting.pathDb = Path.Combine(dataPath, "setting.eden");
				Setting.Create();
				// Without a gateway the host gets port 1; ConnectTests expects that connect to be
				// refused.
				Setting.SaveLogin(new Setting.Login { NAME = "local", HOST = "127.0.0.1:" + (gateway != null ? gateway.port : 1), USER = "admin", PASSWORD = password, FAVORITE = 1 });
			}
			if (start) {
				player = new Player();
				player.Start();
			}
		}

		// Runs frames until the condition holds; false after the timeout.
		public bool WaitFor(Func<bool> condition, double seconds = 10)
		{
			// The condition is tested before the deadline, so one already true returns true even
			// for a zero timeout; WaitFor(() => false, t) is a plain wait of t seconds.
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition()) {
				if (DateTime.Now > end)
					return false;
				// Without a player it only sleeps, for conditions met by other threads.
				if (player != null)
					player.Frames(1);
				else
					Thread.Sleep(10);
			}
			return true;
		}

		public string Do(string command)
		{
			string result = player.Execute(command);
			// A command the player rejects fails the test.
			Assert.False(result.StartsWith("error:"), command + " -> " + result);
			return result;
		}

		public string Screen { get { return player.Execute("screen"); } }

		// The line of `screen` for the object with this name (path suffix), or null.
		public string Line(string name)
		{
			// The name must be followed by a space, so "Bedroom shutter" doesn't match the lines
			// of its children; the first match wins.
			return Screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + " ") || l.Contains("/" + name + " "));
		}

		// Connected: the status button is green.
		public bool WaitConnected(double seconds = 15)
		{
			return WaitFor(() => { string l = Line("syvelinEdenClientView"); return l != null && l.Contains("color=#00FF00"); }, seconds);
		}

		public GameObject Find(string name) { return player.Find(name); }

		public void Dispose()
		{
			// Tests may quit the player themselves.
			if (player != null && !player.hasQuit)
				player.Quit();
			if (gateway != null)
				gateway.Stop();
			try { Directory.Delete(dataPath, true); } catch (Exception) {}
		}

		private static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (dir != null && !File.Exists(Path.Combine(dir, "Eden.slnx")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}
}
