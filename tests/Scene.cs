using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and builds its objects as a level's scene holds them:
// inactive while their components are added and set, then switched on.
public abstract class SceneTest
{
	protected SceneTest() { Engine.Reset(); }

	protected static GameObject Make(string name, int layer = 0, Transform parent = null)
	{
		var go = new GameObject(name) { layer = layer };
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		var c = go.AddComponent<T>();
		if (setup != null) setup(c);
		return c;
	}

	protected static readonly AudioClip clip = new AudioClip { length = 1 };

	protected static void Run(float seconds, float dt = 0.02f)
	{
		for (float t = 0; t < seconds - 1e-4f; t += dt) Engine.Step(dt);
	}

	// The camera above the origin looking straight down: the mouse right of centre points to +x, above it to +z.
	protected static Camera MainCamera(Transform follow = null)
	{
		var go = Make("Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 10, 0);
		go.transform.rotation = Quaternion.Euler(90, 0, 0);
		var camera = Add<Camera>(go);
		if (follow != null) Add<FollowCam>(go, f => f.target = follow);
		go.SetActive(true);
		return camera;
	}

	protected static PlayerController Player(Vector3 position, Action<GameObject> more = null)
	{
		var go = Make("Player", 8);
		go.transform.position = position;
		Add<BoxCollider>(go);
		Add<Rigidbody>(go, r => r.useGravity = false);
		Add<Animator>(go);
		Add<LayerCached>(go);
		Add<Damageable>(go, d => d.hardBloodParticleSystem = Add<ParticleSystem>(go));
		var controller = Add<PlayerController>(go, p => p.groundLayerMask = 1);
		if (more != null) more(go);
		go.SetActive(true);
		return controller;
	}

	protected static Text Subtitles()
	{
		var go = Make("Subtitle");
		Add<Cached>(go);
		var text = Add<Text>(go);
		Add<DisplayMessage>(go);
		go.SetActive(true);
		return text;
	}

	// The toaster on a player being built, with its toast prefab (kept inactive, as an asset) and anchors.
	protected static ToasterSpecialController Toaster(GameObject player)
	{
		var toast = Make("Toast");
		Add<BoxCollider>(toast);
		Add<Renderer>(toast);
		Add<AudioSource>(toast);
		Add<Rigidbody>(toast);
		Add<RecycleAfterDuration>(toast);
		Add<PlayOnEnable>(toast);
		var light = Make("ToastLight", 0, toast.transform);
		Add<Light>(light);
		Add<LightFade>(light);
		light.SetActive(true);
		Make("Fire", 0, toast.transform).SetActive(true);
		return Add<ToasterSpecialController>(player, t =>
		{
			t.toastPrefab = toast.transform;
			t.toastInSlot = new Transform[2];
			t.toastSlotAnchor = new[] { Anchor(player, 1), Anchor(player, 1) };
			t.toastFireAnchor = new[] { Anchor(player, 2), Anchor(player, 2) };
		});
	}

	static Transform Anchor(GameObject player, float height)
	{
		var anchor = Make("Anchor", 0, player.transform);
		anchor.transform.localPosition = new Vector3(0, height, 0);
		anchor.SetActive(true);
		return anchor.transform;
	}
}
