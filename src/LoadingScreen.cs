using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
	public Text loadingProgressText;

	private float currentProgress;

	private static LoadingScreen instance;
	private static int sceneToLoad;

	/// <summary>
	/// The first instance to start is kept for SetProgress callers.
	/// </summary>
	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}

		Resources.UnloadUnusedAssets();
		// Only these scenes load additively, so the progress text can stay visible; other scenes
		// load directly and the text is hidden.
		if (sceneToLoad == Scenes.TifoViewX90 || sceneToLoad == Scenes.MyTifos || sceneToLoad == Scenes.TifoViewX162)
		{
			Scenes.LoadSceneAdditive(sceneToLoad);
		}
		else
		{
			loadingProgressText.enabled = false;
			Scenes.LoadScene(sceneToLoad);
		}
	}

	public static void SetSceneToLoad(int _sceneToLoad)
	{
		sceneToLoad = _sceneToLoad;
	}

	public static LoadingScreen Instance()
	{
		return instance;
	}

	public void SetProgress(float progress)
	{
		// Ignores updates smaller than 1%, and any decrease, so the text only moves forward; the
		// end always shows, so the text reaches 100%.
		if (progress - currentProgress > 0.01f || progress == 1f)
		{
			currentProgress = progress;
			int percentage = Mathf.RoundToInt(currentProgress * 100f);
			loadingProgressText.text = percentage + "%";
		}
	}
}
