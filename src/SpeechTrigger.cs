using UnityEngine;

public class SpeechTrigger : MonoBehaviour
{
    [Multiline]
    public string text;
    bool used;
    public float duration = 6;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider c)
    {
        // Fires once per instance; entries while disabled are ignored and do not use it up.
        if (used || !isActiveAndEnabled)
        {
            return;
        }

        used = true;
        DisplayMessage.Show("Subtitle", text, duration, 0.01f);
    }
}
