/*
 * Declares a MonoBehaviour component whose only member is an empty constructor.
 */
using UnityEngine;

namespace Prime31
{
	public class StoreKitEventListener : MonoBehaviour
	{

		public StoreKitEventListener()
		{

		}

	}

}
