/*
 * Follows one toaster through loading, firing and reloading. The toaster is added inside the
 * Player callback, so it is set up before the player is switched on; time and the Fire1 button
 * then drive it.
 */
using UnityEngine;
using Xunit;

public class ToasterTests : SceneTest
{
	[Fact]
	public void ToasterLoadsTwoToastsFiresThemAtTheMouseAndReloads()
	{
		MainCamera();
		var fireMaterial = new Material();
		ToasterSpecialController toaster = null;
		var player = Player(Vector3.zero, go =>
		{
			toaster = Toaster(go);
			toaster.toastFireMaterial = fireMaterial;
			toaster.toastDuration = 3;
			toaster.toastLaunchSpeed = 8;
		});
		Assert.Equal(68, player.transform.childCount);

		// Within 1.1 s both slots hold an active toast placed at its anchor, with its fire still
		// off.
		Run(1.1f);
		Assert.True(toaster.loaded);
		var first = toaster.toastInSlot[0];
		var second = toaster.toastInSlot[1];
		Assert.Equal(toaster.toastSlotAnchor[0].position, first.position);
		Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
		Assert.False(first.FindChild("Fire").gameObject.activeSelf);

		// The mouse right of centre aims at +x, which the fired toasts' positive x velocity
		// reflects.
		Input.mousePosition = new Vector3(900, 384, 0);
		// Fire1 is held for one step only.
		Input.SetButton("Fire1", true);
		Engine.Step(0.02f);
		Input.SetButton("Fire1", false);
		Run(0.6f);
		foreach (var toast in new[] { first, second })
		{
			Assert.Null(toast.parent);
			Assert.Same(fireMaterial, toast.GetComponent<Renderer>().sharedMaterial);
			Assert.True(toast.FindChild("ToastLight").gameObject.activeSelf);
			Assert.True(toast.FindChild("Fire").gameObject.activeSelf);
			Assert.True(toast.GetComponent<AudioSource>().isPlaying);
			Assert.True(toast.GetComponent<Rigidbody>().velocity.x > 0);
		}
		Assert.False(toaster.loaded);

		Run(0.5f);
		Assert.True(toaster.loaded);
		var reloaded = toaster.toastInSlot[0].GetComponent<AudioSource>();
		Assert.NotSame(first, reloaded.transform);
		// A newly loaded toast plays its sound with a pitch varied to between 0.7 and 1.3.
		Assert.True(reloaded.isPlaying && reloaded.pitch != 1);
		Assert.InRange(reloaded.pitch, 0.7f, 1.3f);
		Run(2.5f);
		// The first toast was fired at about 0.02 s; 0.6 + 0.5 + 2.5 s later it has outlived its
		// toastDuration of 3 and is switched off.
		Assert.False(first.gameObject.activeSelf);
	}
}
