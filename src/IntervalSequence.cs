/*
 * Steps through SequenceStep entries on a timer. Each step sets its targets to state when it
 * starts and to afterState when its duration, scaled by durationMultiplier, runs out. The next
 * step then starts, wrapping around in either direction.
 */
using UnityEngine;

[System.Serializable]
public class SequenceStep
{
	public GameObject[] targets;
	public float duration = 2;
	public bool state = true;
	public bool afterState;

	public void Start()
	{
		UpdateTargets(state);
	}

	public void After()
	{
		UpdateTargets(afterState);
	}

	public void UpdateTargets(bool active)
	{
		for (int i = 0; i < targets.Length; i++) {
			if(targets[i] != null)
				targets[i].SetActive(active);
		}
	}
}

public class IntervalSequence : MonoBehaviour {
	public int stepNumber;
	public SequenceStep[] steps;
	public float durationMultiplier = 1;
	public bool backwards;

	float nextStepTime;

	private void Start()
	{
		// Wraps a configured start index into range: with 4 steps, a start of 5 becomes 1.
		stepNumber = stepNumber % steps.Length;
		DoStep();
	}

	private void DoStep()
	{
		var step = steps[stepNumber];
		nextStepTime = Time.time + step.duration * durationMultiplier;
		step.Start();
	}

	void Update()
	{
		if(Time.time > nextStepTime)
		{
			steps[stepNumber].After();
			if(backwards)
			{
				stepNumber--;
				if(stepNumber < 0)
					stepNumber = steps.Length - 1;
			}
			else
			{
				stepNumber = (stepNumber + 1) % steps.Length;
			}
			DoStep();
		}
	}
}
