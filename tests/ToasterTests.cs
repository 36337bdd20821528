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
		});
		Assert.Equal(68, player.transform.childCount);

		Run(1.1f);
		Assert.True(toaster.loaded);
		var first = toaster.toastInSlot[0];
		var second = toaster.toastInSlot[1];
		Assert.Equal(toaster.toastSlotAnchor[0].position, first.position);
		Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
		Assert.False(first.FindChild("Fire").gameObject.activeSelf);

		Input.mousePosition = new Vector3(900, 384, 0);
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
			Assert.True(toast.position.x > 0 && toast.GetComponent<Rigidbody>().velocity.y > 0);
		}
		Assert.False(toaster.loaded);

		Run(0.5f);
		Assert.True(toaster.loaded);
		Assert.NotSame(first, toaster.toastInSlot[0]);
		Run(2.5f);
		Assert.False(first.gameObject.activeSelf);
	}

	[Fact]
	public void AToastEnabledAgainPlaysAtANewRandomPitch()
	{
		var toast = Make("Toast");
		var source = Add<AudioSource>(toast);
		Add<PlayOnEnable>(toast);
		toast.SetActive(true);
		float pitch = source.pitch;
		source.Stop();
		toast.SetActive(false);
		toast.SetActive(true);
		Assert.True(source.isPlaying);
		Assert.NotEqual(pitch, source.pitch);
		Assert.InRange(source.pitch, 0.7f, 1.3f);
	}
}
