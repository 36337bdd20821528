/*
 * Debug keys for every object in the PLAYER_LAYER set: slash moves them near the next telePoint in
 * a repeating cycle, and backslash turns off their damage.
 */
using UnityEngine;

public class Cheater : MonoBehaviour {
	private const int PLAYER_LAYER = 8;
	public Transform[] telePoint;
	public int currentTelePoint;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Slash))
		{
			currentTelePoint++;
			// The modulo wraps the index: with 3 points, index 2 becomes 3 and then 0.
			currentTelePoint = currentTelePoint % telePoint.Length;
			foreach(GameObject p in LayerCached.GetLayerSet(PLAYER_LAYER))
			{
	            p.transform.position = telePoint[currentTelePoint].position + Random.onUnitSphere * 2 + Vector3.up * 2;
			}
		}

		if(Input.GetKeyDown(KeyCode.Backslash))
		{
			foreach(GameObject p in LayerCached.GetLayerSet(PLAYER_LAYER))
			{
	            p.GetComponent<Damageable>().canBeDamaged = false;
			}
		}
	}
}
