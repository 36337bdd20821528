/*
 * Drives the player scripts through the simulated engine. Each test builds a scene with the
 * SceneTest helpers and sets keys, axes, buttons or the mouse position through Input. It then
 * advances time with Engine.Step or Run and checks the resulting objects. The tests cover the
 * start menu, movement and aiming, dream mode, death and respawn, checkpoint priorities, pausing
 * and cheat codes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : SceneTest
{
	[Fact]
	public void MenuClosesOnAnyKeyAndHandsOverToThePlayer()
	{
		MainCamera();
		// The controller starts disabled, so only the menu can be what switches it on.
		var player = Player(Vector3.zero, go => go.GetComponent<PlayerController>().enabled = false);
		var title = Make("Title");
		title.SetActive(true);
		var hud = Make("Hud");
		var menu = Make("Menu");
		// The menu is handed the player to enable, the title to switch off and the HUD to switch
		// on once a key is pressed.
		Add<MenuScript>(menu, m => { m.playerController = player; m.disablers = new[] { title }; m.enablers = new[] { hud }; });
		menu.SetActive(true);

		Input.PressKey(KeyCode.Space);
		// A single 0.02 s step after the key press must complete the whole handover.
		Engine.Step(0.02f);
		Assert.True(!title.activeSelf && hud.activeSelf && player.enabled);
		// Unity's bool conversion of a destroyed object is false, so this checks that the menu
		// object destroyed itself.
		Assert.False(menu);
	}

	[Fact]
	public void AxesMoveThePlayerWhileItTurnsToTheMouse()
	{
		MainCamera();
		var ground = Make("Ground");
		// A 100 by 100 box centred at y = -0.5 with height 1 puts its top face at y = 0, under the
		// player, so the grounded check can succeed.
		Add<BoxCollider>(ground, c => c.size = new Vector3(100, 1, 100));
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.SetActive(true);
		var player = Player(Vector3.zero);
		var rb = player.GetComponent<Rigidbody>();
		var anim = player.GetComponent<Animator>();
		// The camera looks straight down, so x = 900 lies right of centre and maps to +x; after
		// one second the player must face Vector3.right.
		Input.mousePosition = new Vector3(900, 384, 0);
		Run(1);
		// Comparing the formatted strings rounds both vectors, which tolerates tiny float errors.
		Assert.Equal(Vector3.right.ToString(), (player.transform.rotation * Vector3.forward).ToString());

		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		Run(0.3f);
		// Both axes at 1 give a diagonal, so x and z must match to 3 decimals, and a speed of
		// about 8 splits into roughly 5.66 on each axis.
		Assert.Equal(rb.velocity.x, rb.velocity.z, 3);
		Assert.InRange(rb.velocity.magnitude, 7.5f, 8.5f);
		// The player faces +x while moving along +x and +z, so the forward part is positive and
		// the +z part lies to the player's left, hence the negative strafe.
		Assert.True(anim.GetFloat("forward") > 4 && anim.GetFloat("strafe") < -4 && anim.GetBool("grounded"));

		Input.SetButton("Jump", true);
		Run(0.1f);
		// The jump sets an upward speed of exactly 10; the Player helper turns gravity off, so it
		// is still 10 a second later and the player is off the ground.
		Assert.Equal(10, rb.velocity.y);
		Run(1);
		Assert.Equal(10, rb.velocity.y);
		Assert.False(player.grounded);
	}

	[Fact]
	public void InDreamModeThePlayerTurnsToItsMovement()
	{
		MainCamera();
		var player = Player(Vector3.zero);
		// In dream mode the mouse still points to +x, but the backwards axis must win.
		player.dreamMode = true;
		Input.mousePosition = new Vector3(900, 384, 0);
		Input.SetAxis("Vertical", -1);

		Run(2);
		// After two seconds the facing must be within 0.05 of (0, 0, -1), the direction of
		// Vertical = -1.
		Assert.True((player.transform.rotation * Vector3.forward - new Vector3(0, 0, -1)).magnitude < 0.05f);
	}

	[Fact]
	public void DeathFadesOutAndRespawnsAtTheCheckpointUndamageableUntilTheFadeEnds()
	{
		MainCamera();
		var fader = Make("Fader");
		var image = Add<Image>(fader);
		var player = Player(Vector3.zero, go => go.GetComponent<PlayerController>().fader = image);
		var body = player.GetComponent<Damageable>();
		// The test wires the death event to Die itself, and the checks on dead rely on this
		// listener.
		body.deathEvent.AddListener(player.Die);
		var checkpoint = Make("Checkpoint");
		checkpoint.transform.position = new Vector3(5, 0, 5);
		Add<PlayerRespawnPoint>(checkpoint);
		checkpoint.SetActive(true);
		// Sending OnTriggerEnter with the player's collider makes the checkpoint register as the
		// player's respawn point, as if the player had walked into it.
		checkpoint.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());

		Engine.Step(0.02f);
		// Damage of 100 must be lethal, and the fader must already be fully opaque when the call
		// returns.
		body.Damage(100, Vector3.zero);
		Assert.True(player.dead);
		Assert.True(fader.activeSelf);
		Assert.Equal(1, image.alpha);
		// By 1.2 s the player is back at the checkpoint with full life but still protected; the
		// protection and the fader end only within the following 6 s.
		Run(1.2f);
		Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
		Assert.True(body.life == 100 && !body.canBeDamaged);
		Run(6);
		Assert.True(body.canBeDamaged && !fader.activeSelf);
	}

	[Fact]
	public void CheckpointIsTakenOnlyWithAStrictlyHigherPriorityAndThenShowsItsText()
	{
		var subtitle = Subtitles();
		var player = Player(Vector3.zero);
		PlayerRespawnPoint[] points = new PlayerRespawnPoint[3];
		// Checkpoint 0 wins with priority 1, checkpoint 1 ties it and checkpoint 2 is lower, so
		// neither later one may replace it.
		int[] priorities = { 1, 1, 0 };
		for (int i = 0; i < 3; i++)
		{
			var go = Make("Checkpoint" + i);
			points[i] = Add<PlayerRespawnPoint>(go, p => { p.respawnPriority = priorities[i]; p.text = "Checkpoint " + i; });
			go.SetActive(true);
			go.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		}

		Assert.Same(points[0], player.lastRespawnPoint);
		Run(0.1f);
		Assert.Equal("Checkpoint 0", subtitle.text);
		// The queue is empty once the first text shows, so the rejected checkpoints queued no
		// text.
		Assert.Empty(DisplayMessage.instance.messages);
	}

	[Fact]
	public void PTogglesThePauseAndEscapeQuits()
	{
		var go = Make("Pauser");
		Add<Pauser>(go);
		go.SetActive(true);
		var target = Make("Target").transform;
		target.position = new Vector3(0, 10, 0);
		// The camera follows a target at y = 10 so that the last check can see it move during the
		// Escape step.
		var camera = MainCamera(target).transform;
		Input.PressKey(KeyCode.P);
		Engine.Step(0.02f);
		// Time.time is read right after pausing so that a second of paused steps can be checked to
		// leave it unchanged.
		float paused = Time.time;
		Run(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(paused, Time.time);
		Input.PressKey(KeyCode.P);
		Run(0.1f);
		Assert.Equal(1, Time.timeScale);
		target.position = new Vector3(5, 10, 0);
		Input.PressKey(KeyCode.Escape);
		Engine.Step(0.02f);
		Assert.True(Application.hasQuit);
		// The target moved just before Escape, so the follow camera must catch up within that same
		// step.
		Assert.True(camera.position == target.position);
	}

	[Fact]
	public void BonusCodesTeleportToTheNextPointAndMakePlayersUndamageable()
	{
		// Two players check that the cheat reaches every player.
		var players = new[] { Player(Vector3.zero), Player(Vector3.zero) };
		var points = new[] { Make("Zone0").transform, Make("Zone1").transform };
		points[1].position = new Vector3(100, 0, 0);
		var go = Make("Cheater");
		Add<Cheater>(go, c => c.telePoint = points);
		go.SetActive(true);

		// Both keys are pressed before one step, so the combination must be recognised within that
		// frame.
		Input.PressKey(KeyCode.Slash);
		Input.PressKey(KeyCode.Backslash);
		Engine.Step(0.02f);
		foreach (var p in players)
		{
			// Each player must land about 2 units from (100, 2, 0), near the second point at (100,
			// 0, 0).
			Assert.InRange(Vector3.Distance(p.transform.position, new Vector3(100, 2, 0)), 1.9f, 2.1f);
			Assert.False(p.GetComponent<Damageable>().canBeDamaged);
		}
	}
}
