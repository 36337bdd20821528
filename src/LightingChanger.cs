using UnityEngine;

public class LightingChanger : MonoBehaviour {
	public Material skybox;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		RenderSettings.skybox = skybox;
	}
}
