using UnityEngine;

public class MenuScript : MonoBehaviour {
	public PlayerController playerController;
	public GameObject[] enablers;
	public GameObject[] disablers;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) || Input.anyKeyDown)
		{
			foreach(var go in disablers)
				go.SetActive(false);

			foreach(var go in enablers)
				go.SetActive(true);

			playerController.enabled = true;

			Destroy(gameObject);
		}
	}
}
