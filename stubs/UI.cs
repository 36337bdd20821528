// Stand-in for the Unity engine: the UI components and UnityEvent that src/ uses.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		// The alpha that the last CrossFadeAlpha aims at.
		public float alpha = 1;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { this.alpha = alpha; }
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic { }

	public class Slider : MonoBehaviour
	{
		public float value;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
	}
}
