// The start: does the engine's part. It builds the objects as the level's scene holds them, then runs the
// frame loop at 60 steps a second with a fixed sequence of input and touches, printing what shows.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	// Like a scene's object: built inactive, its components added and set, then switched on.
	static GameObject Make(string name, Vector3 position, Transform parent = null, int layer = 0)
	{
		var go = new GameObject(name) { layer = layer };
		// While the object is inactive, AddComponent holds back Awake and OnEnable until
		// SetActive(true), so they run only after every field below has been set.
		go.SetActive(false);
		// Parenting comes before the position, so the position is read as a world position even
		// for children: Slot0 under the player at the origin lands at (-0.5, 1, 0) in world space.
		go.transform.SetParent(parent);
		go.transform.position = position;
		return go;
	}

	static void Main()
	{
		var clip = new AudioClip { name = "sound", length = 1 };

		var ground = Make("Ground", new Vector3(0, -0.5f, 0));
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		var blood = Make("Blood", Vector3.zero);
		blood.AddComponent<Cached>();
		blood.AddComponent<ParticleSystem>();
		var canvas = Make("Canvas", Vector3.zero);
		canvas.AddComponent<DisplayMessage>();
		canvas.AddComponent<Pauser>();
		var subtitle = Make("Subtitle", Vector3.zero, canvas.transform);
		subtitle.AddComponent<Cached>();
		var subtitleText = subtitle.AddComponent<Text>();
		var reticle = Make("Reticle", Vector3.zero);
		reticle.AddComponent<Cached>();
		var crosshair = Make("Crosshair", Vector3.zero, reticle.transform);
		// Crosshair is active itself but stays off in the hierarchy while Reticle is inactive; it
		// runs only once its parent is switched on.
		crosshair.SetActive(true);
		reticle.AddComponent<ProjectToMousePosition>().target = crosshair.transform;

		// The toast prefab: kept inactive, as an asset is.
		var toast = Make("Toast", Vector3.zero);
		toast.AddComponent<BoxCollider>();
		toast.AddComponent<Renderer>();
		toast.AddComponent<AudioSource>().clip = clip;
		toast.AddComponent<Rigidbody>();
		toast.AddComponent<RecycleAfterDuration>();
		toast.AddComponent<PlayOnEnable>();
		var toastLight = Make("ToastLight", Vector3.zero, toast.transform);
		toastLight.AddComponent<Light>();
		toastLight.AddComponent<LightFade>();
		// The children are switched on under the inactive prefab, so copies carry them as active
		// and they run as soon as a copy is switched on.
		toastLight.SetActive(true);
		Make("Fire", Vector3.zero, toast.transform).SetActive(true);

		// The player. The stand-in has no ground collisions, so the body does not fall.
		var player = Make("Player", Vector3.zero, null, 8);
		player.AddComponent<BoxCollider>();
		var body = player.AddComponent<Rigidbody>();
		body.useGravity = false;
		player.AddComponent<Animator>();
		var damageable = player.AddComponent<Damageable>();
		damageable.bloodParticleSystemName = "Blood";
		player.AddComponent<LayerCached>();
		var controller = player.AddComponent<PlayerController>();
		// Disabled while the player is still inactive, so no OnDisable is called; the menu script
		// is handed this controller below.
		controller.enabled = false;
		// Mask 1 is bit 0, which selects layer 0, the ground's layer; the player itself sits on
		// layer 8 (bit 256), so it is left out.
		controller.groundLayerMask = 1;
		damageable.deathEvent.AddListener(controller.Die);
		var toaster = player.AddComponent<ToasterSpecialController>();
		toaster.toastPrefab = toast.transform;
		// Both entries start as null and nothing here fills them, so the toast the loop reads from
		// slot 0 at frame 150 has to be one the toaster put there.
		toaster.toastInSlot = new Transform[2];
		toaster.toastSlotAnchor = new Transform[2];
		toaster.toastFireAnchor = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			// i - 0.5 gives x = -0.5 and 0.5, one slot on each side of the player; each muzzle
			// sits 0.5 higher and 0.5 further ahead than its slot.
			toaster.toastSlotAnchor[i] = Make("Slot" + i, new Vector3(i - 0.5f, 1, 0), player.transform).transform;
			toaster.toastFireAnchor[i] = Make("Muzzle" + i, new Vector3(i - 0.5f, 1.5f, 0.5f), player.transform).transform;
			toaster.toastSlotAnchor[i].gameObject.SetActive(true);
			toaster.toastFireAnchor[i].gameObject.SetActive(true);
		}

		// The camera starts at exactly the zoom-in offset from the player at the origin.
		var camera = Make("Main Camera", new Vector3(0, 10, -8));
		camera.tag = "MainCamera";
		// A pitch of 50 degrees about x tilts the camera down toward the player.
		camera.transform.rotation = Quaternion.Euler(50, 0, 0);
		var mainCamera = camera.AddComponent<Camera>();
		var follow = camera.AddComponent<FollowCam>();
		follow.target = player.transform;
		follow.zoomInOffset = new Vector3(0, 10, -8);
		follow.zoomOutOffset = new Vector3(0, 14, -11);

		var key = Make("Key", new Vector3(0, 0, 8));
		key.AddComponent<BoxCollider>();
		key.AddComponent<KeyPickup>().pickupSound = clip;
		var door = Make("exit_door", new Vector3(0, 0, 12));
		door.AddComponent<Cached>();
		door.AddComponent<BoxCollider>();
		door.AddComponent<Animator>();
		var doorCollider = door.AddComponent<DoorCollider>();
		doorCollider.mainCamera = mainCamera;
		doorCollider.keySound = clip;
		doorCollider.keys = new Transform[3];
		// DoorKey0 to DoorKey2 sit at x = -1, 0 and 1, two units up, and are never switched on
		// here, so they stay inactive when the door is switched on.
		for (int i = 0; i < 3; i++) doorCollider.keys[i] = Make("DoorKey" + i, new Vector3(i - 1, 2, 12), door.transform).transform;
		Make("Door", new Vector3(0, 0, 12), door.transform).AddComponent<SkinnedMeshRenderer>();
		// FindChild matches the child by name, here the Door made just above, and switches that
		// mesh child on while the door is still inactive.
		door.transform.FindChild("Door").gameObject.SetActive(true);

		var title = Make("Title", Vector3.zero);
		title.AddComponent<Text>().text = "Press any key";
		var menu = Make("Menu", Vector3.zero);
		var menuScript = menu.AddComponent<MenuScript>();
		menuScript.playerController = controller;
		menuScript.disablers = new[] { title };
		// Reticle is left out of the list below and is only handed to the menu script here.
		menuScript.enablers = new[] { reticle };

		// Switching these on in this order runs each object's Awake and OnEnable now, together
		// with those of children already active; the toast prefab and Reticle stay off, and Start
		// waits for the first Step.
		foreach (var go in new[] { ground, blood, canvas, subtitle, player, camera, key, door, title, menu }) go.SetActive(true);

		// x = 512 is the middle of the 1024-pixel screen width.
		Input.mousePosition = new Vector3(512, 500, 0);
		Transform firstToast = null;
		bool menuOpen = true, toastOut = false;
		string shown = "";
		// The loop runs until something calls Application.Quit; frames count from 1, so t = frame
		// / 60 is the time at the end of that frame's Step.
		for (int frame = 1; !Application.hasQuit; frame++)
		{
			float t = frame / 60f;
			// Pressed at frame 30 (t = 0.5 s); the press is cleared at the end of that Step, so it
			// counts for one frame only.
			if (frame == 30) Input.PressKey(KeyCode.Return);
			// Forward input holds for 1 < t <= 2, which is frames 61 to 120, one second in all.
			Input.SetAxis("Vertical", t > 1 && t <= 2 ? 1 : 0);
			// This is set every frame, so Fire1 is held on frame 150 only (t = 2.5 s) and released
			// on frame 151.
			Input.SetButton("Fire1", frame == 150);
			// Read before the Step, so it holds the toast sitting in slot 0 just as the shot
			// begins.
			if (frame == 150) firstToast = toaster.toastInSlot[0];
			// Collisions reach the key (frame 210, t = 3.5 s) and the door (frame 240, t = 4 s) as
			// messages sent by hand, with the player's collider as the other party.
			if (frame == 210) key.SendMessage("OnCollisionEnter", new Collision(player.GetComponent<Collider>(), key.transform.position));
			if (frame == 240) door.SendMessage("OnCollisionEnter", new Collision(player.GetComponent<Collider>(), door.transform.position));
			// Escape is pressed at frame 480, t = 8 s.
			if (frame == 480) Input.PressKey(KeyCode.Escape);

			Engine.Step(1 / 60f);

			// !menu turns true once the menu object has been destroyed, because a destroyed Object
			// counts as null.
			if (menuOpen && !menu) { menuOpen = false; Console.WriteLine("The menu closes; the player can move."); }
			// The toast counts as out once it no longer has a parent.
			if (!toastOut && firstToast != null && firstToast.parent == null)
			{
				toastOut = true;
				Console.WriteLine("A toast leaves the toaster at " + firstToast.position + " with velocity " + firstToast.GetComponent<Rigidbody>().velocity);
			}
			// A subtitle is printed only when it changes, so each one shows once.
			if (subtitleText.text != shown) { shown = subtitleText.text; Console.WriteLine("Subtitle: " + shown); }
			// Every 60 frames, once per simulated second.
			if (frame % 60 == 0) Console.WriteLine("t=" + (frame / 60) + "s player at " + player.transform.position);
		}
		Console.WriteLine("Quit.");
	}
}
