/*
 * Drives the level-scripting behaviours, one per test: timed toggles and sequences, enter and exit
 * triggers, the wake-up scene, skybox and light changes, splashes and a random animator drift,
 * checking active flags, physics values, particle counts and one-shot audio objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelScriptingTests : SceneTest
{
	[Fact]
	public void IntervalToggleSwitchesTargetsOffAndOn()
	{
		var target = Make("Target");
		target.SetActive(true);
		var toggler = Make("Toggler");
		Add<IntervalToggle>(toggler, t => { t.targets = new[] { target }; t.intervalOff = 1; t.intervalOn = 2; });
		toggler.SetActive(true);

		Run(0.1f);
		// With intervalOff 1 and intervalOn 2, the target is off within 0.1 s, on again by 1.1 s
		// and off again by 3.1 s.
		Assert.False(target.activeSelf);
		Run(1f);
		Assert.True(target.activeSelf);
		Run(2f);
		Assert.False(target.activeSelf);
	}

	[Fact]
	public void TriggersSwitchObjectsOnEnterAndExitAndDeactivateVisitorsOnTheMask()
	{
		var a = Make("A");
		var b = Make("B");
		b.SetActive(true);
		var go = Make("Trigger");
		Add<ActivatorTrigger>(go, t => { t.activationsOnEnter = t.deactivationsOnExit = new[] { a }; t.deactivationsOnEnter = new[] { b }; });
		Add<DeactivatorTrigger>(go, t => t.layerMask = 1 << 4);
		go.SetActive(true);
		var visitors = new[] { Make("In", 4), Make("Out", 3) };
		foreach (var v in visitors) { Add<BoxCollider>(v); v.SetActive(true); go.SendMessage("OnTriggerEnter", v.GetComponent<Collider>()); }

		// Both visitors switch a on and b off, but only the layer-4 one, inside the
		// DeactivatorTrigger's mask 1 << 4, is itself deactivated.
		Assert.True(a.activeSelf && !b.activeSelf && !visitors[0].activeSelf && visitors[1].activeSelf);
		go.SendMessage("OnTriggerExit", visitors[1].GetComponent<Collider>());
		// The exit of the layer-3 visitor, outside that mask, still turns a off.
		Assert.False(a.activeSelf);
	}

	[Fact]
	public void SequenceRunsItsStepsInTurnAndBackwardsWrapsToTheLast()
	{
		var targets = new[] { Make("0"), Make("1"), Make("2") };
		var go = Make("Sequence");
		var sequence = Add<IntervalSequence>(go, s =>
		{
			s.backwards = true;
			s.steps = new SequenceStep[3];
			for (int i = 0; i < 3; i++) s.steps[i] = new SequenceStep { targets = new[] { targets[i] }, duration = 1 };
		});
		go.SetActive(true);
		Engine.Step(0.02f);
		Assert.True(targets[0].activeSelf);
		Run(1.02f);
		// Going backwards from step 0 wraps to the last step, 2; after switching to forwards, step
		// 2 wraps on to 0.
		Assert.Equal(2, sequence.stepNumber);
		Assert.True(targets[2].activeSelf && !targets[0].activeSelf);
		sequence.backwards = false;
		Run(1.02f);
		Assert.Equal(0, sequence.stepNumber);
	}

	[Fact]
	public void WakingUpLightensGravityThenRingsTheAlarmAndFadesToBlack()
	{
		Subtitles();
		var player = Player(Vector3.zero);
		MainCamera(player.transform);
		var rb = player.GetComponent<Rigidbody>();
		rb.velocity = new Vector3(0, -10, 0);
		var fade = Make("Fade");
		var image = Add<Image>(fade);
		var escape = Make("Escape");
		var go = Make("Bed");
		Add<WakeUpTrigger>(go, w => { w.alarmSound = clip; w.fadeToBlack = image; w.escapeToQuit = Add<Text>(escape); });
		go.SetActive(true);

		go.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// Entering the bed sets gravity to (0, -2, 0), cuts the fall speed from -10 to -1 and sets
		// the main camera's FollowCam yLerpRate to 10; one step later the player moves forward.
		Assert.Equal(new Vector3(0, -2, 0), Physics.gravity);
		Assert.Equal(-1, rb.velocity.y);
		Assert.Equal(10, Camera.main.GetComponent<FollowCam>().yLerpRate);
		Engine.Step(0.1f);
		Assert.True(rb.velocity.z > 0);
		Run(18, 0.1f);
		// The alarm shows as the One shot audio object that PlayClipAtPoint creates.
		Assert.NotNull(GameObject.Find("One shot audio"));
		Run(7.3f, 0.1f);
		Assert.Equal(new Vector3(0, -100, 0), Physics.gravity);
		// After 25.4 s in all, gravity is -100 and the fade and quit text are shown; image.alpha
		// holds the target of the last CrossFadeAlpha, 1.
		Assert.True(fade.activeSelf && escape.activeSelf && image.alpha == 1);
	}

	[Fact]
	public void SkyboxIsSetAndTheLightFadesWithFlicker()
	{
		var sky = new Material();
		var go = Make("Lamp");
		var light = Add<Light>(go);
		Add<LightFade>(go, f => f.fadeRate = 1);
		Add<LightingChanger>(go, c => c.skybox = sky);
		go.SetActive(true);
		Engine.Step(0.5f);
		Assert.Same(sky, RenderSettings.skybox);
		// With fadeRate 1, half a second leaves about 0.5, and the range allows for flicker; by
		// 1.5 s the light is out.
		Assert.InRange(light.intensity, 0.33f, 0.69f);
		Run(1, 0.5f);
		Assert.Equal(0, light.intensity);
	}

	[Fact]
	public void SplashesWhereVisitorsOnTheMaskEnterAndStay()
	{
		var splash = Make("Splash");
		Add<Cached>(splash);
		var particles = Add<ParticleSystem>(splash);
		splash.SetActive(true);
		var water = Make("Water");
		Add<SplashTrigger>(water, s =>
		{
			s.layerMask = 1 << 4;
			s.splashParticleSystemName = "Splash";
			s.splashEnterParticleCount = 10;
			s.continuingSplashRate = 5;
			s.splashSounds = new[] { clip };
		});
		water.SetActive(true);
		var swimmer = Make("Swimmer", 4);
		swimmer.transform.position = new Vector3(3, 0, 0);
		var collider = Add<BoxCollider>(swimmer);
		swimmer.SetActive(true);
		Engine.Step(0.1f);

		water.SendMessage("OnTriggerEnter", collider);
		// Entry emits splashEnterParticleCount, 10, at once and moves the Cached Splash object to
		// the swimmer at (3, 0, 0).
		Assert.Equal(10, particles.particleCount);
		Assert.Equal(swimmer.transform.position, splash.transform.position);
		Assert.NotNull(GameObject.Find("One shot audio"));
		for (int i = 0; i < 11; i++) { water.SendMessage("OnTriggerStay", collider); Engine.Step(0.1f); }
		// About 1.1 s of stays at continuingSplashRate 5 adds 4 or 5 more, and the one-shot audio
		// object has been destroyed once its clip's length passed.
		Assert.InRange(particles.particleCount, 14, 15);
		Assert.Null(GameObject.Find("One shot audio"));
	}

	[Fact]
	public void AnimatorFloatDriftsTowardRandomValues()
	{
		var go = Make("Body");
		var animator = Add<Animator>(go);
		animator.behaviours.Add(new RandomBehaviour { minInterval = 0.5f, maxInterval = 0.5f });
		go.SetActive(true);
		float last = 0, total = 0;
		for (int i = 0; i < 200; i++, Engine.Step(0.02f))
		{
			float value = animator.GetFloat("tiltX"), change = System.Math.Abs(value - last);
			// tiltX stays within [-1, 1] and moves less than 0.09 per 0.02 s step, yet over 4 s it
			// changes by more than 0.5 in total, so it drifts rather than jumps.
			Assert.True(value >= -1 && value <= 1 && change < 0.09f);
			total += change;
			last = value;
		}
		Assert.True(total > 0.5f);
	}
}
