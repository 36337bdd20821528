/*
 * Maintains static sets of active GameObjects per layer. Each LayerCached object joins its layer's
 * set when enabled and leaves it when disabled, and sets are created on first access. The
 * nearest-object queries scan one set by squared distance, either inside a box collider's bounds
 * or within a range and height limit. UpdateLayers re-files the object after its layer changes;
 * until then it stays in its old set.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerCached : MonoBehaviour {
	public const int LAYERS = 32;
	/// <summary>
	/// Indexed by layer number, 0 to 31; entries stay null until GetLayerSet creates them.
	/// </summary>
	public static HashSet<GameObject>[] layerSets = new HashSet<GameObject>[LAYERS];

	void OnEnable()
	{
		int layer = gameObject.layer;
		GetLayerSet(layer).Add(gameObject);
	}

	void OnDisable()
	{
		int layer = gameObject.layer;
		GetLayerSet(layer).Remove(gameObject);
	}

	public static HashSet<GameObject> GetLayerSet(int layer)
	{
		HashSet<GameObject> hash = layerSets[layer];
		if(hash == null)
		{
			hash = new HashSet<GameObject>();
			layerSets[layer] = hash;
		}

		return hash;
	}

	public static Transform NearestTransformInZone(int layer, BoxCollider zone, Vector3 point)
	{
		float closestDistance = Mathf.Infinity;
		Transform closestTransform = null;
		var bounds = zone.bounds;
		var set = GetLayerSet(layer);
		foreach(GameObject go in set)
		{
			Vector3 otherPoint = go.transform.position;
			if(bounds.Contains(otherPoint) == false)
				continue;

			// closestDistance holds a squared value, so comparing squared distances stays
			// consistent without square roots.
			var sqrDist = Vector3.SqrMagnitude(point - otherPoint);
			if(sqrDist < closestDistance)
			{
				closestDistance = sqrDist;
				closestTransform = go.transform;
			}
		}

		return closestTransform;
	}

	public static Transform NearestTransformOnLayer(int layer, Vector3 point, float maxRange=100, float heightRange=100)
	{
		float closestDistance = Mathf.Infinity;
		// maxRange is squared to match sqrDist: a range of 10 allows squared distances below 100.
		float maxRangeSquared = maxRange * maxRange;
		Transform closestTransform = null;
		var set = GetLayerSet(layer);
		foreach(GameObject go in set)
		{
			Vector3 otherPoint = go.transform.position;
			var sqrDist = Vector3.SqrMagnitude(point - otherPoint);
			var heightDist = Mathf.Abs(point.y - otherPoint.y);

			if(sqrDist < closestDistance && heightDist < heightRange && sqrDist < maxRangeSquared)
			{
				closestDistance = sqrDist;
				closestTransform = go.transform;
			}
		}

		return closestTransform;
	}

	public void UpdateLayers()
	{
		int layer = gameObject.layer;
		for (int i = 0; i < LAYERS; i++) {
			var set = GetLayerSet(i);
			if(layer == i)
				set.Add(this.gameObject);
			else
				set.Remove(this.gameObject);
		}

	}
}
