// Stand-in for an IP camera (a device): HTTP on loopback, multipart MJPEG and a single JPEG of frames it draws itself.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EdenGateway
{
	public class Camera
	{
		public const string Boundary = "myboundary";

		private TcpListener m_listener;
		private readonly List<Socket> m_clients = new List<Socket>();
		private readonly object m_lock = new object();
		private volatile bool m_bRunning;
		private int m_frameCount;
		private int m_port;

		public int port { get { return m_port; } }
		public int width { get; set; } = 320;
		public int height { get; set; } = 240;
		public int interval { get; set; } = 100;	// ms between MJPEG parts
		public string mjpegUrl { get { return "http://127.0.0.1:" + m_port + "/cam.mjpg"; } }
		public string jpegUrl { get { return "http://127.0.0.1:" + m_port + "/cam.jpg"; } }
		public Action<string> onLogCallback { get; set; }

		public void Start(int iPort)
		{
			Stop();
			m_listener = new TcpListener(IPAddress.Loopback, iPort);
			m_listener.Start();
			m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_bRunning = true;
			var t = new Thread(accept_loop) { IsBackground = true, Name = "camera-accept" };
			t.Start(m_listener);
			log("camera on " + mjpegUrl + " (mjpeg) and " + jpegUrl + " (jpeg)");
		}

		public void Stop()
		{
			m_bRunning = false;
			if(m_listener != null) { try { m_listener.Stop(); } catch(Exception) { } m_listener = null; }
			lock(m_lock)
			{
				foreach(var so in m_clients) { try { so.Close(); } catch(Exception) { } }
				m_clients.Clear();
			}
		}

		// Draws the next frame (number and time) and returns it as JPEG bytes.
		public byte[] DrawFrame()
		{
			int n = Interlocked.Increment(ref m_frameCount);
			lock(m_lock)
			{
				using(var bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb))
				using(var g = Graphics.FromImage(bmp))
				using(var ms = new MemoryStream())
				{
					using(var bg = new LinearGradientBrush(new Rectangle(0, 0, width, height), Color.FromArgb(20, 40, 90), Color.FromArgb(30 + n % 120, 120, 60), 45f + n % 90))
						g.FillRectangle(bg, 0, 0, width, height);
					using(var pen = new Pen(Color.FromArgb(90, 255, 255, 255)))
					{
						for(int x = 0; x < width; x += 16) g.DrawLine(pen, x, 0, x, height);
						for(int y = 0; y < height; y += 16) g.DrawLine(pen, 0, y, width, y);
					}
					int cx = (n * 7) % width;
					g.FillEllipse(Brushes.Orange, cx - 15, height / 2 - 15, 30, 30);
					using(var font = new Font(FontFamily.GenericSansSerif, 18f))
					{
						g.DrawString("frame " + n, font, Brushes.White, 10, 10);
						g.DrawString(DateTime.Now.ToString("HH:mm:ss.fff"), font, Brushes.Yellow, 10, height - 40);
					}
					bmp.Save(ms, ImageFormat.Jpeg);
					return ms.ToArray();
				}
			}
		}

		private void accept_loop(object o)
		{
			var listener = (TcpListener)o;
			while(m_bRunning)
			{
				try
				{
					var so = listener.AcceptSocket();
					lock(m_lock) m_clients.Add(so);
					new Thread(serve) { IsBackground = true, Name = "camera-client" }.Start(so);
				}
				catch(Exception) { break; }
			}
		}

		private void serve(object o)
		{
			var so = (Socket)o;
			try
			{
				using(var ns = new NetworkStream(so, false))
				{
					string strPath = read_request(ns);
					if(strPath == null) return;
					log("camera GET " + strPath);
					if(strPath.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || strPath.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
					{
						byte[] jpg = DrawFrame();
						write(ns, Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nConnection: close\r\nContent-Length: " + jpg.Length + "\r\nContent-Type: image/jpeg\r\n\r\n"));
						write(ns, jpg);
						return;
					}
					write(ns, Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nServer: EdenGateway camera\r\nCache-Control: no-cache\r\nContent-Type: multipart/x-mixed-replace; boundary=" + Boundary + "\r\n\r\n"));
					while(m_bRunning)
					{
						byte[] jpg = DrawFrame();
						write(ns, Encoding.ASCII.GetBytes("--" + Boundary + "\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpg.Length + "\r\n\r\n"));
						write(ns, jpg);
						write(ns, Encoding.ASCII.GetBytes("\r\n"));
						Thread.Sleep(interval);
					}
				}
			}
			catch(Exception) { }
			finally
			{
				lock(m_lock) m_clients.Remove(so);
				try { so.Shutdown(SocketShutdown.Both); } catch(Exception) { }
				so.Close();
			}
		}

		private static string read_request(Stream s)
		{
			var sb = new StringBuilder();
			int c;
			while(!sb.ToString().EndsWith("\r\n\r\n") && sb.Length < 16384)
			{
				if((c = s.ReadByte()) < 0) return null;
				sb.Append((char)c);
			}
			string[] first = sb.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
			return first.Length > 1 ? first[1] : "/";
		}

		private static void write(Stream s, byte[] b)
		{
			s.Write(b, 0, b.Length);
			s.Flush();
		}

		private void log(string strLine)
		{
			if(onLogCallback != null) onLogCallback(strLine);
		}
	}
}
