/*
 * Picks and tints the sprite of one minimap icon from the unit it stands for: allies by class
 * type, enemies as boss or plain enemy, with waiting enemies recolored. The sprite is reassigned
 * and resized only when its name changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageMinimapItem : MonoBehaviour
{
    UISprite img;

    static Dictionary<string, int> atc;
    /// <summary>
    /// Normalized from 94, 134 and 229 out of 255; the three-argument Color constructor sets alpha
    /// to 1.
    /// </summary>
    Color waitingBossColor = new Color(94f / 255f, 134f / 255f, 229f / 255f);

    void Awake()
    {
        img = GetComponentInChildren<UISprite>();
    }

    public void updateUnit(UnitManager unit, bool isWaitingEnemy = false)
    {
        // The tanker sprite is the fallback for allies with no common model or a type not listed
        // below.
        string spriteName = "minimaptanker";

        if (!unit.IsEnemy)
        {
            if (unit.commonModel != null)
            {
                switch (unit.commonModel.type)
                {
                    case "tanker":
                        spriteName = "minimaptanker";
                        break;
                    case "short":
                        spriteName = "minimapshort";
                        break;
                    case "long":
                        spriteName = "minimaplong";
                        break;
                    case "support":
                        spriteName = "minimapsupport";
                        break;
                    case "mage":
                        spriteName = "minimapmage";
                        break;
                }
            }
        }
        else
        {
            // Raid bosses, stage champions and stage bosses share the boss sprite; only waiting
            // enemies are tinted, bosses with waitingBossColor and the rest white.
            if(unit.IsRaidBoss)
            {
                spriteName = "EnemyBoss";

                if (isWaitingEnemy)
                {
                    img.color = waitingBossColor;    
                }
            }
            else if (unit.isStageChampion || unit.IsStageBoss)
            {
                spriteName = "EnemyBoss";

                if (isWaitingEnemy)
                {
                    img.color = waitingBossColor;
                }
            }
            else
            {
                spriteName = "Enemy";

                if (isWaitingEnemy)
                {
                    img.color = Color.white;
                }
            }
        }

        // Skipping equal names keeps MakePixelPerfect from resizing the sprite on every update.
        if (img.spriteName.CompareTo(spriteName) != 0)
        {
            img.spriteName = spriteName;
            img.MakePixelPerfect();
        }
    }
}
