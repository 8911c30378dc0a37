// Stand-in of the Unity engine (UnityEngine): Event, the GUI event being handled (the frame loop sets Repaint).
namespace UnityEngine
{
	public sealed class Event
	{
		public EventType type;

		public static Event current { get; set; } = new Event();
	}
}
