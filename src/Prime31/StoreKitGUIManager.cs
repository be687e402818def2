/*
 * Declares a MonoBehaviourGUI subclass whose only member is an empty constructor.
 */
using UnityEngine;

namespace Prime31
{
	public class StoreKitGUIManager : MonoBehaviourGUI
	{
		public StoreKitGUIManager()
		{
		}
		
	}
}
