/*
 * Shows a fading connection indicator near the left edge of the screen: an icon plus a "Connected"
 * or "Disconnected" label, chosen each frame from Connectivity.status. The green icon is this
 * object's own base texture, and the red one is the separate off texture; both use the same rect
 * from GetRect. Draw drives the public alpha field with HOTween tweens. It fades in while the
 * "last_connectivity_update" timer reads below 1 or the level has just loaded, and fades out once
 * both pass 4.
 */
using UnityEngine;
using Holoville.HOTween;

public static partial class DOW {
  public class DOWConnectivityStatus : DOWMaterialTexture {
    DOWMaterialTexture off;
    public float alpha;
    public DOWText text_connected;
    public DOWText text_disconnected;

    public DOWConnectivityStatus () : base(GetRect(), "connection_yes", "green") {
      this.off = new DOWMaterialTexture(GetRect(), "connection_no", "red");
      float x = off.rect.xMax + (off.rect.height*0.25f);
      float y = off.rect.y;
      float w = off.rect.width*5f;
      float h = off.rect.height;
      this.text_connected = new DOWText(new Rect(x, y, w, h), "Connected", "green");
      this.text_disconnected = new DOWText(new Rect(x, y, w, h), "Disconnected", "red");
    }

    /// <summary>
    /// On a 1000 px tall screen this gives size 100 and padding 25, so the rect is (25, 375, 100,
    /// 100) and the icon's bottom edge sits 25 px above mid-screen; the labels then start at x 150
    /// and are 500 wide.
    /// </summary>
    private static Rect GetRect () {
      float size = Screen.height*0.1f;
      float top_padding = size*0.25f;
      float left_padding = top_padding;
      Rect rect = new Rect(
        left_padding,
        (Screen.height*0.5f)-top_padding-size,
        size,
        size
      );

      return rect;
    }

    public override void Draw () {
      // While hidden and not tweening, the indicator starts fading in only under the timer or
      // load-time condition; otherwise nothing is drawn this frame.
      if (this.alpha == 0.0f && !HOTween.IsTweening(this)) {
        int last_check = Timer.Peek("last_connectivity_update");
        if (last_check < 1 || Time.timeSinceLevelLoad < 1.0f) {
          HOTween.To(this, 1.0f, new TweenParms().Prop("alpha", 1.0f));
        } else {
          return;
        }
      }

      if (this.alpha == 1.0f) {
        int last_check = Timer.Peek("last_connectivity_update");
        if (last_check > 4 && Time.timeSinceLevelLoad > 4.0f) {
          HOTween.To(this, 1.0f, new TweenParms().Prop("alpha", 0.0f));
        }
      }

      // A status other than ONLINE or OFFLINE draws nothing, although any running fade continues.
      if (Connectivity.status == Connectivity.STATUS.ONLINE) {
        base.Draw(this.alpha);
        this.text_connected.Draw(this.alpha);
      } else if (Connectivity.status == Connectivity.STATUS.OFFLINE) {
        this.off.Draw(this.alpha);
        this.text_disconnected.Draw(this.alpha);
      }
    }
  }
}
