/*
 * Scene that lists the player's saved tifos as buttons in a scroll view. The canvas and audio
 * listener stay off while a coroutine loads one saved image per frame into the buttons and reports
 * progress. When loading ends, it disables unused buttons, unloads the loading screen and restores
 * the scroll position. Picking a tifo records its index and stand size, shows an ad unless the
 * tricolor pack is owned, and then loads the matching view scene through the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class MyTifos : MonoBehaviour 
{
	public GameObject canvas;
	public AudioListener audioListener;
	public ScrollRect scrollRect;
	public AdManager adManager;
    /// <summary>
    /// Kept static so the scroll position survives leaving and returning to this scene; 1 is the
    /// top of a vertical scroll rect.
    /// </summary>
    static float scrollRectPosition = 1f;

    int selectedTifoNumber;
	StandSize selectedTifoStandSize;

	Button[] tifoButtons;

	void OnEnable()
	{
		canvas.SetActive (false);
		audioListener.enabled = false;
	}

	void Start()
	{
		FetchTifoButtons ();

        StartCoroutine(LoadTifoImages());
	}

    void FetchTifoButtons()
    {
        // Buttons are matched to saved tifos by child order, so button i shows image i.
        tifoButtons = scrollRect.GetComponentsInChildren<Button> ();
    }

    void LoadTifoImage(int tifoIndex, string imageName)
    {
        string imagePath = FileManager.GetImagePath(imageName);
        Texture2D texture = FileManager.LoadPNGAsTexture(imagePath);

        if (texture == null)
        {
            return;
        }

        Rect rect = new Rect(0.0f, 0.0f, texture.width, texture.height);
        Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
        tifoButtons[tifoIndex].image.sprite = sprite;
        // Child 1 of the button is turned on only when an image loads. A missing file returns
        // early and leaves the button as it was.
        tifoButtons[tifoIndex].transform.GetChild(1).gameObject.SetActive(true);
    }

    IEnumerator LoadTifoImages()
    {
        TifoDataManager tifoDataManager = new TifoDataManager(false);

        List<string> tifoImageNames = tifoDataManager.GetImageNames();

        for (int i = 0; i < tifoImageNames.Count && i < tifoButtons.Length; i++)
        {
            string imageName = tifoImageNames[i];

            LoadTifoImage(i, imageName);

            // Progress is reported after each image, so the last one reads 1.
            float progress = (float)(i + 1) / tifoImageNames.Count;

            TifoView.SetLoadingProgress(progress);

            yield return null;
        }

        // Buttons beyond the number of saved images stay visible but cannot be pressed.
        for (int i = tifoImageNames.Count; i < tifoButtons.Length; i++)
        {
            tifoButtons[i].interactable = false;
        }

        Resources.UnloadUnusedAssets();
        Scenes.UnloadScene(Scenes.LoadingScreen);

        scrollRect.verticalNormalizedPosition = scrollRectPosition;
        canvas.SetActive (true);
        audioListener.enabled = true;
    }

	public void Back()
	{
        scrollRectPosition = scrollRect.verticalNormalizedPosition;

        AudioManager.PlayButtonSound();
		MainMenu.SetPreviousScreen (Scenes.MyTifos);
		Scenes.LoadScene(Scenes.MainMenu);
	}

	public void ViewTifo (int tifoIndex)
	{
        scrollRectPosition = scrollRect.verticalNormalizedPosition;

        AudioManager.PlayButtonSound ();

		selectedTifoNumber = tifoIndex;
		selectedTifoStandSize = new TifoDataManager(false).GetTifo(tifoIndex).GetStandSize();

		if (IAPManager.Instance ().IsTricolorPackOwned()) 
		{
            // Owners skip the ad. The Skipped value only fills LoadTifo's parameter, which
            // LoadTifo does not read.
            LoadTifo (ShowResult.Skipped);
		}
		else
		{
			adManager.ShowAd (LoadTifo);
		}
	}

    void LoadTifo(ShowResult showResult)
    {
		TifoView.Setup (Scenes.MyTifos, selectedTifoNumber);
        // X90 stands get their own view scene; every other stand size uses the X162 scene.
        int sceneToLoad = selectedTifoStandSize == StandSize.X90 ? Scenes.TifoViewX90 : Scenes.TifoViewX162;
        LoadingScreen.SetSceneToLoad(sceneToLoad);
        Scenes.LoadScene(Scenes.LoadingScreen);
    }
}
