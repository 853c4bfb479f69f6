/*
 * Tests small scene scripts on their own: the tifo camera's zoom, sweep and snow, the pyro
 * banner's animation, and the single-instance rule of the audio manager and update checker.
 * Objects are created through Player.Build and advanced by running frames. Durations are measured
 * in game time and compared to one decimal place.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallScriptTests : GameTest
{
	static TifoCamera BuildCamera(out GameObject snow)
	{
		TifoCamera tifoCamera = null;
		GameObject snowRoot = null;
		Player.Build(() =>
		{
			GameObject go = new GameObject("Main Camera", typeof(Camera));
			go.tag = "MainCamera";
			tifoCamera = go.AddComponent<TifoCamera>();
			// Round values make the timings below easy to trace: zoom to size 3 at speed 2, a 0.5
			// s wait, a sweep to ±4 at speed 8, and on a tablet size 6, bound 2 and snow height 7.
			tifoCamera.targetSize = 3f;
			tifoCamera.zoomSpeed = 2f;
			tifoCamera.waitTimeInner = 0.5f;
			tifoCamera.xBound = 4f;
			tifoCamera.sweepSpeed = 8f;
			tifoCamera.cameraSizeTablet = 6f;
			tifoCamera.xBoundTablet = 2f;
			tifoCamera.snowYTablet = 7f;
			snowRoot = new GameObject("Snow");
			StartScenes.Child(snowRoot, "Particles", typeof(ParticleSystem));
		});
		snow = snowRoot;
		Player.Frame();
		return tifoCamera;
	}

	static float SecondsUntil(System.Func<bool> done)
	{
		float start = Time.time;
		// Fails if the condition takes more than 300 frames, and returns the game seconds that
		// passed.
		Assert.True(Player.RunUntil(done, 300));
		return Time.time - start;
	}

	[Fact]
	public void TheCameraZoomsSweepsAndZoomsOutOncePerPress()
	{
		TifoCamera tifoCamera = BuildCamera(out GameObject snow);
		Camera camera = Camera.main;
		tifoCamera.StartZoom();
		// Zooming from size 5 to 3 at speed 2 takes 1 s, then the camera waits 0.5 s. The sweep
		// covers 0 to −4 in 0.5 s, −4 to +4 in 1 s and back to 0 in 0.5 s, and the zoom out to 5
		// takes 1 s. The second StartZoom during the sweep starts nothing new.
		Assert.Equal(1f, SecondsUntil(() => camera.orthographicSize == 3f), 1);
		Assert.Equal(0.5f, SecondsUntil(() => camera.transform.position.x < 0f), 1);
		tifoCamera.StartZoom();
		Assert.Equal(0.5f, SecondsUntil(() => camera.transform.position.x < -3.99f), 1);
		Assert.Equal(1f, SecondsUntil(() => camera.transform.position.x > 3.99f), 1);
		Assert.Equal(0.5f, SecondsUntil(() => camera.transform.position.x == 0f), 1);
		Assert.Equal(3f, camera.orthographicSize);
		Assert.Equal(1f, SecondsUntil(() => camera.orthographicSize == 5f), 1);
		// Two more seconds without a press leave the camera at rest, so one press gives one full
		// cycle.
		Player.RunFor(2f);
		Assert.Equal(5f, camera.orthographicSize);
		Assert.Equal(0f, camera.transform.position.x);
		Assert.Equal(0f, snow.transform.position.y);

		ParticleSystem particles = snow.GetComponentInChildren<ParticleSystem>();
		// SnowEffect starts the particles at speed 1. A second call leaves a speed changed to 3 in
		// the meantime as it is.
		tifoCamera.SnowEffect();
		Assert.True(particles.isPlaying);
		Assert.Equal(1f, particles.playbackSpeed);
		particles.playbackSpeed = 3f;
		tifoCamera.SnowEffect();
		Assert.Equal(3f, particles.playbackSpeed);
	}

	[Fact]
	public void OnATabletTheCameraStartsFromTheTabletSizeAndBounds()
	{
		// 1024 by 768 counts as a tablet. The camera starts at size 6 with the snow at height 7,
		// and the sweep only reaches ±2.
		Screen.width = 1024;
		Screen.height = 768;
		Assert.True(ScreenSizeManager.IsTablet());
		TifoCamera tifoCamera = BuildCamera(out GameObject snow);
		Assert.Equal(6f, Camera.main.orthographicSize);
		Assert.Equal(7f, snow.transform.position.y);
		tifoCamera.StartZoom();
		SecondsUntil(() => Camera.main.transform.position.x < -1.99f);
		SecondsUntil(() => Camera.main.transform.position.x > 1.99f);
		SecondsUntil(() => Camera.main.orthographicSize == 6f);

		// The tablet check also sets the banner editor camera to size 26 and the fan editor
		// character to x 3.8 at scale 1.1. At 1350 by 1000, which is not a tablet, the character
		// sits at x 4.4.
		Scenes.LoadScene(Scenes.BannerEditor);
		Player.Frame(2);
		Assert.Equal(26f, Camera.main.orthographicSize);
		Scenes.LoadScene(Scenes.FanEditor);
		Player.Frame(2);
		Transform model = GameObject.Find("Character").transform;
		Assert.Equal(new Vector3(3.8f, -0.8f), model.position);
		Assert.Equal(1.1f, model.localScale.x, 3);

		Screen.width = 1350;
		Screen.height = 1000;
		Assert.False(ScreenSizeManager.IsTablet());
		Scenes.LoadScene(Scenes.FanEditor);
		Player.Frame(2);
		Assert.Equal(new Vector3(4.4f, -0.8f), GameObject.Find("Character").transform.position);
	}

	/// <summary>The view's pyro banner prefab, set to swing between 1 and 1.2 every 0.5 to 1 seconds.</summary>
	static PyroBanner BuildPyroBanner()
	{
		PyroBanner banner = BannerEditor.LoadPyroBanner().GetComponent<PyroBanner>();
		banner.initialColor = Color.red;
		banner.initialTextFillColor = Color.black;
		banner.targetTextFillColor = Color.white;
		banner.initialScale = 1f;
		banner.targetScale = 1.2f;
		banner.colorLerpDuration = 1f;
		banner.scaleLerpMinDuration = 0.5f;
		banner.scaleLerpMaxDuration = 1f;
		return banner;
	}

	[Fact]
	public void ThePyroBannerFadesInAndSwingsInTheViewAndStandsStillInTheEditor()
	{
		PyroBanner banner = BuildPyroBanner();
		// With false, as in the view, the canvas is world space, the base is red and the text size
		// is 32. Over 300 frames the scale stays within 1 to 1.2 yet comes near both ends, and the
		// fill ends white.
		banner.Init(null, false);
		Assert.Equal(RenderMode.WorldSpace, banner.canvas.renderMode);
		Assert.Equal(Color.red, banner.bannerBaseImage.material.color);
		Assert.Equal(32, banner.canvas.GetComponentInChildren<Text>().fontSize);
		float min = 2f, max = 0f;
		for (int i = 0; i < 300; i++)
		{
			Player.Frame();
			// min starts above and max below the range, so Clamp with the running bound keeps the
			// smallest and largest scale seen.
			min = Mathf.Clamp(banner.transform.localScale.x, 0f, min);
			max = Mathf.Clamp(banner.transform.localScale.x, max, 2f);
			Assert.InRange(banner.transform.localScale.x, 1f, 1.2f);
		}
		Assert.Equal(Color.white, banner.textFillImage.color);
		Assert.True(min < 1.02f && max > 1.18f);

		PyroBanner still = BuildPyroBanner();
		// With true, as in the editor, after one second the fill is white, the scale is still 1,
		// and the base image has a fixed size and position.
		still.Init(null, true);
		Player.RunFor(1f);
		Assert.Equal(Color.white, still.textFillImage.color);
		Assert.Equal(1f, still.transform.localScale.x);
		RectTransform rect = still.bannerBaseImage.GetComponent<RectTransform>();
		Assert.Equal(new Vector2(385f, 33f), rect.sizeDelta);
		Assert.Equal(new Vector2(138f, -9f), rect.anchoredPosition);
	}

	[Fact]
	public void OneAudioManagerKeepsTheMuteAndSwapsMusicForTheCrowd()
	{
		// The IsMute pref mutes source 0 but not source 1. Source 1 has no clip yet, so switching
		// to it plays nothing.
		PlayerPrefs.SetInt("IsMute", 1);
		Launch();
		AudioManager audio = AudioManager.Instance();
		AudioSource[] sources = audio.GetComponents<AudioSource>();
		Assert.True(sources[0].mute);
		Assert.False(sources[1].mute);
		audio.ToggleAudioSources(false);
		Assert.False(sources[1].isPlaying);

		audio.ToggleMute();
		AudioManager second = null;
		// A second AudioManager built before a scene change is destroyed, and the first one
		// survives and stays the instance.
		Player.Build(() => second = new GameObject("AudioManager", typeof(AudioSource), typeof(AudioSource)).AddComponent<AudioManager>());
		Scenes.LoadScene(Scenes.Store);
		Player.Frame();
		Assert.Same(audio, AudioManager.Instance());
		Assert.True(audio != null);
		Assert.True(second == null);

		// After a stadium clip is loaded, false plays the crowd on source 1 and stops source 0,
		// and true does the reverse.
		audio.LoadStadiumAudio();
		Assert.Contains(sources[1].clip.name, new[] { "Stadium Audio/Stadium Audio 1", "Stadium Audio/Stadium Audio 2" });
		audio.ToggleAudioSources(false);
		Assert.True(sources[1].isPlaying);
		Assert.False(sources[0].isPlaying);
		audio.ToggleAudioSources(true);
		Assert.True(sources[0].isPlaying);
		Assert.False(sources[1].isPlaying);
	}

	[Fact]
	public void OneUpdateCheckerReportsNoUpdateOffline()
	{
		Launch();
		UpdateChecker checker = UpdateChecker.Instance;
		// UpdateChecker follows the same single-instance rule, and no update is reported.
		UpdateChecker second = new GameObject("UpdateChecker").AddComponent<UpdateChecker>();
		Scenes.LoadScene(Scenes.Store);
		Player.Frame(2);
		Assert.Same(checker, UpdateChecker.Instance);
		Assert.True(checker != null);
		Assert.True(second == null);
		Assert.False(checker.IsUpdateAvailable);
	}
}
