// Stand-in for the Unity engine (not Unity's code): UnityEngine.UI, plain holders of the values the scripts set, and RectTransform.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>Only the size is kept; here it is a component beside the Transform, not a kind of Transform.</summary>
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	/// <summary>A tap is `onClick.Invoke()`.</summary>
	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>Setting text does not send onEndEdit; the host invokes onEndEdit for a finished edit.</summary>
	public class InputField : MonoBehaviour
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public string text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;
		public int constraintCount = 2;
	}
}
