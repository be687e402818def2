/*
 * Drives the panel that previews evolving one rune: init stores the given RuneModel as tmpModel
 * and paints its sprite, level, experience bar, gold cost and up to five stat lines. addExp and
 * subExp each add or remove one material's upgradePoint of experience by starting a coroutine that
 * edits tmpModel's level and exp, adjusts the running gold cost and redraws the bar. isTween is
 * the shared lock, set inside each coroutine before its first yield, so while one runs both entry
 * points return false. remainExp carries experience discarded at max level from addExpTween over
 * to subExpTween. init must run before addExp or subExp, since both read tmpModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EVNEREN;

public class RuneEvolveInfo : MonoBehaviour {
  /// <summary>
  /// Holds the per-rarity, per-grade price tables; assigned by init and read again by both
  /// coroutines.
  /// </summary>
  private ZodiacManager zodiacManager;

  /// <summary>
  /// Rune being previewed; the coroutines change its runeLevel and runeExp, and setStateLabel
  /// redraws from it.
  /// </summary>
  private RuneModel tmpModel;

  private UISprite runeSprite;
  private UISprite runeBgSprite;
  private UILabel runeUpgradeLabel;
  private UILabel runeNameLabel;
  private UISlider expBar;
  private UILabel expLabel;

  private UILabel goldLabel;

  private UILabel stateLabel1;
  private UILabel stateLabel2;
  private UILabel stateLabel3;
  private UILabel stateLabel4;
  private UILabel stateLabel5;
  private UILabel stateValueLabel1;
  private UILabel stateValueLabel2;
  private UILabel stateValueLabel3;
  private UILabel stateValueLabel4;
  private UILabel stateValueLabel5;

  /// <summary>
  /// True while an exp coroutine is running; addExp and subExp refuse to start another one until it
  /// is cleared.
  /// </summary>
  private bool isTween = false;

  private int addLevel = 0;

  /// <summary>
  /// Running gold cost: init sets it to the evolve price, each accepted add adds one level-up
  /// price, and each accepted subtract removes one.
  /// </summary>
  private int currentGoldPrice = 0;

  private int baseLevel = 0;

  /// <summary>
  /// Experience that arrived after the rune hit maxLevel and was dropped from runeExp, so a later
  /// subtract can take it back before touching runeExp.
  /// </summary>
  private int remainExp = 0;

  /// <summary>
  /// Lets callers check whether the bar is still animating before acting on the rune.
  /// </summary>
  public bool getIsTween() {
    return isTween;
  }

  /// <summary>
  /// Only tmpModel, baseLevel and isTween are cleared here, so init has to run again before any exp
  /// call dereferences tmpModel.
  /// </summary>
  public void reset() {
    tmpModel = null;

    baseLevel = 0;

    isTween = false;
  }

  public void init(RuneModel model, ZodiacManager zodiacManager) {
    this.zodiacManager = zodiacManager;
    // Below, rare picks one of five evolve price tables and grade indexes into it; a rare outside
    // 1 to 5 matches no branch and leaves currentGoldPrice at its previous value.
    tmpModel = model;

    // 강화 비용 셋팅
    if (model.rare == 1) {
      currentGoldPrice = zodiacManager.runeEvolvePrice1[model.grade];
    } else if (model.rare == 2) {
      currentGoldPrice = zodiacManager.runeEvolvePrice2[model.grade];
    } else if (model.rare == 3) {
      currentGoldPrice = zodiacManager.runeEvolvePrice3[model.grade];
    } else if (model.rare == 4) {
      currentGoldPrice = zodiacManager.runeEvolvePrice4[model.grade];
    } else if (model.rare == 5) {
      currentGoldPrice = zodiacManager.runeEvolvePrice5[model.grade];
    }

    // 이미지 이름등록
    runeSprite.spriteName = model.runeId;
    // Background sprite is named from the grade, so grade 3 uses "grade3".
    runeBgSprite.spriteName = "grade" + model.grade;

    runeNameLabel.text = Lang.getString(model.runeName, false);
    if (model.runeLevel > 0) {
      runeUpgradeLabel.text = "+" + model.runeLevel;
    } else {
      runeUpgradeLabel.text = string.Empty;
    }

    // At or above maxLevel the bar is shown full whatever runeExp holds.
    if (model.runeLevel >= model.maxLevel) {
      expBar.value = 1f;
      expLabel.text = "100%";
    } else {
      // Fraction of the current level's requirement, e.g. runeExp 45 of getMaxExp 150 gives 0.3
      // and "30%"; the int cast truncates, so 0.999 shows "99%".
      expBar.value = model.runeExp / (float)model.getMaxExp(model.runeLevel);
      expLabel.text = (int)(expBar.value * 100f) + "%";
    }

    setGoldLabel();

    setStateLabel(model);
  }

  /// <summary>
  /// Anything not above zero, including a negative total after subtractions, is displayed as "0".
  /// </summary>
  private void setGoldLabel() {
    if (currentGoldPrice > 0) {
      goldLabel.text = ServerData.getNumberFormatComma(currentGoldPrice);
    } else {
      goldLabel.text = "0";
    }
  }

  /// <summary>
  /// Returns true only when the animation was started; a running animation or a rune already at
  /// maxLevel rejects the material, and the max-level case also shows a toast.
  /// </summary>
  public bool addExp(RuneModel model) {
    int exp = model.upgradePoint;

    if (!isTween) {
      if (tmpModel.runeLevel < tmpModel.maxLevel) {
        StartCoroutine(addExpTween(exp));
        return true;
      } else {
        ServerData.showToast(Lang.getString("CL02604", false), false);
        return false;
      }
    }
    return false;
  }

  /// <summary>
  /// The gold step is added once per accepted material, not once per level gained.
  /// </summary>
  private IEnumerator addExpTween(int exp) {
    if (tmpModel.rare == 1) {
      currentGoldPrice += zodiacManager.runeLevelUpPrice1[tmpModel.grade];
    } else if (tmpModel.rare == 2) {
      currentGoldPrice += zodiacManager.runeLevelUpPrice2[tmpModel.grade];
    } else if (tmpModel.rare == 3) {
      currentGoldPrice += zodiacManager.runeLevelUpPrice3[tmpModel.grade];
    } else if (tmpModel.rare == 4) {
      currentGoldPrice += zodiacManager.runeLevelUpPrice4[tmpModel.grade];
    } else if (tmpModel.rare == 5) {
      currentGoldPrice += zodiacManager.runeLevelUpPrice5[tmpModel.grade];
    }

    setGoldLabel();

    isTween = true;

    float moveDistance = 0f;
    // Bar position before the exp is added, used to measure how far the bar has to travel.
    float firstValue = tmpModel.runeExp / (float)tmpModel.getMaxExp(tmpModel.runeLevel);

    tmpModel.runeExp += exp;

    int resultLevel = tmpModel.runeLevel;
    // Spends runeExp level by level; moveDistance counts bar widths to travel, and the first
    // level-up only adds the unfilled part of the starting bar.
    while (true) {
      // At maxLevel the leftover runeExp is parked in remainExp and runeExp is zeroed, so no bar
      // progress is kept beyond the cap.
      if (resultLevel >= tmpModel.maxLevel) {
        remainExp = tmpModel.runeExp;
        tmpModel.runeExp = 0;
        resultLevel = tmpModel.maxLevel;
        break;
      }
      if (tmpModel.getMaxExp(resultLevel) <= tmpModel.runeExp) {
        tmpModel.runeExp -= tmpModel.getMaxExp(resultLevel);
        resultLevel += 1;
        moveDistance += 1;
        if (firstValue > 0) {
          moveDistance -= firstValue;
          firstValue = 0;
        }
      } else {
        break;
      }
    }

    // Example: runeExp 50 of 100 plus 80 gives one level-up with 30 left; moveDistance is 1 - 0.5
    // = 0.5, then 30/200 is added if the next level needs 200, so the bar travels 0.65.
    if (moveDistance >= 1f) {
      moveDistance += tmpModel.runeExp / (float)tmpModel.getMaxExp(resultLevel);
    } else {
      // Without a level-up only the growth within the level is travelled, e.g. 50/100 to 70/100
      // gives 0.2.
      moveDistance += tmpModel.runeExp / (float)tmpModel.getMaxExp(resultLevel) - firstValue;
      firstValue = 0;
    }

    // runeLevel has not been updated yet, so this still shows the old level; the loop below raises
    // it as the bar wraps.
    if (tmpModel.runeLevel > 0) {
      runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
    } else {
      runeUpgradeLabel.text = string.Empty;
    }

    // The bar moves in steps of at most 0.2 per wait, so a distance of 0.65 takes steps of 0.2,
    // 0.2, 0.2 and 0.05.
    float moveValue = 0.2f;
    while (moveDistance > 0) {

      if (moveValue > moveDistance)
        moveValue = moveDistance;

      expBar.value += moveValue;

      moveDistance -= moveValue;

      // Passing a full bar below maxLevel wraps it back and raises the shown level by one.
      if (expBar.value >= 1f && tmpModel.runeLevel < tmpModel.maxLevel) {
        expBar.value -= 1;
        tmpModel.runeLevel += 1;
        runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
      }

      expLabel.text = (int)(expBar.value * 100f) + "%";

      yield return new WaitForSeconds(0.001f);

      // Once the bar is full at maxLevel there is nothing left to animate, so remaining distance
      // is dropped.
      if (expBar.value >= 1f && tmpModel.runeLevel >= tmpModel.maxLevel)
        break;
    }

    if (resultLevel >= tmpModel.maxLevel) {
      resultLevel = tmpModel.maxLevel;
    }

    // The animated values are replaced by the computed result so rounding in the float steps
    // cannot leave a wrong level or bar.
    tmpModel.runeLevel = resultLevel;
    runeUpgradeLabel.text = "+" + resultLevel;

    if (tmpModel.runeLevel >= tmpModel.maxLevel) {
      expBar.value = 1f;
      expLabel.text = "100%";
    } else {
      expBar.value = tmpModel.runeExp / (float)tmpModel.getMaxExp(tmpModel.runeLevel);
      expLabel.text = (int)(expBar.value * 100f) + "%";
    }

    isTween = false;

    setStateLabel(tmpModel);
  }

  /// <summary>
  /// Unlike addExp there is no level check here; any call while idle starts a subtraction.
  /// </summary>
  public bool subExp(RuneModel model) {
    int exp = model.upgradePoint;
    if (!isTween) {
      StartCoroutine(subExpTween(exp));
      return true;
    }
    return false;
  }

  private IEnumerator subExpTween(int exp) {
    if (tmpModel.rare == 1) {
      currentGoldPrice -= zodiacManager.runeLevelUpPrice1[tmpModel.grade];
    } else if (tmpModel.rare == 2) {
      currentGoldPrice -= zodiacManager.runeLevelUpPrice2[tmpModel.grade];
    } else if (tmpModel.rare == 3) {
      currentGoldPrice -= zodiacManager.runeLevelUpPrice3[tmpModel.grade];
    } else if (tmpModel.rare == 4) {
      currentGoldPrice -= zodiacManager.runeLevelUpPrice4[tmpModel.grade];
    } else if (tmpModel.rare == 5) {
      currentGoldPrice -= zodiacManager.runeLevelUpPrice5[tmpModel.grade];
    }

    setGoldLabel();

    isTween = true;

    // Overflow kept in remainExp is given back first; e.g. remainExp 30 and exp 50 leaves 20 to
    // take from runeExp.
    if (exp <= remainExp) {
      remainExp = remainExp - exp;
      exp = 0;
    } else {
      exp -= remainExp;
      remainExp = 0;
    }

    tmpModel.runeExp -= exp;

    float moveDistance = 0f;

    // A negative runeExp borrows whole levels: level 3 with runeExp -30 becomes level 2 with
    // runeExp -30 + getMaxExp(2).
    while (tmpModel.runeExp < 0) {
      tmpModel.runeLevel -= 1;
      tmpModel.runeExp += tmpModel.getMaxExp(tmpModel.runeLevel);
    }

    // Neither level nor exp may end below zero.
    if (tmpModel.runeLevel < 0) {
      tmpModel.runeLevel = 0;
    }

    if (tmpModel.runeExp < 0) {
      tmpModel.runeExp = 0;
    }

    // Waits one frame before redrawing; there is no stepped animation on the way down.
    yield return null;

    if (tmpModel.runeLevel > 0) {
      runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
    } else {
      runeUpgradeLabel.text = string.Empty;
    }

    if (tmpModel.runeLevel >= tmpModel.maxLevel) {
      expBar.value = 1f;
      expLabel.text = "100%";
    } else {
      expBar.value = tmpModel.runeExp / (float)tmpModel.getMaxExp(tmpModel.runeLevel);
      expLabel.text = (int)(expBar.value * 100f) + "%";
    }

    isTween = false;
    setStateLabel(tmpModel);
  }


  /// <summary>
  /// Fills five stat rows: row 1 from optionId with a level bonus, rows 2 to 5 from randomOption1
  /// to randomOption4 without one; an empty option id blanks its row.
  /// </summary>
  private void setStateLabel(RuneModel model) {

    // 옵션 1
    if (!string.IsNullOrEmpty(model.optionId)) {
      stateLabel1.text = ServerData.changeStateName(model.optionId);

      string optionState = model.optionId;
      float value = ServerData.changeStateValue(optionState, model.optionValue);
      float incValue = 0f;
      bool isPercent = ServerData.statePercent(optionState);

      StringBuilder sb = new StringBuilder();

      if (isPercent) {
        sb.Append(string.Format ("{0:F1}", value));
      } else {
        sb.Append(value);
      }

      if (model.runeLevel > 0) {
        // The bonus grows linearly with level: optionIncBaseValue times runeLevel, converted for
        // display by changeStateIncValue.
        incValue = ServerData.changeStateIncValue(optionState, model.optionIncBaseValue * model.runeLevel);
        // The bonus is appended inside a colour tag and the percent sign comes after both numbers,
        // e.g. "5.0[cffe14]+1.5%".
        sb.Append("[cffe14]+");
        if (isPercent) {
          sb.Append(string.Format ("{0:F1}", incValue));
        } else {
          sb.Append(incValue);
        }
      }

      if (isPercent) {
        sb.Append("%");
      }

      stateValueLabel1.text = sb.ToString();
    } else {
      stateLabel1.text = string.Empty;
      stateValueLabel1.text = string.Empty;
    }

    // 옵션 2
    if (!string.IsNullOrEmpty(model.randomOption1)) {
      stateLabel2.text = ServerData.changeStateName(model.randomOption1);

      string randomOptionState = model.randomOption1;
      float value = ServerData.changeStateValue(randomOptionState, model.randomOptionValue1);
      bool isPercent = ServerData.statePercent(randomOptionState);

      StringBuilder sb = new StringBuilder();

      if (isPercent) {
        sb.Append(string.Format ("{0:F1}", value));
      } else {
        sb.Append(value);
      }

      if (isPercent) {
        sb.Append("%");
      }

      // A random option whose display value is not above zero keeps its name but shows no value.
      if (value > 0f) {
        stateValueLabel2.text = sb.ToString();
      } else {
        stateValueLabel2.text = string.Empty;
      }
    } else {
      stateLabel2.text = string.Empty;
      stateValueLabel2.text = string.Empty;
    }

    // 옵션 3
    if (!string.IsNullOrEmpty(model.randomOption2)) {
      stateLabel3.text = ServerData.changeStateName(model.randomOption2);

      string randomOptionState = model.randomOption2;
      float value = ServerData.changeStateValue(randomOptionState, model.randomOptionValue2);
      bool isPercent = ServerData.statePercent(randomOptionState);

      StringBuilder sb = new StringBuilder();

      if (isPercent) {
        sb.Append(string.Format ("{0:F1}", value));
      } else {
        sb.Append(value);
      }

      if (isPercent) {
        sb.Append("%");
      }

      if (value > 0f) {
        stateValueLabel3.text = sb.ToString();
      } else {
        stateValueLabel3.text = string.Empty;
      }
    } else {
      stateLabel3.text = string.Empty;
      stateValueLabel3.text = string.Empty;
    }

    // 옵션 4
    if (!string.IsNullOrEmpty(model.randomOption3)) {
      stateLabel4.text = ServerData.changeStateName(model.randomOption3);

      string randomOptionState = model.randomOption3;
      float value = ServerData.changeStateValue(randomOptionState, model.randomOptionValue3);
      bool isPercent = ServerData.statePercent(randomOptionState);

      StringBuilder sb = new StringBuilder();

      if (isPercent) {
        sb.Append(string.Format ("{0:F1}", value));
      } else {
        sb.Append(value);
      }

      if (isPercent) {
        sb.Append("%");
      }

      if (value > 0f) {
        stateValueLabel4.text = sb.ToString();
      } else {
        stateValueLabel4.text = string.Empty;
      }
    } else {
      stateLabel4.text = string.Empty;
      stateValueLabel4.text = string.Empty;
    }

    // 옵션 5
    if (!string.IsNullOrEmpty(model.randomOption4)) {
      stateLabel5.text = ServerData.changeStateName(model.randomOption4);

      string randomOptionState = model.randomOption4;
      float value = ServerData.changeStateValue(randomOptionState, model.randomOptionValue4);
      bool isPercent = ServerData.statePercent(randomOptionState);

      StringBuilder sb = new StringBuilder();

      if (isPercent) {
        sb.Append(string.Format ("{0:F1}", value));
      } else {
        sb.Append(value);
      }

      if (isPercent) {
        sb.Append("%");
      }

      if (value > 0f) {
        stateValueLabel5.text = sb.ToString();
      } else {
        stateValueLabel5.text = string.Empty;
      }
    } else {
      stateLabel5.text = string.Empty;
      stateValueLabel5.text = string.Empty;
    }
  }

  /// <summary>
  /// Resolves every label and sprite from fixed child paths under this object; each path must
  /// exist, or GetComponent on the missing child throws.
  /// </summary>
  private void Awake() {
    runeSprite = transform.FindChild("runeItem/ItemSprite").GetComponent<UISprite>();
    runeBgSprite = transform.FindChild("runeItem/ItemBG").GetComponent<UISprite>();
    runeUpgradeLabel = transform.FindChild("runeItem/UpgradeLabel").GetComponent<UILabel>();
    runeNameLabel = transform.FindChild("LabelPanel/RuneLabel").GetComponent<UILabel>();
    expBar = transform.FindChild("ProgressBar").GetComponent<UISlider>();
    expLabel = transform.FindChild("ProgressBar/LevelGageLabel").GetComponent<UILabel>();

    goldLabel = transform.FindChild("GoldPanel/GoldLabel").GetComponent<UILabel>();

    stateLabel1 = transform.FindChild("LabelPanel/State/State1").GetComponent<UILabel>();
    stateLabel2 = transform.FindChild("LabelPanel/State/State2").GetComponent<UILabel>();
    stateLabel3 = transform.FindChild("LabelPanel/State/State3").GetComponent<UILabel>();
    stateLabel4 = transform.FindChild("LabelPanel/State/State4").GetComponent<UILabel>();
    stateLabel5 = transform.FindChild("LabelPanel/State/State5").GetComponent<UILabel>();
    stateValueLabel1 = transform.FindChild("LabelPanel/State/State1Value").GetComponent<UILabel>();
    stateValueLabel2 = transform.FindChild("LabelPanel/State/State2Value").GetComponent<UILabel>();
    stateValueLabel3 = transform.FindChild("LabelPanel/State/State3Value").GetComponent<UILabel>();
    stateValueLabel4 = transform.FindChild("LabelPanel/State/State4Value").GetComponent<UILabel>();
    stateValueLabel5 = transform.FindChild("LabelPanel/State/State5Value").GetComponent<UILabel>();
  }
}
