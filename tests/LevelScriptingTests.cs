using UnityEngine;
using Xunit;

public class LevelScriptingTests : SceneTest
{
	[Fact]
	public void IntervalToggleSwitchesTargetsOffAndOn()
	{
		var target = Make("Target");
		target.SetActive(true);
		var toggler = Make("Toggler");
		Add<IntervalToggle>(toggler, t => { t.targets = new[] { target }; t.intervalOff = 1; t.intervalOn = 2; });
		toggler.SetActive(true);

		Run(0.1f);
		Assert.False(target.activeSelf);
		Run(1f);
		Assert.True(target.activeSelf);
		Run(2f);
		Assert.False(target.activeSelf);
	}
}
