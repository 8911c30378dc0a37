// Stand-in of Holoville HOTween: Tweener, one running tween of named public fields/properties (float, int, Vector2, Vector3, Quaternion, Color, Rect).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core.Easing;

namespace Holoville.HOTween
{
	public class Tweener
	{
		// One tweened member: values as float components (a Quaternion as its Euler angles).
		class Plug
		{
			public FieldInfo field;
			public PropertyInfo property;
			public Type type;
			public TweenParms.PropParms parms;
			public float[] start;
			public float[] change;
			public object startVal;
			public object endVal;
		}

		internal object target;
		TweenParms parms;
		bool isFrom;
		List<Plug> plugs = new List<Plug>();
		bool started;
		bool startFired;
		bool killed;
		float delayLeft;
		float fullElapsed;

		public bool isComplete { get; private set; }
		public float elapsed { get; private set; }
		public float duration { get; private set; }

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			this.isFrom = isFrom;
			delayLeft = parms.delay;
			foreach (TweenParms.PropParms p in parms.props)
			{
				Plug plug = new Plug { parms = p };
				plug.field = target.GetType().GetField(p.name, BindingFlags.Public | BindingFlags.Instance);
				if (plug.field != null)
					plug.type = plug.field.FieldType;
				else
				{
					plug.property = target.GetType().GetProperty(p.name, BindingFlags.Public | BindingFlags.Instance);
					if (plug.property == null)
						continue;
					plug.type = plug.property.PropertyType;
				}
				plugs.Add(plug);
			}
			if (isFrom)
				Startup();
		}

		public void Kill()
		{
			killed = true;
			HOTween.tweens.Remove(this);
		}

		// Reads the start values and works out the change of every member.
		void Startup()
		{
			started = true;
			foreach (Plug plug in plugs)
			{
				object current = plug.field != null ? plug.field.GetValue(target) : plug.property.GetValue(target);
				if (isFrom)
				{
					plug.endVal = current;
					plug.startVal = Convert(plug.parms.endVal, plug.type);
					Set(plug, plug.startVal);
				}
				else
					plug.startVal = current;
				plug.start = ToFloats(plug.startVal);
				if (plug.parms.isRelative && !isFrom)
				{
					plug.change = plug.parms.endVal is Vector3 && plug.type == typeof(Quaternion) ? ToFloats(plug.parms.endVal) : ToFloats(Convert(plug.parms.endVal, plug.type));
					float[] end = new float[plug.start.Length];
					for (int i = 0; i < end.Length; i++)
						end[i] = plug.start[i] + plug.change[i];
					plug.endVal = FromFloats(plug.type, end);
				}
				else
				{
					if (!isFrom)
						plug.endVal = Convert(plug.parms.endVal, plug.type);
					float[] end = ToFloats(plug.endVal);
					plug.change = new float[end.Length];
					for (int i = 0; i < end.Length; i++)
					{
						plug.change[i] = end[i] - plug.start[i];
						if (plug.type == typeof(Quaternion))
						{
							// The shortest way round, as HOTween turns to an absolute rotation.
							float abs = Math.Abs(plug.change[i]);
							if (abs > 180f)
								plug.change[i] = plug.change[i] > 0f ? -(360f - abs) : 360f - abs;
						}
					}
				}
			}
		}

		internal void Advance(float dt)
		{
			if (killed || isComplete)
				return;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f)
					return;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			if (!started)
				Startup();
			if (!startFired)
			{
				startFired = true;
				if (parms.onStart != null)
					parms.onStart();
			}
			fullElapsed += dt;
			int loop;
			if (duration <= 0f || parms.loops >= 0 && fullElapsed >= duration * Math.Max(parms.loops, 1))
			{
				isComplete = true;
				loop = Math.Max(parms.loops, 1) - 1;
				elapsed = duration;
			}
			else
			{
				loop = (int)(fullElapsed / duration);
				elapsed = fullElapsed - loop * duration;
			}
			bool back = parms.loopType == LoopType.Yoyo && loop % 2 == 1;
			foreach (Plug plug in plugs)
			{
				if (isComplete)
					Set(plug, back ? plug.startVal : plug.endVal);
				else
				{
					float t = back ? duration - elapsed : elapsed;
					float[] v = new float[plug.start.Length];
					for (int i = 0; i < v.Length; i++)
						v[i] = Penner.Ease(parms.ease, t, plug.start[i], plug.change[i], duration, parms.amplitude, parms.period);
					Set(plug, FromFloats(plug.type, v));
				}
			}
			if (parms.onUpdateWParms != null)
				parms.onUpdateWParms(new TweenEvent(this, parms.onUpdateParms));
			if (isComplete && !killed)
			{
				HOTween.tweens.Remove(this);
				if (parms.onComplete != null)
					parms.onComplete();
				if (parms.onCompleteWParms != null)
					parms.onCompleteWParms(new TweenEvent(this, parms.onCompleteParms));
			}
		}

		void Set(Plug plug, object value)
		{
			if (plug.field != null)
				plug.field.SetValue(target, value);
			else
				plug.property.SetValue(target, value);
		}

		static object Convert(object value, Type type)
		{
			if (type == typeof(float))
				return System.Convert.ToSingle(value);
			if (type == typeof(int))
				return System.Convert.ToInt32(value);
			if (type == typeof(Quaternion) && value is Vector3)
				return Quaternion.Euler((Vector3)value);
			return value;
		}

		static float[] ToFloats(object value)
		{
			if (value is float)
				return new float[] { (float)value };
			if (value is int)
				return new float[] { (int)value };
			if (value is Vector2)
			{
				Vector2 v = (Vector2)value;
				return new float[] { v.x, v.y };
			}
			if (value is Vector3)
			{
				Vector3 v = (Vector3)value;
				return new float[] { v.x, v.y, v.z };
			}
			if (value is Quaternion)
			{
				Vector3 v = ((Quaternion)value).eulerAngles;
				return new float[] { v.x, v.y, v.z };
			}
			if (value is Color)
			{
				Color c = (Color)value;
				return new float[] { c.r, c.g, c.b, c.a };
			}
			// Any type not matched above is cast to Rect here, so a string or other member throws
			// an InvalidCastException in this stub, whereas HOTween has plugins for more types,
			// strings among them.
			Rect r = (Rect)value;
			return new float[] { r.x, r.y, r.width, r.height };
		}

		static object FromFloats(Type type, float[] v)
		{
			if (type == typeof(float))
				return v[0];
			if (type == typeof(int))
				return (int)Math.Round(v[0]);
			if (type == typeof(Vector2))
				return new Vector2(v[0], v[1]);
			if (type == typeof(Vector3))
				return new Vector3(v[0], v[1], v[2]);
			if (type == typeof(Quaternion))
				return Quaternion.Euler(v[0], v[1], v[2]);
			if (type == typeof(Color))
				return new Color(v[0], v[1], v[2], v[3]);
			return new Rect(v[0], v[1], v[2], v[3]);
		}
	}
}
