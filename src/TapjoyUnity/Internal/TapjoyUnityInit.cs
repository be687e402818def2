/*
 * Installs the Android API binding when this component awakes.
 */
using UnityEngine;
using TapjoyUnity;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        void Awake()
        {
			ApiBindingAndroid.Install();    	
        }
    }
}
