// Stand-in for the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour and coroutines.
using System.Collections;

namespace UnityEngine
{
	/// <summary>A part of a GameObject. Its name is its object's name.</summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_enableSent;
		internal bool m_started;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		/// <summary>Behaviours can be switched off; other components are always on.</summary>
		internal virtual bool isOn
		{
			get { return true; }
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
	}

	/// <summary>A component that can be enabled and disabled; toggling sends OnEnable / OnDisable.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					EngineHost.Refresh(this);
				}
			}
		}

		internal override bool isOn
		{
			get { return m_enabled; }
		}
	}

	/// <summary>Base of the game's scripts: receives the engine's messages and runs coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; later steps come after each frame's Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(this, routine);
			EngineHost.s_coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.s_coroutines)
			{
				if (c.m_owner == this)
				{
					c.m_done = true;
				}
			}
		}
	}

	/// <summary>Waits in game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>Waits in real time (not scaled).</summary>
	public class WaitForSecondsRealtime
	{
		internal readonly float m_seconds;

		public WaitForSecondsRealtime(float time)
		{
			m_seconds = time;
		}
	}

	/// <summary>
	/// A running routine. It waits one frame for `yield return null` (or anything else), and the given time for
	/// WaitForSeconds / WaitForSecondsRealtime.
	/// </summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_owner;
		private readonly IEnumerator m_routine;
		internal bool m_done;
		private int m_lastFrame;
		private double m_until;
		private bool m_realtime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		/// <summary>Advances the routine if its wait is over (once per frame).</summary>
		internal void Step()
		{
			double now = m_realtime ? Time.s_realtime : Time.s_time;
			if (m_done || m_lastFrame == Time.frameCount && m_lastFrame > 0 || now < m_until - 1e-6)
			{
				return;
			}
			m_lastFrame = Time.frameCount;
			m_realtime = false;
			m_until = 0;
			if (!m_routine.MoveNext())
			{
				m_done = true;
				return;
			}
			switch (m_routine.Current)
			{
				case WaitForSeconds w:
					m_until = Time.s_time + w.m_seconds;
					break;
				case WaitForSecondsRealtime w:
					m_realtime = true;
					m_until = Time.s_realtime + w.m_seconds;
					break;
			}
		}
	}
}
