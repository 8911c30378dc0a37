/*
 * Builds one letter tile as a pair of GameObjects: a parent quad carrying the shared tile texture
 * with a hexagonal prism collider, and a child quad just in front that shows the letter glyph. The
 * texture, both meshes and a per-letter material cache are static and are built once, on the first
 * construction. The letter setter swaps the child's material and resizes it to the glyph texture.
 * A new tile starts inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile
{
	public GameObject game_object;
	public GameObject child;
	public MeshCollider collider;
	public MeshRenderer renderer;

	public int sel_count = 0;
	public bool used = false, flipped = false, faded = false, dead = false;

	private static string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	private char _letter;

	private static Texture2D tex = null;
	private static Mesh hex = null, rect = null;
	private static Dictionary<char, Material> materials = null;

	public Tile( Vector2 pos, char letter )
	{
		// tex serves as the flag that Init has run.
		if( tex == null ) Init();

		game_object = new GameObject();
		game_object.transform.position = pos;
		
		renderer = game_object.AddComponent<MeshRenderer>();
		renderer.receiveShadows = renderer.castShadows = false;
		renderer.material.SetTexture( "_MainTex", tex );
		renderer.material.shader = Const.unlitalpha;
		renderer.material.color = Const.colr[0];

		MeshFilter filter = game_object.AddComponent<MeshFilter>();
		filter.mesh = rect;
		
		collider = game_object.AddComponent<MeshCollider>();
		// The collider is a hexagon while the rendered mesh is a rectangle, so hits register only
		// inside the hexagon outline.
		collider.sharedMesh = hex;

		child = new GameObject();
		child.transform.parent = game_object.transform;
		// The -0.05 z offset places the glyph quad just in front of the background quad.
		child.transform.localPosition = new Vector3( 0, 0, -0.05f );

		MeshRenderer childRenderer = child.AddComponent<MeshRenderer>();
		childRenderer.receiveShadows = childRenderer.castShadows = false;
		childRenderer.material = Const.GTdark;

		filter = child.AddComponent<MeshFilter>();
		filter.mesh = rect;

		// Must come after the child exists, because the setter assigns the child's material and
		// scale.
		this.letter = letter;
		game_object.SetActive( false );
	}

	private static void Init()
	{
		tex = Resources.Load( "Tile", typeof(Texture2D) ) as Texture2D;
		hex = CreateColliderMesh();
		rect = CreateRendererMesh();
		materials = new Dictionary<char, Material>();
	}

	private static Mesh CreateColliderMesh()
	{
		Mesh mesh = new Mesh();
		// Twelve vertices: the six hexagon corners, each at z -0.2 and z +0.2.
		mesh.vertices = new Vector3[] {
			new Vector3(3.2f, 1.9f,  -0.2f),
			new Vector3(3.2f, 1.9f,  0.2f),
			new Vector3(0.0f, 3.7f,  -0.2f),
			new Vector3(0.0f, 3.7f,  0.2f),
			new Vector3(-3.3f, 1.9f, -0.2f),
			new Vector3(-3.3f, 1.9f, 0.2f),
			new Vector3(-3.2f, -1.9f, -0.2f),
			new Vector3(-3.2f, -1.9f, 0.2f),
			new Vector3(0.0f, -3.7f, -0.2f),
			new Vector3(0.0f, -3.7f, 0.2f),
			new Vector3(3.2f, -1.8f, -0.2f),
			new Vector3(3.2f, -1.8f, 0.2f)};
		// Twenty triangles: two for each of the six sides, plus four for each cap.
		mesh.triangles = new int[] {
			2, 3, 0,
			0, 3, 1,
			4, 5, 2,
			2, 5, 3,
			6, 7, 4,
			4, 7, 5,
			8, 7, 6,
			8, 9, 7,
			10, 9, 8,
			10, 11, 9,
			0, 11, 10,
			0, 1, 11,
			6, 2, 10,
			10, 8, 6,
			6, 4, 2,
			2, 0, 10,
			11, 3, 7,
			7, 9, 11,
			3, 5, 7,
			11, 1, 3};
		mesh.RecalculateNormals();
		return mesh;
	}

	public static Mesh CreateRendererMesh()
	{
		Mesh mesh = new Mesh();
		// A 7 by 7.8 unit quad, with UVs spanning the whole texture.
		mesh.vertices = new Vector3[] {
			new Vector3(-3.5f, -3.9f, 0),
			new Vector3(3.5f, -3.9f, 0),
			new Vector3(-3.5f, 3.9f, 0),
			new Vector3(3.5f, 3.9f, 0)};
		mesh.uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(0, 1),
			new Vector2(1, 1)};
		mesh.triangles = new int[] {
			0, 3, 1,
			2, 3, 0};
		mesh.RecalculateNormals();
		return mesh;
	}

	public char letter {
		get { return _letter; }
		set {
			_letter = value;
			// Materials are cached per character and shared by all tiles, so changing one alters
			// every tile with that letter.
			if( !materials.ContainsKey( value ) ) {
				Material material = new Material( Const.guitex );
				material.color = Const.colr[6];
				material.mainTexture = Resources.Load( "Roboto/"+value, typeof(Texture2D) ) as Texture2D;
				materials.Add( value, material );
			}
			child.renderer.material = materials[value];
			// Scale follows the glyph's pixel size: a 512 by 512 glyph gives 512/1024*2.35 = 1.175
			// on both axes.
			child.transform.localScale = new Vector3( materials[value].mainTexture.width / 1024.0f * 2.35f, materials[value].mainTexture.height / 1024.0f * 2.35f, 1.0f );
		}
	}
	
	public Vector3 pos {
		get { return game_object.transform.position; }
	}

	public Transform transform {
		get { return game_object.transform; }
	}
}
