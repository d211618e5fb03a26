// Stand-in for the Unity engine (UnityEngine): attributes the code marks its classes and fields with, and UnityException.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// Adding the class as a component first adds the required one when the object lacks it.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}

	public sealed class NotConverted : Attribute { }

	public sealed class NotRenamed : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
