// Stand-in for the Unity engine (not Unity's code): GameObject, a named holder of components in the Transform tree.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Made active in the scene (the scene active at creation, or the one loading additively). Under a prefab
	/// (EngineHost.MakePrefab) it is an asset instead: it gets no messages and the frame loop skips it.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		private readonly Transform m_transform;
		private readonly string m_sceneName;

		public GameObject(string name)
		{
			this.name = name;
			m_sceneName = SceneManager.s_loadingScene ?? SceneManager.GetActiveScene().name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineHost.s_objects.Add(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public Scene scene
		{
			get { return new Scene(m_sceneName); }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>True for prefabs and everything under them.</summary>
		internal bool isAsset
		{
			get { return m_transform.parent == null ? m_isPrefab : m_transform.parent.gameObject.isAsset; }
		}

		/// <summary>OnDisable (or Awake and OnEnable) for the behaviours of the subtree whose state changes.</summary>
		public void SetActive(bool value)
		{
			if (m_activeSelf != value)
			{
				m_activeSelf = value;
				EngineHost.Refresh(this);
			}
		}

		/// <summary>Awake, then OnEnable, at once when this object is active in the scene.</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			Serializer.FillDefaults(c);
			m_components.Add(c);
			EngineHost.Refresh(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T found)
				{
					result.Add(found);
				}
			}
			return result.ToArray();
		}

		/// <summary>Depth first, this object first; inactive objects are skipped.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var result = new List<T>();
			foreach (GameObject go in Subtree())
			{
				if (go.activeInHierarchy)
				{
					result.AddRange(go.GetComponents<T>());
				}
			}
			return result.ToArray();
		}

		/// <summary>This object, then its parents; only active objects are searched.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (t.gameObject.activeInHierarchy && found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>Calls the method of that name (private too) on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_components.ToArray())
			{
				EngineHost.Send(c, methodName, value);
			}
		}

		/// <summary>This object and all below it, parents before children.</summary>
		internal List<GameObject> Subtree()
		{
			var result = new List<GameObject> { this };
			for (int i = 0; i < result.Count; i++)
			{
				int at = i + 1;
				foreach (Transform child in result[i].m_transform.m_children)
				{
					result.Insert(at++, child.gameObject);
				}
			}
			return result;
		}
	}
}
