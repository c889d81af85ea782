// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal IEnumerator m_routine;
		internal bool m_done;
		Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		float m_waitUntil;
		int m_stepFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			m_owner = owner;
			m_routine = routine;
			m_name = name;
			m_stack.Push(routine);
		}

		bool Waiting()
		{
			if (m_wait == null)
				return m_stepFrame == Time.frameCount;
			if (m_wait is WaitForSeconds)
				return Time.time < m_waitUntil;
			if (m_wait is Coroutine)
				return !((Coroutine)m_wait).m_done;
			if (m_wait is WWW)
				return !((WWW)m_wait).isDone;
			// Any other yielded value resumes on a later frame, as null does. Unity instead
			// resumes WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after
			// a physics step.
			return m_stepFrame == Time.frameCount;
		}

		internal void Step()
		{
			if (m_done || Waiting())
				return;
			m_wait = null;
			m_stepFrame = Time.frameCount;
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_done = true;
					return;
				}
				if (!more)
				{
					m_stack.Pop();
					if (m_stack.Count == 0)
						m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_stack.Push((IEnumerator)y);
					continue;
				}
				m_wait = y;
				if (y is WaitForSeconds)
					m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds;
				if (y is Coroutine && ((Coroutine)y).m_done)
					continue;
				return;
			}
		}
	}
}
