/*
 * Checks the key-and-door flow: Door builds an exit_door registered with Cached, with an animator,
 * three inactive key markers and a Door child with a skinned renderer; keys the player picks up
 * are counted on it, and a door with enough keys opens, switches objects, changes the player's
 * mode and moves the camera.
 */
using UnityEngine;
using Xunit;

public class DoorTests : SceneTest
{
	static DoorCollider Door()
	{
		var go = Make("exit_door");
		Add<Cached>(go);
		Add<Animator>(go);
		var keys = new Transform[3];
		for (int i = 0; i < 3; i++) keys[i] = Make("Key" + i, 0, go.transform).transform;
		var model = Make("Door", 0, go.transform);
		Add<SkinnedMeshRenderer>(model);
		model.SetActive(true);
		var door = Add<DoorCollider>(go, d => { d.keys = keys; d.keySound = clip; });
		go.SetActive(true);
		return door;
	}

	[Fact]
	public void AKeyIsCountedOnTheDoorWhichShowsItAndStaysLocked()
	{
		var subtitle = Subtitles();
		var touch = new Collision(Player(Vector3.zero).GetComponent<Collider>(), Vector3.zero);
		var door = Door();
		var key = Make("Key");
		Add<KeyPickup>(key, k => k.pickupSound = clip);
		key.SetActive(true);

		key.SendMessage("OnCollisionEnter", touch);
		Engine.Step(0.02f);
		// One step after the player touches the key, the door counts it, the subtitle reports it
		// and the key object is destroyed.
		Assert.Equal(1, door.keysFound);
		Assert.Equal("You now have 1 key.", subtitle.text);
		Assert.False(key);

		door.SendMessage("OnCollisionEnter", touch);
		// Touching the door shows one marker per key found: only the first of three.
		Assert.True(door.keys[0].gameObject.activeSelf);
		Assert.False(door.keys[1].gameObject.activeSelf);
		Run(2.5f);
		// After 2.5 s the subtitle asks for 3 − 1 = 2 more keys; a second touch then queues no
		// message.
		Assert.Equal("Locked! Find 2 more keys to open.", subtitle.text);
		door.SendMessage("OnCollisionEnter", touch);
		Assert.Empty(DisplayMessage.instance.messages);
		Assert.False(door.opened);
	}

	[Fact]
	public void WithEnoughKeysTheDoorOpensAndTheCameraMovesOver()
	{
		Subtitles();
		var reticle = Make("Reticle");
		Add<Cached>(reticle);
		reticle.SetActive(true);
		ToasterSpecialController toaster = null;
		var player = Player(Vector3.zero, go => toaster = Toaster(go));
		var cameraObject = Make("Camera");
		var camera = Add<Camera>(cameraObject);
		var follow = Add<FollowCam>(cameraObject, f => f.target = player.transform);
		cameraObject.SetActive(true);
		var shown = Make("Shown");
		var hidden = Make("Hidden");
		hidden.SetActive(true);
		var glowless = new Material();
		var door = Door();
		// With keysFound at 3, one touch opens the door and brings every effect checked below.
		door.keysFound = 3;
		door.toActiveOnOpen = new[] { shown };
		door.toDeactivateOnOpen = new[] { hidden };
		door.mainCamera = camera;
		door.newCameraOffsetClose = new Vector3(0, 5, -5);
		door.newCameraAngle = new Vector3(30, 0, 0);
		door.doorNonGlowMaterial = glowless;

		door.SendMessage("OnCollisionEnter", new Collision(player.GetComponent<Collider>(), Vector3.zero));
		Assert.True(door.opened);
		Assert.True(shown.activeSelf && !hidden.activeSelf && !reticle.activeSelf);
		Assert.True(player.dreamMode);
		Assert.Equal(10000, toaster.fireInterval);
		Assert.True(door.GetComponent<Animator>().GetBool("open"));
		// The Door child is found by name, and its renderer now holds the non-glow material.
		Assert.Same(glowless, door.transform.FindChild("Door").GetComponent<SkinnedMeshRenderer>().sharedMaterial);

		Run(7);
		// The camera change is delayed: at 7 s zoomInOffset still differs, and by 8.1 s it equals
		// newCameraOffsetClose, with the camera pitched 30 degrees about x.
		Assert.NotEqual(door.newCameraOffsetClose, follow.zoomInOffset);
		Run(1.1f);
		Assert.Equal(door.newCameraOffsetClose.ToString(), follow.zoomInOffset.ToString());
		Assert.Equal((Quaternion.Euler(30, 0, 0) * Vector3.forward).ToString(), (camera.transform.rotation * Vector3.forward).ToString());
	}
}
