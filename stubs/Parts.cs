// Stand-in for the Unity engine: plain versions of the engine parts that src/ uses (physics, navigation,
// camera, animator, audio, particles, lights, renderers, assets and WWW), each doing its plain work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Raycast tests colliders by their axis-aligned bounds only, so a BoxCollider's size and
	/// center are used but its rotation is not, and the hit distance is not reported; Unity tests
	/// each collider's real shape.
	/// </summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			var ray = new Ray(origin, direction);
			float distance;
			return Engine.objects.Where(o => o.activeInHierarchy && ((1 << o.layer) & layerMask) != 0)
				.SelectMany(o => o.components.OfType<Collider>())
				.Any(c => c.enabled && c.bounds.IntersectRay(ray, out distance) && distance <= maxDistance);
		}

		// The physics step: bodies fall and move by their velocity; agents move along their paths.
		internal static void Simulate(float dt)
		{
			foreach (var go in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
			{
				var rb = go.GetComponent<Rigidbody>();
				if (rb != null && !rb.isKinematic)
				{
					if (rb.useGravity) rb.velocity += gravity * dt;
					rb.position += rb.velocity * dt;
				}
				var agent = go.GetComponent<NavMeshAgent>();
				if (agent != null && agent.enabled)
				{
					Vector3 to = agent.destination - agent.nextPosition;
					float step = agent.speed * dt;
					agent.nextPosition = to.magnitude <= step ? agent.destination : agent.nextPosition + to.normalized * step;
					if (agent.updatePosition) agent.transform.position = agent.nextPosition;
				}
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }

		// What the host hands to OnCollisionEnter/Stay: the other collider and the point of contact.
		public Collision(Collider other, Vector3 point)
		{
			collider = other;
			contacts = new[] { new ContactPoint { point = point } };
		}
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour
	{
		public bool updatePosition = true, updateRotation = true, hasPath;
		public float speed = 3.5f, angularSpeed = 120, acceleration = 8;
		public Vector3 nextPosition, destination;
		[NonSerialized] public NavMeshPath path = new NavMeshPath();

		void OnEnable() { nextPosition = transform.position; }

		// A straight path from the simulated position; a point that is not finite is off the navmesh.
		public bool SetDestination(Vector3 target)
		{
			if (float.IsNaN(target.x + target.y + target.z) || float.IsInfinity(target.x + target.y + target.z)) return false;
			destination = target;
			path.corners = new[] { nextPosition, target };
			hasPath = true;
			return true;
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	// The whole plane is walkable.
	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// This always succeeds with the source position and ignores maxDistance and areaMask;
		/// Unity gives false when no navmesh point lies within maxDistance.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				return Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = Screen.width / (float)Screen.height;
			var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public struct AnimatorStateInfo { }

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		// The state behaviours of the current state, given by the host as its controller would.
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			floats[name] = dampTime <= 0 ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
		}
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		/// <summary>
		/// The trigger is stored as a bool that stays true until set again; Unity resets a trigger
		/// once a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { bools[name] = true; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time, spatialBlend, minDistance = 1, maxDistance = 500;
		public bool isPlaying { get; private set; }
		[NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

		/// <summary>
		/// Playing never ends on its own here and time never advances; in Unity a clip that is not
		/// looping stops at its end.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		/// <summary>
		/// This only records the clip and ignores volumeScale; Unity plays it.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) { oneShots.Add(oneShot); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}

	public class ParticleSystem : Component
	{
		public int particleCount;
		/// <summary>
		/// The count here only grows; in Unity particles die at the end of their lifetime and
		/// particleCount falls.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class TextAsset : Object
	{
		public string text;
	}

	// A real HTTP GET of the address.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task request;
		public string text = "", error;

		public WWW(string url) { request = Get(url); }

		async Task Get(string url)
		{
			try
			{
				var response = await client.GetAsync(url, cancel.Token);
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}

		public bool isDone { get { return request.IsCompleted; } }
		public void Dispose() { cancel.Cancel(); }
	}
}
