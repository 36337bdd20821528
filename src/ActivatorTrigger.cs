/*
 * Switches the configured GameObjects on or off when a trigger is entered or left. Enter applies
 * the two OnEnter arrays, exit applies the two OnExit arrays, and null entries are skipped.
 */
using UnityEngine;

public class ActivatorTrigger : MonoBehaviour {
	public GameObject[] activationsOnEnter;
	public GameObject[] deactivationsOnEnter;
	public GameObject[] activationsOnExit;
	public GameObject[] deactivationsOnExit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter()
	{
		for (int i=0; i<activationsOnEnter.Length; i++) {
			if(activationsOnEnter[i] != null)
				activationsOnEnter[i].SetActive(true);
		}

		// Deactivation runs after activation, so an object listed in both enter arrays ends up
		// inactive.
		for (int i=0; i<deactivationsOnEnter.Length; i++) {
			if(deactivationsOnEnter[i] != null)
				deactivationsOnEnter[i].SetActive(false);
		}
	}

	public void OnTriggerExit()
	{
		for (int i=0; i<activationsOnExit.Length; i++) {
			if(activationsOnExit[i] != null)
				activationsOnExit[i].SetActive(true);
		}

		for (int i=0; i<deactivationsOnExit.Length; i++) {
			if(deactivationsOnExit[i] != null)
				deactivationsOnExit[i].SetActive(false);
		}
	}
}
