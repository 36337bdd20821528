/*
 * When a collider first enters this object's trigger, gravity is lowered and every object on layer
 * 8 has its fall slowed and its jump speed raised; then a timed ending sequence runs. FixedUpdate
 * keeps pushing the last of those rigidbodies forward. The coroutine shows subtitles, brings back
 * heavy gravity, fades the screen to black and loops an alarm sound. The triggered flag makes sure
 * all of this starts only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WakeUpTrigger : MonoBehaviour {
  public AudioClip alarmSound;
  public Image fadeToBlack;
  public Text escapeToQuit;
  bool triggered = false;
  Rigidbody myPcrb = null;

  // Use this for initialization
  void Start () {
  }
	
	// Update is called once per frame
	void Update () {
		
	}
  void OnTriggerEnter(Collider c) {
    if (triggered) return;
    triggered = true;
    // Gravity becomes 2 units per second squared downward, so bodies float slowly.
    Physics.gravity = -2f * Vector3.up;
    var pcs = LayerCached.GetLayerSet(8);
    foreach (var pc in pcs) {
      var pcp = pc.GetComponent<PlayerController>();
      pcp.jumpSpeed = 10f;
      Rigidbody pcrb = pcp.GetComponent<Rigidbody>();
      var v = pcrb.velocity;
      // The vertical speed is cut to a tenth, for example a fall at -20 becomes -2.
      v.y *= 0.1f;
      pcrb.velocity = v;
      // Only the last body in the set is kept, so only that one is pushed forward in FixedUpdate.
      myPcrb = pcrb;
    }
    Camera.main.GetComponent<FollowCam>().yLerpRate = 10f;
    DisplayMessage.Show("Subtitle", "I'm ... flying?", 6f, 1f);
    StartCoroutine(WakeUp());
  }
  void FixedUpdate() {
    if (myPcrb != null) {
      // Inside FixedUpdate, Time.deltaTime gives the fixed step, so a 0.02 s step adds 0.3 to the
      // forward speed.
      myPcrb.velocity += Vector3.forward * 15f * Time.deltaTime;
    }
  }
  IEnumerator WakeUp() {
    yield return new WaitForSeconds(18f);
    AudioSource.PlayClipAtPoint(alarmSound, transform.position, 1f);
    DisplayMessage.Show("Subtitle", "Huh? What's that sound?!", 3f, 0.1f);
    yield return new WaitForSeconds(3.2f);
    // Strong downward gravity ends the floating.
    Physics.gravity = 100f * Vector3.down;
    DisplayMessage.Show("Subtitle", "Oh no! That's the <color=red>alarm clock</color>!\nI MUST BE DREAMING!", 3f, 0.1f);
    yield return new WaitForSeconds(4f);
    fadeToBlack.gameObject.SetActive(true);
    // The alpha is set to zero at once, so the 7 second fade starts from fully transparent.
    fadeToBlack.CrossFadeAlpha(0f, 0f, false);
    fadeToBlack.CrossFadeAlpha(1f, 7f, false);
    AudioSource.PlayClipAtPoint(alarmSound, transform.position, 1f);
    escapeToQuit.gameObject.SetActive(true);
    escapeToQuit.enabled = true;
    DisplayMessage.Show("Subtitle", "Now I need to wake up and\nmake toast for the humans.", 8f, 1f);
    DisplayMessage.Show("Subtitle", "VICTORY!", 6f, 1f);
    DisplayMessage.Show("Subtitle", "THE END.\n(for now)", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Thank you for playing!\nThat's all I had time to make during the game jam.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Made in a week for #LetsCookJam.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>BONUS CODES:\nForward slash (/) to skip to next zone.\nBackslash (\\) for invulnerability.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Press Escape to quit.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Or stay and listen to this lovely alarm clock.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Maybe the next game is about an alarm clock...</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>If you enjoyed this game,\n then please rate it on Gamejolt.</i>", 6f, 1f);
    DisplayMessage.Show("Subtitle", "<i>Press Escape to quit.</i>", 6f, 1f);
    // This loop never exits, so the alarm plays quietly every 8 seconds for as long as the
    // coroutine runs.
    while (true) {
      yield return new WaitForSeconds(8f);
    	AudioSource.PlayClipAtPoint(alarmSound, transform.position, 0.2f);
    }
  }
}
