/*
 * Plays the first-launch tutorial by repeatedly waiting until a step is ready and then acting on
 * it. The action is clicking the one highlighted button, typing a banner text, or waiting out the
 * step-54 message. Highlighted finds Canvas buttons whose onClick calls TutorialStepCompleted.
 * StepReady holds when the tutorial is inactive, at Banner_4, at step 54, or when any highlighted
 * button exists. PlayerFiles snapshots the player data files so the test can show the tutorial
 * leaves them unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	static int Step
	{
		get { return TutorialManager.Instance().GetTutorialStep(); }
	}

	/// <summary>The buttons that the current step listens to.</summary>
	static Button[] Highlighted()
	{
		GameObject canvas = GameObject.Find("Canvas");
		return canvas == null ? new Button[0] : Array.FindAll(canvas.GetComponentsInChildren<Button>(), b => b.onClick.Calls("TutorialStepCompleted"));
	}

	/// <summary>Whether the current step is set up in the current screen and waits for the player.</summary>
	static bool StepReady()
	{
		return !TutorialManager.IsActive() || (TutorialManager.Instance() != null && (Step == (int)TutorialStep.Banner_4 || Step == 54 || Highlighted().Length > 0));
	}

	static Dictionary<string, byte[]> PlayerFiles(string folder)
	{
		Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		foreach (string name in new[] { FileManager.FILENAME_CHARACTER_DATA, FileManager.FILENAME_MATERIAL_DATA, FileManager.FILENAME_BANNER_DATA, FileManager.FILENAME_STAGED_TIFO_DATA, FileManager.FILENAME_TIFO_DATA })
		{
			string path = Path.Combine(folder, name);
			// A missing file maps to null, so a file that is still absent compares equal.
			files[name] = File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
		return files;
	}

	[Fact]
	public void TheFirstLaunchWalksTheTutorialThroughEveryScreen()
	{
		// Fans, a scarf and a staged tifo exist before launch, so any overwrite by the tutorial
		// would change the snapshot.
		CharacterDataManager fans = new CharacterDataManager();
		fans.AddCharacter(1);
		new MaterialDataManager().SetMaterialData(MaterialType.Scarf, 0, new List<Color> { Color.green }, 0);
		TifoData staged = new TifoData(StandSize.X162);
		staged.GetSeatData()[3, 3].SetCharacter(new CharacterData(4));
		new TifoDataManager(false).SaveEditingTifo(staged);
		Dictionary<string, byte[]> before = PlayerFiles(DataPath);

		Launch();
		List<int> steps = new List<int>();
		List<int> scenes = new List<int>();
		// The cap of 80 stops a tutorial that never ends; each pass records the current step and
		// scene.
		while (Player.RunUntil(StepReady, 300) && TutorialManager.IsActive() && steps.Count < 80)
		{
			int step = Step;
			steps.Add(step);
			scenes.Add(ActiveScene);
			if (step == 3)
			{
				// During the tutorial, Clear shows no confirm pop-up; after the tutorial it does.
				Editor.Clear();
				Assert.False(Editor.confirmPopUp.activeSelf);
			}
			if (step == (int)TutorialStep.Banner_4)
			{
				BannerEditor.inputField.Type("FORZA");
			}
			else if (step == 54)
			{
				Assert.StartsWith("Have fun with\n", TutorialManager.Instance().text.text);
				Player.RunFor(2.1f);
				// Skipping the 0.2 s pause here lets the loop see the tutorial end.
				continue;
			}
			else
			{
				Assert.Single(Highlighted());
				Highlighted()[0].Click();
			}
			Player.RunFor(0.2f);
		}
		Assert.Equal(54, steps.Count);
		// Recorded entries 5 to 8 all take place in the fan editor.
		Assert.Equal(new List<int> { Scenes.FanEditor, Scenes.FanEditor, Scenes.FanEditor, Scenes.FanEditor }, scenes.GetRange(5, 4));
		Assert.Equal(Scenes.BannerEditor, scenes[38]);
		Assert.Equal(Scenes.TifoViewX162, scenes[53]);
		Assert.False(TutorialManager.IsActive());
		Assert.Equal(before, PlayerFiles(DataPath));

		View.Back();
		Player.Frame(3);
		Editor.Clear();
		Assert.True(Editor.confirmPopUp.activeSelf);
	}

	[Fact]
	public void TheTutorialStartedAgainCanBeClosed()
	{
		LaterLaunch();
		StandEditor editor = OpenStandEditor(StandSize.X162);
		// A restarted tutorial begins at step 2 with a close button. Close ends it and the stand
		// editor reloads, giving a new Editor instance.
		editor.TutorialTapped();
		TutorialManager tutorial = TutorialManager.Instance();
		Assert.True(TutorialManager.IsActive());
		Assert.Equal(2, tutorial.GetTutorialStep());
		Assert.True(tutorial.closeButton.activeSelf);
		tutorial.Close();
		Assert.False(TutorialManager.IsActive());
		Player.Frame(2);
		Assert.Equal(Scenes.StandEditor, ActiveScene);
		Assert.NotSame(editor, Editor);
		Editor.Clear();
		Assert.True(Editor.confirmPopUp.activeSelf);
	}
}
