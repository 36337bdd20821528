/*
 * Tests MonsterBasic on monsters from Monster, each with a box collider, a gravity-free rigidbody,
 * an animator, a navmesh agent and a Damageable: chasing prey found by scan radius, wandering to
 * waypoints away from AVOID_LAYER, jumping when stuck, dying and respawning, plus footstep audio
 * and loot drops.
 */
using UnityEngine;
using Xunit;

public class MonsterTests : SceneTest
{
	static MonsterBasic Monster(Vector3 position, System.Action<MonsterBasic> setup = null)
	{
		var go = Make("Monster");
		go.transform.position = position;
		Add<BoxCollider>(go);
		// Without gravity the stub physics leaves the body in place, so only the agent moves it.
		Add<Rigidbody>(go, r => r.useGravity = false);
		Add<Animator>(go);
		Add<NavMeshAgent>(go);
		Add<Damageable>(go);
		var monster = Add<MonsterBasic>(go, setup);
		go.SetActive(true);
		return monster;
	}

	[Fact]
	public void ChasesPreyInReachFasterWhileFar()
	{
		var prey = Player(new Vector3(200, 0, 0));
		var monster = Monster(Vector3.zero, m => { m.scanRadius = 60; m.wanderSpeed = 0; m.jumpVelocity = 0; });
		var nav = monster.GetComponent<NavMeshAgent>();
		Run(1);
		// Prey 200 away is beyond scanRadius 60, so the monster stays in state 0.
		Assert.Equal(0, monster.state);

		prey.transform.position = new Vector3(45, 0, 0);
		// At 45 the prey is in range: within 1.2 s the monster switches to state 1, targets it and
		// uses farChaseSpeed, then chaseSpeed once it has closed in.
		for (int i = 0; i < 60 && monster.state != 1; i++) Engine.Step(0.02f);
		Assert.Same(prey.transform, monster.target);
		Assert.Equal(monster.farChaseSpeed, nav.speed);
		Run(3);
		Assert.True(Vector3.Distance(monster.transform.position, prey.transform.position) < 20);
		Assert.Equal(monster.chaseSpeed, nav.speed);
		Assert.True(monster.GetComponent<Animator>().GetFloat("speed") > 1);
	}

	[Fact]
	public void WandersToTheContainersWaypointsAndAwayFromLayerTen()
	{
		var points = Make("Points");
		Add<Cached>(points);
		// Three waypoints at x 50 and z 0, 50 and 100, under the Cached container Points.
		for (int i = 0; i < 3; i++) Make("Point", 0, points.transform).transform.position = new Vector3(50, 0, 50 * i);
		points.SetActive(true);
		var scary = Make("Fire", MonsterBasic.AVOID_LAYER);
		Add<LayerCached>(scary);
		scary.transform.position = new Vector3(5, 0, 0);
		scary.SetActive(true);
		var monster = Monster(Vector3.zero, m => m.wanderWaypointsContainerName = "Points");

		Engine.Step(0.02f);
		Assert.Same(points.transform, monster.target.parent);
		// One step picks a waypoint as target, but the destination lies near x -20, on the side
		// away from the AVOID_LAYER object at x 5.
		Assert.InRange(monster.GetComponent<NavMeshAgent>().destination.x, -23, -17);
	}

	[Fact]
	public void JumpsWhenStuck()
	{
		var monster = Monster(Vector3.zero);
		var rb = monster.GetComponent<Rigidbody>();
		// A kinematic body is not moved by the stub physics, so the monster stays stuck: no jump
		// by 0.4 s, jumpVelocity by 0.7 s.
		rb.isKinematic = true;
		Run(0.4f);
		Assert.Equal(0, rb.velocity.y);
		Run(0.3f);
		Assert.Equal(monster.jumpVelocity, rb.velocity.y);
	}

	[Fact]
	public void DiesAndRespawnsAtTheWaypointFarthestFromThePlayers()
	{
		Player(Vector3.zero);
		var near = Make("Near").transform;
		var far = Make("Far").transform;
		far.position = new Vector3(100, 0, 0);
		var monster = Monster(new Vector3(10, 0, 0), m => m.wanderWaypoints = new[] { near, far });
		var body = monster.GetComponent<Damageable>();
		var bite = Add<ContactDamagerTrigger>(monster.gameObject);
		Engine.Step(0.02f);
		body.life = 0;

		monster.Die();
		// Die turns off the monster, its agent and collider, makes the body kinematic and sets the
		// dead flag.
		Assert.False(monster.enabled || monster.GetComponent<NavMeshAgent>().enabled || monster.GetComponent<Collider>().enabled);
		Assert.True(monster.GetComponent<Rigidbody>().isKinematic && monster.GetComponent<Animator>().GetBool("dead"));
		Run(6.1f);
		Assert.True(monster.enabled && bite.enabled && monster.GetComponent<NavMeshAgent>().enabled && body.canBeDamaged && body.life == body.maxLife);
		// After 6.1 s all is back on, life is full, and the monster stands within 3.1 of the far
		// waypoint, 100 from the player, not the near one at the player's position.
		Assert.True(Vector3.Distance(far.position, monster.transform.position) < 3.1f);
	}

	[Fact]
	public void FootstepsFollowTheSmoothedSpeedAndPauseWhenSlow()
	{
		var go = Make("Walker");
		var audio = Add<AudioSource>(go, a => a.clip = clip);
		Add<MonsterFootstepPitterPatter>(go);
		go.SetActive(true);
		// walk moves 0.2 per 0.02 s step, 10 units per second, for the given seconds.
		System.Action<float> walk = seconds => { for (int i = 0; i < seconds * 50; i++) { go.transform.position += Vector3.right * 0.2f; Engine.Step(0.02f); } };

		walk(1);
		Assert.True(audio.isPlaying);
		Assert.InRange(audio.volume, 0.7f, 0.8f);
		float time = audio.time;
		Engine.Step(0);
		Run(2);
		// A zero step and then 2 s standing still stop the sound and settle the volume at 0.5;
		// walking again resumes it at the same time.
		Assert.False(audio.isPlaying);
		Assert.Equal(0.5f, audio.volume, 2);
		walk(0.5f);
		Assert.True(audio.isPlaying);
		Assert.Equal(time, audio.time);
	}

	[Fact]
	public void LootDropsOnceWithSoundAndMessage()
	{
		Subtitles();
		var loot = Make("Loot");
		var go = Make("Monster");
		go.transform.position = new Vector3(1, 0, 0);
		var drop = Add<LootDrop>(go, d => { d.lootPrefab = loot.transform; d.lootDropSound = clip; d.lootDropMessage = "Loot!"; });
		loot.SetActive(true);
		go.SetActive(true);

		drop.Drop();
		drop.Drop();
		// A second Drop adds no message; the clone, named Loot(Clone) as Instantiate names copies,
		// is 5 above the monster at (1, 0, 0).
		Assert.Equal(new Vector3(1, 5, 0), GameObject.Find("Loot(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("One shot audio"));
		Assert.Single(DisplayMessage.instance.messages);
	}
}
