// Stand-in for the Eden/Eve home-automation gateway (a server that commands other machines), on loopback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace EdenGateway
{
	public class GwReceived
	{
		public int connection;		// connection number (1, 2, ...)
		public string kind;			// "Monitor", "Command" or "New" (not authenticated yet)
		public GwFrame frame;
		public string line;			// the logged line
		public override string ToString() { return line; }
	}

	public class Gateway
	{
		public const uint MonitorId = 1000001, CommandId = 1000002, RelationId = 1000003;

		private class Conn
		{
			public int number;
			public Socket so;
			public NetworkStream ns;
			public string kind = "New";
			public uint uid;
			public Conn relation;
			public volatile bool closed;
			public readonly object sendLock = new object();
		}

		private readonly string m_projectJson, m_imageFolder, m_dataFolder, m_user, m_password;
		private readonly Dictionary<uint, GwFrame> m_values = new Dictionary<uint, GwFrame>();
		private readonly List<Conn> m_monitors = new List<Conn>();
		private readonly List<Conn> m_conns = new List<Conn>();
		private readonly List<GwReceived> m_received = new List<GwReceived>();
		private readonly object m_lock = new object();
		private readonly Camera m_camera = new Camera();
		private TcpListener m_listener;
		private volatile bool m_bRunning;
		private byte[] m_db = new byte[0];
		private string m_dbMd5 = string.Empty;
		private int m_connCount;
		private uint m_lastUid;
		private int m_port;

		public Gateway(string projectJson, string imageFolder, string dataFolder, string user = "admin", string password = "admin")
		{
			m_projectJson = projectJson;
			m_imageFolder = imageFolder;
			m_dataFolder = dataFolder;
			m_user = user;
			m_password = password;
			m_camera.onLogCallback = log;
		}

		public string serial { get; set; } = "EVE0001";
		public string version { get; set; } = "1.3.5";
		public byte clientLevel { get; set; } = 9;
		public int chunkSize { get; set; } = 4096;	// QueryFileData chunk, 1..65536 (small so the client shows progress)
		public bool quiet { get; set; }			// true: no stdout lines (GetReceived still lists the frames)
		public int port { get { return m_port; } }
		public Camera camera { get { return m_camera; } }
		public string dbPath { get { return Path.Combine(m_dataFolder, serial + ".gateway.eden"); } }
		public string dbMd5 { get { return m_dbMd5; } }
		public byte[] dbBytes { get { return m_db; } }
		public string valuesFile { get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_projectJson)), "values.txt"); } }
		public int monitorCount { get { lock(m_lock) return m_monitors.Count; } }

		// port/cameraPort 0 = any free port; read the bound ones from port/camera.port.
		public void Start(int iPort = 18000, int iCameraPort = 18080)
		{
			Stop();
			m_camera.Start(iCameraPort);
			build_db();
			load_values(true);
			m_listener = new TcpListener(IPAddress.Loopback, iPort);
			m_listener.Start();
			m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_bRunning = true;
			new Thread(accept_loop) { IsBackground = true, Name = "gateway-accept" }.Start(m_listener);
			log(string.Format("gateway on 127.0.0.1:{0} serial {1} user {2} db {3} ({4} bytes, md5 {5})", m_port, serial, m_user, dbPath, m_db.Length, m_dbMd5));
		}

		public void Stop()
		{
			m_bRunning = false;
			if(m_listener != null) { try { m_listener.Stop(); } catch(Exception) { } m_listener = null; }
			Conn[] all;
			lock(m_lock) { all = m_conns.ToArray(); m_conns.Clear(); m_monitors.Clear(); }
			foreach(var c in all) close(c);
			m_camera.Stop();
		}

		// A device changed: store the value and push it with scope Physical to every monitor.
		public void Set(uint uid, GwType eType, object val)
		{
			var f = new GwFrame(uid, GwScope.Physical, eType, val);
			lock(m_lock) m_values[uid] = f.Copy(uid, GwScope.Physical);
			log(string.Format("set {0} {1} {2}", uid, f.type, f.text));
			to_monitors(f);
		}

		public void Set(uint uid, string strType, string strValue)
		{
			var t = GwFrame.ParseType(strType);
			Set(uid, t, GwFrame.ParseValue(t, strValue));
		}

		// Rebuilds the DB from the project files, adds values.txt entries for uids with no value yet, pushes CmdSystemReload.
		public void Reload()
		{
			build_db();
			load_values(false);
			log(string.Format("reload: db {0} bytes, md5 {1}", m_db.Length, m_dbMd5));
			to_monitors(new GwFrame(1010003, GwScope.Write, GwType.UnKnown, null));
		}

		public GwFrame GetValue(uint uid)
		{
			lock(m_lock) { GwFrame f; return m_values.TryGetValue(uid, out f) ? f : null; }
		}

		public Dictionary<uint, GwFrame> GetValues()
		{
			lock(m_lock) return new Dictionary<uint, GwFrame>(m_values);
		}

		public GwReceived[] GetReceived()
		{
			lock(m_lock) return m_received.ToArray();
		}

		public void ClearReceived()
		{
			lock(m_lock) m_received.Clear();
		}

		private void build_db()
		{
			Directory.CreateDirectory(m_dataFolder);
			string strTmp = dbPath + ".tmp";
			if(File.Exists(strTmp)) File.Delete(strTmp);
			string strJson = File.ReadAllText(m_projectJson);
			var images = Directory.Exists(m_imageFolder)
				? Directory.GetFiles(m_imageFolder).Where(p => is_image(p)).OrderBy(p => Path.GetFileName(p), StringComparer.Ordinal).ToArray()
				: new string[0];
			using(var db = new SqliteConnection("Data Source=" + strTmp + ";Version=3"))
			{
				db.Open();
				using(var cmd = db.CreateCommand())
				{
					cmd.CommandText = "CREATE TABLE eve_project(type TEXT, info TEXT, data BLOB)";
					cmd.ExecuteNonQuery();
				}
				using(var tr = db.BeginTransaction())
				{
					insert(db, "objects", strJson, null);
					foreach(var p in images) insert(db, "image", Path.GetFileName(p), File.ReadAllBytes(p));
					tr.Commit();
				}
				db.Close();
			}
			byte[] bytes = File.ReadAllBytes(strTmp);
			if(File.Exists(dbPath)) File.Delete(dbPath);
			File.Move(strTmp, dbPath);
			string strMd5;
			using(var md5 = MD5.Create()) strMd5 = GwFrame.ToHex(md5.ComputeHash(bytes));
			lock(m_lock) { m_db = bytes; m_dbMd5 = strMd5; }
			log(string.Format("db built: {0} objects json ({1} chars), {2} images", m_projectJson, strJson.Length, images.Length));
		}

		private static bool is_image(string p)
		{
			string e = Path.GetExtension(p).ToLowerInvariant();
			return e == ".png" || e == ".jpg" || e == ".jpeg";
		}

		private static void insert(SqliteConnection db, string strType, string strInfo, byte[] data)
		{
			using(var cmd = db.CreateCommand())
			{
				cmd.CommandText = "INSERT INTO eve_project(type, info, data) VALUES(@type, @info, @data)";
				cmd.Parameters.AddWithValue("@type", strType);
				cmd.Parameters.AddWithValue("@info", strInfo);
				cmd.Parameters.AddWithValue("@data", (object)data ?? DBNull.Value);
				cmd.ExecuteNonQuery();
			}
		}

		// values.txt beside the project JSON: lines "UID TYPE VALUE" ('#' comments); {CAMPORT} becomes the camera port.
		private void load_values(bool bOverwrite)
		{
			if(!File.Exists(valuesFile)) return;
			foreach(var raw in File.ReadAllLines(valuesFile))
			{
				string strLine = raw.Trim();
				if(strLine.Length == 0 || strLine.StartsWith("#")) continue;
				try
				{
					string[] parts = strLine.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
					uint uid = uint.Parse(parts[0], CultureInfo.InvariantCulture);
					var t = GwFrame.ParseType(parts[1]);
					string strValue = (parts.Length > 2 ? parts[2] : string.Empty).Replace("{CAMPORT}", m_camera.port.ToString(CultureInfo.InvariantCulture));
					var f = new GwFrame(uid, GwScope.Physical, t, GwFrame.ParseValue(t, strValue));
					lock(m_lock) { if(bOverwrite || !m_values.ContainsKey(uid)) m_values[uid] = f; }
				}
				catch(Exception e) { log("values.txt: bad line '" + strLine + "': " + e.Message); }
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
					so.NoDelay = true;
					var c = new Conn { so = so, ns = new NetworkStream(so, false), number = Interlocked.Increment(ref m_connCount) };
					lock(m_lock) m_conns.Add(c);
					new Thread(serve) { IsBackground = true, Name = "gateway-conn" }.Start(c);
				}
				catch(Exception) { break; }
			}
		}

		private void serve(object o)
		{
			var c = (Conn)o;
			try
			{
				GwFrame f;
				while(!c.closed && (f = GwFrame.Read(c.ns)) != null)
				{
					received(c, f);
					handle(c, f);
				}
			}
			catch(Exception e) { if(!c.closed) log(string.Format("#{0} {1}: {2}", c.number, c.kind, e.Message)); }
			log(string.Format("#{0} {1} closed", c.number, c.kind));
			close(c);
		}

		private void handle(Conn c, GwFrame f)
		{
			if(c.kind == "New")
			{
				if((f.id == MonitorId || f.id == CommandId) && f.type == GwType.BinaryData) authenticate(c, f);
				return;
			}
			if(c.kind != "Command") return;
			if(f.id < 1000000)
			{
				parameter(c, f);
				return;
			}
			if(f.id == RelationId)
			{
				uint uid = f.type == GwType.UInt ? (uint)f.value : 0;
				lock(m_lock) c.relation = m_monitors.FirstOrDefault(m => m.uid == uid);
				log(string.Format("#{0} relation to monitor uid {1}: {2}", c.number, uid, c.relation != null ? "#" + c.relation.number : "none (answers go to every monitor)"));
				return;
			}
			if(f.scope != GwScope.Read) return;
			switch(f.id)
			{
			case 1010017: reply(c, new GwFrame(f.id, GwScope.Response, GwType.CharString, serial)); break;
			case 1010007: reply(c, new GwFrame(f.id, GwScope.Response, GwType.CharString, m_dbMd5)); break;
			case 1010009: reply(c, new GwFrame(f.id, GwScope.Response, GwType.UChar, clientLevel)); break;
			case 1010028: reply(c, new GwFrame(f.id, GwScope.Response, GwType.CharString, version)); break;
			case 1010021: reply(c, new GwFrame(f.id, GwScope.Response, GwType.CharString, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))); break;
			case 1010026: reply(c, new GwFrame(f.id, GwScope.Response, GwType.UInt, (uint)m_db.Length)); break;
			case 1010027:
				{
					byte[] db = m_db;
					long offset = f.isSmall ? (long)BitConverter.ToUInt32(f.data, 0) : 0;
					int n = (int)Math.Min(Math.Max(1, Math.Min(65536, chunkSize)), db.Length - offset);
					if(n <= 0) { log(string.Format("#{0} file data offset {1} past the end ({2} bytes): no answer", c.number, offset, db.Length)); break; }
					byte[] chunk = new byte[n];
					Buffer.BlockCopy(db, (int)offset, chunk, 0, n);
					reply(c, new GwFrame(f.id, GwScope.Response, GwType.BinaryData, chunk));
				}
				break;
			}
		}

		private void authenticate(Conn c, GwFrame f)
		{
			byte[] b = (byte[])f.data.Clone();
			for(int i = 0; i < b.Length; i++) b[i] ^= 55;
			string s = Encoding.UTF8.GetString(b);
			int bar = s.IndexOf('|');
			string strUser = bar < 0 ? s : s.Substring(0, bar);
			string strPassword = bar < 0 ? string.Empty : s.Substring(bar + 1);
			bool bOk = strUser == m_user && strPassword == m_password;
			string strKind = f.id == MonitorId ? "Monitor" : "Command";
			uint uid = 0;
			if(bOk) { lock(m_lock) uid = ++m_lastUid; }
			byte[] answer = new byte[5];
			answer[0] = bOk ? (byte)0 : (byte)2;
			Buffer.BlockCopy(BitConverter.GetBytes(uid), 0, answer, 1, 4);
			send(c, new GwFrame(f.id, GwScope.Response, GwType.BinaryData, answer));
			log(string.Format("#{0} auth {1} user '{2}': {3}", c.number, strKind, strUser, bOk ? "ok, uid " + uid : "wrong credentials (status 2)"));
			if(!bOk) return;
			c.uid = uid;
			c.kind = strKind;
			if(f.id == MonitorId) lock(m_lock) m_monitors.Add(c);
		}

		private void parameter(Conn c, GwFrame f)
		{
			if(f.scope == GwScope.Read)
			{
				var v = GetValue(f.id);
				if(v == null) { log(string.Format("#{0} read uid {1}: no value stored, no answer", c.number, f.id)); return; }
				reply(c, v.Copy(f.id, GwScope.Response));
			}
			else if(f.scope == GwScope.Write || f.scope == GwScope.Physical)
			{
				if(f.type == GwType.UnKnown || (!f.isSmall && f.data.Length == 0)) { log(string.Format("#{0} write uid {1} without a value: ignored", c.number, f.id)); return; }
				lock(m_lock) m_values[f.id] = f.Copy(f.id, GwScope.Physical);
				to_monitors(f.Copy(f.id, GwScope.Physical));
			}
		}

		private void reply(Conn c, GwFrame f)
		{
			Conn r = c.relation;
			if(r != null && !r.closed) send(r, f);
			else to_monitors(f);
		}

		private void to_monitors(GwFrame f)
		{
			Conn[] all;
			lock(m_lock) all = m_monitors.ToArray();
			foreach(var m in all) send(m, f);
		}

		private void send(Conn c, GwFrame f)
		{
			if(!f.isSmall && f.data.Length == 0) { log("refused to send a Big frame with no payload, id " + f.id); return; }
			byte[] b = f.Encode();
			try
			{
				lock(c.sendLock) c.ns.Write(b, 0, b.Length);
			}
			catch(Exception e)
			{
				log(string.Format("#{0} send failed: {1}", c.number, e.Message));
				close(c);
			}
		}

		private void close(Conn c)
		{
			c.closed = true;
			lock(m_lock) { m_conns.Remove(c); m_monitors.Remove(c); }
			try { c.so.Shutdown(SocketShutdown.Both); } catch(Exception) { }
			try { c.so.Close(); } catch(Exception) { }
		}

		private void received(Conn c, GwFrame f)
		{
			string strValue = c.kind == "New" && (f.id == MonitorId || f.id == CommandId) ? "(credentials, " + f.data.Length + " bytes)" : f.text;
			if(strValue.Length > 120) strValue = strValue.Substring(0, 120) + "...";
			var r = new GwReceived
			{
				connection = c.number,
				kind = c.kind,
				frame = f,
				line = string.Format("recv #{0} {1} {2} {3} {4} {5} {6}", c.number, c.kind, f.scope, f.id, f.name, f.type, strValue)
			};
			lock(m_lock) m_received.Add(r);
			log(r.line);
		}

		private void log(string strLine)
		{
			if(!quiet) Console.WriteLine("[gw] " + strLine);
		}
	}
}
