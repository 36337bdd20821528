using UnityEngine;

public class DeactivatorTrigger : MonoBehaviour {
	public LayerMask layerMask;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider c)
	{
        if ((((1 << c.gameObject.layer) & layerMask) != 0))
        {
        	c.gameObject.SetActive(false);
        }
	}
}
