/*
 * Static registry of GameObjects by name: objects add themselves in Awake and leave on destroy,
 * and Get and GetTransform return null, with a warning, for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cached : MonoBehaviour {
	public static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

	void Awake()
	{
		cache.Add(gameObject.name, gameObject);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		if(cache.ContainsKey(gameObject.name))
		{
			// If Awake's Add threw on a duplicate name, this identity check stops that object's
			// destruction from removing the registered one.
			if(cache[this.gameObject.name] == this.gameObject)
			{
				cache.Remove(this.gameObject.name);
			}
		}
	}

	public static GameObject Get(string name)
	{
		GameObject go = null;
		if(cache.ContainsKey(name))
		{
			go = cache[name];
		}
		else
		{
			Debug.LogWarning("Cached cache does not contain key " + name);
		}

		return go;
	}

	public static Transform GetTransform(string name)
	{
		GameObject go = Get(name);
		Transform t = null;
		if(go != null)
			t = go.transform;
		return t;
	}
}
