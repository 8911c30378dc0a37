/*
 * Builds a rectangular frame from texture pieces. DOW.PiecesFromRect splits the rect into four
 * corners and edge strips, and the constructor turns the corners, the left/right strips and the
 * top/bottom strips into DOWMaterialTexture arrays that all use one material. Draw and DrawOffset
 * draw corners, then vertical strips, then horizontal strips. The centre strip is never used, so
 * the inside is left undrawn.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class DOW {
  public class DOWBorderBox : DOWClickable {
    public string texture_key;
    public DOWMaterialTexture[] corners;
    public DOWMaterialTexture[] vertical;
    public DOWMaterialTexture[] horizontal;

    public DOWBorderBox () {}
    public DOWBorderBox (Rect rect, string material_key, float corner_percent, bool corner_compare_height = true) {
      this.texture_key = material_key;
      Dictionary<string,Rect[]> pieces = DOW.PiecesFromRect(rect, corner_percent, corner_compare_height);

      this.corners = DOWMaterialTexture.FromRect(pieces["corners"], "border-corner", material_key);
      // Filler indices 1 and 3 are the left and right strips. The right one gets its x moved to
      // its right edge and its width negated, so the single "border-left" texture is drawn
      // mirrored. For example, strip (95, 5, 5, 40) becomes (100, 5, -5, 40).
      pieces.Add("vertical", new Rect[]{ pieces["filler"][1], pieces["filler"][3] });
      pieces["vertical"][1].x += pieces["vertical"][1].width;
      pieces["vertical"][1].width *= -1;

      // Top (index 0) and bottom (index 2) get the same treatment: the bottom strip is flipped
      // vertically, so "border-top" serves both edges.
      pieces.Add("horizontal", new Rect[]{ pieces["filler"][0], pieces["filler"][2] });
      pieces["horizontal"][1].y += pieces["horizontal"][1].height;
      pieces["horizontal"][1].height *= -1;

      this.vertical = DOWMaterialTexture.FromRect(pieces["vertical"], "border-left", material_key);
      this.horizontal = DOWMaterialTexture.FromRect(pieces["horizontal"], "border-top", material_key);
    }

    public override void Draw () {
      foreach (DOWMaterialTexture corner in this.corners) {
        corner.Draw();
      }
      foreach (DOWMaterialTexture vertical in this.vertical) {
        vertical.Draw();
      }
      foreach (DOWMaterialTexture horizontal in this.horizontal) {
        horizontal.Draw();
      }
    }

    public override void DrawOffset (float offset) {
      foreach (DOWMaterialTexture corner in this.corners) {
        corner.DrawOffset(offset);
      }
      foreach (DOWMaterialTexture vertical in this.vertical) {
        vertical.DrawOffset(offset);
      }
      foreach (DOWMaterialTexture horizontal in this.horizontal) {
        horizontal.DrawOffset(offset);
      }
    }
  }

}
