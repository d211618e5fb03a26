// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Runtime.coroutines.Add(co);
			co.Resume();
			return co;
		}
	}

	public class YieldInstruction { }

	// A running coroutine: a stack of enumerators (nested IEnumerators run on top) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_ResumeTime;
		internal bool m_Done;
		internal int m_Frame;   // frame it last ran in; a wait other than end-of-frame resumes on a later frame

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		// True when what it waits for is over (WaitForEndOfFrame only in the end-of-frame phase).
		internal bool Ready(bool endOfFrame)
		{
			object w = m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || m_Frame == Runtime.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= m_ResumeTime;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			return true;
		}

		// Runs until the next yield that waits.
		internal void Resume()
		{
			m_Frame = Runtime.frameCount;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Runtime.ReportException(e);
					m_Done = true;
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				m_Wait = y;
				if (y is WaitForSeconds) m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
	}
}
