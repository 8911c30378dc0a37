// Stand-in of the Unity engine (UnityEngine): HideInInspector, an attribute without behaviour.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
