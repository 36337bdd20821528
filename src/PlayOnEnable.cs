using UnityEngine;

public class PlayOnEnable : MonoBehaviour
{
    public float minPitch = 0.7f;
    public float maxPitch = 1.3f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Plays on every enable with a fresh random pitch, so reactivated objects sound different each
    /// time.
    /// </summary>
    void OnEnable()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
        GetComponent<AudioSource>().Play();
    }
}
