// Stand-in of the Amazon GameCircle SDK: the service starts at once (ServiceReadyEvent) and Whispersync holds no numbers.
using System;
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
}

public class AGSClient
{
	public static event Action ServiceReadyEvent;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		// The three flags are ignored, and the ready event fires during Init rather than after the
		// service has started.
		if (ServiceReadyEvent != null)
			ServiceReadyEvent();
	}
}

public class AGSWhispersyncClient
{
	public static AGSGameDataMap GetGameData()
	{
		return new AGSGameDataMap();
	}
}

public class AGSGameDataMap : IDisposable
{
	public AGSSyncableNumber GetHighestNumber(string name)
	{
		return new AGSSyncableNumber();
	}

	public void Dispose()
	{
	}
}

public class AGSSyncableNumberElement : IDisposable
{
	public int AsInt()
	{
		return 0;
	}

	public void Dispose()
	{
	}
}

public class AGSSyncableNumber : AGSSyncableNumberElement
{
	public bool IsSet()
	{
		return false;
	}
}
