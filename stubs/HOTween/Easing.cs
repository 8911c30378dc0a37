// Stand-in of Holoville HOTween: the ease curves, written from Robert Penner's equations (t: time, b: start, c: change, d: duration).
using System;

namespace Holoville.HOTween.Core.Easing
{
	public static class Penner
	{
		const float TwoPi = (float)(Math.PI * 2.0);

		// amplitude and period apply to the elastic curves only (0: Penner's defaults).
		public static float Ease(EaseType ease, float t, float b, float c, float d, float amplitude, float period)
		{
			switch (ease)
			{
			case EaseType.Linear:
				return c * t / d + b;
			case EaseType.EaseInQuad:
				t /= d;
				return c * t * t + b;
			case EaseType.EaseOutQuad:
				t /= d;
				return -c * t * (t - 2f) + b;
			case EaseType.EaseOutQuart:
				t = t / d - 1f;
				return -c * (t * t * t * t - 1f) + b;
			case EaseType.EaseInOutQuart:
				t /= d * 0.5f;
				if (t < 1f)
					return c * 0.5f * t * t * t * t + b;
				t -= 2f;
				return -c * 0.5f * (t * t * t * t - 2f) + b;
			case EaseType.EaseOutQuint:
				t = t / d - 1f;
				return c * (t * t * t * t * t + 1f) + b;
			case EaseType.EaseOutCirc:
				t = t / d - 1f;
				return c * (float)Math.Sqrt(1f - t * t) + b;
			case EaseType.EaseInExpo:
				return t == 0f ? b : c * (float)Math.Pow(2.0, 10.0 * (t / d - 1f)) + b;
			case EaseType.EaseOutExpo:
				return t == d ? b + c : c * (-(float)Math.Pow(2.0, -10.0 * t / d) + 1f) + b;
			case EaseType.EaseInOutExpo:
				if (t == 0f)
					return b;
				if (t == d)
					return b + c;
				t /= d * 0.5f;
				if (t < 1f)
					return c * 0.5f * (float)Math.Pow(2.0, 10.0 * (t - 1f)) + b;
				return c * 0.5f * (-(float)Math.Pow(2.0, -10.0 * (t - 1f)) + 2f) + b;
			case EaseType.EaseOutBack:
			{
				const float s = 1.70158f;
				t = t / d - 1f;
				return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
			}
			case EaseType.EaseOutElastic:
			{
				if (t == 0f)
					return b;
				t /= d;
				if (t == 1f)
					return b + c;
				float p = period == 0f ? d * 0.3f : period;
				float a = amplitude, s;
				if (a == 0f || a < Math.Abs(c))
				{
					a = c;
					s = p / 4f;
				}
				else
					s = p / TwoPi * (float)Math.Asin(c / a);
				return a * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t * d - s) * TwoPi / p) + c + b;
			}
			case EaseType.EaseInOutElastic:
			{
				if (t == 0f)
					return b;
				t /= d * 0.5f;
				if (t == 2f)
					return b + c;
				float p = period == 0f ? d * (0.3f * 1.5f) : period;
				float a = amplitude, s;
				if (a == 0f || a < Math.Abs(c))
				{
					a = c;
					s = p / 4f;
				}
				else
					s = p / TwoPi * (float)Math.Asin(c / a);
				t -= 1f;
				if (t < 0f)
					return -0.5f * (a * (float)Math.Pow(2.0, 10.0 * t) * (float)Math.Sin((t * d - s) * TwoPi / p)) + b;
				return a * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t * d - s) * TwoPi / p) * 0.5f + c + b;
			}
			}
			// Any other ease type runs linear in this stub, unlike HOTween, which gives each of
			// its ease types its own curve.
			return c * t / d + b;
		}
	}
}
