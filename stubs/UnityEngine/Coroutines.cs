// Engine stand-in: what a coroutine can yield.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int yieldTick;
		internal float until;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Done one frame after it starts; the stand-in loads nothing in the background.
	public class AsyncOperation : YieldInstruction {
		internal int startFrame = Time.frameCount;
		public bool isDone { get { return Time.frameCount > startFrame; } }
	}

	public class ResourceRequest : AsyncOperation {
		internal Object loaded;
		public Object asset { get { return loaded; } }
	}

	public class AssetBundleRequest : AsyncOperation {
		internal Object loaded;
		public Object asset { get { return loaded; } }
	}
}
