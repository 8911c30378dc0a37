/*
 * Names a tutorial step, for example step 2 with action x gives step_2_spell_x. An empty action
 * gives bonus_buddy.
 */
using UnityEngine;

public class TutorialStep {

  public int step;
  public string action;

  public TutorialStep(int step, string action)
  {
    this.step = step;
    this.action = action == string.Empty ? "bonus_buddy" : "spell_" + action;
  }

  public override string ToString()
  {
    return "step_" + step + "_" + action;
  }

}
