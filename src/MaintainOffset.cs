using UnityEngine;

public class MaintainOffset : MonoBehaviour {
	public Transform target;
	public Vector3 offset;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = target.position + offset;
	}
}
