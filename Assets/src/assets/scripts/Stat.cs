/*
 * Loads the tile prefab and a dark gray timer material once; Const.guitex must already be loaded.
 */
using UnityEngine;

public static class Stat {
	// Game tiles
	public static GameObject tile;
	public static GameObject stars;// tile stars
	
	public static Material mtim;
	
	public static void Load () {
		// The tile field doubles as the loaded flag.
		if (tile != null) return;
		tile = Resources.Load("Tile", typeof(GameObject)) as GameObject;		// tile
		mtim = new Material(Const.guitex);
		mtim.color = new Color32(82, 82, 82, 255);
	}
}
