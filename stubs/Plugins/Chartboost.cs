// Stand-in of the Chartboost SDK (ChartboostSDK): caching an interstitial always succeeds; showing one appends a JSON line to <persistentDataPath>/ads.log.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;

		internal static void Cached(CBLocation location)
		{
			if (didCacheInterstitial != null)
				didCacheInterstitial(location);
		}
	}

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class CBExternal
	{
		public static void cacheInterstitial(CBLocation location)
		{
			// Raises didCacheInterstitial at once, inside this call; the SDK raises it only after
			// the ad has loaded.
			Chartboost.Cached(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "ads.log"), JsonSerializer.Serialize(new { @event = "interstitial", location = location.ToString() }) + "\n");
		}
	}
}
