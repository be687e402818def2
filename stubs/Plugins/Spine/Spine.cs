// Stand-in for the Spine runtime: animation tracks whose time runs with the frames and whose End events fire when an animation ends; with the skeleton data files missing, every animation lasts Animation.DefaultDuration.
using System;
using System.Collections.Generic;

namespace Spine {
	public class Animation {
		// Seconds that each animation lasts, as no skeleton data file gives its real length: env SPINE_ANIMATION_SECONDS,
		// else 2: later than the hit, shot and resume times that AttackModel defaults to (0.5 to 1 s), which fall inside an attack.
		public static float DefaultDuration = ReadDefaultDuration();

		public string name;
		public float duration;

		public Animation(string name, float duration) {
			this.name = name;
			this.duration = duration;
		}

		public string Name {
			get { return name; }
		}

		static float ReadDefaultDuration() {
			float seconds;
			string text = Environment.GetEnvironmentVariable("SPINE_ANIMATION_SECONDS");
			return text != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) ? seconds : 2f;
		}
	}

	public class ExposedList<T> : List<T> {
		public T[] Items {
			get { return ToArray(); }
		}
	}

	public class SkeletonData {
		public ExposedList<Animation> animations = new ExposedList<Animation>();

		public ExposedList<Animation> Animations {
			get { return animations; }
		}

		// The skeleton file is missing art, so this placeholder skeleton has every animation that is asked for.
		public Animation FindAnimation(string animationName) {
			Animation animation = animations.Find(a => a.name == animationName);
			if (animation == null) {
				animation = new Animation(animationName, Animation.DefaultDuration);
				animations.Add(animation);
			}
			return animation;
		}
	}

	public class Skeleton {
		public SkeletonData data;
		public float r = 1f, g = 1f, b = 1f, a = 1f;
		public string skinName;

		public Skeleton(SkeletonData data) {
			this.data = data;
		}

		public SkeletonData Data {
			get { return data; }
		}

		public float R {
			get { return r; }
			set { r = value; }
		}

		public float G {
			get { return g; }
			set { g = value; }
		}

		public float B {
			get { return b; }
			set { b = value; }
		}

		public float A {
			get { return a; }
			set { a = value; }
		}

		public void SetSkin(string skinName) {
			this.skinName = skinName;
		}
	}

	public class AnimationStateData {
		readonly SkeletonData skeletonData;

		public AnimationStateData(SkeletonData skeletonData) {
			this.skeletonData = skeletonData;
		}

		public SkeletonData SkeletonData {
			get { return skeletonData; }
		}
	}

	public class TrackEntry {
		public Animation animation;
		public bool loop;
		public float time;
		public float timeScale = 1f;
		public float endTime;
		// Seconds into the previous entry at which this queued entry starts.
		internal float startAt;
		internal bool ended;

		public event AnimationState.StartEndDelegate End;

		public float Time {
			get { return time; }
			set { time = value; }
		}

		public float TimeScale {
			get { return timeScale; }
			set { timeScale = value; }
		}

		public float EndTime {
			get { return endTime; }
			set { endTime = value; }
		}

		internal void OnEnd(AnimationState state, int trackIndex) {
			ended = true;
			if (End != null) {
				End(state, trackIndex);
			}
		}
	}

	public class AnimationState {
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);

		readonly AnimationStateData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<List<TrackEntry>> queues = new List<List<TrackEntry>>();
		float timeScale = 1f;

		public event StartEndDelegate End;

		public AnimationState(AnimationStateData data) {
			this.data = data;
		}

		public AnimationStateData Data {
			get { return data; }
		}

		public float TimeScale {
			get { return timeScale; }
			set { timeScale = value; }
		}

		public TrackEntry GetCurrent(int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		// Starts the animation at once; the entry it replaces ends.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			Grow(trackIndex);
			queues[trackIndex].Clear();
			TrackEntry entry = NewEntry(animationName, loop);
			TrackEntry previous = tracks[trackIndex];
			tracks[trackIndex] = entry;
			if (previous != null && !previous.ended) {
				EndEntry(previous, trackIndex);
			}
			return entry;
		}

		// Queues the animation after the last one on the track: a delay above 0 starts it that many seconds into the
		// previous entry, else it starts when the previous entry reaches its end plus the delay.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
			Grow(trackIndex);
			List<TrackEntry> queue = queues[trackIndex];
			TrackEntry last = queue.Count > 0 ? queue[queue.Count - 1] : tracks[trackIndex];
			if (last == null) {
				TrackEntry first = SetAnimation(trackIndex, animationName, loop);
				first.time = -Math.Max(delay, 0f);
				return first;
			}
			TrackEntry entry = NewEntry(animationName, loop);
			entry.startAt = delay > 0f ? delay : last.endTime + delay;
			queue.Add(entry);
			return entry;
		}

		public void ClearTracks() {
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry current = tracks[i];
				tracks[i] = null;
				queues[i].Clear();
				if (current != null && !current.ended) {
					EndEntry(current, i);
				}
			}
		}

		public void Update(float delta) {
			delta *= timeScale;
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry current = tracks[i];
				if (current == null) {
					continue;
				}
				current.time += delta * current.timeScale;
				List<TrackEntry> queue = queues[i];
				if (queue.Count > 0 && current.time >= queue[0].startAt) {
					if (!current.ended) {
						EndEntry(current, i);
					}
					// The next entry takes over unless an End handler has already set the track.
					if (tracks[i] == current && queue.Count > 0) {
						TrackEntry next = queue[0];
						queue.RemoveAt(0);
						next.time = current.time - next.startAt;
						tracks[i] = next;
					}
				} else if (!current.loop && !current.ended && current.time >= current.endTime) {
					// A finished animation stays on its track, holding its last pose, until another replaces it.
					EndEntry(current, i);
				}
			}
		}

		TrackEntry NewEntry(string animationName, bool loop) {
			TrackEntry entry = new TrackEntry();
			entry.animation = data.SkeletonData.FindAnimation(animationName);
			entry.loop = loop;
			entry.endTime = entry.animation.duration;
			return entry;
		}

		void EndEntry(TrackEntry entry, int trackIndex) {
			entry.OnEnd(this, trackIndex);
			if (End != null) {
				End(this, trackIndex);
			}
		}

		void Grow(int trackIndex) {
			while (tracks.Count <= trackIndex) {
				tracks.Add(null);
				queues.Add(new List<TrackEntry>());
			}
		}
	}
}

namespace Spine.Unity {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}

namespace SpineTest {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}
