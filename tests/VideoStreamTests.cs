using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EdenGateway;
using syvelin.Video;
using Xunit;

namespace Eden.Tests
{
	public class VideoStreamTests
	{
		const string Picture = "Entrance camera/syvelinGui3dVideoStream/syvelinGui3dBackground";

		// Frames decoded into the widget's picture so far (the texture's load count), 0 while none.
		static int Frames(EdenSession s, out Match box)
		{
			// No line counts as 0 frames.
			string l = s.Line(Picture) ?? "";
			box = Regex.Match(l, "box=\\d+,\\d+,(\\d+)x(\\d+)");
			// Frames count only once the texture is 320x240.
			Match m = Regex.Match(l, "texture=320x240 frames=(\\d+)");
			return m.Success ? int.Parse(m.Groups[1].Value) : 0;
		}

		// The sample's camera widget (mjpeg): letter-boxed 4:3 picture whose frames keep coming; a stopped camera leaves the program running.
		[Fact]
		public void Mjpeg_ShowsChangingFrames_SurvivesStoppedCamera()
		{
			Match box;
			using (var s = new EdenSession()) {
				Assert.True(s.WaitFor(() => Frames(s, out box) > 0, 20));
				int n = Frames(s, out box);
				Assert.True(s.WaitFor(() => Frames(s, out box) > n + 2));
				// 4:3 is 1.333; the range allows for rounding to whole pixels.
				Assert.InRange(float.Parse(box.Groups[1].Value) / float.Parse(box.Groups[2].Value), 1.28f, 1.39f);
				s.gateway.camera.Stop();
				// One second for frames already on their way, then the count must hold for the
				// next second.
				s.player.Wait(1);
				n = Frames(s, out box);
				s.player.Wait(1);
				Assert.Equal(n, Frames(s, out box));
				// The program is still connected.
				Assert.True(s.WaitConnected(1));
			}
		}

		// The gateway turns the sample's camera from mjpeg to jpeg while it streams: the snapshots keep coming.
		[Fact]
		public void MjpegThenJpeg_KeepsShowingFrames()
		{
			Match box;
			using (var s = new EdenSession()) {
				Assert.True(s.WaitFor(() => Frames(s, out box) > 0, 20));
				// 121 is the camera widget; the format changes while mjpeg streams.
				s.gateway.Set(121, GwType.CharString, "<url>" + s.gateway.camera.jpegUrl + "</url><format>jpeg</format>");
				// Counted after the switch, so only snapshots raise the count.
				s.player.Wait(1);
				int n = Frames(s, out box);
				Assert.True(s.WaitFor(() => Frames(s, out box) > n + 2));
			}
		}

		// format "jpeg": the widget shows single snapshots fetched through WWW.
		[Fact]
		public void Jpeg_ShowsSnapshot()
		{
			Match box;
			// Not started, so the jpeg setting is there before the first read.
			using (var s = new EdenSession(start: false)) {
				s.gateway.Set(121, GwType.CharString, "<url>" + s.gateway.camera.jpegUrl + "</url><format>jpeg</format>");
				s.player = new UnityPlayer.Player();
				s.player.Start();
				Assert.True(s.WaitFor(() => Frames(s, out box) > 0, 20));
			}
		}

		// MjpegStream straight from the in-process camera: whole JPEG parts again after Stop/Start.
		[Fact]
		public void MjpegStream_StreamsAgainAfterStopStart()
		{
			var cam = new EdenGateway.Camera();
			cam.Start(0);
			var mjpeg = new MjpegStream();
			mjpeg.source = cam.mjpegUrl;
			try {
				mjpeg.Start();
				Next(mjpeg);
				mjpeg.Stop();
				mjpeg.Start();
				Next(mjpeg);
			}
			finally {
				mjpeg.Stop();
				cam.Stop();
			}
		}

		// A camera whose Content-Type header is followed by further header lines still streams.
		[Fact]
		public void MjpegStream_ContentTypeBeforeOtherHeaders()
		{
			// Port 0 takes a free port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var server = new Thread(() => {
				try {
					using (var so = listener.AcceptSocket()) {
						// The request is read once and never parsed.
						so.Receive(new byte[4096]);
						// Content-Type comes first and further header lines follow it.
						so.Send(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=" + Camera.Boundary + "\r\nCache-Control: no-cache\r\nServer: cam\r\n\r\n"));
						for (int i = 0; i < 3; i++) {
							byte[] jpg = new Camera().DrawFrame();
							so.Send(Encoding.ASCII.GetBytes("--" + Camera.Boundary + "\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpg.Length + "\r\n\r\n"));
							so.Send(jpg);
							so.Send(Encoding.ASCII.GetBytes("\r\n"));
						}
						// Keeps the socket open so the stream does not end before a frame is
						// taken.
						Thread.Sleep(2000);
					}
				}
				catch (Exception) {}
			}) { IsBackground = true };
			server.Start();
			var mjpeg = new MjpegStream();
			mjpeg.source = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/cam.mjpg";
			try {
				mjpeg.Start();
				Next(mjpeg);
			}
			finally {
				mjpeg.Stop();
				listener.Stop();
			}
		}

		// A camera that refuses the connection is reported through the error callback.
		[Fact]
		public void MjpegStream_RefusedConnection_ReportsError()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			// Port freed, so nothing listens and the connection is refused.
			listener.Stop();
			var reported = new ManualResetEvent(false);
			var mjpeg = new MjpegStream();
			mjpeg.onErrorCallback = (sender, info) => reported.Set();
			mjpeg.source = "http://127.0.0.1:" + port + "/cam.mjpg";
			try {
				mjpeg.Start();
				Assert.True(reported.WaitOne(5000));
			}
			finally {
				mjpeg.Stop();
			}
		}

		static void Next(MjpegStream mjpeg)
		{
			byte[] f;
			DateTime end = DateTime.Now.AddSeconds(10);
			// Polls up to 10 s for a frame.
			while ((f = mjpeg.DequeueFrame()) == null && DateTime.Now < end)
				Thread.Sleep(10);
			Assert.NotNull(f);
			// A whole JPEG starts with FF D8 and ends with FF D9.
			Assert.True(f[0] == 0xFF && f[1] == 0xD8 && f[f.Length - 2] == 0xFF && f[f.Length - 1] == 0xD9);
		}
	}
}
