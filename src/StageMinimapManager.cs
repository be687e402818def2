/*
 * Projects the battlefield onto a minimap strip: each unit's local x is divided by a span and
 * scaled to MAX_DISTANCE, its y is shifted and shrunk, and a rectangle marks the camera. Allies,
 * enemies and waiting enemies each have an icon pool matched to the incoming list by index, grown
 * lazily from a prefab and trimmed by destroying surplus icons. The span is measured on the first
 * call from the leftmost ally to the rightmost waiting enemy, or to the rightmost enemy when none
 * wait, and is recomputed from live enemies after the waiting list empties.
 */
using UnityEngine;

public class StageMinimapManager : MonoBehaviour
{
    /// <summary>
    /// A unit whose x equals the span lands at 380 on the minimap.
    /// </summary>
    const float MAX_DISTANCE = 380f;

    BetterList<StageMinimapItem> minePool = new BetterList<StageMinimapItem>();
    BetterList<StageMinimapItem> enemyPool = new BetterList<StageMinimapItem>();
    BetterList<StageMinimapItem> waitingEnemyPool = new BetterList<StageMinimapItem>();

    UISprite cameraRect;
    bool isDistanceInited = false;
    /// <summary>
    /// Span divisor; holds 3000 until the first updateUnits call replaces it.
    /// </summary>
    float DISTANCE_DEVIDE = 3000f;
    /// <summary>
    /// Leftmost ally x found on the first call; it stays fixed afterwards.
    /// </summary>
    float minX;

    void Awake()
    {
        cameraRect = transform.FindChild("rect").GetComponent<UISprite>();
    }

    public void updateUnits(BetterList<UnitManager> mineList, BetterList<UnitManager> enemyList, BetterList<UnitManager> waitingEnemyList, float containerX, float orthSize)
    {
        UnitManager unit;
        float posx;
        float posy;
        Vector3 pos = Vector3.zero;
        if (!isDistanceInited)
        {
            isDistanceInited = true;
            minX = float.MaxValue;

            // Example: allies at -500 and -300 with the farthest waiting enemy at 2500 give minX
            // -500 and a span of 3000.
            foreach (UnitManager temp in mineList)
            {
                if (temp.MyTransform.localPosition.x < minX)
                {
                    minX = temp.MyTransform.localPosition.x;
                }
            }

            float maxX = float.MinValue;
            if (waitingEnemyList != null && waitingEnemyList.size > 0)
            {

                foreach (UnitManager temp in waitingEnemyList)
                {
                    if (temp.MyTransform.localPosition.x > maxX)
                    {
                        maxX = temp.MyTransform.localPosition.x;
                    }
                }
            }
            else
            {
                foreach (UnitManager temp in enemyList)
                {
                    if (temp.MyTransform.localPosition.x > maxX)
                    {
                        maxX = temp.MyTransform.localPosition.x;
                    }
                }
            }

            DISTANCE_DEVIDE = maxX - minX;
        }
        else
        {
            // 기존의 몬스터를 다 처리한 상황일때만 사용.
            if (waitingEnemyList == null || waitingEnemyList.size == 0)
            {
                if (enemyList.size > 0)
                {
                    float maxX = float.MinValue;
                    foreach (UnitManager temp in enemyList)
                    {
                        if (temp.MyTransform.localPosition.x > maxX)
                        {
                            maxX = temp.MyTransform.localPosition.x;
                        }
                    }

                    // Span from minX to the farthest live enemy, never below 2000, e.g. enemies
                    // reaching 1000 with minX -500 give 1500, raised to 2000.
                    DISTANCE_DEVIDE = maxX - minX > 2000 ? maxX - minX : 2000;
                }
            }
        }


        // The camera rectangle moves opposite to the container, e.g. containerX -1500 with a span
        // of 3000 puts it at x 190.
        pos.x = -containerX / DISTANCE_DEVIDE * MAX_DISTANCE;
        pos.y = 15f;
        cameraRect.transform.localPosition = pos;
        // Width grows linearly with orthSize: 1 gives 140, 1.5 gives 195 and 2 gives 250,
        // truncated to int.
        float rectWidth = (orthSize - 1f) * (250 - 140) + 140;
        Vector2 rectSize = cameraRect.localSize;
        cameraRect.width = (int)rectWidth;

        for (int i = 0; i < mineList.size; i++)
        {
            if (minePool.size <= i)
            {
                minePool.Add(makeMine());
            }

            unit = mineList[i];
            posx = unit.MyTransform.localPosition.x;
            // Positions are not offset by minX, so x 1500 with a span of 3000 maps to 190, and y
            // -50 maps to (-50 + 150) / 10 = 10; z stays 0 because only x and y are written.
            posx = posx / DISTANCE_DEVIDE * MAX_DISTANCE;
            posy = (unit.MyTransform.localPosition.y + 150f) / 10f;
            pos.x = posx;
            pos.y = posy;
            minePool[i].transform.localPosition = pos;
            minePool[i].updateUnit(unit);
        }

        // Surplus icons are destroyed rather than hidden, so a list that grows again instantiates
        // new ones.
        if (minePool.size > mineList.size)
        {
            while (minePool.size > mineList.size)
            {
                Destroy(minePool.Pop().gameObject);
            }
        }

        for (int i = 0; i < enemyList.size; i++)
        {
            if (enemyPool.size <= i)
            {
                enemyPool.Add(makeEnemy());
            }

            unit = enemyList[i];
            posx = unit.MyTransform.localPosition.x;
            posx = posx / DISTANCE_DEVIDE * MAX_DISTANCE;
            posy = (unit.MyTransform.localPosition.y + 150f) / 10f;
            pos.x = posx;
            pos.y = posy;
            enemyPool[i].transform.localPosition = pos;
            enemyPool[i].updateUnit(unit);
        }

        if (enemyPool.size > enemyList.size)
        {
            while (enemyPool.size > enemyList.size)
            {
                Destroy(enemyPool.Pop().gameObject);
            }
        }

        // A null waiting list leaves the waiting icons untouched, while an empty one destroys them
        // all.
        if (waitingEnemyList != null)
        {
            for (int i = 0; i < waitingEnemyList.size; i++)
            {
                if (waitingEnemyPool.size <= i)
                {
                    waitingEnemyPool.Add(makeWaitingEnemy());
                }

                unit = waitingEnemyList[i];
                posx = unit.MyTransform.localPosition.x;
                posx = posx / DISTANCE_DEVIDE * MAX_DISTANCE;
                posy = (unit.MyTransform.localPosition.y + 150f) / 10f;
                pos.x = posx;
                pos.y = posy;
                waitingEnemyPool[i].transform.localPosition = pos;
                // Passing true lets the item apply its waiting-enemy tints.
                waitingEnemyPool[i].updateUnit(unit, true);
            }

            if (waitingEnemyPool.size > waitingEnemyList.size)
            {
                while (waitingEnemyPool.size > waitingEnemyList.size)
                {
                    Destroy(waitingEnemyPool.Pop().gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Each maker loads its prefab, adds it as a child of this object and returns its
    /// StageMinimapItem.
    /// </summary>
    StageMinimapItem makeMine()
    {
        return NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Battle(test)/stageminimapmine") as GameObject).GetComponent<StageMinimapItem>();
    }

    StageMinimapItem makeEnemy()
    {
        return NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Battle(test)/stageminimapenemy") as GameObject).GetComponent<StageMinimapItem>();
    }

    StageMinimapItem makeWaitingEnemy()
    {
        return NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Battle(test)/stageminimapwaitingenemy") as GameObject).GetComponent<StageMinimapItem>();
    }
}
