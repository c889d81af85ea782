// Stand-in for UnityEngine.WWW: an HTTP GET run by the BCL on a background thread.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		readonly object m_lock = new object();
		HttpWebRequest m_request;
		byte[] m_bytes;
		string m_error;
		bool m_done;
		bool m_disposed;

		public WWW(string url)
		{
			this.url = url;
			Thread t = new Thread(Run);
			t.IsBackground = true;
			t.Start();
		}

		public string url { get; private set; }

		void Run()
		{
			byte[] data = null;
			string error = null;
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				lock (m_lock)
				{
					if (m_disposed)
						return;
					m_request = req;
				}
				using (WebResponse resp = req.GetResponse())
				using (Stream s = resp.GetResponseStream())
				using (MemoryStream ms = new MemoryStream())
				{
					s.CopyTo(ms);
					data = ms.ToArray();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			lock (m_lock)
			{
				m_bytes = data ?? new byte[0];
				m_error = error;
				m_done = true;
			}
		}

		public bool isDone { get { lock (m_lock) return m_done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 here, whereas Unity reports partial download
		/// progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { lock (m_lock) return m_error; } }
		public byte[] bytes { get { lock (m_lock) return m_bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] b = bytes;
			if (b.Length > 0)
				tex.LoadImage(b);
		}

		public void Dispose()
		{
			HttpWebRequest req;
			lock (m_lock)
			{
				m_disposed = true;
				req = m_request;
			}
			if (req != null && !isDone)
				req.Abort();
		}
	}
}
