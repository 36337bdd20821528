/*
 * Moves this object each physics step to the target plus an offset blended between zoomInOffset
 * and zoomOutOffset by the target's recent speed. Only the height eases toward that point; the
 * horizontal position snaps to it.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour {
	public Transform target;
	public float maxSpeed = 10;
	public Vector3 focusOffset;

	public float zoom = 1;
	public float zoomLerpRate = .5f;
	public float yLerpRate = 1f;

	public Vector3 zoomInOffset;
	public Vector3 zoomOutOffset;
	public float minSpeed;

	Vector3 lastPosition;
	// Use this for initialization
	void Start () {
		lastPosition = target.position;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		Vector3 myPosition;

		Vector3 targetPosition = target.position;
		float targetSpeed = Vector3.Distance(targetPosition, lastPosition)/Time.deltaTime;

		// A speed at or below minSpeed pulls zoom toward 0, and a speed at or above maxSpeed pulls
		// it toward 1; zoomLerpRate sets how fast zoom follows.
		zoom = Mathf.Lerp(zoom, Mathf.InverseLerp(minSpeed, maxSpeed, targetSpeed), zoomLerpRate * Time.deltaTime);

		myPosition = transform.position;
		targetPosition = target.position + Vector3.Lerp(zoomInOffset, zoomOutOffset, zoom);

		//lerp y
		targetPosition.y = Mathf.Lerp(myPosition.y, targetPosition.y, Time.deltaTime * yLerpRate);

		transform.position = targetPosition;

		lastPosition = target.position;
	}
}
