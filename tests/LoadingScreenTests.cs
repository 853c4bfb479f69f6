/*
 * Checks how the loading screen handles each target scene. The tifo views and MyTifos load
 * additively under it with a percentage text, while other scenes replace it in single mode with
 * the text disabled. SceneLoads, filled by the base class, records each load as "index mode".
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingScreenTests : GameTest
{
	[Fact]
	public void ViewsAndMyTifosLoadUnderTheProgressText()
	{
		LoadThroughLoadingScreen(Scenes.MyTifos);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.MyTifos + " Additive" }, SceneLoads);
		Assert.True(LoadingText.enabled);
		LoadingScreen screen = LoadingScreen.Instance();
		// The text shows the whole percent with the fraction dropped: 0.005 shows nothing, 0.305
		// shows 30% and 0.32 shows 32%.
		screen.SetProgress(0.005f);
		Assert.Equal("", LoadingText.text);
		screen.SetProgress(0.3f);
		Assert.Equal("30%", LoadingText.text);
		screen.SetProgress(0.2f);
		screen.SetProgress(0.305f);
		Assert.Equal("30%", LoadingText.text);
		screen.SetProgress(0.32f);
		Assert.Equal("32%", LoadingText.text);

		SceneLoads.Clear();
		LoadThroughLoadingScreen(Scenes.TifoViewX90);
		LoadThroughLoadingScreen(Scenes.TifoViewX162);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.TifoViewX90 + " Additive", Scenes.LoadingScreen + " Single", Scenes.TifoViewX162 + " Additive" }, SceneLoads);
	}

	[Fact]
	public void OtherScenesLoadDirectlyWithoutTheText()
	{
		LoadThroughLoadingScreen(Scenes.StandEditor);
		Assert.Equal(new[] { Scenes.LoadingScreen + " Single", Scenes.StandEditor + " Single" }, SceneLoads);
		Assert.False(LoadingText.enabled);
	}

	[Fact]
	public void TheLoadingTestSceneDrivesProgressToTheEndAndUnloadsTheScreen()
	{
		GameObject parent = null;
		// The builder keeps parent so the objects LoadingTest creates can be counted. By frame 10
		// the text reads 49%. When the screen unloads, the Text compares equal to null but still
		// reads 100%.
		SceneBuilders[Scenes.MyTifos] = () =>
		{
			parent = new GameObject("Objects");
			LoadingTest test = new GameObject("Loading Test").AddComponent<LoadingTest>();
			test.parent = parent;
			test.sprite = Resources.Load<Sprite>("Loading Test/Sprite");
		};
		LoadThroughLoadingScreen(Scenes.MyTifos);
		Text text = LoadingText;
		Player.Frame(10);
		Assert.True(text != null);
		Assert.Equal("49%", text.text);
		Assert.True(Player.RunUntil(() => text == null, 15));
		Assert.Equal("100%", text.text);
		Assert.Equal(100000, parent.transform.childCount);
	}
}
