/*
 * Base for popups: p fades the whole overlay between 0 and 1, and p1 to p6 pop widget groups in
 * and out, named by string, so the string must match one of these public fields. PinchAndDraw
 * scales GUI drawing around a pivot, draws, then leaves GUI.matrix at identity.
 */
using UnityEngine;
using Holoville.HOTween;

public class Overlay : MonoBehaviour
{
	[HideInInspector]
	public float p, p1, p2, p3, p4, p5, p6;

	public delegate void Func();
	public delegate void FuncBParm(bool b);
	public delegate void FuncFParm(float f);

	// Fades the whole overlay in (1) or out (0)
	public void Tween(float to)
	{
		HOTween.To(this, 0.5f, new TweenParms().Prop("p", to).Ease(EaseType.EaseOutExpo));
	}

	// Pops a group of widgets in, the field is a float of this overlay
	public void OpenOther(string field, float delay = 0f)
	{
		HOTween.To(this, 0.5f, new TweenParms().Prop(field, 1f).Delay(delay).Ease(EaseType.EaseOutBack));
	}

	public void CloseOther(string field)
	{
		HOTween.To(this, 0.3f, new TweenParms().Prop(field, 0f).Ease(EaseType.EaseOutExpo));
	}

	public static void PinchAndDraw(float scale, Vector2 pivot, Func func)
	{
		// Scale 0 draws nothing; scale 1 skips the scaling but still resets the matrix afterwards.
		if (scale == 0) return;
		if (scale != 1) GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), pivot);
		func();
		GUI.matrix = Matrix4x4.identity;
	}

	public static void PinchAndDraw(float scale, Vector2 pivot, FuncBParm func, bool highlighted)
	{
		if (scale == 0) return;
		if (scale != 1) GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), pivot);
		func(highlighted);
		GUI.matrix = Matrix4x4.identity;
	}

	public static void PinchAndDraw(float scale, Vector2 pivot, FuncFParm func, float f)
	{
		if (scale == 0) return;
		if (scale != 1) GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), pivot);
		func(f);
		GUI.matrix = Matrix4x4.identity;
	}
}
