// Stand-in of the Unity engine (UnityEngine): Time, simulated: every Runtime.Step adds Runtime.frameTime.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;         // seconds since start (double, so long runs add up exactly enough)
		internal static double levelStart;
		static float m_DeltaTime;

		public static float time
		{
			get { return (float)now; }
		}

		public static float deltaTime
		{
			get { return m_DeltaTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(now - levelStart); }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)now; }
		}

		internal static void Advance(float dt)
		{
			now += dt;
			m_DeltaTime = dt;
		}

		internal static void Reset()
		{
			now = 0;
			levelStart = 0;
			m_DeltaTime = 0f;
		}
	}
}
