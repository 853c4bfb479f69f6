/*
 * Controller for the main menu scene. On start it syncs the mute icon and then runs at most one of
 * three actions: the tutorial on the very first launch, a one-time build of the staged tifo list,
 * or the rate pop-up on every third counted launch. The static previousScreen stays -1 until a
 * scene calls SetPreviousScreen before returning here. That value gates both device authentication
 * and the rate count. Button handlers ignore taps while the tutorial disables buttons, play the
 * click sound and hand off to the loading screen or the target scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using System.Collections;

public class MainMenu : MonoBehaviour 
{
    const string CREATED_STAGED_TIFOS_LIST = "CreatedStagedTifosList";
    const string APP_OPENS_KEY = "App Opens";
    const string FIRST_OPEN_KEY = "First Open";

	/// <summary>
	/// Sets the length of the rate cycle, so the pop-up shows on every third counted launch.
	/// </summary>
	const int MAX_APP_OPENS_FOR_RATE = 3;

	//Holds the previous screen
	static int previousScreen = -1;

	public Image volumeButtonImage;
	public Sprite volumeOffSprite;

	public GameObject ratePopUp;

	/// <summary>
	/// Taken from the button image in Start, so the mute toggle can switch back to the sprite set
	/// in the scene.
	/// </summary>
	Sprite volumeOnSprite;

	// Use this for initialization
	void Start () 
	{
		volumeOnSprite = volumeButtonImage.sprite;
		ToggleMuteButtonImage ();

		// These branches are exclusive. IsFirstAppOpen and ShouldCreateStagedTifosList each store
		// their flag the first time they return true, so each of the first two branches runs once
		// per install. The rate count advances only on launches that reach the last check.
		if (IsFirstAppOpen()) 
		{
			StartTutorial ();

            // If it is the first time this app is being opened I assume this app was just installed, so staged tifos cannot have been downloaded yet 
            // so there is no need to bother and create the list
            SetStagedTifosListCreated();
        }
        else if (ShouldCreateStagedTifosList()) 
		{
			CreateStagedTifosList ();
		}
		else if (ShouldShowRatePopUp ()) 
		{
			StartCoroutine (ShowRatePopUp ());
		}

		// A value of -1 means no scene has set previousScreen since launch. As a result,
		// authentication runs on the first menu visit and not on returns that set it.
		if (previousScreen == -1) 
		{
			GameSparksManager.AuthenticateDevice ();
        }
  }

	public void Rate()
	{
		// Storing -1 under the opens key ends the rate cycle for good, because ShouldShowRatePopUp
		// returns false on -1.
		StopRatePopUps ();
		OpenAppPageOnAppStore ();
		HideRatePopUp ();
	}

	public static void OpenAppPageOnAppStore()
	{
		Application.OpenURL ("market://details?id=com.example.fanchoreo");
	}

	public void CancelRate ()
	{
		AudioManager.PlayButtonSound ();
		HideRatePopUp ();
	}

	void HideRatePopUp()
	{
		ratePopUp.SetActive (false);
	}

	public static void SetPreviousScreen (int _previousScreen)
	{
		previousScreen = _previousScreen;
	}

	void StopRatePopUps()
	{
		PlayerPrefs.SetInt(APP_OPENS_KEY, -1);
	}

    void CreateStagedTifosList()
    {
        TifoDataManager tifoDataManager = new TifoDataManager(false);
        tifoDataManager.CreateStagedTifoList();
    }

    bool ShouldCreateStagedTifosList()
    {
        string prefsKey = CREATED_STAGED_TIFOS_LIST;
        int defaultValue = -1;
        // A missing key reads as -1, meaning the list was never built. The flag is written before
        // returning true, so the list is built on that one launch only.
        int createdStagedTifosList = PlayerPrefs.GetInt(prefsKey, defaultValue);

        bool shouldCreate = createdStagedTifosList == defaultValue;

        if (shouldCreate)
        {
            SetStagedTifosListCreated();
        }

        return shouldCreate;
    }

    void SetStagedTifosListCreated()
    {
        PlayerPrefs.SetInt(CREATED_STAGED_TIFOS_LIST, 1);
        PlayerPrefs.Save();
    }

    bool ShouldShowRatePopUp()
	{
		string prefsKey = APP_OPENS_KEY;
		// A missing key reads as 0, so a fresh install starts the cycle at 0.
		int appOpens = PlayerPrefs.GetInt (prefsKey);

		if (previousScreen != -1 || appOpens == -1) 
		{
			return false;
		}

		// appOpens != -1 means show rate mode
		int maxAppOpens = MAX_APP_OPENS_FOR_RATE; 

		// Traced with a maximum of 3: a stored 0 shows nothing and stores 1, a 1 shows nothing and
		// stores 2, and a 2 shows the pop-up and wraps to 0.
		bool shouldShowRatePopUp = appOpens == maxAppOpens - 1;

		appOpens = (appOpens + 1) % maxAppOpens;

		PlayerPrefs.SetInt (prefsKey, appOpens);
		PlayerPrefs.Save ();

		return shouldShowRatePopUp;
	}

	IEnumerator ShowRatePopUp()
	{
		//To prevent popup to be shown while scene is loading
		yield return new WaitForSeconds (0.5f);

		ratePopUp.SetActive (true);
	}

	bool IsFirstAppOpen()
	{
        string prefsKey = FIRST_OPEN_KEY;
        int defaultValue = -1;
		int appOpens = PlayerPrefs.GetInt(prefsKey, defaultValue);

		bool isFirstOpen = appOpens == defaultValue;

		// Remember that this app was already opened once
		if (isFirstOpen)
		{
			PlayerPrefs.SetInt (prefsKey, 1);
			PlayerPrefs.Save ();
		}

		return isFirstOpen;
	}

	void TutorialStepCompleted()
	{
		TutorialManager.Instance ().TutorialStepCompleted ();
	}

	void SetupTutorialStep()
	{
		TutorialManager tutorial = TutorialManager.Instance ();
		int tutorialStep = tutorial.GetTutorialStep ();

		Button button = null;
        string instructionText = "Welcome to\nTifos World!";
        TutorialManager.TutorialStepDelegate tutorialStepDelegate = null;
        GameObject instructionObject = null;
		float arrowX = 120;

		// Only step 1 is set up. It points the arrow at the stadium button and completes the step
		// when that button is clicked; any other step returns before touching the tutorial.
		switch (tutorialStep) 
		{
			case 1:
                instructionObject = GameObject.Find("Stadium Button");
                button = instructionObject.GetComponent<Button>();
				tutorialStepDelegate = StadiumButton;
				break;
			default:
				return;
		}

		tutorial.SetInstructionText (instructionText);
		tutorial.SetTutorialStepDelegate (tutorialStepDelegate);
        // This listener is added on top of any click handlers already on the button.
        button.onClick.AddListener(TutorialStepCompleted);
		tutorial.PlaceArrow (instructionObject, arrowX, TutorialArrow.Direction.Right);
	}

	void StartTutorial()
	{
		// Loads the tutorial, starts it at step 1 and immediately sets up that step's text, arrow
		// and click hook.
		TutorialManager tutorial = TutorialManager.Load ();

        tutorial.Init (null, true);
        tutorial.SetTutorialStep (1);
        SetupTutorialStep ();
    }

	void ToggleMuteButtonImage()
	{
        volumeButtonImage.sprite = AudioManager.Instance ().IsMute () ? volumeOffSprite : volumeOnSprite;
	}

	public void ToggleMute()
	{
		AudioManager.Instance ().ToggleMute ();
		ToggleMuteButtonImage ();
	}

	public void StadiumButton()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		AudioManager.PlayButtonSound ();
		// The editor's stand size and return scene are set before routing through the loading
		// screen, which loads the scene given to SetSceneToLoad.
		StandEditor.SetStandSize (StandSize.X162);
		StandEditor.SetPreviousScreen (Scenes.MainMenu);
        LoadingScreen.SetSceneToLoad(Scenes.StandEditor);
		Scenes.LoadScene (Scenes.LoadingScreen);
	}

	public void MyTifosButton()
	{
		if (TutorialManager.IsButtonDisabled ()) 
        {
			return;
		}

        AudioManager.PlayButtonSound ();
        LoadingScreen.SetSceneToLoad(Scenes.MyTifos);
        Scenes.LoadScene (Scenes.LoadingScreen);
	}

	public void StoreButton()
	{
		if (TutorialManager.IsButtonDisabled ()) 
        {
			return;
		}

        AudioManager.PlayButtonSound ();
        Store.SetPreviousScene(Scenes.MainMenu);
        Scenes.LoadScene (Scenes.Store);
	}

	public void TifosTVButton()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		AudioManager.PlayButtonSound ();
		TifoSearch.SetPreviousScreen (Scenes.MainMenu);
		Scenes.LoadScene (Scenes.TifoSearch);
	}

	void OnDisable ()
	{
		// Mute state is saved whenever the menu is disabled, which includes leaving the scene.
		AudioManager.Instance ().SaveMuteData ();
	}

	public void FacebookButton ()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		OpenFacebook ();
	}

	public static void OpenFacebook()
	{
		string url = "https://www.facebook.com/examplestudio/";
		Application.OpenURL (url);
		RegisterSocialIconTap ("Facebook", url);
	}

	public void TwitterButton ()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		OpenTwitter ();
	}

	public static void OpenTwitter()
	{
		string url = "https://twitter.com/examplestudio";
		Application.OpenURL (url);
		RegisterSocialIconTap ("Twitter", url);
	}

	public void InstagramButton ()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		OpenInstagram ();
	}

	public static void OpenInstagram()
	{
		string url = "https://www.instagram.com/examplestudio/";
		Application.OpenURL (url);
		RegisterSocialIconTap ("Instagram", url);
	}

	public void YouTubeButton ()
	{
		if (TutorialManager.IsButtonDisabled ()) 
		{
			return;
		}

		OpenYouTube ();
	}

	public static void OpenYouTube()
	{
		string url = "https://www.youtube.com/channel/UCexamplechannel0000000";
		Application.OpenURL (url);
		RegisterSocialIconTap ("YouTube", url);
	}

	static void RegisterSocialIconTap(string socialNetwork, string url)
	{
		// The tap is logged only when an analytics instance exists; the link opens either way.
		if (GoogleAnalyticsV4.instance) 
		{
			GoogleAnalyticsV4.instance.LogSocial (socialNetwork, "Follow", url);
		}
	}

	void Update ()
	{
		// Escape, which is also the Android back key, quits the app from the menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
