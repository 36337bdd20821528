/*
 * The first PLAYER_LAYER collision adds one to keysFound on the exit_door DoorCollider, shows the
 * message for the new count, plays a sound and destroys this key.
 */
using UnityEngine;

public class KeyPickup : MonoBehaviour {
	private const int PLAYER_LAYER = 8;
	private bool pickedUp;
	public AudioClip pickupSound;
    public string[] keysMessages = new string[] {"", "You now have 1 key.", "You now have 2 keys.", "You now have 3 keys!"};

    void Start () {}

	// Update is called once per frame
	void Update () {}

	void OnCollisionEnter(Collision c)
	{
		if(!pickedUp && c.gameObject.layer == PLAYER_LAYER)
		{
			// pickedUp blocks a second collision before Destroy takes effect.
			pickedUp = true;
			
			var door = Cached.Get("exit_door");
			var doorCollider = door.GetComponent<DoorCollider>();
			doorCollider.keysFound++;

            DisplayMessage.Show("Subtitle", keysMessages[doorCollider.keysFound], 3, .1f);

            AudioSource.PlayClipAtPoint(pickupSound, transform.position, .25f);
			Destroy(gameObject);
		}
	}
}
