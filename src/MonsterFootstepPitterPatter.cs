/*
 * Plays a looping footstep sound whose volume follows how fast the object moves, and pauses it
 * when nearly still. Each frame it measures speed from the change in position and smooths it. It
 * then maps that speed between minSpeed and maxSpeed onto a volume and starts, resumes or pauses
 * the AudioSource.
 */
using UnityEngine;
using System;

public class MonsterFootstepPitterPatter : MonoBehaviour
{
    AudioSource audioSource;
    Vector3 lastPosition;
    float speed;

    public float minSpeed = 1;
    public float minSpeedPitch = 0.5f;
    public float minSpeedVolume = 0.5f;
    public float maxSpeed = 20;
    public float maxSpeedPitch = 1f;
    public float maxSpeedVolume = 1f;
    bool paused;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        lastPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 position = transform.position;
        // Keeps the old speed when deltaTime is 0. The smoothing factor is 3 per second, so at 60
        // fps each frame moves about 5% toward the new value.
        float speed = Time.deltaTime > 0 ? Vector3.Distance(position, lastPosition) / Time.deltaTime : this.speed;
        this.speed = Mathf.Lerp(this.speed, speed, Time.deltaTime * 3);
        float lerp = Mathf.InverseLerp(minSpeed, maxSpeed, this.speed);
        audioSource.volume = Mathf.Lerp(minSpeedVolume, maxSpeedVolume, lerp);
        lastPosition = position;

        if (this.speed > minSpeed)
        {
            if (!audioSource.isPlaying)
            {
                // Only the very first start begins at a random point in the clip. Once paused has
                // been set it is never cleared, so every later start resumes.
                if (paused)
                {
                    audioSource.UnPause();
                }
                else
                {
                    audioSource.time = UnityEngine.Random.Range(0, audioSource.clip.length);
                    audioSource.Play();
                }
            }
        }
        else
        {
            if (audioSource.isPlaying)
            {
                audioSource.Pause();
                paused = true;
            }
        }
    }
}
