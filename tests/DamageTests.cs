/*
 * Exercises the damage components on bodies from Body, each on a given layer with a box collider,
 * an animator and a Damageable at life 10 of 10: contact, trigger and death damagers, the life
 * slider, blood, hit and death reactions, regeneration and the generic death.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DamageTests : SceneTest
{
	static Damageable Body(int layer, ParticleSystem blood)
	{
		var go = Make("Body", layer);
		Add<BoxCollider>(go);
		Add<Animator>(go);
		var d = Add<Damageable>(go, x => { x.hardBloodParticleSystem = blood; x.maxLife = x.life = 10; });
		go.SetActive(true);
		return d;
	}

	static ParticleSystem Blood()
	{
		var go = Make("Blood");
		Add<Cached>(go);
		var ps = Add<ParticleSystem>(go);
		go.SetActive(true);
		return ps;
	}

	[Fact]
	public void ContactOnCollisionBleedsHitsAtIntervalsAndKills()
	{
		var blood = Blood();
		var body = Body(9, null);
		// The body gets no particle system directly, so it reaches the Blood object, registered
		// with Cached, by this name.
		body.bloodParticleSystemName = "Blood";
		body.particlesPerLife = 2;
		body.animationHitTrigger = "hit";
		body.animationHitSounds = new[] { clip };
		body.hitInterval = 1;
		body.animationDieTrigger = "die";
		body.animationDieSounds = new[] { clip };
		bool died = false;
		body.deathEvent.AddListener(() => died = true);
		var sliderObject = Make("Life");
		var slider = Add<Slider>(sliderObject);
		Add<LifeSlider>(sliderObject, s => s.damageable = body);
		sliderObject.SetActive(true);
		var damager = Make("Spikes");
		Add<ContactDamager>(damager, c => { c.damageRate = 5; c.damageToLayerMask = 1 << 9; });
		damager.SetActive(true);
		var contact = new Collision(body.GetComponent<Collider>(), Vector3.zero);

		Engine.Step(0.1f);
		// Ten stays, each followed by a 0.1 s step, give 1 s of contact at damageRate 5: life
		// falls from 10 to 5, the slider shows 5/10 = 0.5, two particles per life lost make 10,
		// and hitInterval 1 lets one hit sound play.
		for (int i = 0; i < 10; i++) { damager.SendMessage("OnCollisionStay", contact); Engine.Step(0.1f); }
		Assert.Equal(5, body.life, 3);
		Assert.Equal(0.5f, slider.value, 3);
		Assert.Equal(10, blood.particleCount);
		Assert.True(body.GetComponent<Animator>().GetBool("hit"));
		Assert.Single(body.GetComponent<AudioSource>().oneShots);

		for (int i = 0; i < 10; i++) { damager.SendMessage("OnCollisionStay", contact); Engine.Step(0.1f); }
		// Another second of contact takes life to zero or below, raising deathEvent and the die
		// trigger.
		Assert.True(body.life <= 0 && died && body.GetComponent<Animator>().GetBool("die"));
		Assert.Equal(3, body.GetComponent<AudioSource>().oneShots.Count);
		Assert.Equal(40, blood.particleCount);
	}

	[Fact]
	public void TriggerContactDamagesOnlyLayersOnTheMask()
	{
		var blood = Blood();
		var prey = Body(9, blood);
		var other = Body(3, blood);
		var zone = Make("Fire");
		Add<ContactDamagerTrigger>(zone, c => { c.damageRate = 10; c.damageToLayerMask = 1 << 9; });
		zone.SetActive(true);

		Engine.Step(0.1f);
		zone.SendMessage("OnTriggerStay", prey.GetComponent<Collider>());
		zone.SendMessage("OnTriggerStay", other.GetComponent<Collider>());
		// One stay after a 0.1 s step takes 10 × 0.1 = 1 from the layer-9 prey; the layer-3 body
		// is outside the mask 1 << 9 and keeps 10.
		Assert.Equal(9, prey.life, 3);
		Assert.Equal(10, other.life);
	}

	[Fact]
	public void DeathColliderKillsOnSolidCollisionAndOnTriggerEntry()
	{
		var solid = Body(9, null);
		var entering = Body(9, null);
		bool died = false;
		solid.deathEvent.AddListener(() => died = true);
		var lava = Make("Lava");
		Add<DeathCollider>(lava);
		lava.SetActive(true);

		Engine.Step(0.1f);
		// A solid hit and a trigger entry each set life to exactly 0.
		lava.SendMessage("OnCollisionEnter", new Collision(solid.GetComponent<Collider>(), Vector3.zero));
		lava.SendMessage("OnTriggerEnter", entering.GetComponent<Collider>());
		Assert.Equal(0, solid.life);
		Assert.True(died);
		Assert.Equal(0, entering.life);
	}

	[Fact]
	public void UndamageableKeepsLifeAndRegenerationSkipsTheDead()
	{
		var body = Body(9, null);
		body.canBeDamaged = false;
		body.regeneration = 10;
		Engine.Step(0.1f);
		// While canBeDamaged is false, Damage leaves life at 10.
		body.Damage(5, Vector3.zero);
		Assert.Equal(10, body.life);

		body.canBeDamaged = true;
		body.Damage(5, Vector3.zero);
		Engine.Step(0.1f);
		// 5 damage leaves 5, and one 0.1 s step at regeneration 10 adds 1, giving 6.
		Assert.Equal(6, body.life, 3);
		body.Damage(10, Vector3.zero);
		float dead = body.life;
		Engine.Step(0.1f);
		// Once the body is dead, the same step adds nothing.
		Assert.Equal(dead, body.life);
	}

	[Fact]
	public void GenericDeathTurnsTheBodyOffAndDestroysItAfterThreeSeconds()
	{
		var body = Body(9, Blood());
		var rb = Add<Rigidbody>(body.gameObject);
		Engine.Step(0.1f);
		body.DoGenericDeath();
		Assert.True(body.GetComponent<Animator>().GetBool("dead") && rb.isKinematic);
		Assert.False(body.GetComponent<Collider>().enabled || body.canBeDamaged);
		Run(2.9f, 0.1f);
		// Object's bool conversion is true while the object exists: it survives 2.9 s and is gone
		// by 3.1 s.
		Assert.True(body.gameObject);
		Run(0.2f, 0.1f);
		Assert.False(body.gameObject);
	}
}
