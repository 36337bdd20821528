using System;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and builds its objects as a level's scene holds them:
// inactive while their components are added and set, then switched on.
public abstract class SceneTest
{
	protected SceneTest() { Engine.Reset(); }

	protected static GameObject Make(string name, int layer = 0, Transform parent = null)
	{
		var go = new GameObject(name) { layer = layer };
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		var c = go.AddComponent<T>();
		if (setup != null) setup(c);
		return c;
	}

	protected static void Run(float seconds, float dt = 0.02f)
	{
		for (float t = 0; t < seconds - 1e-4f; t += dt) Engine.Step(dt);
	}
}
