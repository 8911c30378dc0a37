// Stand-in of the Unity engine (UnityEngine): Camera, orthographic, looking along +z from its transform's position; projections use Screen's size and aspect.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float NearClipPlane = 0.3f, FarClipPlane = 1000f;

		public float orthographicSize { get; set; } = 5f;

		public int cullingMask { get; set; } = -1;

		public Color backgroundColor { get; set; } = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);

		float halfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		// Screen pixels (origin bottom-left, z = distance from the camera) to world.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				c.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
				c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
				c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				((position.x - c.x) / halfWidth + 1f) * 0.5f * Screen.width,
				((position.y - c.y) / orthographicSize + 1f) * 0.5f * Screen.height,
				position.z - c.z);
		}

		// From the near plane straight ahead, as an orthographic camera casts.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane)), Vector3.forward);
		}

		// The screen rect (GUI pixels, top-left origin) of a renderer's mesh, or of its position when it has none; false when out of view.
		internal bool InView(Renderer r, out Rect rect)
		{
			MeshFilter filter = r.gameObject.GetComponent<MeshFilter>();
			Vector3[] points = filter != null && filter.mesh != null && filter.mesh.vertices != null ? filter.mesh.vertices : new Vector3[] { Vector3.zero };
			float xmin = float.MaxValue, ymin = float.MaxValue, zmin = float.MaxValue;
			float xmax = float.MinValue, ymax = float.MinValue, zmax = float.MinValue;
			foreach (Vector3 p in points)
			{
				Vector3 s = WorldToScreenPoint(r.transform.TransformPoint(p));
				xmin = Mathf.Min(xmin, s.x);
				xmax = Mathf.Max(xmax, s.x);
				ymin = Mathf.Min(ymin, Screen.height - s.y);
				ymax = Mathf.Max(ymax, Screen.height - s.y);
				zmin = Mathf.Min(zmin, s.z);
				zmax = Mathf.Max(zmax, s.z);
			}
			rect = new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
			return xmax >= 0f && xmin <= Screen.width && ymax >= 0f && ymin <= Screen.height && zmax >= NearClipPlane && zmin <= FarClipPlane;
		}
	}
}
