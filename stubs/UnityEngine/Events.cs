// Stand-in for the Unity engine (not Unity's code): UnityEngine.Events, actions and events that hold runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners added in code are not serialized, so an instantiated copy starts with none.</summary>
	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }

		/// <summary>Calls the listeners in the order added; a listener may add or remove listeners meanwhile.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in m_calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_calls.ToArray())
			{
				call(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1>
	{
		private readonly List<UnityAction<T0, T1>> m_calls = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { m_calls.Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in m_calls.ToArray())
			{
				call(arg0, arg1);
			}
		}
	}
}
