/*
 * Kills any Damageable that collides with this object or enters it as a trigger, by dealing damage
 * equal to its maxLife, with blood at its position plus particleOffset.
 */
using UnityEngine;

public class DeathCollider : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.GetComponent<Damageable>() != null)
		{
			var damageable = collision.collider.GetComponent<Damageable>();
			// Damage still respects canBeDamaged, so protected objects survive.
			damageable.Damage(damageable.maxLife, collision.collider.transform.position + damageable.particleOffset);
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.GetComponent<Damageable>() != null)
		{
			var damageable = collider.GetComponent<Damageable>();
			damageable.Damage(damageable.maxLife, collider.transform.position + damageable.particleOffset);
		}
	}
}
