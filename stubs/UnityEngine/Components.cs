// Engine stand-in: built-in components that keep the state their callers set and read; no rendering, physics or sound.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		// Where the ray enters the box (in its object's space) within maxDistance; a ray that starts inside hits where it starts.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float near = 0f, far = maxDistance;
			if (!Slab(o.x, d.x, lo.x, hi.x, ref near, ref far) || !Slab(o.y, d.y, lo.y, hi.y, ref near, ref far) || !Slab(o.z, d.z, lo.z, hi.z, ref near, ref far)) return false;
			hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * near };
			return true;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far) {
			if (d == 0f) return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			near = System.Math.Max(near, System.Math.Min(a, b));
			far = System.Math.Min(far, System.Math.Max(a, b));
			return near <= far;
		}
	}

	public class Renderer : Component {
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class LineRenderer : Renderer {
		Vector3[] points = new Vector3[0];
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetWidth(float start, float end) { }
	}

	public class MeshFilter : Component {
		public Mesh mesh { get; set; } = new Mesh();
	}

	// Particles are not simulated: the system keeps its settings and the particles set on it, and plays on, as nothing stops it.
	public class ParticleSystem : Component {
		Particle[] particles = new Particle[0];

		public struct Particle {
			public Color32 color { get; set; }
		}

		public float playbackSpeed { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float duration { get; set; } = 5f;
		public int particleCount { get { return particles.Length; } }
		public bool isStopped { get { return false; } }
		public void Play() { }
		public int GetParticles(Particle[] buffer) {
			int n = System.Math.Min(buffer.Length, particles.Length);
			System.Array.Copy(particles, buffer, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size) {
			particles = new Particle[System.Math.Min(size, buffer.Length)];
			System.Array.Copy(buffer, particles, particles.Length);
		}
	}

	public class Camera : Behaviour {
		// The camera that is rendering now: none, as nothing is rendered.
		public static Camera current { get { return null; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		// Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
		public Ray ScreenPointToRay(Vector3 position) {
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 local = new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, nearClipPlane);
			return new Ray(transform.TransformPoint(local), transform.forward);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 local = transform.InverseTransformPoint(position);
			return new Vector3(local.x / unit + Screen.width / 2f, local.y / unit + Screen.height / 2f, local.z);
		}
	}

	// Plays nothing: Play only marks it playing.
	public class AudioSource : Behaviour {
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	// Animations are not played.
	public class Animation : Behaviour {
		public bool Play(string animation) { return true; }
		public void PlayQueued(string animation) { }
	}

	public class Animator : Behaviour {
		public float speed { get; set; } = 1f;
	}
}
