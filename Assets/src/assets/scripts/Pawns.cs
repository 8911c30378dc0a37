using UnityEngine;

// The x2 / x4 ring pawns, the Bonus Buddy pawn and the Chill Out snow flakes, built in code like the tiles
public static class Pawns
{
	const int HIDDEN = 31; // layer no camera renders: the originals are only copied

	static GameObject _x2, _x4, _bb, snow;
	static bool _flakes;
	static Mesh rect;

	public static GameObject x2 { get { if (_x2 == null) Create(); return _x2; } }
	public static GameObject x4 { get { if (_x4 == null) Create(); return _x4; } }
	public static GameObject bb { get { if (_bb == null) Create(); return _bb; } }

	// Shown while a Chill Out freeze is on
	public static bool flakes
	{
		get { return _flakes; }
		set
		{
			_flakes = value;
			if (snow != null) snow.SetActive(value);
		}
	}

	// Snow flakes for the scene being played, on its camera's layer
	public static void Load(int layer)
	{
		// All three templates are created together, so checking _x2 stands for all of them.
		if (_x2 == null) Create();
		// Templates persist across loads but the flakes don't, so each scene gets a new set.
		if (snow != null) Object.Destroy(snow);
		snow = new GameObject();
		snow.layer = layer;
		snow.transform.position = new Vector3(0f, 16f, -1f);
		Texture2D tex = Resources.Load("Boosts/CO", typeof(Texture2D)) as Texture2D;
		for (int i = 0; i < 8; i++)
		{
			GameObject flake = Part(snow, tex, Const.colr[12], layer);
			// Eight flakes sit 6 apart from x -21 to 21. Even ones are high and odd ones low, each
			// dropped by i: i=0 at (-21, 10), i=1 at (-15, -4), i=7 at (21, -10).
			flake.transform.localPosition = new Vector3(-21f + i * 6f, (i % 2 == 0 ? 10f : -3f) - i, 0f);
			flake.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		}
		// Follows flakes even when it was set before this scene loaded.
		snow.SetActive(_flakes);
	}

	static void Create()
	{
		// Must exist before Pawn and Part run, because both assign it.
		rect = Tile.CreateRendererMesh();
		_x2 = Pawn(new Color32(195, 227, 118, 255), "X2");
		_x4 = Pawn(new Color32(240, 57, 83, 255), "X4");
		_bb = Pawn(new Color32(197, 46, 114, 255), "Boosts/BB");
	}

	// Root: coloured ring over the tile; child 0: its label
	static GameObject Pawn(Color32 color, string label)
	{
		// Templates sit far below the scene on HIDDEN and persist across loads; callers copy them
		// onto their own layer. The label must stay child 0, since callers reach it by that index.
		GameObject pawn = new GameObject();
		pawn.layer = HIDDEN;
		pawn.transform.position = new Vector3(0f, -1000f, 0f);
		Object.DontDestroyOnLoad(pawn);

		MeshRenderer renderer = pawn.AddComponent<MeshRenderer>();
		renderer.receiveShadows = renderer.castShadows = false;
		renderer.material = new Material(Const.unlitalpha);
		renderer.material.mainTexture = Resources.Load("Casual/Circle", typeof(Texture2D)) as Texture2D;
		renderer.material.color = color;

		MeshFilter filter = pawn.AddComponent<MeshFilter>();
		filter.mesh = rect;

		GameObject child = Part(pawn, Resources.Load(label, typeof(Texture2D)) as Texture2D, Const.colr[0], HIDDEN);
		child.transform.localPosition = new Vector3(0f, 0f, -0.05f);
		child.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		return pawn;
	}

	/// <summary>
	/// Every part shares the one mesh but gets its own material, so colours can differ.
	/// </summary>
	static GameObject Part(GameObject parent, Texture2D tex, Color32 color, int layer)
	{
		GameObject part = new GameObject();
		part.layer = layer;
		part.transform.parent = parent.transform;

		MeshRenderer renderer = part.AddComponent<MeshRenderer>();
		renderer.receiveShadows = renderer.castShadows = false;
		renderer.material = new Material(Const.guitex);
		renderer.material.mainTexture = tex;
		renderer.material.color = color;

		MeshFilter filter = part.AddComponent<MeshFilter>();
		filter.mesh = rect;
		return part;
	}
}
