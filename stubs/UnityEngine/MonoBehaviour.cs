// Stand-in of the Unity engine (UnityEngine): MonoBehaviour, its messages called by name (Awake, Start, Update, OnGUI), coroutines and Invoke by name.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Runtime.Routine> routines = new List<Runtime.Routine>();

		internal override void OnCloned()
		{
			awoken = started = false;
			routines = new List<Runtime.Routine>();
		}

		public Coroutine StartCoroutine(string methodName)
		{
			if (destroyed || !gameObject.activeInHierarchy)
				return null;      // Unity refuses to start a coroutine on an inactive object
			MethodInfo m = Method(methodName, 0);
			if (m == null)
				return null;
			Runtime.Routine r = new Runtime.Routine { name = methodName, body = (IEnumerator)m.Invoke(this, null) };
			routines.Add(r);
			Runtime.Advance(this, r);   // runs up to its first yield now, as in Unity
			return new Coroutine();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Runtime.Routine r in routines)
				if (r.name == methodName)
					r.stopped = true;
			routines.RemoveAll(r => r.stopped);
		}

		public void Invoke(string methodName, float time)
		{
			Runtime.invokes.Add(new Runtime.Invocation { target = this, name = methodName, time = Time.time + time, frame = Runtime.frame });
		}

		public bool IsInvoking(string methodName)
		{
			return Runtime.invokes.Exists(i => ReferenceEquals(i.target, this) && i.name == methodName);
		}

		// Calls a message or method declared on this class or a base, private ones included (as Unity does).
		internal bool Send(string methodName, params object[] args)
		{
			MethodInfo m = Method(methodName, args.Length);
			if (m == null)
				return false;
			try
			{
				m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Runtime.Log(e.InnerException);
			}
			return true;
		}

		static Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();

		MethodInfo Method(string methodName, int argc)
		{
			var key = (GetType(), methodName, argc);
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (System.Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == methodName && c.GetParameters().Length == argc && !c.IsGenericMethodDefinition)
						m = c;
			methods[key] = m;
			return m;
		}
	}
}
