// Stand-in of the Unity engine (UnityEngine): KeyCode, the keys the game reads, with Unity's numbers.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		RightArrow = 275,
		LeftArrow = 276
	}
}
