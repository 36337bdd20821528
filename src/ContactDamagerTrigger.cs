/*
 * While a Damageable on a layer in damageToLayerMask stays inside this trigger and can be damaged,
 * it loses damageRate per second, with blood shown at its position plus particleOffset.
 */
using UnityEngine;

public class ContactDamagerTrigger : MonoBehaviour {
	public float damageRate;
	public LayerMask damageToLayerMask;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay(Collider collider)
	{
		if(enabled == false)
			return;

        if((((1 << collider.gameObject.layer) & damageToLayerMask) != 0))
        {
            var damageable = collider.gameObject.GetComponent<Damageable>();
            if (damageable != null && damageable.canBeDamaged)
            {
            	damageable.Damage(damageRate * Time.deltaTime, damageable.transform.position + damageable.particleOffset);
            }
        }
	}
}
