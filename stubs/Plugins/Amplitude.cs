// Stand-in of the Amplitude analytics SDK: each logEvent appends one JSON line {"event", "properties"} to <persistentDataPath>/analytics.log.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class Amplitude
{
	static Amplitude instance;

	public static Amplitude Instance
	{
		get
		{
			if (instance == null)
				instance = new Amplitude();
			return instance;
		}
	}

	public bool logging { get; set; }

	/// <summary>
	/// The key is ignored, unlike Amplitude's SDK.
	/// </summary>
	public void init(string apiKey)
	{
	}

	public void logEvent(string evt, IDictionary<string, object> properties)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), JsonSerializer.Serialize(new { @event = evt, properties = properties }) + "\n");
	}
}
