// Stand-in of the Unity engine (UnityEngine): TouchScreenKeyboard, the on-screen keyboard; the host types into the current one.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		// The keyboard last opened (stand-in only): the host sets its text and done.
		public static TouchScreenKeyboard current;

		public string text { get; set; }

		public bool done { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
	}
}
