/*
 * Draws a yellow sunburst from four copies of one texture, one per quadrant around a center point.
 * HOTween animates the public alpha and rotation fields by name. The constructor and Open start a
 * 10-second fade-in and an endless 30-second full turn, and Close fades out over 3 seconds. Draw
 * rotates the GUI matrix around the center, draws the quadrants, then resets the matrix.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RisingSun
{
	public ImageAlpha8[] images;
	public Vector2 midp;
	public float rotation;
	public float alpha;

	public RisingSun(float centerx, float centery, float radius, Texture2D tex)
	{
		midp = new Vector2(centerx, centery);
		// A new material copied from Const.guitex is shared by the four quadrants, so the yellow
		// tint leaves the source material unchanged.
		Material mat = new Material(Const.guitex);
		mat.color = new Color32(255, 211, 31, 255);

		images = new ImageAlpha8[4];
		images[0] = new ImageAlpha8(new Rect(centerx - radius, centery - radius, radius, radius), tex, mat);
		// With center (100,100) and radius 50, image 0 covers x 50 to 100 and image 1 runs from
		// 150 back to 100 with negative width, so the quadrants meet at the center.
		images[1] = new ImageAlpha8(new Rect(centerx + radius, centery - radius, -radius, radius), tex, mat);
		images[2] = new ImageAlpha8(new Rect(centerx - radius, centery + radius, radius, -radius), tex, mat);
		images[3] = new ImageAlpha8(new Rect(centerx + radius, centery + radius, -radius, -radius), tex, mat);

		alpha = 0f;
		HOTween.To(this, 10f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutExpo));
		HOTween.To(this, 30f, new TweenParms().Prop("rotation", 360f).OnStart(delegate() { rotation = 0; }).Ease(EaseType.Linear).Loops(-1, LoopType.Restart));
	}
	
	public void Open()
	{
		// Killing the running tweens first keeps repeated Open calls from stacking extra rotation
		// loops; OnStart restarts rotation from 0.
		HOTween.Kill(this);
		HOTween.To(this, 30f, new TweenParms().Prop("rotation", 360f).OnStart(delegate() { rotation = 0; }).Ease(EaseType.Linear).Loops(-1, LoopType.Restart));
		HOTween.To(this, 10f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutExpo));
	}
	
	public void Close()
	{
		HOTween.Kill(this);
		HOTween.To(this, 3f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo));
	}

	public void Draw()
	{
		GUIUtility.RotateAroundPivot(rotation, midp);

		// Below full opacity the alpha-aware draw path is used, and at 1 the plain Draw is used.
		if (alpha < 1f)
		{
			foreach (ImageAlpha8 img in images)
			{
				img.DrawAlpha(alpha);
			}
		}
		else
		{
			foreach (ImageAlpha8 img in images)
			{
				img.Draw();
			}
		}

		// Resetting to identity also drops any matrix that was set before Draw was called.
		GUI.matrix = Matrix4x4.identity;
	}
}
