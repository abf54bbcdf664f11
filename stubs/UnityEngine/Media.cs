// Stand-in for the Unity engine (not Unity's code): sound, sprites, materials, renderers, TextMesh and Animator as plain holders.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	/// <summary>Nothing is heard: playing and stopping do nothing.</summary>
	public class AudioSource : Behaviour
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}

		/// <summary>The stand-in's materials have only a colour, "_Color".</summary>
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color";
		}
	}

	public class MeshRenderer : Component
	{
		[SerializeField] private Material m_material;
		private bool m_ownsMaterial;

		/// <summary>The first read copies the shared material for this renderer alone; later reads return that copy.</summary>
		public Material material
		{
			get
			{
				if (!m_ownsMaterial && m_material != null)
				{
					m_material = new Material(m_material);
					m_ownsMaterial = true;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				m_ownsMaterial = true;
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>No animation runs: the animator remembers the state last played or cross-faded in currentState.</summary>
	public class Animator : Behaviour
	{
		/// <summary>The state name of the last Play or CrossFade (not Unity's; for tests).</summary>
		public string currentState { get; private set; }

		public void Play(string stateName)
		{
			currentState = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			currentState = stateName;
		}
	}
}
