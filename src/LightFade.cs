/*
 * Moves a Light's base intensity toward fadeTo at fadeRate per second, then multiplies it by two
 * Perlin-noise flicker factors, one slow and one fast.
 */
using UnityEngine;

public class LightFade : MonoBehaviour {
	public float fadeTo;
	public float fadeRate = .15f;

	public float intensity = 1;

	public float flickerRate = 1;
	public float flickerIntensity = 0.5f;
	public float flickerRate2 = 32;
	public float flickerIntensity2 = 0.2f;

	float flickerTimeOffset;

	Light myLight;
	// Use this for initialization
	void Start () {
		myLight = GetComponent<Light>();
		flickerTimeOffset = Random.Range(0, 1000f);
	}
	
	// Update is called once per frame
	void Update () {
		intensity = Mathf.MoveTowards(intensity, fadeTo, fadeRate * Time.deltaTime);
		// Subtracting 0.5 centres the noise, so with flickerIntensity 0.5 the factor stays around
		// 0.75 to 1.25; the random offset keeps separate lights out of step.
		float flicker = 1 + flickerIntensity * (Mathf.PerlinNoise(flickerTimeOffset + Time.time * flickerRate, 0) - .5f);
		float flicker2 = 1 + flickerIntensity2 * (Mathf.PerlinNoise(flickerTimeOffset + Time.time * flickerRate2, 0) - .5f);
		myLight.intensity = intensity * flicker * flicker2;
	}
}
