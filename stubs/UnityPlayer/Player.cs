// Stand-in for the Unity player (the host): loads the scene, runs frames in real time, executes typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
	public class Player
	{
		const int SettleFrames = 3;
		const int DragSteps = 8;

		Action m_loadScene;
		Stopwatch m_clock = Stopwatch.StartNew();
		double m_nextFrame;
		bool m_quit;

		public Player() : this(null)
		{
		}

		public Player(Action loadScene)
		{
			m_loadScene = loadScene ?? LoadScene;
		}

		/// <summary>
		/// With no loader given, the scene Start builds is a single GameObject named eden_main
		/// carrying an eden_main component, where Unity loads the first scene of the build.
		/// </summary>
		static void LoadScene()
		{
			new GameObject("eden_main").AddComponent<eden_main>();
		}

		public bool hasQuit { get { return m_quit; } }

		public void Start()
		{
			Engine.Reset();
			m_quit = false;
			m_nextFrame = m_clock.Elapsed.TotalSeconds;
			m_loadScene();
			Frames(1);
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				// A targetFrameRate of zero or less paces frames at 60 per second here. Unity
				// treats -1 as the platform default instead: unpaced on desktop, 30 on most mobile
				// platforms.
				int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
				double now = m_clock.Elapsed.TotalSeconds;
				if (m_nextFrame > now)
					Thread.Sleep(TimeSpan.FromSeconds(m_nextFrame - now));
				m_nextFrame = Math.Max(m_nextFrame, now) + 1.0 / fps;
				Engine.Frame();
			}
		}

		public void Wait(double seconds)
		{
			double end = m_clock.Elapsed.TotalSeconds + seconds;
			while (m_clock.Elapsed.TotalSeconds < end)
				Frames(1);
		}

		public void Quit()
		{
			if (m_quit)
				return;
			m_quit = true;
			Engine.Broadcast("OnApplicationQuit");
			Engine.DestroyAll();
		}

		public GameObject Find(string name)
		{
			GameObject first = null;
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy || !Matches(go, name))
					continue;
				Rect box;
				if (ScreenBox(go, out box))
					return go;
				if (first == null)
					first = go;
			}
			return first;
		}

		static bool Matches(GameObject go, string name)
		{
			if (name.IndexOf('/') < 0)
				return go.name == name;
			string path = PathOf(go);
			return path == name || path.EndsWith("/" + name, StringComparison.Ordinal);
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.gameObject.name + "/" + path;
			return path;
		}

		static Camera CameraFor(GameObject go, Bounds b, bool needInView)
		{
			List<Camera> cams = new List<Camera>(Camera.allCameras);
			cams.Sort((x, y) => y.depth.CompareTo(x.depth));
			foreach (Camera cam in cams)
				if ((cam.cullingMask & (1 << go.layer)) != 0 && (!needInView || Renderer.InView(cam, b)))
					return cam;
			return null;
		}

		static Rect Project(Camera cam, Bounds b)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				Vector3 s = cam.WorldToScreenPoint(p);
				x0 = Math.Min(x0, s.x); x1 = Math.Max(x1, s.x);
				y0 = Math.Min(y0, s.y); y1 = Math.Max(y1, s.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		public static bool ScreenBox(GameObject go, out Rect box)
		{
			box = new Rect(0f, 0f, 0f, 0f);
			Bounds b;
			Collider col = go.GetComponent<Collider>();
			Renderer ren = go.GetComponent<Renderer>();
			if (col != null && col.enabled)
				b = col.bounds;
			else if (ren != null)
				b = ren.bounds;
			else
				return false;
			Camera cam = CameraFor(go, b, false);
			if (cam == null)
				return false;
			box = Project(cam, b);
			return true;
		}

		public string Execute(string command)
		{
			string line = (command ?? "").Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return "";
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string result = "";
			try
			{
				switch (verb)
				{
					case "click":
						result = Click(rest);
						break;
					case "drag":
						result = Drag(rest);
						break;
					case "type":
						result = TouchScreenKeyboard.Type(sp < 0 ? "" : line.Substring(sp + 1)) ? "" : "error: no keyboard open";
						break;
					case "done":
						result = TouchScreenKeyboard.Finish(false) ? "" : "error: no keyboard open";
						break;
					case "cancel":
						result = TouchScreenKeyboard.Finish(true) ? "" : "error: no keyboard open";
						break;
					case "wait":
						Wait(double.Parse(rest, CultureInfo.InvariantCulture));
						return "";
					case "screen":
						return ScreenText();
					case "pause":
						Engine.Broadcast("OnApplicationPause", true);
						break;
					case "resume":
						Engine.Broadcast("OnApplicationPause", false);
						break;
					case "resize":
						string[] wh = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), false);
						break;
					case "quit":
						Quit();
						return "";
					default:
						return "error: unknown command '" + verb + "'";
				}
			}
			catch (Exception e)
			{
				return "error: " + verb + ": " + e.Message;
			}
			Frames(SettleFrames);
			return result;
		}

		static void SplitArgs(string rest, int numbers, out string name, out float[] values)
		{
			List<string> parts = new List<string>(rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			values = new float[numbers];
			int n = 0;
			if (parts.Count > numbers)
			{
				bool all = true;
				for (int i = 0; i < numbers; i++)
					all &= float.TryParse(parts[parts.Count - numbers + i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
				if (all)
					n = numbers;
			}
			if (n == 0)
				values = null;
			name = string.Join(" ", parts.GetRange(0, parts.Count - n).ToArray()).Trim('"');
		}

		Vector3 PointIn(GameObject go, float u, float v)
		{
			Rect box;
			ScreenBox(go, out box);
			return new Vector3(box.x + u * box.width, box.y + (1f - v) * box.height, 0f);
		}

		string Target(string name, out GameObject go)
		{
			go = Find(name);
			if (go == null)
				return "error: no active object '" + name + "'";
			Rect box;
			if (!ScreenBox(go, out box))
				return "error: object '" + name + "' is not seen by any camera";
			return null;
		}

		string Click(string rest)
		{
			string name;
			float[] uv;
			SplitArgs(rest, 2, out name, out uv);
			GameObject go;
			string error = Target(name, out go);
			if (error != null)
				return error;
			Vector3 p = uv == null ? PointIn(go, 0.5f, 0.5f) : PointIn(go, uv[0], uv[1]);
			Input.SetMousePosition(p);
			Frames(1);
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(1);
			return "";
		}

		string Drag(string rest)
		{
			string name;
			float[] uv;
			SplitArgs(rest, 4, out name, out uv);
			if (uv == null)
				return "error: drag NAME u1 v1 u2 v2";
			GameObject go;
			string error = Target(name, out go);
			if (error != null)
				return error;
			Vector3 a = PointIn(go, uv[0], uv[1]);
			Vector3 b = PointIn(go, uv[2], uv[3]);
			Input.SetMousePosition(a);
			Frames(1);
			Input.SetMouseButton(0, true);
			Frames(1);
			for (int i = 1; i <= DragSteps; i++)
			{
				Input.SetMousePosition(Vector3.Lerp(a, b, (float)i / DragSteps));
				Frames(1);
			}
			Input.SetMouseButton(0, false);
			Frames(1);
			return "";
		}

		static string Hex(Color c)
		{
			Func<float, int> b = f => (int)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", b(c.r), b(c.g), b(c.b), b(c.a));
		}

		public string ScreenText()
		{
			List<KeyValuePair<Rect, string>> rows = new List<KeyValuePair<Rect, string>>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				Renderer ren = go.GetComponent<Renderer>();
				if (ren == null || !ren.enabled)
					continue;
				TextMesh tm = go.GetComponent<TextMesh>();
				MeshFilter mf = go.GetComponent<MeshFilter>();
				if (tm != null ? tm.plainText.Length == 0 : (ren is MeshRenderer && (mf == null || mf.mesh == null || mf.mesh.triangles.Length == 0)))
					continue;
				Bounds bounds = ren.bounds;
				Camera cam = CameraFor(go, bounds, true);
				if (cam == null)
					continue;
				Rect r = Project(cam, bounds);
				Rect box = new Rect(r.x, Screen.height - (r.y + r.height), r.width, r.height);
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0} path={1} box={2:0},{3:0},{4:0}x{5:0}", go.name, PathOf(go), box.x, box.y, box.width, box.height);
				Material mat = ren.sharedMaterial;
				if (tm != null)
					sb.AppendFormat(" text=\"{0}\" color={1}", (tm.text ?? "").Replace("\n", "\\n"), Hex(tm.color));
				else if (mat != null)
					sb.Append(" color=" + Hex(mat.color));
				if (tm == null && mf != null && mf.mesh != null && mf.mesh.rawColors.Length > 0)
					sb.Append(" vcolor=" + Hex(mf.mesh.rawColors[0]));
				Texture tex = mat != null ? mat.AnyTexture() : null;
				if (tex != null)
					sb.AppendFormat(" texture={0}x{1}", tex.width, tex.height);
				if (tex is Texture2D && ((Texture2D)tex).loadCount > 0)
					sb.Append(" frames=" + ((Texture2D)tex).loadCount);
				rows.Add(new KeyValuePair<Rect, string>(box, sb.ToString()));
			}
			rows.Sort((p, q) => p.Key.y != q.Key.y ? p.Key.y.CompareTo(q.Key.y) : p.Key.x.CompareTo(q.Key.x));
			StringBuilder all = new StringBuilder();
			foreach (KeyValuePair<Rect, string> row in rows)
				all.AppendLine(row.Value);
			return all.ToString().TrimEnd('\n', '\r');
		}

		public void Run(TextReader input, TextWriter output)
		{
			Queue<string> lines = new Queue<string>();
			Thread reader = new Thread(() =>
			{
				string l;
				while ((l = input.ReadLine()) != null)
					lock (lines)
						lines.Enqueue(l);
				lock (lines)
					lines.Enqueue(null);
			});
			reader.IsBackground = true;
			reader.Start();
			while (!m_quit)
			{
				string line = null;
				bool has = false;
				lock (lines)
				{
					if (lines.Count > 0)
					{
						line = lines.Dequeue();
						has = true;
					}
				}
				if (!has)
				{
					Frames(1);
					continue;
				}
				if (line == null)
				{
					Quit();
					break;
				}
				if (line.Trim().Length == 0 || line.Trim().StartsWith("#"))
					continue;
				output.WriteLine("> " + line.Trim());
				string result = Execute(line);
				if (result.Length > 0)
					output.WriteLine(result);
				output.Flush();
			}
		}

		public static int Main(string[] args)
		{
			Player player = new Player();
			player.Start();
			player.Run(Console.In, Console.Out);
			Console.Out.Flush();
			Environment.Exit(0);
			return 0;
		}
	}
}
