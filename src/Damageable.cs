/*
 * Tracks an object's life, regenerating it each frame while it is above zero, and reacts to Damage
 * with blood particles, throttled hit animation and sound, and a single Die when life first drops
 * to zero. Blood comes from hardBloodParticleSystem or, failing that, from the Cached object named
 * bloodParticleSystemName. Die plays death effects and invokes deathEvent. DoGenericDeath is a
 * separate public routine that sets the dead animation flag, disables navigation, MonsterBasic and
 * contact damage, and destroys the object after three seconds.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class Damageable : MonoBehaviour {
	public ParticleSystem hardBloodParticleSystem;
	public string bloodParticleSystemName;
	public float particlesPerLife;
	public Vector3 particleOffset;

	public float life = 100;
	public float maxLife = 100;

	public string animationHitTrigger;
	public AudioClip[] animationHitSounds;
	public float hitInterval;
	float nextHitTime;

	public string animationDieTrigger;
	public AudioClip[] animationDieSounds;
	public bool canBeDamaged = true;
	public float regeneration;

	[SerializeField]
	public UnityEvent deathEvent;

	#region privates
	Animator animator;
	AudioSource audioSource;
	#endregion
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(life > 0)
		{
			// Regeneration stops at zero, so a dead object stays dead, and MoveTowards never
			// overshoots maxLife.
			life = Mathf.MoveTowards(life, maxLife, regeneration * Time.deltaTime);
		}
	}

	ParticleSystem GetBloodParticleSystem()
	{
		if(hardBloodParticleSystem != null)
			return hardBloodParticleSystem;

		var go = Cached.Get(bloodParticleSystemName);
		if(go == null)
			return null;
		return go.GetComponent<ParticleSystem>();
	}

	public void Damage(float amount, Vector3 damagePosition)
	{
		float oldLife = life;
		if(canBeDamaged)
			life -= amount;

		var system = GetBloodParticleSystem();
		if(system != null)
		{
			system.transform.position = damagePosition;
			// The particle count scales with damage: a particlesPerLife of 0.5 and 7 damage emit
			// ceil(3.5) = 4 particles.
			system.Emit(Mathf.CeilToInt(particlesPerLife * amount));
		}

		// Die fires only on the hit that takes life from positive to zero or below, not on later
		// hits.
		if(oldLife > 0 && life <= 0)
			Die();

		if(life > 0)
		{
			// The hit animation and sound play at most once per hitInterval, even under continuous
			// contact damage.
			if(Time.time > nextHitTime)
			{
				nextHitTime = Time.time + hitInterval;
				if(animator != null && animationHitTrigger != null && animationHitTrigger != string.Empty)
					animator.SetTrigger(animationHitTrigger);
				if(animationHitSounds.Length > 0)
					audioSource.PlayOneShot(animationHitSounds[Random.Range(0, animationHitSounds.Length)]);
			}
		}
	}

	public void Die()
	{
		var system = GetBloodParticleSystem();
		if(system != null)
		{
			system.transform.position = GetComponent<Collider>().bounds.center;
			system.Emit(Mathf.CeilToInt(maxLife * particlesPerLife));
		}

		if(animator != null && animationDieTrigger != null && animationDieTrigger != string.Empty)
			animator.SetBool(animationDieTrigger, true);
		if(animationDieSounds.Length > 0)
			audioSource.PlayOneShot(animationDieSounds[Random.Range(0, animationDieSounds.Length)]);
		if(deathEvent != null)
			deathEvent.Invoke();
	}

	public void DoGenericDeath()
	{
		animator.SetBool("dead", true);
		if(GetComponent<NavMeshAgent>() != null)
		{
			GetComponent<NavMeshAgent>().enabled = false;
		}

		if(GetComponent<MonsterBasic>() != null)
		{
			GetComponent<MonsterBasic>().enabled = false;
		}
		if(GetComponent<ContactDamager>() != null)
		{
			GetComponent<ContactDamager>().enabled = false;
		}
		if(GetComponent<Rigidbody>() != null)
		{
			Rigidbody r = GetComponent<Rigidbody>();
			r.isKinematic = true;
			GetComponent<Collider>().enabled = false;
		}

		Destroy(gameObject, 3);
		// With canBeDamaged false, later Damage calls leave life unchanged, though blood is still
		// emitted.
		canBeDamaged = false;
	}
}
