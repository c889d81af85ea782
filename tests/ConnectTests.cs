using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using syvelin.Eden;
using UnityPlayer;
using Xunit;
using Setting = syvelin.Storage.Data.Setting;

namespace Eden.Tests
{
	// Connect, status button and configuration sync, through eden_main in the player against the gateway stand-in.
	public class ConnectTests : IDisposable
	{
		/// <summary>
		/// A unique name per test instance, so that one test's edits to the project never reach
		/// another test's gateway.
		/// </summary>
		private readonly string m_json = Path.Combine(Path.GetTempPath(), "eden-project-" + Guid.NewGuid().ToString("N") + ".json");

		public ConnectTests()
		{
			// Each test gets a fresh copy of the sample project, and Dispose deletes it again.
			File.Copy(Path.Combine(EdenSession.SampleProject, "project.json"), m_json);
		}

		public void Dispose()
		{
			File.Delete(m_json);
		}

		[Fact]
		public void Connect_DownloadsWithProgress_ReusesCache_DownloadsChangedProject()
		{
			// start: false leaves player null, so the first Restart only clears the received
			// frames and starts a player.
			using (var s = new EdenSession(projectJson: m_json, start: false)) {
				string db = Path.Combine(s.dataPath, s.gateway.serial + ".eden");
				// A chunk size of 64 makes the download take many chunks, so an intermediate
				// percentage has time to appear in the status text.
				s.gateway.chunkSize = 64;
				Restart(s);
				// The pattern accepts 1 to 99 followed by " %", so a status that jumps straight to
				// done does not pass.
				Assert.True(s.WaitFor(() => Regex.IsMatch(Status(s), "text=\"[1-9][0-9]? %\"")), Status(s));
				// The DB's md5 must reach the local settings store, because the next start
				// compares against it.
				Assert.True(s.WaitFor(() => Cached(s) == s.gateway.dbMd5), "md5 not stored");
				Assert.True(s.WaitConnected());
				Assert.Equal(s.gateway.dbBytes, File.ReadAllBytes(db));

				// Second start: the cached DB is used as it is.
				Restart(s);
				Assert.True(s.WaitFor(() => s.Find("m_scene_admin") != null));
				Assert.True(s.WaitConnected());
				// On a cached start, neither of these frame ids may reach the gateway.
				Assert.DoesNotContain(Received(s), id => id == 1010026 || id == 1010027);
				// Opened is reported once, when both connections are up: one refresh, one md5 query.
				Assert.Single(Received(s), id => id == 1010007);

				// The project changed on the gateway: downloaded again.
				ChangeProject(s);
				// After Reload the gateway's md5 differs from the stored one, so this start must
				// fetch the DB again.
				Restart(s);
				Assert.True(s.WaitFor(() => Cached(s) == s.gateway.dbMd5), "md5 not replaced");
				// Unlike the cached start, this one must send frame 1010027.
				Assert.Contains(1010027u, Received(s));
				Assert.Equal(s.gateway.dbBytes, File.ReadAllBytes(db));
			}
		}

		[Fact]
		public void Connect_Failures_RedWithTheReason()
		{
			// Each using block is a separate session with its own data folder, so the three
			// failure cases cannot affect each other.
			using (var s = new EdenSession(password: "wrong")) {
				Assert.True(s.WaitFor(() => Status(s).Contains("AuthenticationFailed")), Status(s));
				Assert.Contains("color=#FF0000", s.Line("syvelinEdenClientView"));
			}
			// With no gateway, EdenSession seeds the login with port 1, so the connect attempt is
			// refused.
			using (var s = new EdenSession(withGateway: false)) {
				Assert.True(s.WaitFor(() => Status(s).Contains("SocketException(ConnectionRefused)")), Status(s));
				Assert.Contains("color=#FF0000", s.Line("syvelinEdenClientView"));
			}
			using (var s = new EdenSession()) {
				Assert.True(s.WaitConnected());
				// Stopping the gateway after a green status must turn the button red without any
				// user action.
				s.gateway.Stop();
				Assert.True(s.WaitFor(() => s.Line("syvelinEdenClientView").Contains("color=#FF0000")), "lost connection not shown");
			}
		}

		[Fact]
		public void Download_FileCannotBeCreated_EndsWithTheError()
		{
			using (var s = new EdenSession(start: false)) {
				// A directory with the temporary file's name blocks creating that file, which
				// forces the download to fail.
				Directory.CreateDirectory(Path.Combine(s.dataPath, s.gateway.serial + ".tmp"));
				Restart(s);
				TcpClientEve.IDownloadConfiguration end = null;
				// Only the final callback is kept, so the test waits for the end of the download
				// and not for its progress.
				s.Find("m_client").GetComponent<syvelinEdenClient>().syvelinController.driver.onDonwloadingDbCallback += (d, i) => { if (i.isEnd) end = i; };
				Assert.True(s.WaitFor(() => end != null), "the download never ended");
				Assert.Equal(TcpClient.EUnitError.Failed, end.error);
				Assert.StartsWith("UnauthorizedAccessException", end.errorInfo);
			}
		}

		[Fact]
		public void PauseResume_Reconnects_CancelDisconnects()
		{
			using (var s = new EdenSession()) {
				Assert.True(s.WaitFor(() => s.Find("m_scene_admin") != null));
				s.Do("pause");
				Assert.True(s.WaitFor(() => s.gateway.monitorCount == 0));
				// Clearing before resume means the 1010021 check below only sees frames sent after
				// resuming.
				s.gateway.ClearReceived();
				s.Do("resume");
				Assert.True(s.WaitFor(() => s.gateway.monitorCount == 1 && Received(s).Contains(1010021u)));
				Assert.True(s.WaitConnected());

				// Logout followed by Cancel must still disconnect: the monitor count drops and the
				// scene is removed.
				s.Do("click m_logout");
				s.Do("click _btnCancel");
				Assert.True(s.WaitFor(() => s.gateway.monitorCount == 0));
				Assert.DoesNotContain("color=#00FF00", s.Line("syvelinEdenClientView"));
				Assert.Null(s.Find("m_scene_admin"));
			}
		}

		[Fact]
		public void Resume_BeforeStartOrAfterStop_DoesNothing()
		{
			using (var s = new EdenSession(seedLogin: false, start: false)) {
				// The client is made directly, outside the player, so Resume can be called before
				// Start.
				var eve = new TcpClientEve(true, true);
				eve.Resume();
				// This wait is expected to time out: for 0.5 s neither an event nor a gateway
				// frame may appear. With no player, WaitFor polls by sleeping.
				Assert.False(s.WaitFor(() => eve.DequeueEvent() != null || s.gateway.GetReceived().Length > 0, 0.5));

				eve.Start("127.0.0.1", (ushort)s.gateway.port, "admin", "admin");
				Assert.True(s.WaitFor(() => eve.isReady && s.gateway.monitorCount == 1));
				eve.Stop();
				Assert.True(s.WaitFor(() => s.gateway.monitorCount == 0));
				// This snapshot of the frame count lets the next check tell if Resume after Stop
				// sent anything.
				int received = s.gateway.GetReceived().Length;
				eve.Resume();
				Assert.False(s.WaitFor(() => s.gateway.GetReceived().Length > received || eve.isReady, 0.5));
			}
		}

		private void ChangeProject(EdenSession s)
		{
			// Renaming one widget is enough to change the DB, so its md5 stops matching the cached
			// one.
			File.WriteAllText(m_json, File.ReadAllText(m_json).Replace("Kitchen light", "Kitchen lamp"));
			s.gateway.Reload();
		}

		private static void Restart(EdenSession s)
		{
			// player is null on the first call when the session was made with start: false.
			if (s.player != null)
				s.player.Quit();
			s.gateway.ClearReceived();
			s.player = new Player();
			s.player.Start();
		}

		private static string Status(EdenSession s)
		{
			// Empty rather than null, so that Regex.IsMatch and Contains can be used before the
			// status text exists.
			return s.Line("syvelinEdenClientView/syvelinGui3dMeshText") ?? string.Empty;
		}

		private static string Cached(EdenSession s)
		{
			// Null until a download has stored an md5 for this gateway serial.
			var row = Setting.LoadLocalDbMd5(s.gateway.serial);
			return row != null ? row.MD5 : null;
		}

		private static uint[] Received(EdenSession s)
		{
			return s.gateway.GetReceived().Select(r => r.frame.id).ToArray();
		}
	}
}
