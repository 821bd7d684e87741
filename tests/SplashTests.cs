/*
 * Checks the splash sequence. One test steps frames and expects the camera to hold at z -5 with
 * the image opaque, then to pull back and fade, reaching z -200 when title2scene loads. The other
 * expects a click to load the title at once and only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

public class SplashTests
{
	/// <summary>
	/// The camera and fade image are private fields, so they are filled by name. The returned
	/// component is kept only by the click test.
	/// </summary>
	SplashControl MakeSplash(GameObject cam, Image image)
	{
		var splash = new GameObject("splash").AddComponent<SplashControl>();
		World.Set(splash, "m_Camera", cam.transform);
		World.Set(splash, "m_Image", image);
		return splash;
	}

	[Fact]
	public void SequenceMovesCameraFadesImageThenLoadsTitle()
	{
		World.Reset();
		var cam = new GameObject("Main Camera");
		var image = new GameObject("fade").AddComponent<Image>();
		MakeSplash(cam, image);

		Host.Run(2);
		Assert.Equal(-5f, cam.transform.localPosition.z, 3);
		Assert.Equal(1f, image.color.a, 3);
		Host.Run(100);
		Assert.True(cam.transform.localPosition.z < -5f);
		Assert.True(image.color.a < 1f);
		Assert.NotEqual("title2scene", Host.Scene);

		// RunUntil allows up to 1000 frames for the title to load.
		Assert.True(Host.RunUntil(() => Host.Scene == "title2scene", 1000));
		Assert.Equal(-200f, cam.transform.localPosition.z, 3);
	}

	[Fact]
	public void ClickSkipsToTitle()
	{
		World.Reset();
		var splash = MakeSplash(new GameObject("Main Camera"), new GameObject("fade").AddComponent<Image>());
		Host.Run(10);
		splash.OnPointerClick(new PointerEventData(EventSystem.current));
		Host.Step();
		Assert.Equal("title2scene", Host.Scene);
		// the sequence is ended: the title is not loaded again
		Host.Run(1000);
		Assert.Single(Host.SceneLog, "title2scene");
	}
}
