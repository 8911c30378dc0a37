/*
 * Lays out and draws one save-slot card. The card has a tinted border box, three overlapping boost
 * icons, a gem counter, a timestamp strip along the top and a "SAVE n" button at the bottom, all
 * placed as fractions of the card rect. The whole card is clickable. Its pressed state is copied
 * onto the button before each draw, so the button shows as pressed whenever the card is.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class DOW {
  public delegate void func (Dictionary<string,object> parameters);

  public class DOWSaveData : DOWClickable {
    public BoostButton buddies;
    public BoostButton chills;
    public BoostButton skips;
    public GemCounter counter;
    public DOWButton button;
    public DOWText timestamp;
    public DOWBorderBox box;

    public DOWSaveData (Rect rect, int idx, int gem_count, int buddy_count, int chill_count, int skip_count, string timestamp) {
      Boost buddy = new Boost(buddy_count, "buddy", string.Empty, string.Empty, "Boosts/BB", 18);
      Boost chill = new Boost(chill_count, "chill", string.Empty, string.Empty, "Boosts/CO", 19);
      Boost skip = new Boost(skip_count, "skip", string.Empty, string.Empty, "Boosts/BS", 26);

      float boost_size = rect.width*0.4f;
      float boost_spacing = boost_size*0.6f;
      // Each step is 60% of an icon width, so the icons overlap. A 200 px wide card gives icons 80
      // px wide, steps of 48 and a group 176 px wide that starts 12 px in from the left; left to
      // right the icons are buddies, skips, chills.
      float whole_boost_width = boost_spacing*2+boost_size;

      Rect boost_rect = new Rect(rect.x + ((rect.width-whole_boost_width)*0.5f), rect.y + (rect.height*0.415f), boost_size, boost_size*1.06224066f);
      this.buddies = new BoostButton(boost_rect, buddy);
      boost_rect.x += boost_spacing;
      this.skips = new BoostButton(boost_rect, skip);
      boost_rect.x += boost_spacing;
      this.chills = new BoostButton(boost_rect, chill);

      this.box = new DOWBorderBox(rect, "borderbox", 0.02f);

      float male_padding = rect.height*0.03f;
      // The button spans from just under the icons to the card's bottom, less the same padding on
      // the top, bottom and sides.
      float button_y = boost_rect.yMax + male_padding;
      this.button = new DOWButton(new Rect(rect.x + male_padding, button_y, rect.width-(male_padding*2), rect.y + rect.height - button_y - male_padding ), "SAVE "+idx, "conflict_popup_button_save_"+idx);
      this.button.text.multi *= 0.85f;

      float small_boost_size = rect.width*0.75f;
      this.counter = new GemCounter(new Rect( rect.x + ((rect.width-small_boost_size)*0.55f), rect.y + (rect.height*0.2f), small_boost_size, small_boost_size*0.35853658536f ));
      this.counter.count.val = gem_count.ToString();

      this.timestamp = new DOWText(new Rect(rect.x, rect.y, rect.width, rect.height*0.2f), timestamp, "description");
      this.SetClickable(rect);
    }

    public override void Draw () {
      GUI.color = new Color32(227, 227, 227, 255);
      this.box.Draw();
      GUI.color = Color.white;

      // The icons are drawn right to left, so where they overlap each icon covers the one to its
      // right.
      this.chills.Draw(false, false, true);
      this.skips.Draw(false, false, true);
      this.buddies.Draw(false, false, true);
      this.button.dow = this.dow;
      this.button.Draw();
      this.counter.Draw(false, false);
      this.timestamp.Draw();
    }

    public override void DrawOffset (float offset) {
      GUI.color = new Color32(227, 227, 227, 255);
      this.box.DrawOffset(offset);
      GUI.color = Color.white;

      this.chills.DrawOffset(offset);
      this.skips.DrawOffset(offset);
      this.buddies.DrawOffset(offset);
      this.button.dow = this.dow;
      this.button.DrawOffset(offset);
      this.counter.DrawOffset(offset);
      this.timestamp.DrawOffset(offset);
    }
  }
}
