/*
 * Queues subtitle-style messages and shows them one at a time on UI Text objects found by name
 * through Cached. Static Show and Stop route to the single instance set in Awake, so a
 * DisplayMessage must exist before they are called. Update starts a display coroutine only when
 * none is running. The coroutine fades the text in, holds it, fades it out, waits delayAfter, then
 * clears inMessage so the next message can start. Interrupt stops the current message and hides
 * its text, leaving the queue intact.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DisplayMessage : MonoBehaviour {
	public static DisplayMessage instance;
    public class Message
    {
        public string targetName;
        public string text;
        public float duration;
        public float delayAfter;
    }

    public Queue<Message> messages = new Queue<Message>();

    public float nextMessageTime;
    bool inMessage;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (inMessage == false && messages.Count > 0)
        {
            inMessage = true;
            Message m = messages.Dequeue();
            StartCoroutine(DisplayerCoroutine(m));
        }
	}

    Text lastText;
    IEnumerator DisplayerCoroutine(Message m)
    {
        var uiTextGameObject = Cached.Get(m.targetName);
        var uiText = uiTextGameObject != null ? uiTextGameObject.GetComponent<Text>() : null;
        // A missing target drops the message at once so the queue keeps moving.
        if(uiText == null)
        {
            inMessage = false;
            yield break;
        }

        lastText = uiText;
        uiText.CrossFadeAlpha(0, 0, false);
        uiText.text = m.text;
        uiText.CrossFadeAlpha(1,1, false);
        // With a duration of 6, the fade-out starts 4 seconds after the fade-in begins and ends
        // about 1 second later.
        yield return new WaitForSeconds(m.duration - 2);
        uiText.CrossFadeAlpha(0,1, false);
        yield return new WaitForSeconds(1.01f);
        uiText.CrossFadeAlpha(0, 0, false);
        yield return new WaitForSeconds(m.delayAfter);

        inMessage = false;
    }

	public void Interrupt()
	{
		StopAllCoroutines();
		inMessage = false;
		if(lastText != null)
			lastText.CrossFadeAlpha(0, 0, true);
	}

	public static void Stop()
	{
		instance.Interrupt();
	}

    void Display(string targetName, string text, float duration=6f, float delayAfter=1f)
    {
        Message m = new Message();
        m.targetName = targetName;
        m.text = text;
        m.duration = duration;
        m.delayAfter = delayAfter;

        messages.Enqueue(m);
    }

    public static void Show(string targetName, string text, float duration=6f, float delayAfter=1f)
    {
    	instance.Display(targetName, text, duration, delayAfter);
    }
}
