// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (Unity engine).
// Messages are called by name through EngineLoop; coroutines are stepped by EngineLoop too.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_isAwoken;
		internal bool m_isStarted;
		internal bool m_isEnableCalled;

		// Runs the routine up to its first yield now; a routine can't start on an inactive object.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m_gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			EngineLoop.Start(coroutine);
			return coroutine;
		}

		internal void RefreshActive(bool isActive)
		{
			if (isActive)
			{
				if (!m_isAwoken)
				{
					m_isAwoken = true;
					EngineLoop.Send(this, "Awake");
				}
				RefreshEnabled();
			}
			else
			{
				if (m_isEnableCalled)
				{
					m_isEnableCalled = false;
					EngineLoop.Send(this, "OnDisable");
				}
				EngineLoop.StopCoroutines(this);
			}
		}

		internal void RefreshEnabled()
		{
			if (m_isEnabled && !m_isEnableCalled && !m_isDestroyed && m_gameObject.activeInHierarchy)
			{
				m_isEnableCalled = true;
				EngineLoop.Send(this, "OnEnable");
			}
			else if (!m_isEnabled && m_isEnableCalled)
			{
				m_isEnableCalled = false;
				EngineLoop.Send(this, "OnDisable");
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stackRoutine = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_fResumeTime;
		internal int m_nYieldFrame;
		internal bool m_isDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stackRoutine.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;

		public WaitForSeconds(float s)
		{
			m_fSeconds = s;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
