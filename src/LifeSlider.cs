using UnityEngine;
using UnityEngine.UI;

public class LifeSlider : MonoBehaviour {
	public Damageable damageable;
	Slider slider;
	// Use this for initialization
	void Awake () {
		slider = GetComponent<Slider>();
	}
	
	// Update is called once per frame
	void Update () {
		float value = damageable.life / damageable.maxLife;
		slider.value = value;
	}
}
