/*
 * Pauses play while present: Awake saves the time scale and zeroes it, and close restores it and
 * destroys the object.
 */
using UnityEngine;

	public class GamePauseManager : MonoBehaviour {
		/// <summary>
		/// Saved in Awake so close can put back whatever scale was active before, not just 1.
		/// </summary>
		private float currentTimeScale;
		void Awake()
		{
			currentTimeScale = Time.timeScale;
			Time.timeScale = 0f;
		}
		
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		public void close()
		{
			Time.timeScale = currentTimeScale;
			GameObject.Destroy(gameObject);
		}
	}
