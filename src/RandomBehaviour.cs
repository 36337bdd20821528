/*
 * Animator state behaviour that drifts a float parameter toward a random value in [-1, 1] while
 * its state runs. Each time the previous drift elapses, it picks a new target and a duration
 * between minInterval and maxInterval.
 */
using UnityEngine;

public class RandomBehaviour : StateMachineBehaviour
{
    public string parameter = "tiltX";

	float nextTime;

    public float minInterval = 1f;
    public float maxInterval = 4f;

    float startTime;
    float intervalDuration = 1;
    float target;
    float source;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Time.time > nextTime)
        {
            // Each new drift starts from the parameter's current value, so consecutive targets
            // join without a jump.
            source = animator.GetFloat(parameter);
            target = UnityEngine.Random.Range(-1f, 1f);
            startTime = Time.time;
            // The added 0.01 keeps the duration above zero, so the lerp fraction below is never a
            // division by zero, even when minInterval is 0.
            intervalDuration = UnityEngine.Random.Range(minInterval, maxInterval) + 0.01f;
            nextTime = startTime + intervalDuration;
        }

        float value = Mathf.Lerp(source, target, (Time.time - startTime) / intervalDuration);
        animator.SetFloat(parameter, value);
    }
}
