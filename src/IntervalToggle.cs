/*
 * Blinks targets on and off: they stay active for intervalOn seconds and inactive for intervalOff
 * seconds, starting from state, with null entries skipped.
 */
using UnityEngine;

public class IntervalToggle : MonoBehaviour {
	public GameObject[] targets;
	public float intervalOn = 2;
	public float intervalOff = 4;
	public bool state;

	float nextToggleTime;
	// Use this for initialization
	void Start () {
		nextToggleTime = Time.time + (state ? intervalOn : intervalOff);
		UpdateTargetState();
	}
	
	private void UpdateTargetState()
	{
		for (int i = 0; i < targets.Length; i++) {
			var target = targets[i];
			if(target != null)
				target.SetActive(state);
		}
	}

	// Update is called once per frame
	void Update () {
		if(Time.time > nextToggleTime)
		{
			state = !state;
			// The next wait depends on the new state: the defaults give 2 seconds on, then 4
			// seconds off.
			nextToggleTime = Time.time + (state ? intervalOn : intervalOff);
			UpdateTargetState();
		}
	}
}
