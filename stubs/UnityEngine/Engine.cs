// Stand-in for the Unity runtime core: object registry, messages, frame loop, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static List<GameObject> s_objects = new List<GameObject>();
		static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static List<GameObject> Objects()
		{
			s_objects.RemoveAll(o => o.m_destroyed);
			return new List<GameObject>(s_objects);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && !mi.IsGenericMethodDefinition)
					{
						m = mi;
						break;
					}
				}
				if (m != null)
					break;
			}
			s_methods[key] = m;
			return m;
		}

		internal static object Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null)
				return null;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator)
					StartCoroutine(b, (IEnumerator)r, message);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			s_behaviours.Add(b);
			Refresh(c.gameObject);
		}

		internal static void Refresh(GameObject go)
		{
			if (go.m_destroyed)
				return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_destroyed)
					continue;
				if (active && !b.m_awoken)
				{
					b.m_awoken = true;
					Send(b, "Awake");
				}
				bool live = active && b.enabled && !b.m_destroyed && go.activeInHierarchy;
				if (live != b.m_live)
				{
					b.m_live = live;
					Send(b, live ? "OnEnable" : "OnDisable");
				}
				if (b.m_wasActive && !active)
					StopCoroutines(b, co => true);
				b.m_wasActive = active;
			}
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++)
				Refresh(t.GetChild(i).gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
		{
			if (routine == null)
				return null;
			Coroutine co = new Coroutine(b, routine, name);
			s_coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == (object)b && match(co))
					co.m_done = true;
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_awoken && b.gameObject.activeInHierarchy)
					Send(b, message, args);
		}

		/// <summary>
		/// A frame here sends only Start, Update and LateUpdate and steps coroutines between them.
		/// Unity's loop also runs FixedUpdate, OnGUI and rendering callbacks, which this stub never
		/// sends.
		/// </summary>
		internal static void Frame()
		{
			Time.BeginFrame();
			foreach (GameObject go in Objects())
				if (go.transform.parent == null)
					Refresh(go);
			MonoBehaviour[] all = s_behaviours.ToArray();
			foreach (MonoBehaviour b in all)
			{
				if (b.m_live && !b.m_started && !b.m_destroyed)
				{
					b.m_started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in all)
				if (b.m_live && b.m_started && !b.m_destroyed)
					Send(b, "Update");
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && !co.m_owner.m_destroyed && co.m_owner.gameObject.activeInHierarchy)
					co.Step();
			s_coroutines.RemoveAll(co => co.m_done);
			foreach (MonoBehaviour b in all)
				if (b.m_live && b.m_started && !b.m_destroyed)
					Send(b, "LateUpdate");
			Input.EndFrame();
			ProcessDestroyQueue();
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroyQueue()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (KeyValuePair<Object, float> e in s_destroyQueue.ToArray())
				{
					if (e.Value <= Time.time)
					{
						s_destroyQueue.Remove(e);
						DestroyNow(e.Key);
						any = true;
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray())
						Disable(c as MonoBehaviour);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken)
							Send((MonoBehaviour)c, "OnDestroy");
				if (go.transform.parent != null)
					go.transform.parent = null;
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components)
					{
						c.m_destroyed = true;
						if (c is MonoBehaviour)
							s_behaviours.Remove((MonoBehaviour)c);
					}
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				MonoBehaviour b = comp as MonoBehaviour;
				Disable(b);
				if (b != null && b.m_awoken)
					Send(b, "OnDestroy");
				if (b != null)
					s_behaviours.Remove(b);
				comp.gameObject.m_components.Remove(comp);
				comp.m_destroyed = true;
				return;
			}
			obj.m_destroyed = true;
		}

		static void Disable(MonoBehaviour b)
		{
			if (b == null)
				return;
			if (b.m_live)
			{
				b.m_live = false;
				Send(b, "OnDisable");
			}
			StopCoroutines(b, co => true);
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			for (int i = 0; i < go.transform.childCount; i++)
				Collect(go.transform.GetChild(i).gameObject, tree);
		}

		internal static Bounds WorldBounds(Transform t, Vector3 min, Vector3 max)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				if (t != null)
					p = t.TransformPoint(p);
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		internal static void DestroyAll()
		{
			foreach (GameObject go in Objects())
				if (!go.m_destroyed && go.transform.parent == null)
					DestroyNow(go);
			foreach (GameObject go in Objects())
				DestroyNow(go);
		}

		internal static void Reset()
		{
			DestroyAll();
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			Time.Reset();
			Input.Reset();
			Screen.SetResolution(1024, 768, false);
			TouchScreenKeyboard.Reset();
			Resources.Reset();
			Application.Reset();
		}
	}
}
