/*
 * Hands each water tile's render event to the reflection and water components. They are taken from
 * the parent object, or from this object when it has no parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
    public PlanarReflection reflection;
    public WaterBase waterBase;

    public void Start()
    {
        AcquireComponents();
    }

    void AcquireComponents()
    {
        // Components already set in the Inspector are kept; the lookup fills in only those left
        // empty.
        if (!reflection)
        {
            if (transform.parent)
            {
                reflection = (PlanarReflection)transform.parent.GetComponent(typeof(PlanarReflection));
            }
            else
            {
                reflection = (PlanarReflection)transform.GetComponent(typeof(PlanarReflection));
            }
        }

        if (!waterBase)
        {
            if (transform.parent)
            {
                waterBase = (WaterBase)transform.parent.GetComponent(typeof(WaterBase));
            }
            else
            {
                waterBase = (WaterBase)transform.GetComponent(typeof(WaterBase));
            }
        }
    }

    /// <summary>
    /// Each camera about to draw this tile is passed on with the tile; a component that was never
    /// found is skipped.
    /// </summary>
    public void OnWillRenderObject()
    {
        if (reflection)
        {
            reflection.WaterTileBeingRendered(transform, Camera.current);
        }

        if (waterBase)
        {
            waterBase.WaterTileBeingRendered(transform, Camera.current);
        }
    }
}
