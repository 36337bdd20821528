/*
 * Builds small scenes for the follow camera, the mouse projection, the kept offset and the frame
 * counter, advances the engine and checks the positions, cursor and text they leave.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests : SceneTest
{
	[Fact]
	public void CameraZoomsOutWithTheTargetsSpeedAndEasesItsHeight()
	{
		var target = Make("Target");
		target.SetActive(true);
		var go = Make("Camera");
		Add<FollowCam>(go, f => { f.target = target.transform; f.zoom = 0; f.zoomLerpRate = 100; f.zoomInOffset = new Vector3(0, 5, -5); f.zoomOutOffset = new Vector3(0, 10, -10); });
		go.SetActive(true);

		Run(0.5f);
		// The target is still at the origin, so the camera has reached zoomInOffset's z of -5,
		// while its height is still easing toward 5.
		Assert.Equal(-5, go.transform.position.z, 3);
		Assert.InRange(go.transform.position.y, 1, 4);
		// Twenty-five 0.02 s steps of 0.2 move the target 5 units in 0.5 s, a speed of 10; with
		// zoomLerpRate 100 the camera then sits zoomOutOffset's 10 behind.
		for (int i = 0; i < 25; i++) { target.transform.position += Vector3.forward * 0.2f; Engine.Step(0.02f); }
		Assert.Equal(target.transform.position.z - 10, go.transform.position.z, 3);
	}

	[Fact]
	public void ReticleSitsAboveTheMousePointAndAnotherObjectKeepsItsOffset()
	{
		MainCamera();
		var marker = Make("Marker");
		marker.SetActive(true);
		var reticle = Make("Reticle");
		reticle.transform.position = new Vector3(0, 2, 0);
		Add<ProjectToMousePosition>(reticle, p => p.target = marker.transform);
		reticle.SetActive(true);
		var follower = Make("Follower");
		Add<MaintainOffset>(follower, m => { m.target = marker.transform; m.offset = Vector3.up; });
		follower.SetActive(true);
		Input.mousePosition = new Vector3(512, 384, 0);

		Run(0.1f);
		// Compared as strings, so only printed digits must match: the marker is at height 2.5 and
		// the follower is 1 above it.
		Assert.Equal(new Vector3(0, 2.5f, 0).ToString(), marker.transform.position.ToString());
		Assert.Equal(new Vector3(0, 3.5f, 0).ToString(), follower.transform.position.ToString());
		Assert.False(Cursor.visible);
	}

	[Fact]
	public void FrameCounterShowsTheRateEachIntervalAndItsKeyTogglesIt()
	{
		var go = Make("Fps");
		var text = Add<Text>(go);
		Add<FPS2>(go, f => f.toggleKey = KeyCode.F1);
		go.SetActive(true);
		Run(0.75f, 0.25f);
		Assert.Equal("FPS 6.0", text.text);
		Input.PressKey(KeyCode.F1);
		Engine.Step(0.25f);
		// Each F1 press flips the Text's enabled flag by the next step.
		Assert.False(text.enabled);
		Input.PressKey(KeyCode.F1);
		Engine.Step(0.25f);
		Assert.True(text.enabled);
	}
}
