/*
 * Damages touching Damageable objects on masked layers at damageRate per second and places blood
 * at the first contact point.
 */
using UnityEngine;

public class ContactDamager : MonoBehaviour {
	public float damageRate;
	public LayerMask damageToLayerMask;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionStay(Collision collision)
	{
		if(enabled == false)
			return;

        // Shifting 1 by the layer index gives that layer's mask bit; for example, layer 8 tests
        // the bit with value 256.
        if((((1 << collision.gameObject.layer) & damageToLayerMask) != 0))
        {
            var damageable = collision.gameObject.GetComponent<Damageable>();
            if (damageable != null && damageable.canBeDamaged)
            {
            	damageable.Damage(damageRate * Time.deltaTime, collision.contacts[0].point);
            }
        }
	}
}
