/*
 * Checks the name lookup of Cached and the layer lookups of LayerCached, including how each
 * forgets destroyed, inactive or moved objects.
 */
using UnityEngine;
using Xunit;

public class LookupTests : SceneTest
{
	[Fact]
	public void CachedFindsObjectsByNameAndForgetsDestroyedOnes()
	{
		var go = Make("Thing");
		Add<Cached>(go);
		go.SetActive(true);
		Assert.Same(go, Cached.Get("Thing"));
		Assert.Same(go.transform, Cached.GetTransform("Thing"));

		Object.Destroy(go);
		Engine.Step(0.02f);
		// After Destroy and one step the name gives null, and a new object can take it.
		Assert.Null(Cached.Get("Thing"));
		var again = Make("Thing");
		Add<Cached>(again);
		again.SetActive(true);
		Assert.Same(again, Cached.Get("Thing"));
	}

	[Fact]
	public void LayerCachedFindsTheNearestOnALayerInRangeHeightOrZone()
	{
		var a = Make("A", 5);
		var b = Make("B", 5);
		b.transform.position = new Vector3(5, 0, 0);
		foreach (var go in new[] { a, b }) { Add<LayerCached>(go); go.SetActive(true); }
		var zone = Make("Zone");
		var box = Add<BoxCollider>(zone, z => { z.center = b.transform.position; z.size = Vector3.one; });
		zone.SetActive(true);

		// From (1, 1, 1), A at the origin is √3 ≈ 1.73 away and B at (5, 0, 0) is √18 ≈ 4.24, so A
		// wins; the zone's box, centred on B, picks B; a range of 1 excludes A.
		Assert.Same(a.transform, LayerCached.NearestTransformOnLayer(5, Vector3.one));
		Assert.Same(b.transform, LayerCached.NearestTransformInZone(5, box, Vector3.zero));
		Assert.Null(LayerCached.NearestTransformOnLayer(5, Vector3.one, 1));
		// From (0, 3, 0), a limit of 2 excludes both, which sit 3 below.
		Assert.Null(LayerCached.NearestTransformOnLayer(5, Vector3.up * 3, 100, 2));
		a.SetActive(false);
		Assert.Same(b.transform, LayerCached.NearestTransformOnLayer(5, Vector3.zero));
		b.layer = 6;
		b.GetComponent<LayerCached>().UpdateLayers();
		Assert.Empty(LayerCached.GetLayerSet(5));
		Assert.Contains(b, LayerCached.GetLayerSet(6));
	}
}
