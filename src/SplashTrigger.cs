/*
 * Spawns splash particles and sounds for colliders on layerMask inside this trigger, using one
 * shared particle system found by name at Start. Entering emits a burst and may play a sound.
 * Staying emits at continuingSplashRate particles per second, carrying fractions of a particle
 * between steps.
 */
using UnityEngine;

public class SplashTrigger : MonoBehaviour
{
    public LayerMask layerMask;
    public string splashParticleSystemName;
    public int splashEnterParticleCount;
    public float continuingSplashRate;
    public AudioClip[] splashSounds;
    public float minSplashSoundInterval = 0.5f;
    public float maxSplashSoundInterval = 1f;

    float nextSplashTime;



    ParticleSystem splasher;
    float splashBuffer;

    // Use this for initialization
    void Start()
    {
        // A single system is moved to each splashing collider before it emits.
        splasher = Cached.Get(splashParticleSystemName).GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void PlaySplashSound(Vector3 position)
    {
        // Sounds are throttled by a random gap of 0.5–1 s. Each one plays from a temporary
        // positioned source that is destroyed when its clip ends.
        if (Time.time > nextSplashTime && splashSounds.Length > 0)
        {
            nextSplashTime = Time.time + UnityEngine.Random.Range(minSplashSoundInterval, maxSplashSoundInterval);

            AudioClip clip = splashSounds[UnityEngine.Random.Range(0, splashSounds.Length)];
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;

            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = 1.0f;
            // Fully 3D sound at full volume within 5 units, falling off toward 20.
            source.spatialBlend = 1.0f;
            source.minDistance = 5;
            source.maxDistance = 20;
            source.Play();

            Destroy(go, clip.length);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        // Tests the collider's layer bit against the mask. Layer 4, for example, is the value 16.
        if (((1 << c.gameObject.layer) & layerMask) != 0)
        {
            splasher.transform.position = c.transform.position;
            splasher.Emit(splashEnterParticleCount);

            PlaySplashSound(c.transform.position);
        }
    }

    void OnTriggerStay(Collider c)
    {
        if (((1 << c.gameObject.layer) & layerMask) != 0)
        {
            splasher.transform.position = c.transform.position;

            // Accumulates fractional particles. At rate 30 and 0.02 s steps that adds 0.6 per
            // step, so a particle is emitted about every other step and the remainder carries
            // over.
            splashBuffer += continuingSplashRate * Time.deltaTime;
            if (splashBuffer > 1)
            {
                int emit = Mathf.FloorToInt(splashBuffer);
                splasher.Emit(emit);
                splashBuffer -= emit;
            }
        }
    }
}
