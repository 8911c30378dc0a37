// Stand-in of the Unity engine (UnityEngine): Component, Behaviour (enabled) and Transform (local/world position, rotation, scale through the parents).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		// A copy of this component for an instantiated GameObject (its fields copied, as Unity copies serialized values).
		internal Component CloneFor(GameObject go)
		{
			// MemberwiseClone copies every field, including private fields that are not
			// serialized, and the copy shares any lists or arrays they refer to. Unity copies only
			// serialized fields and points references into the cloned hierarchy at the copies.
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = go;
			copy.destroyed = false;
			copy.OnCloned();
			return copy;
		}

		internal virtual void OnCloned()
		{
		}

		internal override void DestroyNow()
		{
			destroyed = true;
			gameObject.components.Remove(this);
			Runtime.behaviours.Remove(this as MonoBehaviour);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Transform : Component
	{
		Transform m_Parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 m_Position = Vector3.zero;
		Quaternion m_Rotation = Quaternion.identity;
		Vector3 m_Scale = Vector3.one;

		public Vector3 localPosition
		{
			get { return m_Position; }
			set { m_Position = value; }
		}

		public Quaternion localRotation
		{
			get { return m_Rotation; }
			set { m_Rotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_Scale; }
			set { m_Scale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_Position : m_Parent.TransformPoint(m_Position); }
			set { m_Position = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_Rotation : m_Parent.rotation * m_Rotation; }
			set { m_Rotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		// Setting the parent keeps the world position, rotation and (as far as it goes) scale, as in Unity.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_Scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
			// throws UnityException.
			return children[index];
		}

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				return new Vector3(s.x * m_Scale.x, s.y * m_Scale.y, s.z * m_Scale.z);
			}
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_Rotation * new Vector3(p.x * m_Scale.x, p.y * m_Scale.y, p.z * m_Scale.z) + m_Position;
			return m_Parent == null ? q : m_Parent.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			q = Quaternion.Inverse(m_Rotation) * (q - m_Position);
			return new Vector3(Div(q.x, m_Scale.x), Div(q.y, m_Scale.y), Div(q.z, m_Scale.z));
		}

		internal void SetParentRaw(Transform value)
		{
			if (m_Parent != null)
				m_Parent.children.Remove(this);
			m_Parent = value;
			if (value != null)
				value.children.Add(this);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
