// Stand-in of Holoville HOTween: TweenParms (the fluent settings of a tween), its callbacks and TweenEvent.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent callbackData);
	}

	public class TweenEvent
	{
		public Tweener tween { get; private set; }
		public object[] parms { get; private set; }

		internal TweenEvent(Tweener tween, object[] parms)
		{
			this.tween = tween;
			this.parms = parms;
		}
	}

	public class TweenParms
	{
		internal class PropParms
		{
			public string name;
			public object endVal;
			public bool isRelative;
		}

		internal List<PropParms> props = new List<PropParms>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float amplitude;
		internal float period;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms;
		internal object[] onUpdateParms;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string propName, object endVal)
		{
			return Prop(propName, endVal, false);
		}

		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			props.Add(new PropParms { name = propName, endVal = endVal, isRelative = isRelative });
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		// loops -1: forever.
		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback function)
		{
			onStart = function;
			return this;
		}

		/// <summary>
		/// This stub has only the form whose callback takes a TweenEvent; HOTween also offers
		/// OnUpdate with a parameterless callback.
		/// </summary>
		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
		{
			onUpdateWParms = function;
			onUpdateParms = funcParms;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
		{
			onCompleteWParms = function;
			onCompleteParms = funcParms;
			return this;
		}
	}
}
