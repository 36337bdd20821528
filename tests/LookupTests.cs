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
		Assert.Null(Cached.Get("Thing"));
		var again = Make("Thing");
		Add<Cached>(again);
		again.SetActive(true);
		Assert.Same(again, Cached.Get("Thing"));
	}
}
