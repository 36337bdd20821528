/*
 * Drop spawns lootPrefab once, 5 units above this object with a random rotation, then plays the
 * optional sound there and shows the optional subtitle.
 */
using UnityEngine;

public class LootDrop : MonoBehaviour {
	public Transform lootPrefab;
	public AudioClip lootDropSound;
	public string lootDropMessage;
	public bool dropped;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Drop()
	{
		// The dropped flag makes repeated calls do nothing.
		if(dropped)
			return;

		dropped = true;
		var pos = transform.position + Vector3.up * 5;
		Instantiate(lootPrefab, pos, Random.rotation);

		if(lootDropSound)
			AudioSource.PlayClipAtPoint(lootDropSound, pos, .25f);

		if(lootDropMessage != null && lootDropMessage != string.Empty)
			DisplayMessage.Show("Subtitle", lootDropMessage, 3, .1f);
	}
}
