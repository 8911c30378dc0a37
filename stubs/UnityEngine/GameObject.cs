// Stand-in of the Unity engine (UnityEngine): GameObject, its components, activity, layer and the Unity 4 shortcut properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool asset;              // a prefab loaded by Resources: not in the scene, gets no calls
		internal bool dontDestroyOnLoad;
		bool m_Active = true;

		public int layer;

		public GameObject() : this(false)
		{
		}

		public GameObject(string name) : this(false)
		{
			this.name = name;
		}

		internal GameObject(bool asset)
		{
			this.asset = asset;
			name = "New Game Object";
			Attach(new Transform());
			if (!asset)
				Runtime.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeInHierarchy
		{
			get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(System.Type type)
		{
			Component c = (Component)System.Activator.CreateInstance(type, true);
			Attach(c);
			// Awaken wakes every behaviour in this hierarchy that has not had Awake yet, not only
			// the component just added.
			Runtime.Awaken(this);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T)
					return (T)c;
			return null;
		}

		// Deactivating stops the coroutines of the behaviours below, as in Unity; activating wakes them.
		public void SetActive(bool value)
		{
			// Sends no OnEnable or OnDisable, which Unity sends to behaviours whose active state
			// changes.
			m_Active = value;
			if (value)
				Runtime.Awaken(this);
			else
				Runtime.StopInactive(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !asset)
				Runtime.behaviours.Add(mb);
		}

		// A copy of this hierarchy in the scene, its root at the given world position and rotation.
		internal GameObject Clone(Transform parent, Vector3 position, Quaternion rotation)
		{
			GameObject copy = CloneTree(parent);
			copy.name = name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Runtime.Awaken(copy);
			return copy;
		}

		GameObject CloneTree(Transform parent)
		{
			GameObject copy = new GameObject(false);
			copy.name = name;
			copy.layer = layer;
			copy.m_Active = m_Active;
			Transform t = transform;
			copy.transform.SetParentRaw(parent);
			copy.transform.localPosition = t.localPosition;
			copy.transform.localRotation = t.localRotation;
			copy.transform.localScale = t.localScale;
			for (int i = 1; i < components.Count; i++)
				copy.Attach(components[i].CloneFor(copy));
			foreach (Transform child in t.children)
				child.gameObject.CloneTree(copy.transform);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			// No OnDestroy message is sent here; Unity sends it to the behaviours of a destroyed
			// object that had been active.
			foreach (Component c in components)
				c.destroyed = true;
			transform.SetParentRaw(null);
			destroyed = true;
			Runtime.objects.Remove(this);
			Runtime.behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, this));
		}
	}
}
