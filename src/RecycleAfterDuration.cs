using UnityEngine;

public class RecycleAfterDuration : MonoBehaviour
{
    public float duration = 6;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        duration -= Time.deltaTime;

        if (duration < 0)
        {
            Recycle();
        }
    }

    public void Recycle()
    {
        // Deactivated rather than destroyed, so OnEnable handlers such as PlayOnEnable fire again
        // on reuse.
        gameObject.SetActive(false);
    }
}
