/*
 * Fills a rune set panel with the set's bonus name and value and with up to three rune items, each
 * showing a rune's icon, grade background and name. Awake must run first: it caches every label,
 * sprite and overlay by child path and then hides the panel's GameObject, which init does not
 * reactivate. init formats the set option from the model, then handles rune items 1 to 3 in that
 * order. For each item it looks up the rune data and checks the selected unit's fourteen rune
 * slots, so that only an equipped rune of the same runeId can clear the item's disable overlay.
 * The name label's color then follows the overlay: white when the overlay is hidden, gray
 * otherwise.
 */
using System;
using System.Collections;
using UnityEngine;
using EVNEREN;

public class RuneSetOptionDesc : MonoBehaviour
{
	/// <summary>
	/// Holds the serverids of equipped runes that have already lit a rune item. It is shared by all
	/// three items and is cleared at the start of each init call. An equipped rune can therefore
	/// light at most one item.
	/// </summary>
	private ArrayList useServerIdList = new ArrayList();
	/// <summary>
	/// Set model from the latest init call; init reads its set option and three rune ids, and
	/// nothing else in this class uses it.
	/// </summary>
	private RuneModel model;
	private UILabel setOptionLabel;
	private UILabel setOptionValueLabel;
	/// <summary>
	/// Overlay on the set option row; init sets its state from the caller's active flag, but only
	/// when the model has a set option.
	/// </summary>
	private GameObject setOptionDisableObj;
	/// <summary>
	/// Root objects of the three rune items; init shows each one only when the matching runeId on
	/// the model is non-empty.
	/// </summary>
	private GameObject runeItem1;
	private GameObject runeItem2;
	private GameObject runeItem3;
	private UISprite runeSprite1;
	private UISprite runeSprite2;
	private UISprite runeSprite3;
	private UISprite runeBgSprite1;
	private UISprite runeBgSprite2;
	private UISprite runeBgSprite3;
	private UILabel runeNameLabel1;
	private UILabel runeNameLabel2;
	private UILabel runeNameLabel3;
	/// <summary>
	/// Overlays for the three rune items. init shows each one unless an equipped rune claims the
	/// item, and the item's name label color is then read back from the overlay's activeSelf.
	/// </summary>
	private GameObject runeDisable1;
	private GameObject runeDisable2;
	private GameObject runeDisable3;

	/// <summary>
	/// Rebuilds the panel from model for currentSelectUnit, which may be null; active only drives
	/// the set option overlay. The method can run again on the same panel, so any state it does not
	/// write stays as the last call left it.
	/// </summary>
	public void init(UnitCommonModel currentSelectUnit, RuneModel model, bool active)
	{
		this.model = model;
		// Clearing here keeps claims from an earlier call from blocking matches in this one;
		// within a call, claims carry from item 1 to items 2 and 3.
		this.useServerIdList.Clear();
		if (!string.IsNullOrEmpty(this.model.setOptionId))
		{
			// ServerData turns the raw set option id and value into a display number, a stat name
			// and a percent flag; these three calls give all of the row's text.
			float num = ServerData.changeStateValue(this.model.setOptionId, this.model.setOptionValue);
			this.setOptionLabel.text = ServerData.changeStateName(this.model.setOptionId);
			bool bPercent = ServerData.statePercent(this.model.setOptionId);
			global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
			if (bPercent)
			{
				// Percent stats show one decimal in the current culture, so a value of 12.34 is
				// written as 12.3 and then gets a percent sign.
				stringBuilder.Append(string.Format("{0:F1}", (float)num));
			}
			else
			{
				// Non-percent values use the float's default text, so 150 shows as 150 and 2.5 as
				// 2.5, with no sign added.
				stringBuilder.Append(num);
			}
			if (bPercent)
			{
				stringBuilder.Append("%");
			}
			// A value of zero or less leaves the value label empty while the name label still
			// shows; for example, 0 shows the stat name with no number.
			if (num > 0f)
			{
				this.setOptionValueLabel.text = stringBuilder.ToString();
			}
			else
			{
				this.setOptionValueLabel.text = string.Empty;
			}
			// Only this branch touches the set option overlay. When the model has no set option,
			// the overlay keeps its state from an earlier call.
			this.setOptionDisableObj.SetActive(active);
		}
		else
		{
			this.setOptionLabel.text = string.Empty;
			this.setOptionValueLabel.text = string.Empty;
		}
		// Rune item 1. The same steps follow for items 2 and 3, and each later item sees the
		// serverids that the earlier items already claimed.
		if (!string.IsNullOrEmpty(this.model.runeId1))
		{
			this.runeItem1.SetActive(true);
			// The lookup entry must exist and be a RuneModel. The as cast gives null otherwise,
			// and reading runeId on the next line would then throw.
			RuneModel runeModel = ServerData.runeModelData[this.model.runeId1] as RuneModel;
			this.runeSprite1.spriteName = runeModel.runeId;
			// The background sprite name joins the text grade with the grade value, so grade 3
			// selects the sprite named grade3.
			this.runeBgSprite1.spriteName = "grade" + runeModel.grade;
			this.runeNameLabel1.text = runeModel.runeName;
			// Becomes true once a slot claims this item; each later slot check tests it, so at
			// most one serverid is claimed per item.
			bool flag2 = false;
			if (currentSelectUnit != null)
			{
				// The overlay starts shown, which treats the item as not equipped until a slot
				// matches.
				this.runeDisable1.SetActive(true);
				// A slot counts only if it holds a rune with a serverid of 0 or more; a null slot
				// or a negative serverid is passed over as empty.
				if (currentSelectUnit.runeModel1 != null && currentSelectUnit.runeModel1.serverid > -1L && !flag2)
				{
					// A match needs the same runeId and a serverid that no earlier item claimed in
					// this call. The rune is then claimed, so a second item for the same runeId
					// has to find another copy.
					if (currentSelectUnit.runeModel1.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel1.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel1.serverid);
						flag2 = true;
					}
					else
					{
						// A non-matching slot only re-shows the overlay that is already shown. It
						// cannot undo a match, because flag2 stops all checks once a slot has
						// matched.
						this.runeDisable1.SetActive(true);
					}
				}
				// Slots 2 to 14 repeat the slot 1 check in order, so the lowest-numbered free
				// matching slot wins. For example, if copies of the rune sit in slots 2 and 5,
				// item 1 claims slot 2 and a later item for the same runeId claims slot 5.
				if (currentSelectUnit.runeModel2 != null && currentSelectUnit.runeModel2.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel2.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel2.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel2.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel3 != null && currentSelectUnit.runeModel3.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel3.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel3.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel3.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel4 != null && currentSelectUnit.runeModel4.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel4.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel4.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel4.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel5 != null && currentSelectUnit.runeModel5.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel5.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel5.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel5.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel6 != null && currentSelectUnit.runeModel6.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel6.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel6.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel6.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel7 != null && currentSelectUnit.runeModel7.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel7.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel7.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel7.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel8 != null && currentSelectUnit.runeModel8.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel8.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel8.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel8.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel9 != null && currentSelectUnit.runeModel9.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel9.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel9.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel9.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel10 != null && currentSelectUnit.runeModel10.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel10.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel10.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel10.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel11 != null && currentSelectUnit.runeModel11.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel11.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel11.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel11.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel12 != null && currentSelectUnit.runeModel12.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel12.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel12.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel12.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel13 != null && currentSelectUnit.runeModel13.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel13.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel13.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel13.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel14 != null && currentSelectUnit.runeModel14.serverid > -1L && !flag2)
				{
					if (currentSelectUnit.runeModel14.runeId.Equals(runeModel.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel14.serverid))
					{
						this.runeDisable1.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel14.serverid);
						flag2 = true;
					}
					else
					{
						this.runeDisable1.SetActive(true);
					}
				}
				// The overlay state is read back rather than flag2; the two agree, because the
				// overlay ends hidden exactly when a slot matched.
				if (!this.runeDisable1.activeSelf)
				{
					this.runeNameLabel1.color = Color.white;
				}
				else
				{
					this.runeNameLabel1.color = Color.gray;
				}
			}
			else
			{
				// With no selected unit the name turns gray, no slot is checked and no serverid is
				// claimed, and the overlay is left as it was.
				this.runeNameLabel1.color = Color.gray;
			}
		}
		else
		{
			// An empty rune id hides the whole item and checks no slots, so later items keep every
			// equipped copy available.
			this.runeItem1.SetActive(false);
		}
		// Rune item 2 runs after item 1 has made its claim. If the set lists the same rune twice
		// and the unit has one copy equipped, item 1 takes that copy and item 2 stays disabled.
		if (!string.IsNullOrEmpty(this.model.runeId2))
		{
			this.runeItem2.SetActive(true);
			// The same rule applies as for item 1: the entry must be a RuneModel, or the next line
			// throws.
			RuneModel runeModel2 = ServerData.runeModelData[this.model.runeId2] as RuneModel;
			this.runeSprite2.spriteName = runeModel2.runeId;
			this.runeBgSprite2.spriteName = "grade" + runeModel2.grade;
			this.runeNameLabel2.text = runeModel2.runeName;
			// Marks that item 2 has claimed a slot, which stops the rest of the slot scan.
			bool flag3 = false;
			if (currentSelectUnit != null)
			{
				// The overlay starts shown, and only a claimed slot hides it.
				this.runeDisable2.SetActive(true);
				// A slot already claimed by item 1 fails the Contains test here even when its
				// runeId matches, so the scan goes on to the next slot.
				if (currentSelectUnit.runeModel1 != null && currentSelectUnit.runeModel1.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel1.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel1.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel1.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel2 != null && currentSelectUnit.runeModel2.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel2.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel2.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel2.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel3 != null && currentSelectUnit.runeModel3.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel3.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel3.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel3.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel4 != null && currentSelectUnit.runeModel4.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel4.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel4.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel4.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel5 != null && currentSelectUnit.runeModel5.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel5.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel5.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel5.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel6 != null && currentSelectUnit.runeModel6.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel6.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel6.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel6.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel7 != null && currentSelectUnit.runeModel7.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel7.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel7.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel7.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel8 != null && currentSelectUnit.runeModel8.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel8.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel8.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel8.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel9 != null && currentSelectUnit.runeModel9.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel9.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel9.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel9.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel10 != null && currentSelectUnit.runeModel10.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel10.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel10.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel10.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel11 != null && currentSelectUnit.runeModel11.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel11.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel11.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel11.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel12 != null && currentSelectUnit.runeModel12.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel12.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel12.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel12.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel13 != null && currentSelectUnit.runeModel13.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel13.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel13.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel13.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel14 != null && currentSelectUnit.runeModel14.serverid > -1L && !flag3)
				{
					if (currentSelectUnit.runeModel14.runeId.Equals(runeModel2.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel14.serverid))
					{
						this.runeDisable2.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel14.serverid);
						flag3 = true;
					}
					else
					{
						this.runeDisable2.SetActive(true);
					}
				}
				// The label color is white only when one of the fourteen slots claimed item 2.
				if (!this.runeDisable2.activeSelf)
				{
					this.runeNameLabel2.color = Color.white;
				}
				else
				{
					this.runeNameLabel2.color = Color.gray;
				}
			}
			else
			{
				// With a null unit item 2 is shown gray, and its overlay keeps its earlier state.
				this.runeNameLabel2.color = Color.gray;
			}
		}
		else
		{
			this.runeItem2.SetActive(false);
		}
		// Rune item 3 runs last and sees the claims made by items 1 and 2. It gets a matching copy
		// only if the unit has one left after those items.
		if (!string.IsNullOrEmpty(this.model.runeId3))
		{
			this.runeItem3.SetActive(true);
			// The same rule applies again: the entry must be a RuneModel, or the next line throws.
			RuneModel runeModel3 = ServerData.runeModelData[this.model.runeId3] as RuneModel;
			this.runeSprite3.spriteName = runeModel3.runeId;
			this.runeBgSprite3.spriteName = "grade" + runeModel3.grade;
			this.runeNameLabel3.text = runeModel3.runeName;
			// Marks that item 3 has claimed a slot; later slots are skipped once it is true.
			bool flag4 = false;
			if (currentSelectUnit != null)
			{
				// The overlay starts shown, and only a claimed slot hides it.
				this.runeDisable3.SetActive(true);
				// The check matches on runeId and on a serverid that is still free, the same as in
				// the earlier items.
				if (currentSelectUnit.runeModel1 != null && currentSelectUnit.runeModel1.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel1.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel1.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel1.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel2 != null && currentSelectUnit.runeModel2.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel2.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel2.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel2.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel3 != null && currentSelectUnit.runeModel3.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel3.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel3.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel3.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel4 != null && currentSelectUnit.runeModel4.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel4.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel4.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel4.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel5 != null && currentSelectUnit.runeModel5.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel5.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel5.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel5.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel6 != null && currentSelectUnit.runeModel6.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel6.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel6.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel6.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel7 != null && currentSelectUnit.runeModel7.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel7.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel7.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel7.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel8 != null && currentSelectUnit.runeModel8.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel8.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel8.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel8.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel9 != null && currentSelectUnit.runeModel9.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel9.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel9.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel9.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel10 != null && currentSelectUnit.runeModel10.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel10.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel10.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel10.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel11 != null && currentSelectUnit.runeModel11.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel11.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel11.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel11.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel12 != null && currentSelectUnit.runeModel12.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel12.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel12.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel12.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel13 != null && currentSelectUnit.runeModel13.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel13.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel13.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel13.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				if (currentSelectUnit.runeModel14 != null && currentSelectUnit.runeModel14.serverid > -1L && !flag4)
				{
					if (currentSelectUnit.runeModel14.runeId.Equals(runeModel3.runeId) && !this.useServerIdList.Contains(currentSelectUnit.runeModel14.serverid))
					{
						this.runeDisable3.SetActive(false);
						this.useServerIdList.Add(currentSelectUnit.runeModel14.serverid);
						flag4 = true;
					}
					else
					{
						this.runeDisable3.SetActive(true);
					}
				}
				// The overlay's final state picks the name color, as for items 1 and 2.
				if (!this.runeDisable3.activeSelf)
				{
					this.runeNameLabel3.color = Color.white;
				}
				else
				{
					this.runeNameLabel3.color = Color.gray;
				}
			}
			else
			{
				// With a null unit item 3 is shown gray, and its overlay keeps its earlier state.
				this.runeNameLabel3.color = Color.gray;
			}
		}
		else
		{
			// The item is hidden when the set lists no third rune.
			this.runeItem3.SetActive(false);
		}
	}

	/// <summary>
	/// Caches every child by a fixed path under the panel, so the prefab must contain each path
	/// below. A missing child leaves FindChild returning null, and the GetComponent or gameObject
	/// access on it throws.
	/// </summary>
	private void Awake()
	{
		// The set option row's stat name label, value label and overlay sit under SetItem/SetRune.
		this.setOptionLabel = base.transform.FindChild("SetItem/SetRune/Series").GetComponent<UILabel>();
		this.setOptionValueLabel = base.transform.FindChild("SetItem/SetRune/SeriesValue").GetComponent<UILabel>();
		this.setOptionDisableObj = base.transform.FindChild("SetItem/SetRune/disable").gameObject;
		// Each of RuneItem1 to RuneItem3 must hold a Rune sprite, an ItemBG sprite, a RuneLabel
		// label and a disable object, read by the lines below.
		this.runeItem1 = base.transform.FindChild("SetItem/RuneItem1").gameObject;
		this.runeItem2 = base.transform.FindChild("SetItem/RuneItem2").gameObject;
		this.runeItem3 = base.transform.FindChild("SetItem/RuneItem3").gameObject;
		this.runeSprite1 = base.transform.FindChild("SetItem/RuneItem1/Rune").GetComponent<UISprite>();
		this.runeSprite2 = base.transform.FindChild("SetItem/RuneItem2/Rune").GetComponent<UISprite>();
		this.runeSprite3 = base.transform.FindChild("SetItem/RuneItem3/Rune").GetComponent<UISprite>();
		this.runeBgSprite1 = base.transform.FindChild("SetItem/RuneItem1/ItemBG").GetComponent<UISprite>();
		this.runeBgSprite2 = base.transform.FindChild("SetItem/RuneItem2/ItemBG").GetComponent<UISprite>();
		this.runeBgSprite3 = base.transform.FindChild("SetItem/RuneItem3/ItemBG").GetComponent<UISprite>();
		this.runeNameLabel1 = base.transform.FindChild("SetItem/RuneItem1/RuneLabel").GetComponent<UILabel>();
		this.runeNameLabel2 = base.transform.FindChild("SetItem/RuneItem2/RuneLabel").GetComponent<UILabel>();
		this.runeNameLabel3 = base.transform.FindChild("SetItem/RuneItem3/RuneLabel").GetComponent<UILabel>();
		this.runeDisable1 = base.transform.FindChild("SetItem/RuneItem1/disable").gameObject;
		this.runeDisable2 = base.transform.FindChild("SetItem/RuneItem2/disable").gameObject;
		this.runeDisable3 = base.transform.FindChild("SetItem/RuneItem3/disable").gameObject;
		// The panel starts hidden after caching. init fills the children but never calls SetActive
		// on this GameObject.
		base.gameObject.SetActive(false);
	}
}
