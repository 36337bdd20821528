/*
 * Gates an exit door on collected keys. When a PLAYER_LAYER object bumps the closed door, it shows
 * the keyMessages entry for keysFound, at most once every 7 seconds, and lights one key indicator
 * per key found. KeyPickup raises keysFound. Once keysFound reaches keysNeeded, the bump opens the
 * door: it swaps object sets, sets players to dream mode with a very long fire interval, hides the
 * Reticle, plays the open animation and changes the door material. After 6 seconds it blends the
 * camera offsets and rotation over 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class DoorCollider : MonoBehaviour {
	private const int PLAYER_LAYER = 8;
	public int keysFound;
    public int keysNeeded = 3;
	public bool opened;
    /// <summary>
    /// The array is indexed by keysFound, so it needs keysNeeded + 1 entries; the default covers 0
    /// to 3 keys.
    /// </summary>
    public string[] keyMessages = {"Locked! Find 3 keys to open.",
                                   "Locked! Find 2 more keys to open.",
                                   "Locked! Find 1 more key to open.",
                                   "The door opens!"};
    /// <summary>
    /// One indicator per key, enabled in order as keys are found; the array needs at least
    /// keysFound entries.
    /// </summary>
    public Transform[] keys;
    public AudioClip keySound;
    public Transform doorHider;
    public Vector3 newCameraOffsetClose;
    public Vector3 newCameraOffsetFar;
    public Vector3 newCameraAngle;
    public Camera mainCamera;

    public GameObject[] toActiveOnOpen;
    public GameObject[] toDeactivateOnOpen;
    public Material doorNonGlowMaterial;

    float nextDoorMessageTime;
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.layer != PLAYER_LAYER)
			return;
		if(opened)
			return;

		Debug.Log("door collider");
        if(Time.time > nextDoorMessageTime)
        {
            DisplayMessage.Show("Subtitle", keyMessages[keysFound]);
            nextDoorMessageTime = Time.time + 7f;
        }

        for(int i = 0; i < keysFound; i++)
        {
        	// Recording the previous state means the sound plays only for indicators that are
        	// newly shown on this bump.
        	var alreadyOn = keys[i].gameObject.activeSelf;
            keys[i].gameObject.SetActive(true);

            if(alreadyOn == false)
            {
                AudioSource.PlayClipAtPoint(keySound, keys[i].position, .2f);
            }
        }

        if(keysFound >= keysNeeded)
        {
            StartCoroutine(CameraTransition());

            foreach(var d in toDeactivateOnOpen)
                d.SetActive(false);
            foreach(var d in toActiveOnOpen)
                d.SetActive(true);

            var players = LayerCached.GetLayerSet(PLAYER_LAYER);
            foreach(var player in players)
            {
            	PlayerController controller = player.GetComponent<PlayerController>();
            	controller.dreamMode = true;
                player.GetComponent<ToasterSpecialController>().fireInterval = 10000;
            }
            // Setting opened makes later bumps return early, so the open sequence runs once.
            opened = true;
            Cached.Get("Reticle").SetActive(false);
            GetComponent<Animator>().SetBool("open", true);

            transform.FindChild("Door").GetComponent<SkinnedMeshRenderer>().sharedMaterial = doorNonGlowMaterial;
        }
	}

    IEnumerator CameraTransition()
    {
        yield return new WaitForSeconds(6);
        FollowCam fol = mainCamera.GetComponent<FollowCam>();

        Quaternion newCameraRot = Quaternion.Euler(newCameraAngle);

        var startZoomInOffset = fol.zoomInOffset;
        var startZoomOutOffset = fol.zoomOutOffset;
        var startCameraRot = mainCamera.transform.rotation;

        float startTime = Time.time;
        float endTime = Time.time + 2f;
        while(Time.time < endTime)
        {
            // lerp rises from 0 to 1 across the 2 seconds; one second in it is 0.5, halfway
            // between the start and target values.
            float lerp = Mathf.InverseLerp(startTime, endTime, Time.time);

            fol.zoomInOffset = Vector3.Lerp(startZoomInOffset, newCameraOffsetClose, lerp);
            fol.zoomOutOffset = Vector3.Lerp(startZoomOutOffset, newCameraOffsetFar, lerp);
            mainCamera.transform.rotation = Quaternion.Slerp(startCameraRot, newCameraRot, lerp);
            yield return 0;
        }
    }
}
