// Stand-in for the Unity engine (not Unity's code): the inspector attributes the scripts carry, and RuntimePlatform.
using System;

namespace UnityEngine
{
	/// <summary>A private field the serializer saves (Object.Instantiate copies it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class SelectionBaseAttribute : Attribute
	{
	}

	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}
}
