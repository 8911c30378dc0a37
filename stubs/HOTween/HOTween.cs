// Stand-in of Holoville HOTween: the static HOTween entry (To, Shake, Kill, IsTweening) and the hidden driver that advances every tween each frame.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseOutQuart,
		EaseInOutQuart,
		EaseOutQuint,
		EaseOutCirc,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseOutBack,
		EaseOutElastic,
		EaseInOutElastic
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public static class HOTween
	{
		internal static List<Tweener> tweens = new List<Tweener>();
		static HOTweenComponent driver;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			return Add(new Tweener(target, duration, parms, false));
		}

		public static Tweener To(object target, float duration, string propName, object endVal)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		// As HOTween: a From tween with EaseOutElastic, starting at fromVal and shaking back to the current value.
		public static Tweener Shake(object target, float duration, string propName, object fromVal, float shakeAmplitude = 0.1f, float shakePeriod = 0.12f)
		{
			TweenParms parms = new TweenParms().Prop(propName, fromVal).Ease(EaseType.EaseOutElastic);
			parms.amplitude = shakeAmplitude;
			parms.period = shakePeriod;
			return Add(new Tweener(target, duration, parms, true));
		}

		public static int Kill(object target)
		{
			int count = 0;
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.target == target)
				{
					t.Kill();
					++count;
				}
			}
			return count;
		}

		public static bool IsTweening(object target)
		{
			foreach (Tweener t in tweens)
			{
				if (t.target == target)
					return true;
			}
			return false;
		}

		static Tweener Add(Tweener t)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Update(HOTweenComponent caller, float dt)
		{
			if (caller != driver)
				return;
			foreach (Tweener t in tweens.ToArray())
				t.Advance(dt);
		}
	}
}

namespace Holoville.HOTween.Core
{
	// The hidden driver: advances all tweens by Time.deltaTime each frame.
	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(this, Time.deltaTime);
		}
	}
}
