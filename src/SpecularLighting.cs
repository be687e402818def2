using UnityEngine;

// This script applies the forward direction of the transform assigned to "specularLight"
// to the shared material of the water.
// If you do not need a specular lighting direction for water,
// remove this script from the water root gameobject.
[ExecuteInEditMode]
[RequireComponent(typeof(WaterBase))]
public class SpecularLighting : MonoBehaviour
{
    public Transform specularLight;
    private WaterBase waterBase;

    public void Start()
    {
        waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
    }

    public void Update()
    {
        // Fetched again when missing, so Update still works if Start has not set the reference
        // yet.
        if (!waterBase)
        {
            waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
        }
        if (specularLight && waterBase.sharedMaterial)
        {
            // Written to the shared material, so every object using that material gets the same
            // light direction.
            waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
        }
    }
}
