// Stand-in of the Unity engine (UnityEngine): the enums of the immediate-mode GUI and the touch keyboard.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public enum EventType
	{
		Repaint = 7
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		EmailAddress = 7
	}
}
