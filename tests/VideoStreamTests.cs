using System;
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
			string l = s.Line(Picture) ?? "";
			box = Regex.Match(l, "box=\\d+,\\d+,(\\d+)x(\\d+)");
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
				Assert.InRange(float.Parse(box.Groups[1].Value) / float.Parse(box.Groups[2].Value), 1.28f, 1.39f);
				s.gateway.camera.Stop();
				s.player.Wait(1);
				n = Frames(s, out box);
				s.player.Wait(1);
				Assert.Equal(n, Frames(s, out box));
				Assert.True(s.WaitConnected(1));
			}
		}

		// format "jpeg": the widget shows single snapshots fetched through WWW.
		[Fact]
		public void Jpeg_ShowsSnapshot()
		{
			Match box;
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

		static void Next(MjpegStream mjpeg)
		{
			byte[] f;
			DateTime end = DateTime.Now.AddSeconds(10);
			while ((f = mjpeg.DequeueFrame()) == null && DateTime.Now < end)
				Thread.Sleep(10);
			Assert.NotNull(f);
			Assert.True(f[0] == 0xFF && f[1] == 0xD8 && f[f.Length - 2] == 0xFF && f[f.Length - 1] == 0xD9);
		}
	}
}
