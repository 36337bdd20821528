/*
 * Checks the subtitle queue. DisplayMessage.Show queues texts that the object built by Subtitles
 * displays one at a time with fading alpha, and SpeechTrigger queues its text through the same
 * path when entered.
 */
using UnityEngine;
using Xunit;

public class SubtitleTests : SceneTest
{
	[Fact]
	public void MessagesShowOneAtATimeWithFadesForTheirDuration()
	{
		var text = Subtitles();
		DisplayMessage.Show("Subtitle", "one", 4, 1);
		DisplayMessage.Show("Subtitle", "two", 3, 0);
		Engine.Step(0.02f);
		Assert.Equal("one", text.text);
		Assert.Equal(1, text.alpha);
		Run(2.1f);
		Assert.Equal("one", text.text);
		Assert.Equal(0, text.alpha);
		Run(2.1f);
		Assert.Equal("two", text.text);
		Assert.Equal(1, text.alpha);
		DisplayMessage.Stop();
		Assert.Equal(0, text.alpha);
		// Showing to a name no object carries must not disturb the queue; the next message to the
		// real subtitle still appears.
		DisplayMessage.Show("Missing", "");
		DisplayMessage.Show("Subtitle", "one");
		Run(0.04f);
		Assert.Equal("one", text.text);
	}

	[Fact]
	public void SpeechTriggerSpeaksOnceAndNotWhileDisabled()
	{
		var text = Subtitles();
		var go = Make("Speech");
		var speech = Add<SpeechTrigger>(go, s => { s.text = "Hello"; s.enabled = false; });
		var visitor = Add<BoxCollider>(go);
		go.SetActive(true);

		// The trigger is disabled, so this entry must queue nothing.
		go.SendMessage("OnTriggerEnter", visitor);
		Assert.Empty(DisplayMessage.instance.messages);
		speech.enabled = true;
		go.SendMessage("OnTriggerEnter", visitor);
		// A repeated entry must not queue the text again.
		go.SendMessage("OnTriggerEnter", visitor);
		Engine.Step(0.02f);
		Assert.Equal("Hello", text.text);
		Assert.Empty(DisplayMessage.instance.messages);
	}
}
