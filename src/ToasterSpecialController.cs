/*
 * Runs a toaster weapon that holds two toasts in slots and launches them toward the mouse cursor's
 * point on the ground. Awake fills a fixed pool of toast objects, and Reload takes the next two
 * from the pool in turn, parks them in the slots and sets loaded. Update calls Fire while the fire
 * button is held, loaded is set and the player is alive; Fire clears loaded, launches each slot's
 * toast from a delayed coroutine and starts Reload again. The armHeight and animSpeed fields, set
 * by Fire and Reload, drive the animator every frame.
 */
using UnityEngine;
using System.Collections;

public class ToasterSpecialController : MonoBehaviour {

	/// <summary>
	/// 64 toasts; once all are used, Reload hands out the oldest again, whether or not it has
	/// landed.
	/// </summary>
	private const int TOAST_POOL_SIZE = 8 * 8;
	public bool loaded = false;
	public bool reloading = false;
	public float armHeight = 1f;
	public float downSpeed = 0.5f;
	public float toastTime = 2f;
	public float upSpeed = 0.1f;
	public float toastLaunchSpeed = 40f;
	public float fireInterval = 1f;
	public float toastLightStartIntensity = 2f;
	public float toastDuration = 10f;

	public Transform toastPrefab;
	public Transform[] toastSlotAnchor;
	public Transform[] toastFireAnchor;
	public Transform[] toastInSlot;
	
	public Material toastInSlotMaterial;
	public Material toastFireMaterial;
	
	public AudioClip toastFireAudioClip;
	public LayerMask toastFireTargetLayerMask;
	
	PlayerController playerController;
	
	Rigidbody rb;

	Animator anim;
	float animSpeed = 0.5f;

	Transform[] toastPool;
	int nextToast = 0;

	void Awake() {
		anim = GetComponent<Animator>();
		rb = GetComponent<Rigidbody>();
		playerController = GetComponent<PlayerController>();
		toastPool = new Transform[TOAST_POOL_SIZE]; 
		for (int j = 0; j != TOAST_POOL_SIZE; ++j) {
			// Pooled toasts start inactive and parented here, and Reload turns them on.
			var toast = (Transform)Instantiate(toastPrefab);
			toast.gameObject.SetActive(false);
			toast.SetParent(transform);
			toastPool[j] = toast;
		}
	}



	// Use this for initialization
	void Start () {
		StartCoroutine(Reload());
	}
	
	// Update is called once per frame
	void Update () {
		if(loaded && !playerController.dead) {
			if(Input.GetButton("Fire1")) {
		    	Fire();
		    }
		}
		UpdateAnimations();
	}

	void LateUpdate() {
		// Runs after animation, so each held toast follows its animated anchor in the same frame.
		for(var j = 0; j != toastInSlot.Length; ++j) {
			var slot = toastInSlot[j];
			if (slot != null) {
				slot.position = toastSlotAnchor[j].position;
				slot.rotation = toastSlotAnchor[j].rotation;
			}
		}
	}

	/// <summary>
	/// The delay lets the two slots fire at slightly different times; until then the toast stays in
	/// toastInSlot and LateUpdate keeps it on the anchor.
	/// </summary>
	IEnumerator SingleToastFireCoroutine(int slot, Transform toast, Vector3 targetPoint, float delay) {
		yield return new WaitForSeconds(delay);
	    toastInSlot[slot] = null;
	    toast.SetParent(null);
	    toast.position = toastFireAnchor[slot].position;
	    toast.rotation = toastFireAnchor[slot].rotation;
	    toast.GetComponent<Collider>().enabled = true;
	    toast.localScale = Vector3.one * 2f;
	    toast.GetComponent<Renderer>().sharedMaterial = toastFireMaterial;
	    var toastLight = toast.FindChild("ToastLight");
	    toastLight.GetComponent<LightFade>().intensity = toastLightStartIntensity;
	    toastLight.gameObject.SetActive(true);
	    var toastAudio = toast.GetComponent<AudioSource>();
	    toastAudio.pitch = Random.Range(0.7f, 1.3f);
	    toastAudio.Play();
	    var toastRb = toast.GetComponent<Rigidbody>();
	    toastRb.isKinematic = false;
	    var direction = targetPoint - toast.position;
	    // Flattened so aiming is purely horizontal and the pitch comes only from angle.
	    direction.y = 0f;
	    direction = direction.normalized;
	    var targetDistance = Vector3.Distance(targetPoint, toast.position);
	    // Slot 0 uses toastLaunchSpeed, slot 1 uses it plus 10.
	    var adjToastLaunchSpeed = toastLaunchSpeed + slot * 10f;
	    // From range d = v²·sin(2α)/g, (90/π)·asin(g·d/v²) gives α in degrees, and 90 − α is the
	    // steep arc. With v = 40, g = 9.81 and d ≈ 81.5, asin(0.5) gives α = 15, so angle = 75.
	    var angle = 90 - 90f/Mathf.PI * Mathf.Asin(Physics.gravity.magnitude * targetDistance / (adjToastLaunchSpeed * adjToastLaunchSpeed));
	    // A target beyond reach makes the asin argument exceed 1, giving NaN; 45° is the
	    // maximum-range angle.
	    if (float.IsNaN(angle)) {
	  	  angle = 45f;
	    }
	    // Adds the shooter's rigidbody velocity and up to 1 unit of random jitter.
	    toastRb.velocity = Quaternion.LookRotation(direction) * Quaternion.Euler(-angle, 0, 0) * Vector3.forward * adjToastLaunchSpeed + rb.velocity + Random.onUnitSphere * 1f;
	    toast.GetComponent<RecycleAfterDuration>().enabled = true;
	    toast.GetComponent<RecycleAfterDuration>().duration = toastDuration;
	    toast.FindChild("Fire").gameObject.SetActive(true);
	}


	void Fire() {
		loaded = false;
		armHeight = 1f;
		animSpeed = upSpeed;
		var cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Intersects the camera ray with the horizontal plane at this object's height.
		float distance = (transform.position.y - cameraRay.origin.y) / cameraRay.direction.y;
		Vector3  targetPoint = cameraRay.direction * distance + cameraRay.origin;
	    if (toastFireAudioClip != null) {
		    var audioSource = GetComponent<AudioSource>();
		    audioSource.PlayOneShot(toastFireAudioClip, 0.1f);
	  	}
		for(int i = 0; i != 2; ++i) {
			var toast = toastInSlot[i];
			// Slot 0 fires after 0.2–0.4 s and slot 1 after 0.3–0.5 s.
			var delay = i * 0.1f + Random.Range(0.2f, 0.4f);
			StartCoroutine(SingleToastFireCoroutine(i, toast, targetPoint, delay));
		}
		StartCoroutine(Reload());
	}

	IEnumerator Reload() {
		// Stops overlapping reloads: Start and Fire can both start one.
		if (reloading) {
			yield break;
		}
		reloading = true;
		yield return new WaitForSeconds(fireInterval);
		armHeight = 0f;
		animSpeed = downSpeed;
		for(int i = 0; i != 2; ++i) {
			var toast = (toastPool[(nextToast++) % TOAST_POOL_SIZE]);
			toast.position = toastSlotAnchor[i].position;
			toast.rotation = toastSlotAnchor[i].rotation;
			toast.localScale = Vector3.one;
			toast.FindChild("Fire").gameObject.SetActive(false);
			toast.SetParent(toastSlotAnchor[i]);
	        toast.GetComponent<Collider>().enabled = false;
	        // Held toasts have no collider or physics, and recycling is off so they aren't removed
	        // while in a slot.
	        toast.GetComponent<Rigidbody>().isKinematic = true;
	        toast.GetComponent<Renderer>().sharedMaterial = toastInSlotMaterial;
	        var toastLight = toast.FindChild("ToastLight");
	        toastLight.gameObject.SetActive(false);
	        toast.GetComponent<RecycleAfterDuration>().enabled = false;                
			toast.gameObject.SetActive(true);
			toastInSlot[i] = toast;
		}
		reloading = false;
		loaded = true;
	}

	void UpdateAnimations() {
		// animSpeed is the damping time, so Fire's upSpeed of 0.1 raises the arm faster than
		// Reload's downSpeed of 0.5 lowers it.
		anim.SetFloat("armHeight", armHeight, animSpeed, Time.deltaTime);
	}
}
