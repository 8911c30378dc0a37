// Stand-in of the Unity engine (UnityEngine): Collider and MeshCollider (ray against the mesh's triangles), Renderer, MeshRenderer, MeshFilter, Rigidbody (keeps its values, no simulation), ParticleSystem (emits nothing).
namespace UnityEngine
{
	public class Collider : Component
	{
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		// The nearest triangle of sharedMesh, under the object's full transform, within distance; an inactive object is not hit.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (destroyed || sharedMesh == null || sharedMesh.vertices == null || sharedMesh.triangles == null || !gameObject.activeInHierarchy)
				return false;
			Vector3[] w = new Vector3[sharedMesh.vertices.Length];
			for (int i = 0; i < w.Length; i++)
				w[i] = transform.TransformPoint(sharedMesh.vertices[i]);
			int[] tri = sharedMesh.triangles;
			float best = float.MaxValue;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				float t;
				if (Intersect(ray, w[tri[i]], w[tri[i + 1]], w[tri[i + 2]], out t) && t <= distance && t < best)
					best = t;
			}
			if (best == float.MaxValue)
				return false;
			hitInfo.point = ray.GetPoint(best);
			hitInfo.distance = best;
			return true;
		}

		// Moller-Trumbore, both faces.
		static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float t)
		{
			t = 0f;
			Vector3 e1 = b - a, e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (det > -1e-7f && det < 1e-7f)
				return false;
			float inv = 1f / det;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < 0f || u > 1f)
				return false;
			Vector3 q = Vector3.Cross(s, e1);
			float v = Vector3.Dot(ray.direction, q) * inv;
			if (v < 0f || u + v > 1f)
				return false;
			t = Vector3.Dot(e2, q) * inv;
			return t >= 0f;
		}
	}

	public class Renderer : Component
	{
		Material m_Material;
		bool instanced;

		public bool castShadows { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		// This renderer's own copy, made on the first get and the same instance afterwards, as in Unity.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					m_Material = m_Material == null ? new Material(Shader.Find("Diffuse")) : new Material(m_Material);
					instanced = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				instanced = true;
			}
		}

		// The material shown, without making a copy.
		internal Material current
		{
			get { return m_Material; }
		}

		// A copy shares the material until its own first get.
		internal override void OnCloned()
		{
			instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Rigidbody : Component
	{
		internal Vector3 force = Vector3.zero, torque = Vector3.zero;

		public bool isKinematic { get; set; }

		public void AddForce(float x, float y, float z)
		{
			force = force + new Vector3(x, y, z);
		}

		public void AddTorque(Vector3 torque)
		{
			this.torque = this.torque + torque;
		}
	}

	public class ParticleSystem : Component
	{
		public void Emit(int count)
		{
		}
	}
}
