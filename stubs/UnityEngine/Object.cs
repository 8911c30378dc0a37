// Stand-in of the Unity engine (UnityEngine): Object, its name, Unity's "destroyed equals null", Instantiate, Destroy, DontDestroyOnLoad.
namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xnull = (object)x == null || x.destroyed;
			bool ynull = (object)y == null || y.destroyed;
			if (xnull || ynull)
				return xnull && ynull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go == null)
				return original.CloneAsset();
			return go.Clone(null, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ((GameObject)original).Clone(null, position, rotation);
		}

		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.name = name + "(Clone)";
			return copy;
		}

		// Done at the end of the frame, as in Unity.
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
				Runtime.destroys.Add(new Runtime.PendingDestroy { obj = obj, time = Time.now + t });
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null)
				go.dontDestroyOnLoad = true;
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}
	}
}
