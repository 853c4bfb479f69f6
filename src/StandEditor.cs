/*
 * Runs the stand-editing screen. The player selects seats on a stand, then gives them fans,
 * materials or railing banners by clicking through columns of buttons that are built at runtime
 * from Resources prefabs. Selected seats are kept in selectedSeats. The menu toggles, the chosen
 * item index and the saved seat coordinates are static, so after a trip to the fan editor, the
 * banner editor or the store, Start can reopen the same menu and reselect the same seats.
 * Per-stand counters cap flares, smoke cans, small flags and hand banners. While the tutorial is
 * active, SetupTutorialStep maps each step number to a target object, hooks its button and places
 * the guide arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;

/// <summary>
/// Start builds every column and restores earlier state; the other public methods are UI callbacks
/// or are called by the item and edit buttons, which receive this instance through their Init
/// calls.
/// </summary>
public class StandEditor : MonoBehaviour
{

	// UI

	public Button characterButton;
	public Button materialButton;
	public Button bannerButton;
	public Button animSpeedButton;
	/// <summary>
	/// Each column object holds its item buttons under its first child (see GetColumnChild). The
	/// character, material and banner left columns also have a ScrollRect, which is scrolled back
	/// to the top whenever the column opens.
	/// </summary>
	public GameObject leftColumnCharacters;
	public GameObject rightColumnCharacters;
	public GameObject leftColumnMaterials;
	public GameObject middleColumnMaterials;
	public GameObject rightColumnMaterials;
	public GameObject leftColumnBanners;
	public GameObject middleColumnBanners;
	public GameObject rightColumnBanners;
	public GameObject leftColumnAnimSpeed;
	public ColorColumns colorColumns;
	/// <summary>
	/// The selected sprites swap with the unselected sprites that Start reads from the same
	/// buttons; each toggle method picks between the two pairs.
	/// </summary>
	public Sprite characterButtonSpriteSelected;
	public Sprite materialButtonSpriteSelected;
	public Sprite bannerButtonSpriteSelected;
	public Sprite animSpeedButtonSpriteSelected;
	public GameObject addBannerResultPanel;
	public GameObject characterButtonPrefab;
	public GameObject addCharacterButtonPrefab;
	public AdManager adManager;
	public GameObject confirmPopUp;
	public InputField maxSeatsInput;
	public StandManager standManager;
	public StandTabs standTabs;

	/// <summary>
	/// Read from the button images in Start, before any toggle runs, so they hold the unselected
	/// look.
	/// </summary>
	Sprite characterButtonSprite;
	Sprite materialButtonSprite;
	Sprite bannerButtonSprite;
	Sprite animSpeedButtonSprite;

	/// <summary>
	/// Seats highlighted on this screen. The control seat is toggled when the count goes from zero
	/// to one and from one to zero, so every path that empties the list must toggle it once.
	/// SetSelectedSeats turns this list into coordinates before a scene change.
	/// </summary>
	List<Seat> selectedSeats = new List<Seat>();

	// Toggling
	static bool isCharacterButtonSelected = false;
	/// <summary>
	/// These toggles, together with isCharacterButtonSelected above, are static so they survive a
	/// scene reload. ShowSelectedItems reads them to reopen the same menu, or resets them when the
	/// editor is entered from any other screen.
	/// </summary>
	static bool isMaterialButtonSelected = false;
	static bool isBannerButtonSelected = false;
	static bool isAnimSpeedButtonSelected = false;

	// Selections

	static int selectedItemIndex;
	/// <summary>
	/// selectedItemIndex above is static and means a character number while the character menu is
	/// open, but an index into availableMaterials or availableBanners otherwise.
	/// selectedSubItemIndex is the material button in the middle column whose colors are being
	/// edited; SetColor writes into it.
	/// </summary>
	int selectedSubItemIndex;
	/// <summary>
	/// Banner id taken from the railing data, or -1 when no banner is selected; it is passed
	/// straight to ColorRailing and RemoveBanner.
	/// </summary>
	int selectedBannerIndex = -1;

	// Guide text

	string SELECT_SEATS_TEXT = "Select seats";
	/// <summary>
	/// Shown through standManager.SetGuideText. When a menu closes, the text depends on whether any
	/// selected seat already has a fan.
	/// </summary>
	string SELECT_SEATS_FANS_TEXT = "Select seats or fans";
	string ASSIGN_FANS_TEXT = "Assign fans to selected seats";
	string ASSIGN_MATERIALS_TEXT = "Assign materials to selected fans";

	// Clean-up

	MaterialDataManager materialDataManager;
	/// <summary>
	/// The data managers are created again on every LoadItemData call, so a tutorial restart
	/// rebuilds them.
	/// </summary>
	CharacterDataManager characterDataManager;
	BannerDataManager bannerDataManager;
	IAPManager iapManager;

	// Global params
	public static int numCharacters = 4;

	/// <summary>
	/// Order matters: it is the order of the generic materials column, selectedItemIndex points
	/// into it, and the stock setup methods find a material's button by its index in this array.
	/// </summary>
	public static MaterialType[] availableMaterials = new MaterialType[]
	{
		MaterialType.None,
		MaterialType.Scarf,
		MaterialType.PlasticScarf,
		MaterialType.Cardboard,
		MaterialType.SmallFlag,
		MaterialType.HandBanner,
		MaterialType.FlareColor,
		MaterialType.SmokeCan
	};

	// Stand scene params
	static int previousScreen;
	/// <summary>
	/// Pairs of (column sibling index, seat sibling index) written by SetSelectedSeats before
	/// leaving the scene and replayed by ShowSelectedSeats on return.
	/// </summary>
	static Vector2[] selectedSeatsCoordinates;
	/// <summary>
	/// Static so that the size chosen through SetStandSize or a stand tab survives scene reloads;
	/// it starts at X162.
	/// </summary>
	static StandSize standSize = StandSize.X162;
	/// <summary>
	/// Static for the same reason. LoadStand forces it to false on X90, which gets no railing tabs.
	/// </summary>
	static bool isTopRailing;

	/// <summary>
	/// Order of the generic banners column; selectedItemIndex points into it while the banner menu
	/// is open.
	/// </summary>
	public static BannerType[] availableBanners = new BannerType[]
	{
		BannerType.None,
		BannerType.X1,
		BannerType.X4,
		BannerType.X9,
		BannerType.X17,
		BannerType.Pyro
	};

	// Tutorial
	public static int firstEditMaterialTutorialStep = 19;
	/// <summary>
	/// Null until AddBannerTabs runs, which happens only for the left banner column on an X162
	/// stand.
	/// </summary>
	GameObject bannerTabsGO;
	/// <summary>
	/// Per-stand counts that AssignMaterialForLimit adjusts and the limit checks compare against.
	/// LoadStand sets them back to zero whenever it actually loads a stand.
	/// </summary>
	int flaresAssigned = 0;
	int smokeCansAssigned = 0;
	int smallFlagsAssigned = 0;
	int handBannersAssigned = 0;

	/// <summary>
	/// The order matters. The sprites are read before any toggle changes them. The stand is loaded
	/// before the columns are filled, because FillBannersColumn reads standManager.StandSize. Seats
	/// are restored before menus, so the character and material buttons already reflect the
	/// selection.
	/// </summary>
	void Start()
	{
		// Only the visible Text component of the input is written, not the InputField's own text
		// value.
		maxSeatsInput.textComponent.text = "180";
		characterButtonSprite = characterButton.GetComponent<Image>().sprite;
		materialButtonSprite = materialButton.GetComponent<Image>().sprite;
		bannerButtonSprite = bannerButton.GetComponent<Image>().sprite;
		animSpeedButtonSprite = animSpeedButton.GetComponent<Image>().sprite;
		// Must be set before LoadItemData, because every column fill and limit check asks it about
		// the tricolor pack.
		iapManager = IAPManager.Instance();
		standTabs.Init(standSize);
		LoadStand(standSize);

		LoadItemData();
		ShowSelectedSeats();
		ShowSelectedItems();
		if (TutorialManager.IsActive())
		{
			StartTutorial();
		}
	}

	/// <summary>
	/// Resets the per-stand stock counts before loading. Tab switches to the current stand return
	/// early, which leaves the counts as they are.
	/// </summary>
	public void LoadStand(StandSize _standSize, bool calledByTabButton = false)
	{
		// A tab press saves the stand being left, and it stores the new size in the static field
		// so a later reload returns to that stand.
		if (calledByTabButton)
		{
			if (_standSize == standManager.StandSize)
			{
				return;
			}

			standSize = _standSize;
			standManager.SaveTifoData();
		}

		flaresAssigned = 0;
		smokeCansAssigned = 0;
		smallFlagsAssigned = 0;
		handBannersAssigned = 0;

		standManager.LoadStand(_standSize);

		// X90 stands have no top railing, so banner work falls back to the bottom railing.
		if (_standSize == StandSize.X90)
		{
			isTopRailing = false;
		}

		// After a tab switch the previous stand's UI state no longer applies. The left banner
		// column is rebuilt because the tabs and the Pyro button depend on stand size, the
		// selections are dropped, and each open menu is closed by calling its toggle once.
		if (calledByTabButton)
		{
			FillBannersColumn(0, BannerType.None);
			selectedSeats.Clear();
			selectedBannerIndex = -1;
			SetStateOfLeftColumnButtons();

			// Deselect everything
			selectedItemIndex = 0;
			selectedSubItemIndex = 0;

			if (isCharacterButtonSelected)
			{
				CharacterButton();
			}

			if (isMaterialButtonSelected)
			{
				MaterialButton();
			}

			if (isBannerButtonSelected)
			{
				BannerButton();
			}

			if (isAnimSpeedButtonSelected)
			{
				AnimSpeedButton();
			}
		}
	}

	/// <summary>
	/// Each data manager is created just before its column is filled, because the fill methods read
	/// from it.
	/// </summary>
	void LoadItemData()
	{
		InitBannerDataManager();
		FillBannersColumn();
		InitMaterialDataManager();
		FillMaterialsColumn();

		InitCharacterDataManager();
		FillCharactersColumn();
	}

	/// <summary>
	/// A negative index counts from the end of the base column. For example, -6 with 20 children
	/// becomes 14.
	/// </summary>
	public static GameObject GetColumnChild(GameObject column, int childIndex)
	{
		Transform baseColumn = column.transform.GetChild(0);
		if (childIndex < 0)
		{
			childIndex += baseColumn.childCount;
		}
		return baseColumn.GetChild(childIndex).gameObject;
	}

	/// <summary>
	/// Advances the manager's step first, so SetupTutorialStep reads the new step and moves the
	/// click listener off the button it just left.
	/// </summary>
	void TutorialStepCompleted()
	{
		TutorialManager.Instance().TutorialStepCompleted();
		SetupTutorialStep();
	}

	/// <summary>
	/// Maps a tutorial step to the object the arrow points at. Steps that share a case point at the
	/// same object; any step without a case gets null.
	/// </summary>
	GameObject GetGameObjectForTutorialStep(int tutorialStep)
	{
		switch (tutorialStep)
		{
			case 2:
			case 14:
				// The first seat of the first column in the seat grid.
				return standManager.SeatsTransform.GetChild(0).GetChild(0).gameObject;
			case 3:
			case 15:
				return characterButton.gameObject;
			case 4:
				return GetColumnChild(leftColumnCharacters, 1);
			case 5:
				return GetColumnChild(rightColumnCharacters, 0).transform.FindChild("Edit").gameObject;
			case 10:
				return GetColumnChild(rightColumnCharacters, 0);
			case 11:
			case 17:
			case 26:
			case 34:
			case 53:
				return GameObject.Find("Play");
			case 13:
			case 31:
				return standManager.ControlSeat.gameObject;
			case 16:
				// This case goes to the column object's second direct child, not through the base
				// column as GetColumnChild does.
				return leftColumnCharacters.transform.GetChild(1).gameObject;
			case 19:
			case 28:
				return standManager.SeatsTransform.GetChild(5).GetChild(0).gameObject;
			case 20:
			case 29:
			case 32:
				return materialButton.gameObject;
			case 21:
				return GetColumnChild(leftColumnMaterials, 3);
			case 22:
				return GetColumnChild(middleColumnMaterials, 0).transform.FindChild("Edit").gameObject;
			case 23:
				// The first child of colorColumns is treated as a column, and -6 counts back from
				// the end of its buttons.
				return GetColumnChild(colorColumns.transform.GetChild(0).gameObject, -6);
			case 24:
			case 25:
				return GetColumnChild(middleColumnMaterials, 0);
			case 30:
				return GetColumnChild(leftColumnMaterials, 0);
			case 33:
				return leftColumnMaterials.transform.GetChild(1).gameObject;
			case 36:
			case 48:
			case 50:
				return bannerButton.gameObject;
			case 37:
			case 51:
				return GetColumnChild(leftColumnBanners, 3);
			case 38:
				return GetColumnChild(middleColumnBanners, 1).transform.FindChild("Edit").gameObject;
			case 46:
				return GetColumnChild(middleColumnBanners, 0);
			case 47:
				// The sixth child of the bottom railing, which SetupTutorialStep reads a
				// BannerSlot from.
				return standManager.BottomRailingTransform.GetChild(5).gameObject;
			case 49:
				return GetColumnChild(leftColumnBanners, 0);
			case 52:
				return GetColumnChild(middleColumnBanners, 1);
		}
		return null;
	}

	Button GetButtonForTutorialStep(int tutorialStep)
	{
		GameObject tutorialStepGO = GetGameObjectForTutorialStep(tutorialStep);
		if (tutorialStepGO != null)
		{
			return tutorialStepGO.GetComponent<Button>();
		}
		return null;
	}

	/// <summary>
	/// Builds one tutorial step: the instruction text, the arrow offset and direction, and the
	/// delegate given to the manager. The steps in the final case return early with no arrow and no
	/// listener. For every other step, TutorialStepCompleted moves from the previous step's button
	/// to this one, so clicking the target advances the tutorial along with the button's own
	/// action.
	/// </summary>
	void SetupTutorialStep()
	{
		TutorialManager manager = TutorialManager.Instance();
		int tutorialStep = manager.GetTutorialStep();
		string instructionText = string.Empty;
		TutorialManager.TutorialStepDelegate tutorialStepDelegate = null;

		GameObject tutorialStepGO = GetGameObjectForTutorialStep(tutorialStep);
		float xOffset = 0f;
		TutorialArrow.Direction direction = TutorialArrow.Direction.Right;

		switch (tutorialStep)
		{
			case 2:
				instructionText = "Edit your fans";
				xOffset = 70f;
				Seat seat = tutorialStepGO.GetComponent<Seat>();
				tutorialStepDelegate = seat.SeatClicked;
				break;
			case 3:
			case 15:
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = CharacterButtonUI;
				break;
			case 4:
				CharacterButton characterButton = tutorialStepGO.GetComponent<CharacterButton>();
				tutorialStepDelegate = characterButton.CharacterClicked;
				break;
			case 5:
			case 22:
			case 38:
				xOffset = 70f;
				EditButton editButton = tutorialStepGO.GetComponent<EditButton>();
				tutorialStepDelegate = editButton.Clicked;
				break;
			case 10:
				instructionText = "Place your fans";
				xOffset = 100f;
				characterButton = tutorialStepGO.GetComponent<CharacterButton>();
				tutorialStepDelegate = characterButton.CharacterClicked;
				break;
			case 11:
			case 17:
			case 26:
			case 34:
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = Play;
				break;
			case 13:
				instructionText = "Place your fans";
				xOffset = 70f;
				tutorialStepDelegate = standManager.ControlSeat.ControlSeatClicked;
				break;
			case 14:
				seat = tutorialStepGO.GetComponent<Seat>();
				tutorialStepDelegate = seat.SeatClicked;
				break;
			case 16:
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = RandomCharacterButton;
				break;
			case 19:
				instructionText = "Edit your materials";
				xOffset = 70f;
				seat = tutorialStepGO.GetComponent<Seat>();
				tutorialStepDelegate = seat.SeatClicked;
				break;
			case 20:
			case 29:
			case 32:
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = MaterialButtonUI;
				break;
			case 28:
				instructionText = "Remove your\nmaterials";
				xOffset = 70f;
				seat = tutorialStepGO.GetComponent<Seat>();
				tutorialStepDelegate = seat.SeatClicked;
				break;
			case 30:
				xOffset = 100f;
				MaterialButton materialButton = tutorialStepGO.GetComponent<MaterialButton>();
				tutorialStepDelegate = materialButton.MaterialClicked;
				break;
			case 31:
				instructionText = "Place your materials";
				xOffset = 70f;
				tutorialStepDelegate = standManager.ControlSeat.ControlSeatClicked;
				break;
			case 21:
			case 24:
				instructionText = "Edit your materials";
				xOffset = 100f;
				materialButton = tutorialStepGO.GetComponent<MaterialButton>();
				tutorialStepDelegate = materialButton.MaterialClicked;
				break;
			case 25:
				instructionText = "Place your materials";
				xOffset = 100f;
				materialButton = tutorialStepGO.GetComponent<MaterialButton>();
				tutorialStepDelegate = materialButton.MaterialClicked;
				break;
			case 23:
				ColorButton colorButton = tutorialStepGO.GetComponent<ColorButton>();
				tutorialStepDelegate = colorButton.Click;
				break;
			case 33:
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = RandomMaterialButton;
				break;
			case 36:
				instructionText = "Edit your banner";
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = BannerButtonUI;
				break;
			case 37:
			case 49:
			case 51:
				direction = TutorialArrow.Direction.Right;
				BannerButton bannerButton = tutorialStepGO.GetComponent<BannerButton>();
				tutorialStepDelegate = bannerButton.BannerClicked;
				break;
			case 46:
			case 52:
				instructionText = "Place your banner";
				xOffset = 100f;
				direction = TutorialArrow.Direction.Right;
				bannerButton = tutorialStepGO.GetComponent<BannerButton>();
				tutorialStepDelegate = bannerButton.BannerClicked;
				break;
			case 47:
				instructionText = "Remove your banner";
				xOffset = 70f;
				direction = TutorialArrow.Direction.Down;
				BannerSlot bannerSlot = tutorialStepGO.GetComponent<BannerSlot>();
				tutorialStepDelegate = bannerSlot.Click;
				break;
			case 48:
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = BannerButtonUI;
				break;
			case 50:
				instructionText = "Place your banner";
				xOffset = 100f;
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = BannerButtonUI;
				break;
			case 53:
				direction = TutorialArrow.Direction.Down;
				tutorialStepDelegate = Play;
				break;
			case 6:
			case 12:
			case 18:
			case 27:
			case 35:
			case 39:
			case 54:
				return;
		}

		// An empty text leaves whatever instruction the manager is already showing.
		if (instructionText != string.Empty)
		{
			manager.SetInstructionText(instructionText);
		}

		// This relies on consecutive step numbers: the listener added for step n-1 is taken off
		// here, so a button used by several steps never stacks listeners.
		Button previousTutorialButton = GetButtonForTutorialStep(tutorialStep - 1);
		if (previousTutorialButton != null)
		{
			previousTutorialButton.onClick.RemoveListener(TutorialStepCompleted);
		}
		Button tutorialButton = GetButtonForTutorialStep(tutorialStep);
		tutorialButton.onClick.AddListener(TutorialStepCompleted);

		manager.SetTutorialStepDelegate(tutorialStepDelegate);
		manager.PlaceArrow(tutorialStepGO, xOffset, direction);
	}

	/// <summary>
	/// Detaches the last listener, then reloads this scene marked as coming from itself.
	/// ShouldShowPastScreenState is then false, so every menu toggle starts closed.
	/// </summary>
	void CloseTutorial(int tutorialStep)
	{
		Button tutorialButton = GetButtonForTutorialStep(tutorialStep);
		tutorialButton.onClick.RemoveListener(TutorialStepCompleted);

		SetPreviousScreen(Scenes.StandEditor);
		Scenes.LoadScene(Scenes.StandEditor);
	}

	/// <summary>
	/// A fresh tutorial starts at step 2; if one is already active it resumes at the manager's
	/// current step. Both paths register CloseTutorial as the finish callback.
	/// </summary>
	void StartTutorial()
	{
		TutorialManager manager = TutorialManager.Load();
		if (!TutorialManager.IsActive())
		{
			manager.Init(CloseTutorial, false);
			manager.SetTutorialStep(2);
		}
		else
		{
			manager.Init(CloseTutorial, false);
		}
		SetupTutorialStep();
	}

	/// <summary>
	/// Callers set this before loading the editor. Only FanEditor, BannerEditor and Store make
	/// Start restore the earlier seats and menu.
	/// </summary>
	public static void SetPreviousScreen(int _previousScreen)
	{
		previousScreen = _previousScreen;
	}

	bool ShouldShowPastScreenState()
	{
		return previousScreen == Scenes.FanEditor || previousScreen == Scenes.BannerEditor || previousScreen == Scenes.Store;
	}

	/// <summary>
	/// Replays the saved coordinates. For example, (3, 7) highlights seat child 7 of column child 3
	/// and adds it to selectedSeats. The control seat is toggled once if any seat came back, which
	/// keeps it in step with SeatSelected's first-seat rule.
	/// </summary>
	void ShowSelectedSeats()
	{
		if (ShouldShowPastScreenState())
		{
			if (selectedSeatsCoordinates == null)
			{
				return;
			}
			for (int i = 0; i < selectedSeatsCoordinates.Length; i++)
			{
				Vector2 coord = selectedSeatsCoordinates[i];
				int x = (int)coord.x;
				int y = (int)coord.y;

				GameObject seatGO = standManager.SeatsTransform.GetChild(x).GetChild(y).gameObject;
				Seat seat = seatGO.GetComponent<Seat>();
				seat.ToggleState();
				selectedSeats.Add(seat);
			}
			if (selectedSeatsCoordinates.Length > 0)
			{
				standManager.ControlSeat.ToggleControlState();
			}
			SetStateOfLeftColumnButtons();
		}
	}

	/// <summary>
	/// Each restore clears its flag first, because the toggle method flips it back to true and
	/// opens the column; the second-level column for selectedItemIndex is then reopened. Only the
	/// first set flag in this order is restored, and the anim speed menu is not restored. Arriving
	/// from any other screen resets the static menu state.
	/// </summary>
	void ShowSelectedItems()
	{
		if (ShouldShowPastScreenState())
		{
			if (isCharacterButtonSelected)
			{
				isCharacterButtonSelected = false;
				CharacterButton();
				CharacterClicked(selectedItemIndex);
			}
			else if (isMaterialButtonSelected)
			{
				isMaterialButtonSelected = false;
				MaterialButton();
				MaterialType materialType = availableMaterials[selectedItemIndex];
				GenericMaterialClicked(materialType);
			}
			else if (isBannerButtonSelected)
			{
				isBannerButtonSelected = false;
				BannerButton();
				BannerType bannerType = availableBanners[selectedItemIndex];
				GenericBannerClicked(bannerType);
			}
		}
		else
		{
			selectedItemIndex = 0;
			isCharacterButtonSelected = false;
			isMaterialButtonSelected = false;
			isBannerButtonSelected = false;
			isAnimSpeedButtonSelected = false;
		}
	}

	/// <summary>
	/// Clears the stand and starts the tutorial, then rebuilds every column, because the tutorial
	/// changes the flare limit and the text of one banner.
	/// </summary>
	public void TutorialTapped()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		ClearStandData();
		StartTutorial();
		LoadItemData();
	}

	/// <summary>
	/// Adds incrementBy to the counter for a capped type; a negative value gives stock back.
	/// FlareOrange and FlareColor share the flare counter, and uncapped types are ignored.
	/// </summary>
	public void AssignMaterialForLimit(MaterialType materialType, int incrementBy)
	{
		switch (materialType)
		{
			case MaterialType.FlareOrange:
			case MaterialType.FlareColor:
				flaresAssigned += incrementBy;
				break;
			case MaterialType.SmokeCan:
				smokeCansAssigned += incrementBy;
				break;
			case MaterialType.SmallFlag:
				smallFlagsAssigned += incrementBy;
				break;
			case MaterialType.HandBanner:
				handBannersAssigned += incrementBy;
				break;
			default:
				break;
		}
	}

	bool FlareLimitReached()
	{
		return flaresAssigned >= GetFlareLimit();
	}

	/// <summary>
	/// Clamped so an over-limit count shows zero. For example, a limit of 10 with 12 assigned gives
	/// 0.
	/// </summary>
	int GetRemainingFlares()
	{
		// This indicates incrementing by 1
		int remainingFlares = GetFlareLimit() - flaresAssigned;
		if (remainingFlares < 0) 
		{
			remainingFlares = 0;
		}
		return remainingFlares;
	}

	int GetFlareLimit()
	{
		// The tricolor pack or an active tutorial raises the cap from 10 to 18.
		return (iapManager.IsTricolorPackOwned() || TutorialManager.IsActive()) ? 18 : 10;
	}

	bool SmokeCanLimitReached()
	{
		return smokeCansAssigned >= GetSmokeCanLimit();
	}

	int GetRemainingSmokeCans()
	{
		// This indicates incrementing by 1
		int remainingSmokeCans = GetSmokeCanLimit() - smokeCansAssigned;
		if (remainingSmokeCans < 0)
		{
			remainingSmokeCans = 0;
		}
		return remainingSmokeCans;
	}

	int GetSmokeCanLimit()
	{
		// Smoke cans use the same cap value as flares but keep their own counter.
		return GetFlareLimit();
	}

	bool SmallFlagLimitReached()
	{
		return smallFlagsAssigned >= GetSmallFlagLimit();
	}

	int GetRemainingSmallFlags()
	{
		// This indicates incrementing by 1
		int remainingSmallFlags = GetSmallFlagLimit() - smallFlagsAssigned;
		if (remainingSmallFlags < 0)
		{
			remainingSmallFlags = 0;
		}
		return remainingSmallFlags;
	}

	int GetSmallFlagLimit()
	{
		// Only enforced in the UI on stands other than X90 (see SetupSmallFlagButton).
		return 100;
	}

	bool HandBannerLimitReached()
	{
		return handBannersAssigned >= GetHandBannerLimit();
	}

	int GetRemainingHandBanners()
	{
		// This indicates incrementing by 1
		int remainingHandBanners = GetHandBannerLimit() - handBannersAssigned;
		if (remainingHandBanners < 0)
		{
			remainingHandBanners = 0;
		}
		return remainingHandBanners;
	}

	int GetHandBannerLimit()
	{
		// A fixed cap that the pack does not change.
		return 18;
	}

	void InitMaterialDataManager()
	{
		materialDataManager = new MaterialDataManager();
	}

	void InitCharacterDataManager()
	{
		characterDataManager = new CharacterDataManager();
	}

	void InitBannerDataManager()
	{
		bannerDataManager = new BannerDataManager();
	}

	List<CharacterData> LoadGenericCharacters()
	{
		return characterDataManager.GetMixedCharacterDataList();
	}

	List<CharacterData> LoadCustomCharacters(int characterNumber)
	{
		return characterDataManager.GetCharacterDataList(characterNumber);
	}

	/// <summary>
	/// One prefab per availableBanners entry, loaded from the "&lt;type&gt;/&lt;type&gt; Button 00"
	/// path. A missing resource gives null after the as-cast.
	/// </summary>
	GameObject[] GetBannerButtonPrefabs()
	{
		GameObject[] bannerButtons = new GameObject[availableBanners.Length];
		for (int i = 0; i < bannerButtons.Length; i++)
		{
			BannerType bannerType = availableBanners[i];
			string bannerButtonName = "Banners/Banner Buttons/" + bannerType.ToString() + "/" + bannerType.ToString() + " Button 00";
			bannerButtons[i] = Resources.Load(bannerButtonName) as GameObject;
		}
		return bannerButtons;
	}

	/// <summary>
	/// Loads every button prefab for one banner type. For all types except Pyro, it moves the
	/// element at startIndex to endIndex and shifts the ones in between up by one. For X1,
	/// [a,b,c,d] becomes [a,c,d,b]. For the other types, [a,b,c,d,e,f] becomes [a,b,d,e,f,c]. The
	/// array needs at least endIndex+1 entries.
	/// </summary>
	GameObject[] GetBannerButtonPrefabs(BannerType bannerType)
	{
		string resourcePath = "Banners/Banner Buttons/" + bannerType.ToString();
		GameObject[] bannerButtons = Resources.LoadAll<GameObject>(resourcePath);

		// Reorder
		if (bannerType == BannerType.Pyro)
		{
			return bannerButtons;
		}

		int startIndex = bannerType == BannerType.X1 ? 1 : 2;
		int endIndex = bannerType == BannerType.X1 ? 3 : 5;
		GameObject secondButton = bannerButtons[startIndex];
		for (int i = startIndex; i < endIndex; i++)
		{
			bannerButtons[i] = bannerButtons[i + 1];
		}
		bannerButtons[endIndex] = secondButton;

		return bannerButtons;
	}

	/// <summary>
	/// Like the banner version, except that the folder name is the type name with "s" appended.
	/// </summary>
	GameObject[] GetMaterialButtonPrefabs()
	{
		GameObject[] materialButtons = new GameObject[availableMaterials.Length];
		for (int i = 0; i < materialButtons.Length; i++)
		{
			MaterialType materialType = availableMaterials[i];
			string materialButtonName = "Material Buttons/" + materialType.ToString() + "s/" + materialType.ToString() + " Button 00";
			materialButtons[i] = Resources.Load(materialButtonName) as GameObject;
		}
		return materialButtons;
	}

	GameObject[] GetMaterialButtonPrefabs(MaterialType materialType)
	{
		string resourcePath = "Material Buttons/" + materialType.ToString() + "s";
		GameObject[] materialButtons = Resources.LoadAll<GameObject>(resourcePath);
		return materialButtons;
	}

	/// <summary>
	/// Builds the path by appending the index after " Button 0". For example, Scarf with index 3
	/// gives "Material Buttons/Scarfs/Scarf Button 03".
	/// </summary>
	public static GameObject[] GetMaterialButtonPrefabs(MaterialType materialType, int subMaterialIndex)
	{
		string resourcePath = "Material Buttons/" + materialType.ToString() + "s/" + materialType.ToString() + " Button 0" + subMaterialIndex;
		GameObject[] materialButtons = Resources.LoadAll<GameObject>(resourcePath);

		return materialButtons;
	}

	/// <summary>
	/// With leaveLastSiblings set, the last numToLeave children are kept. Otherwise the first
	/// numToLeave+1 children are kept. For example, 5 children, numToLeave 1 and leaveLastSiblings
	/// true destroy children 3 down to 0 and keep child 4. Each child is unparented before Destroy
	/// because Destroy only takes effect at the end of the frame; unparenting updates childCount
	/// and sibling indices right away for the rebuild that follows.
	/// </summary>
	public static void ClearTransformChildren(Transform parent, int numToLeave = 0, bool leaveLastSiblings = true)
	{
		int startIndex = (leaveLastSiblings ? 0 : numToLeave + 1);
		int endIndex = (leaveLastSiblings ? (parent.childCount - (numToLeave + 1)) : parent.childCount - 1);
		for (int i = endIndex; i >= startIndex; i--)
		{
			Transform t = parent.GetChild(i);
			t.SetParent(null);
			Destroy(t.gameObject);
		}
	}

	/// <summary>
	/// The tabs go first in the column. The first Button found is the bottom-railing tab and the
	/// second is the top-railing tab. SetSelectedRailing then paints them without dropping the
	/// current banner selection.
	/// </summary>
	void AddBannerTabs(Transform parent)
	{
		GameObject bannerTab = Resources.Load("Banners/Banner Buttons/Banner Tabs") as GameObject;
		bannerTabsGO = Instantiate(bannerTab);
		bannerTabsGO.transform.SetParent(parent, false);
		bannerTabsGO.transform.SetSiblingIndex(0);

		Button[] buttons = bannerTabsGO.GetComponentsInChildren<Button>();
		buttons[0].onClick.AddListener(BannerBottomTabClicked);
		buttons[1].onClick.AddListener(BannerTopTabClicked);
		SetSelectedRailing(isTopRailing, false);
	}

	/// <summary>
	/// Without the tricolor pack, the top tab saves the stand and opens the store instead of
	/// switching railings.
	/// </summary>
	void BannerTopTabClicked()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		if (!iapManager.IsTricolorPackOwned())
		{
			UnavailableItemClicked();
		}
		else
		{
			SetSelectedRailing(true, true);
		}
	}

	void BannerBottomTabClicked()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SetSelectedRailing(false, true);
	}

	/// <summary>
	/// Refuses the top railing without the pack. A real railing change with resetSelectedBanner set
	/// drops the banner selection and clears the highlight on both railings. Each tab is colored by
	/// GetTabColor for its own selected state. Without the pack, the top tab is then painted green
	/// and labeled "Buy Now".
	/// </summary>
	void SetSelectedRailing(bool _isTopRailing, bool resetSelectedBanner)
	{
		if (_isTopRailing && !iapManager.IsTricolorPackOwned())
		{
			return;
		}

		if (resetSelectedBanner && isTopRailing != _isTopRailing)
		{
			selectedBannerIndex = -1;
			standManager.ColorRailing(_isTopRailing, selectedBannerIndex);
			standManager.ColorRailing(!_isTopRailing, selectedBannerIndex);
		}

		isTopRailing = _isTopRailing;

		if (bannerTabsGO != null)
		{
			Button[] buttons = bannerTabsGO.GetComponentsInChildren<Button>();
			buttons[0].image.sprite = standTabs.tabLeftSprite;
			buttons[0].image.color = standTabs.GetTabColor(!_isTopRailing);

			buttons[1].image.sprite = standTabs.tabRightSprite;
			buttons[1].image.color = standTabs.GetTabColor(_isTopRailing);

			if (!iapManager.IsTricolorPackOwned())
			{
				Button rightButton = buttons[1];
				rightButton.image.color = Color.green;
				Text labelText = rightButton.GetComponentInChildren<Text>();
				labelText.text = "Buy Now";
			}
		}
	}

	/// <summary>
	/// Column 0 is the generic list of banner types. Any other index fills the middle column with
	/// the variants of bannerType. The left column keeps its last child, and the middle column is
	/// cleared completely. Pack-gated variants lose their edit button and their colors when the
	/// pack is not owned.
	/// </summary>
	void FillBannersColumn(int columnIndex = 0, BannerType bannerType = BannerType.None, int subBannerIndex = 0)
	{
		Transform baseColumn;
		GameObject[] buttonPrefabs;
		if (columnIndex == 0)
		{
			baseColumn = leftColumnBanners.transform.GetChild(0);
			baseColumn.GetComponent<RectTransform>().sizeDelta = new Vector2(340f, 645f);
			buttonPrefabs = GetBannerButtonPrefabs();
		}
		else
		{
			baseColumn = middleColumnBanners.transform.GetChild(0);
			buttonPrefabs = GetBannerButtonPrefabs(bannerType);
		}

		int numToLeave = (columnIndex == 0 ? 1 : 0);
		ClearTransformChildren(baseColumn, numToLeave);

		// Railing tabs are shown only on the generic column of an X162 stand.
		bool shouldShowTabs = (columnIndex == 0 && standManager.StandSize == StandSize.X162);
		if (shouldShowTabs)
		{
			AddBannerTabs(baseColumn);
		}

		bool tricolorPackOwned = iapManager.IsTricolorPackOwned();
		for (int i = 0; i < buttonPrefabs.Length; i++)
		{
			// Pyro is left out on X90. The loop index still advances, and since Pyro is last in
			// availableBanners this leaves no gap.
			if (standManager.StandSize == StandSize.X90 && buttonPrefabs[i].GetComponent<BannerButton>().bannerType == BannerType.Pyro)
			{
				continue;
			}

			// Each button moves down from its prefab position by ySpacing times its index. For
			// example, i = 2 moves it down 360, plus 90 more when tabs are shown.
			float ySpacing = 180f;
			if (columnIndex == 0 && i == 1)
			{
				ySpacing = 150f;
			}

			GameObject btn = Instantiate(buttonPrefabs[i]);
			btn.transform.SetParent(baseColumn, false);

			int siblingIndex = shouldShowTabs ? i + 1 : i;

			btn.transform.SetSiblingIndex(i);
			RectTransform rectTransform = btn.GetComponent<RectTransform>();
			Vector2 position = rectTransform.anchoredPosition;
			position.y -= ySpacing * i;
			if (shouldShowTabs)
			{
				position.y -= 90f;
			}
			rectTransform.anchoredPosition = position;

			BannerButton bannerButton = btn.GetComponent<BannerButton>();
			ItemLevel itemLevel = columnIndex == 0 ? ItemLevel.Generic : ItemLevel.Custom;
			bannerButton.SetItemLevel(itemLevel);

			Transform editButtonTransform = btn.transform.FindChild("Edit");
			if (columnIndex == 0)
			{
				// Remove edit buttons from generic column
				if (editButtonTransform != null)
				{
					editButtonTransform.gameObject.SetActive(false);
				}

				if (bannerButton.bannerType == BannerType.Pyro)
				{
					bannerButton.SetItemAvailability(tricolorPackOwned);
				}

				// Flexible height for ScrollRect
				numToLeave = (shouldShowTabs ? 2 : 1);
				ColorColumns.AdjustColumnHeight(leftColumnBanners.transform, numToLeave);
			}
			else
			{
				// The banner data is looked up with the variant index stored on the button prefab
				// and custom index 0. Sub indexes 2 and 6 are the pack-gated variants: without the
				// pack they get no edit button and no colors or text, and their availability
				// follows ownership.
				if (columnIndex == 1)
				{
					// Set banner and panel colors
					BannerData bannerData = bannerDataManager.GetBannerData(bannerType, bannerButton.subBannerIndex, 0);
					int bannerSubIndex = bannerData.GetSubIndex();

					// If IAP not owned, remove edit buttons from Tricolor and Custom multi-colored banners
					if (!tricolorPackOwned && (bannerSubIndex == 2 || bannerSubIndex == 6))
					{
						if (editButtonTransform != null)
						{
							editButtonTransform.gameObject.SetActive(false);
						}
					}
					else
					{
						bannerButton.SetColors(bannerData.GetColors());
						string bannerText = bannerData.GetText();
						// During the tutorial, the X17 variant 1 shows the tutorial's own banner
						// text.
						if (TutorialManager.IsActive() && bannerType == BannerType.X17 && bannerSubIndex == 1)
						{
							bannerText = TutorialManager.GetBannerText();
						}
						bannerButton.SetTextEnabled(bannerText);

						// Initialize edit buttons
						if (editButtonTransform != null)
						{
							editButtonTransform.GetComponent<EditButton>().Init(bannerSubIndex, this);
						}
					}

					if (bannerSubIndex == 2 || bannerSubIndex == 6)
					{
						bannerButton.SetItemAvailability(tricolorPackOwned);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fixed y positions in the generic column by character number, where 0 is the None button. Any
	/// other number gives 0.
	/// </summary>
	float GetCategoryCharacterYPosition(int characterNumber)
	{
		switch (characterNumber)
		{
			case 0:
				return -30f;
			case 1:
				return -130f;
			case 2:
				return -270f;
			case 3:
				return -430f;
			case 4:
				return -590f;
		}
		return 0f;
	}

	/// <summary>
	/// Reuses the None material prefab as the None fan button. The material component is swapped
	/// for a CharacterButton with number 0, and the prefab's click listeners are replaced. Destroy
	/// is deferred, so both components exist until the end of the frame.
	/// </summary>
	GameObject AddNoneCharacterButton()
	{
		GameObject noneButton = Resources.Load("Material Buttons/Nones/None Button 00") as GameObject;
		GameObject btn = Instantiate(noneButton);
		Destroy(btn.GetComponent<MaterialButton>());
		CharacterButton characterButton = btn.AddComponent<CharacterButton>();
		characterButton.Init(0, 0, 0, this);
		Button button = btn.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(characterButton.CharacterClicked);
		return btn;
	}

	/// <summary>
	/// Column 0 holds the None button and the mixed generic fans, each placed at its character
	/// number's fixed y. Column 1 holds the saved custom fans for characterNumber, stacked by
	/// button height; numbers up to 2 start at y = 5. For example, a height of 170 at i = 2 gives 5
	/// - 340 = -335. An add button follows if another fan can be created.
	/// </summary>
	void FillCharactersColumn(int columnIndex = 0, int characterNumber = 0)
	{
		GameObject column = columnIndex == 0 ? leftColumnCharacters : rightColumnCharacters;
		Transform baseColumn = column.transform.GetChild(0);

		int numToLeave = (columnIndex == 0 ? 1 : 0);
		ClearTransformChildren(baseColumn, numToLeave);

		List<CharacterData> characterDataList;
		if (columnIndex == 0)
		{
			characterDataList = LoadGenericCharacters();
		}
		else
		{
			characterDataList = LoadCustomCharacters(characterNumber);
		}

		float lastCharYPosition = 0;
		if (columnIndex == 0)
		{
			GameObject btn = AddNoneCharacterButton();
			btn.transform.SetParent(baseColumn, false);
			btn.transform.SetSiblingIndex(0);
			RectTransform rectTransform = btn.GetComponent<RectTransform>();
			Vector2 position = rectTransform.anchoredPosition;
			position.y = GetCategoryCharacterYPosition(0);
			rectTransform.anchoredPosition = position;
		}
		for (int i = 0; i < characterDataList.Count; i++)
		{
			CharacterData characterData = characterDataList[i];
			GameObject btn = Instantiate(characterButtonPrefab);
			CharacterButton characterButton = btn.GetComponent<CharacterButton>();
			characterButton.Init(characterData.GetCharacterNumber(), i, columnIndex, this);

			CharacterBody body = btn.GetComponent<CharacterBody>();
			body.SetAllSprites(characterData, false);

			btn.transform.SetParent(baseColumn, false);
			if (columnIndex == 0)
			{
				btn.transform.SetSiblingIndex(i + 1);
				RectTransform rectTransform = btn.GetComponent<RectTransform>();
				Vector2 position = rectTransform.anchoredPosition;
				position.y = GetCategoryCharacterYPosition(characterData.GetCharacterNumber());
				rectTransform.anchoredPosition = position;

				// Child 1 carries the EditButton in the custom column, so hiding it removes
				// editing from the generic column.
				btn.transform.GetChild(1).gameObject.SetActive(false);
			}
			else
			{
				btn.transform.SetSiblingIndex(i);
				btn.transform.GetChild(0).GetComponent<Text>().enabled = false;
				RectTransform rectTransform = btn.GetComponent<RectTransform>();
				Vector2 position = rectTransform.anchoredPosition;
				float yPos = 0;
				if (characterData.GetCharacterNumber() <= 2)
				{
					yPos = 5f;
				}
				position.y = yPos - rectTransform.sizeDelta.y * i;
				rectTransform.anchoredPosition = position;

				if (i == characterDataList.Count - 1)
				{
					lastCharYPosition = position.y;
				}

				btn.transform.GetChild(1).GetComponent<EditButton>().Init(i, this);
			}
		}

		// The add button sits 180 below the last custom fan. With no custom fans,
		// lastCharYPosition stays 0 and the button goes to -180.
		if (columnIndex == 1 && characterDataManager.CharacterCanBeCreated(characterNumber))
		{
			GameObject btn = Instantiate(addCharacterButtonPrefab);
			int siblingIndex = characterDataList.Count;
			btn.transform.SetParent(baseColumn, false);
			btn.transform.SetSiblingIndex(siblingIndex);
			btn.GetComponent<AddCharacterButton>().Init(characterNumber, this);

			float ySpacing = 180f;
			RectTransform rectTransform = btn.GetComponent<RectTransform>();
			Vector2 position = rectTransform.anchoredPosition;
			position.y = lastCharYPosition - ySpacing;
			rectTransform.anchoredPosition = position;
		}

		ColorColumns.AdjustColumnHeight(column.transform, numToLeave);
	}

	/// <summary>
	/// Creates the fan in the data manager, then rebuilds the custom column so the new entry and
	/// the add button's new position show up.
	/// </summary>
	public void AddCharacter(int characterNumber)
	{
		characterDataManager.AddCharacter(characterNumber);
		FillCharactersColumn(1, characterNumber);
	}

	/// <summary>
	/// Stacks buttons from the top: each button's y is the running yPos, and the next yPos drops by
	/// its height plus 30. For example, with heights of 100 the positions are -30, -160 and -290.
	/// Both columns keep their last child.
	/// </summary>
	void FillMaterialsColumn(int columnIndex = 0, MaterialType materialType = MaterialType.None, int subMaterialIndex = 0)
	{
		GameObject column;
		GameObject[] buttonPrefabs;
		if (columnIndex == 0)
		{
			column = leftColumnMaterials;
			buttonPrefabs = GetMaterialButtonPrefabs();
		}
		else
		{
			column = middleColumnMaterials;
			buttonPrefabs = GetMaterialButtonPrefabs(materialType);
		}

		Transform baseColumn = column.transform.GetChild(0);
		int numToLeave = 1;
		ClearTransformChildren(baseColumn, numToLeave);
		bool tricolorPackOwned = iapManager.IsTricolorPackOwned();

		float ySpacing = 30f;
		float yPos = -ySpacing;
		for (int i = 0; i < buttonPrefabs.Length; i++)
		{
			GameObject btn = Instantiate(buttonPrefabs[i]);
			btn.transform.SetParent(baseColumn, false);
			btn.transform.SetSiblingIndex(i);
			RectTransform rectTransform = btn.GetComponent<RectTransform>();
			Vector2 position = rectTransform.anchoredPosition;
			position.y = yPos;
			rectTransform.anchoredPosition = position;

			float height = rectTransform.sizeDelta.y + ySpacing;
			yPos -= height;

			MaterialButton materialButton = btn.GetComponent<MaterialButton>();
			ItemLevel itemLevel = columnIndex == 0 ? ItemLevel.Generic : ItemLevel.Custom;
			materialButton.SetItemLevel(itemLevel);

			Transform editButtonTransform = btn.transform.FindChild("Edit");
			if (columnIndex == 0)
			{
				// Remove edit buttons from generic column
				if (editButtonTransform != null)
				{
					editButtonTransform.gameObject.SetActive(false);
				}
			}
			else if (columnIndex == 1)
			{
				// Set material button colors
				List<Color> colors = materialDataManager.GetMaterialData(materialType, i, 0).GetColors();
				if (!tricolorPackOwned && colors.Count == 3)
				{
					// If IAP not owned, remove edit buttons from Tricolor materials
					if (editButtonTransform != null)
					{
						editButtonTransform.gameObject.SetActive(false);
					}
				}
				else
				{
					materialButton.SetColors(colors);

					// Initialize edit buttons
					if (editButtonTransform != null)
					{
						editButtonTransform.GetComponent<EditButton>().Init(i, this);
					}

					// Custom variants do not show a stock count; stock is shown only on the
					// generic column's capped types.
					materialButton.SetItemStockEnabled(false); 
				}

				if (colors.Count == 3)
				{
					materialButton.SetItemAvailability(tricolorPackOwned, itemLevel);
				}

				ColorColumns.AdjustColumnHeight(column.transform, numToLeave);
			}
		}
	}

	/// <summary>
	/// Must run before any scene change that should restore the selection, because selectedSeats
	/// itself does not survive the reload.
	/// </summary>
	void SetSelectedSeats()
	{
		selectedSeatsCoordinates = new Vector2[selectedSeats.Count];
		for (int i = 0; i < selectedSeatsCoordinates.Length; i++)
		{
			Seat seat = selectedSeats[i];
			int parentIndex = seat.transform.parent.GetSiblingIndex();
			int siblingIndex = seat.transform.GetSiblingIndex();
			selectedSeatsCoordinates[i] = new Vector2(parentIndex, siblingIndex);
		}
	}

	/// <summary>
	/// Hands the open character number and the custom fan index to the fan editor, which loads
	/// through the loading screen after the stand is saved.
	/// </summary>
	public void EditCharacter(int characterIndex)
	{
		SetSelectedSeats();
		SaveTifoData();
		int selectedCharacterIndex = selectedItemIndex;
		FanEditor.SetCharacterParameters(selectedCharacterIndex, characterIndex);
		LoadingScreen.SetSceneToLoad(Scenes.FanEditor);
		Scenes.LoadScene(Scenes.LoadingScreen);
	}

	/// <summary>
	/// Closing any open color editor saves its changes. The previous item gets its edit button
	/// back, the new item's edit button is hidden while it is being edited, and the color columns
	/// open with one column per color of that material.
	/// </summary>
	public void EditMaterial(int materialIndex)
	{
		HideColorColumn();
		SetEditButtonActive(middleColumnMaterials, selectedSubItemIndex, true);
		selectedSubItemIndex = materialIndex;
		MaterialType materialType = availableMaterials[selectedItemIndex];
		int customMaterialIndex = 0;
		MaterialData data = materialDataManager.GetMaterialData(materialType, selectedSubItemIndex, customMaterialIndex);
		SetEditButtonActive(middleColumnMaterials, selectedSubItemIndex, false);
		colorColumns.Show(data.GetColors().Count, true, true);
		SetMenuItem(middleColumnMaterials, "Arrow", materialIndex);
	}

	/// <summary>
	/// Records the seats and the banner type and variant for the banner editor, and saves the stand
	/// before switching scenes.
	/// </summary>
	public void EditBanner(int bannerIndex)
	{
		SetSelectedSeats();
		BannerType bannerType = availableBanners[selectedItemIndex];
		BannerEditor.SetBannerParameters(bannerType, bannerIndex);
		SaveTifoData();
		Scenes.LoadScene(Scenes.BannerEditor);
	}

	/// <summary>
	/// The anim speed column is not counted as a menu.
	/// </summary>
	public bool IsMenuOpen()
	{
		return leftColumnCharacters.activeSelf || leftColumnMaterials.activeSelf || leftColumnBanners.activeSelf;
	}

	public static void SetStandSize(StandSize _standSize)
	{
		standSize = _standSize;
	}

	void SaveTifoData()
	{
		standManager.SaveTifoData();
	}

	/// <summary>
	/// Drops the banner and pyro-row selection and unhighlights each selected seat. The list is
	/// cleared only when it is non-empty, because ClearSelectedSeats toggles the control seat. Then
	/// the first open menu, if any, is closed.
	/// </summary>
	void ClearAllSelections()
	{
		selectedBannerIndex = -1;
		UnselectPyroBannerSeats();

		for (int i = 0; i < selectedSeats.Count; i++)
		{
			selectedSeats[i].UnselectSeat();
		}

		if (selectedSeats.Count > 0)
		{
			ClearSelectedSeats();
		}

		if (leftColumnCharacters.activeSelf)
		{
			// Reset characters
			CharacterButton();
		}
		else if (leftColumnMaterials.activeSelf)
		{
			// Reset materials
			MaterialButton();
		}
		else if (leftColumnBanners.activeSelf)
		{
			// Reset banners
			BannerButton();
		}
	}

	void ClearStandData()
	{
		ClearAllSelections();
		standManager.ClearStandData();
	}

	/// <summary>
	/// Runs only after the popup from Clear has been confirmed.
	/// </summary>
	public void ConfirmClear()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		ClearStandData();
		HideConfirmPopUp();
	}

	public void CancelClear()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		HideConfirmPopUp();
	}

	void HideConfirmPopUp()
	{
		confirmPopUp.SetActive(false);
	}

	public void Clear()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		confirmPopUp.SetActive(true);
	}

	/// <summary>
	/// Reloads this scene without saving here, marked as coming from itself so that menu state
	/// resets.
	/// </summary>
	public void Cancel()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SetPreviousScreen(Scenes.StandEditor);
		Scenes.LoadScene(Scenes.StandEditor);
	}

	/// <summary>
	/// The stand is always saved first. Pack owners and the tutorial go straight to the preview.
	/// Other players see an ad when ShouldShowAd says so, and the ad's callback then loads the
	/// preview.
	/// </summary>
	public void Play()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SaveTifoData();
		if (iapManager.IsTricolorPackOwned() || TutorialManager.IsActive())
		{
			LoadTifo(ShowResult.Skipped);
		}
		else if (ShouldShowAd())
		{
			adManager.ShowAd(LoadTifo);
		}
		else
		{
			LoadTifo(ShowResult.Skipped);
		}
	}

	/// <summary>
	/// Only plays the sound and saves the stand.
	/// </summary>
	public void PlayLarge(bool isTallTifo)
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SaveTifoData();
	}

	/// <summary>
	/// The counter is kept in PlayerPrefs and defaults to 1. For example, reading 1 stores 2 and
	/// returns false, while reading 3 stores 1 and returns true. A stored value above 3 is never
	/// changed and never shows an ad.
	/// </summary>
	bool ShouldShowAd()
	{
		string tifosViewedKey = "TifosViewed";
		int maxTifosBeforeAd = 3;
		int tifosViewed = PlayerPrefs.GetInt(tifosViewedKey, 1);
		if (tifosViewed <= maxTifosBeforeAd)
		{
			PlayerPrefs.SetInt(tifosViewedKey, tifosViewed % maxTifosBeforeAd + 1);
			PlayerPrefs.Save();

			// The count runs 1, 2, 3 and starts again at 1, so every third preview triggers an
			// ad.
			return tifosViewed == maxTifosBeforeAd;
		}
		return false;
	}

	/// <summary>
	/// The ShowResult is ignored. TifoView is told to come back to this editor, and the preview
	/// scene is chosen by stand size and loaded through the loading screen.
	/// </summary>
	void LoadTifo(ShowResult showResult)
	{
		TifoView.Setup(Scenes.StandEditor);
		int sceneToLoad = standManager.StandSize == StandSize.X90 ? Scenes.TifoViewX90 : Scenes.TifoViewX162;
		LoadingScreen.SetSceneToLoad(sceneToLoad);
		Scenes.LoadScene(Scenes.LoadingScreen);
	}

	/// <summary>
	/// Meant for a list that was non-empty: the control seat is toggled unconditionally to match
	/// the count reaching zero.
	/// </summary>
	void ClearSelectedSeats()
	{
		selectedSeats.Clear();
		standManager.ControlSeat.ToggleControlState();
		SetStateOfLeftColumnButtons();
	}

	/// <summary>
	/// Walks the full grid from the stand's dimensions, adding each seat that is not yet selected
	/// and not in the pyro banner row.
	/// </summary>
	public void SelectAllSeats()
	{
		Vector2 standDimensions = TifoData.GetStandDimensions(standManager.StandSize);
		int numCols = (int)standDimensions.x;
		int numRows = (int)standDimensions.y;

		Transform seatsTransform = standManager.SeatsTransform;
		for (int x = 0; x < numCols; x++)
		{
			Transform col = seatsTransform.GetChild(x);
			for (int y = 0; y < numRows; y++)
			{
				Seat seat = col.transform.GetChild(y).GetComponent<Seat>();
				if (!selectedSeats.Contains(seat) && !seat.IsPyroBannerSeat)
				{
					seat.ToggleState();
					selectedSeats.Add(seat);
				}
			}
		}
		SetStateOfLeftColumnButtons();
	}

	/// <summary>
	/// Goes backwards so RemoveAt does not shift seats that have not been visited yet.
	/// </summary>
	public void UnselectAllSeats()
	{
		for (int i = selectedSeats.Count - 1; i >= 0; i--)
		{
			selectedSeats[i].ToggleState();
			selectedSeats.RemoveAt(i);
		}
		SetStateOfLeftColumnButtons();
	}

	/// <summary>
	/// The control seat switches on only for the first seat. SeatUnselected switches it off only
	/// when a seat actually left the list and it is now empty, so a seat that was not in the list
	/// changes nothing.
	/// </summary>
	public void SeatSelected(Seat seat)
	{
		selectedSeats.Add(seat);
		if (selectedSeats.Count == 1)
		{
			standManager.ControlSeat.ToggleControlState();
		}
		SetStateOfLeftColumnButtons();
	}

	public void SeatUnselected(Seat seat)
	{
		bool removed = selectedSeats.Remove(seat);
		if (removed && selectedSeats.Count == 0)
		{
			standManager.ControlSeat.ToggleControlState();
		}
		SetStateOfLeftColumnButtons();
	}

	/// <summary>
	/// Fans need at least one selected seat. Materials need every selected seat to already have a
	/// fan; the count check is needed because an empty list counts as all assigned.
	/// </summary>
	void SetStateOfLeftColumnButtons()
	{
		bool hasSelectedSeats = selectedSeats.Count > 0;
		characterButton.interactable = hasSelectedSeats;

		bool allSelectedSeatsAreAssigned = selectedSeats.Count > 0 && AreAllSelectedSeatsAssigned();
		materialButton.interactable = allSelectedSeatsAreAssigned;
	}

	public void RandomMaterialButton()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		RandomMaterial(false);
	}

	public void RandomSubMaterialButton()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		RandomMaterial(true);
	}

	/// <summary>
	/// Starts from availableMaterials without None, then removes each type whose cap is reached.
	/// Random.Range with int arguments excludes the upper bound, so every remaining type is
	/// possible.
	/// </summary>
	MaterialType GetRandomMaterialType()
	{
		List<MaterialType> potentialMaterials = new List<MaterialType>(availableMaterials);
		potentialMaterials.Remove(MaterialType.None);
		if (FlareLimitReached())
		{
			potentialMaterials.Remove(MaterialType.FlareColor);
		}
		if (SmokeCanLimitReached())
		{
			potentialMaterials.Remove(MaterialType.SmokeCan);
		}
		if (SmallFlagLimitReached())
		{
			potentialMaterials.Remove(MaterialType.SmallFlag);
		}
		if (HandBannerLimitReached())
		{
			potentialMaterials.Remove(MaterialType.HandBanner);
		}
		int randomMaterialTypeIndex = Random.Range(0, potentialMaterials.Count);
		return potentialMaterials[randomMaterialTypeIndex];
	}

	/// <summary>
	/// In sub mode every seat gets the type open in the middle column and is skipped, and
	/// unselected, once that type's cap is reached. In random mode each seat draws its own type
	/// from the types still under their caps. The caps are re-read on every seat, so they stop a
	/// batch partway only if the assignments update the counters through AssignMaterialForLimit.
	/// Afterwards the menu closes and the selection is cleared.
	/// </summary>
	void RandomMaterial(bool isSubMaterial)
	{
		bool isIAPOwned = iapManager.IsTricolorPackOwned() || TutorialManager.IsActive();
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			MaterialType materialType = isSubMaterial ? availableMaterials[selectedItemIndex] : GetRandomMaterialType();
			if (isSubMaterial)
			{				
				if ((materialType == MaterialType.FlareOrange || materialType == MaterialType.FlareColor) && FlareLimitReached())
				{
					selectedSeats[i].UnselectSeat();
					continue;
				}
				else if (materialType == MaterialType.SmokeCan && SmokeCanLimitReached())
				{
					selectedSeats[i].UnselectSeat();
					continue;
				}
				else if (materialType == MaterialType.SmallFlag && SmallFlagLimitReached())
				{
					selectedSeats[i].UnselectSeat();
					continue;
				}
				else if (materialType == MaterialType.HandBanner && HandBannerLimitReached())
				{
					selectedSeats[i].UnselectSeat();
					continue;
				}
			}

			MaterialData randomMaterialData = materialDataManager.GetRandomMaterialData(materialType, isIAPOwned);
			selectedSeats[i].AssignMaterial(randomMaterialData);
		}

		MaterialButton();
		ClearSelectedSeats();
	}

	public void RandomCharacterButton()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		RandomCharacter(false);
	}

	public void RandomSubCharacterButton()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		RandomCharacter(true);
	}

	/// <summary>
	/// Generic mode draws a character number per seat from 1 to numCharacters. Sub mode uses the
	/// number open in the custom column.
	/// </summary>
	void RandomCharacter(bool isSubCharacter)
	{
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			int characterNumber;
			if (isSubCharacter)
			{
				characterNumber = selectedItemIndex;
			}
			else
			{
				// Generic characters
				characterNumber = Random.Range(0, numCharacters) + 1;
			}
			CharacterData characterData = characterDataManager.GetRandomCharacterData(characterNumber);
			selectedSeats[i].AssignCharacter(characterData);
		}

		CharacterButton();
		ClearSelectedSeats();
	}

	/// <summary>
	/// The same fan data is given to every selected seat; then the fan menu closes and the
	/// selection is cleared.
	/// </summary>
	void SelectCharacter(int characterNumber, int customCharacterIndex)
	{
		CharacterData characterData = characterDataManager.GetCharacterData(characterNumber, customCharacterIndex);
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			selectedSeats[i].AssignCharacter(characterData);
		}

		CharacterButton();
		ClearSelectedSeats();
	}

	/// <summary>
	/// None and FlareOrange have only variant 0. The data is fetched once and given to every seat
	/// that passes its type's cap check; seats over the cap are unselected instead.
	/// </summary>
	void SelectMaterial(MaterialType materialType, int subMaterialIndex)
	{
		int customMaterialIndex = 0;
		if (materialType == MaterialType.None || materialType == MaterialType.FlareOrange)
		{
			subMaterialIndex = 0;
		}
		MaterialData materialData = materialDataManager.GetMaterialData(materialType, subMaterialIndex, customMaterialIndex);
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			if (materialType == MaterialType.FlareOrange || materialType == MaterialType.FlareColor)
			{
				if (FlareLimitReached())
				{
					selectedSeats[i].UnselectSeat();
					continue;
				}
			}
			else if (materialType == MaterialType.SmokeCan && SmokeCanLimitReached())
			{
				selectedSeats[i].UnselectSeat();
				continue;
			}
			else if (materialType == MaterialType.SmallFlag && SmallFlagLimitReached())
			{
				selectedSeats[i].UnselectSeat();
				continue;
			}
			else if (materialType == MaterialType.HandBanner && HandBannerLimitReached())
			{
				selectedSeats[i].UnselectSeat();
				continue;
			}

			selectedSeats[i].AssignMaterial(materialData);
		}

		MaterialButton();
		ClearSelectedSeats();
	}

	public void TifosTVButton()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SaveTifoData();
		TifoSearch.SetPreviousScreen(Scenes.StandEditor);
		Scenes.LoadScene(Scenes.TifoSearch);
	}

	public void Back()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		AudioManager.PlayButtonSound();
		SaveTifoData();
		MainMenu.SetPreviousScreen(Scenes.StandEditor);
		Scenes.LoadScene(Scenes.MainMenu);
	}

	/// <summary>
	/// Expects a child named "Arrow" in the column's base object.
	/// </summary>
	public static void HideArrow(GameObject column)
	{
		column.transform.GetChild(0).FindChild("Arrow").gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads the colors back from the middle-column button images. A smoke can uses only child 0.
	/// Other materials use the root image followed by children 0 to count-2; for example, 3 colors
	/// come from the root, child 0 and child 1.
	/// </summary>
	List<Color> GetColors(MaterialType materialType, int subMaterialIndex)
	{
		MaterialData defaultMaterial = materialDataManager.GetMaterialData(materialType, subMaterialIndex, 0);
		int colorCount = defaultMaterial.GetColors().Count;

		List<Color> colors = new List<Color>();
		Transform selectedItem = middleColumnMaterials.transform.GetChild(0).GetChild(subMaterialIndex);

		if (materialType == MaterialType.SmokeCan)
		{
			colors.Add(selectedItem.GetChild(0).GetComponent<Image>().color);
		}
		else
		{
			colors.Add(selectedItem.GetComponent<Image>().color);
			for (int i = 0; i < colorCount - 1; i++)
			{
				colors.Add(selectedItem.GetChild(i).GetComponent<Image>().color);
			}
		}

		return colors;
	}

	/// <summary>
	/// Stores the colors as custom index 0. They are written to storage later, when HideColorColumn
	/// calls SaveChanges.
	/// </summary>
	void UpdateMaterialData(MaterialType materialType, int subMaterialIndex)
	{
		List<Color> newColors = GetColors(materialType, subMaterialIndex);
		materialDataManager.SetMaterialData(materialType, subMaterialIndex, newColors, 0);
	}

	/// <summary>
	/// Maps a color-column index to an image on the edited button: 0 is the button's root image and
	/// n is child n-1. Some materials reorder the mapping. For example, SmallFlag variant 1 with
	/// column 0 first writes column 2, which goes to child 1, and then swaps to column 1, which
	/// goes to child 0. SmokeCan shifts by one to match GetColors.
	/// </summary>
	public void SetColor(int columnIndex, Color color)
	{
		Transform selectedItem = middleColumnMaterials.transform.GetChild(0).GetChild(selectedSubItemIndex);
		MaterialType materialType = availableMaterials[selectedItemIndex];
		int subMaterialIndex = selectedSubItemIndex;
		if (materialType == MaterialType.SmallFlag)
		{
			if (subMaterialIndex != 0 && subMaterialIndex != 3 && columnIndex < 2)
			{
				if ((subMaterialIndex == 1 || subMaterialIndex == 2) && columnIndex == 0)
				{
					// The nested call passes column 2, which fails the columnIndex < 2 test and so
					// does not recurse again.
					SetColor(2, color);
				}
				columnIndex = 1 - columnIndex;
			}
		}
		else if (materialType == MaterialType.Scarf || materialType == MaterialType.PlasticScarf)
		{
			if (subMaterialIndex == 3 && columnIndex < 2)
			{
				columnIndex = 1 - columnIndex;
			}

			if (materialType == MaterialType.PlasticScarf && subMaterialIndex == 1)
			{
				columnIndex = 1 - columnIndex;
			}
		}
		else if (materialType == MaterialType.FlareColor)
		{
			columnIndex = 1 - columnIndex;
		}
		else if (materialType == MaterialType.SmokeCan)
		{
			columnIndex++;
		}

		Image colorBar;
		if (columnIndex == 0)
		{
			colorBar = selectedItem.GetComponent<Image>();
		}
		else
		{
			colorBar = selectedItem.GetChild(columnIndex - 1).GetComponent<Image>();
		}
		colorBar.color = color;

		UpdateMaterialData(materialType, subMaterialIndex);
	}

	/// <summary>
	/// Saving is skipped during the tutorial, so tutorial color edits are not stored.
	/// </summary>
	void HideColorColumn()
	{
		colorColumns.Hide();
		HideArrow(middleColumnMaterials);
		if (!TutorialManager.IsActive())
		{
			materialDataManager.SaveChanges();
		}
	}

	/// <summary>
	/// Hides a column and the arrow in the column that opened it.
	/// </summary>
	void HideColumn(GameObject columnToHide, GameObject columnWithArrow)
	{
		columnToHide.SetActive(false);
		HideArrow(columnWithArrow);
	}

	void HideRightColumnCharacters()
	{
		HideColumn(rightColumnCharacters, leftColumnCharacters);
	}

	void HideMiddleColumnMaterials()
	{
		HideColumn(middleColumnMaterials, leftColumnMaterials);
	}

	void HideRightColumnMaterials()
	{
		HideColumn(rightColumnMaterials, middleColumnMaterials);
	}

	void HideMiddleColumnBanners()
	{
		HideColumn(middleColumnBanners, leftColumnBanners);
	}

	void HideRightColumnBanners()
	{
		HideColumn(rightColumnBanners, middleColumnBanners);
	}

	/// <summary>
	/// Clicking the already selected banner on the same railing deselects it. The clicked railing
	/// is recolored; on stands other than X90, the other railing and the pyro row are also cleared,
	/// so only one banner is ever highlighted. The railing tab then follows the click without
	/// another reset.
	/// </summary>
	public void BannerSlotClicked(int bannerSlotIndex, bool _isTopRailing)
	{
		int id = standManager.GetRailingData(_isTopRailing).GetBannerIndexInSlot(bannerSlotIndex, standSize);
		selectedBannerIndex = selectedBannerIndex == id && isTopRailing == _isTopRailing ? -1 : id;
		standManager.ColorRailing(_isTopRailing, selectedBannerIndex);
		if (standManager.StandSize != StandSize.X90)
		{
			standManager.ColorRailing(!_isTopRailing, -1);
			UnselectPyroBannerSeats();
		}

		SetSelectedRailing(_isTopRailing, false);
	}

	/// <summary>
	/// Acts only when the bottom railing holds a pyro banner, meaning its index is not -1.
	/// </summary>
	void UnselectPyroBannerSeats()
	{
		int pyroBannerCardID = standManager.GetRailingData(false).GetPyroBannerIndex();
		if (pyroBannerCardID != -1)
		{
			Seat[] seatsInRow = GetPyroBannerSeats();
			for (int i = 0; i < seatsInRow.Length; i++)
			{
				seatsInRow[i].UnselectSeat();
			}
		}
	}

	/// <summary>
	/// The clicked seat handles its own state, so toggling the rest of the row makes the whole row
	/// behave as one banner. Selecting it clears both railing highlights and makes the pyro banner
	/// the selected banner.
	/// </summary>
	public void PyroBannerSlotClicked(Seat clickedSeat, bool selected)
	{
		Seat[] seatsInRow = GetPyroBannerSeats();
		foreach (Seat seat in seatsInRow)
		{
			if (seat != clickedSeat)
			{
				seat.ToggleState();
			}
		}

		if (selected)
		{
			selectedBannerIndex = standManager.GetRailingData(false).GetPyroBannerIndex();
			standManager.ColorRailing(true, -1);
			standManager.ColorRailing(false, -1);
			// The pyro banner lives on the bottom railing, so that railing is selected.
			SetSelectedRailing(false, false);
		}
		else
		{
			selectedBannerIndex = -1;
		}
	}

	Seat[] GetPyroBannerSeats()
	{
		Transform rowTransform = standManager.SeatsTransform.GetChild(PyroBanner.pyroBannerRowIndex);
		return rowTransform.GetComponentsInChildren<Seat>();
	}

	/// <summary>
	/// An empty MaterialData clears each row seat's material before the seat is unselected.
	/// </summary>
	void RemovePyroBanner()
	{
		Seat[] seatsInRow = GetPyroBannerSeats();
		foreach (Seat seat in seatsInRow)
		{
			seat.AssignMaterial(new MaterialData());
			seat.UnselectSeat();
		}
	}

	/// <summary>
	/// Looks for room for 14 flares and 4 smoke cans. Each flare or smoke can seat is cleared while
	/// the remaining stock is short. For example, a limit of 18 with 10 flares assigned leaves 8,
	/// which is under 14, so flare seats are cleared. Whether the remaining count rises as seats
	/// clear depends on the material assignments updating the counters.
	/// </summary>
	void RemoveMaterialsForPyroBanner()
	{
		int requiredFlares = 14;
		int requiredSmokeCans = 4;
		Seat[,] seats = standManager.GetSeats();
		for (int x = 0; x < seats.GetLength(0); x++)
		{
			for (int y = 0; y < seats.GetLength(1); y++)
			{
				Seat seat = seats[x, y];
				MaterialType seatMaterialType = seat.GetSeatData().GetMaterial().GetMaterialType();
				if (seatMaterialType == MaterialType.FlareColor)
				{
					if (GetRemainingFlares() < requiredFlares)
					{
						seat.AssignMaterial(new MaterialData());
					}
				}
				else if (seatMaterialType == MaterialType.SmokeCan)
				{
					if (GetRemainingSmokeCans() < requiredSmokeCans)
					{
						seat.AssignMaterial(new MaterialData());
					}
				}
			}
		}
	}

	/// <summary>
	/// Frees materials first, then for each row seat drops it from the selection, gives it a random
	/// generic fan if it has none, and sets the pyro banner material.
	/// </summary>
	void PlacePyroBanner()
	{
		RemoveMaterialsForPyroBanner();
		Seat[] seatsInRow = GetPyroBannerSeats();
		foreach (Seat seat in seatsInRow)
		{
			SeatUnselected(seat);
			if (!seat.IsCharacterAssigned())
			{
				int randomCharacterNumber = Random.Range(0, StandEditor.numCharacters) + 1;
				CharacterData characterData = characterDataManager.GetRandomCharacterData(randomCharacterNumber);
				seat.AssignCharacter(characterData);
			}

			// The custom material index should not matter here
			seat.AssignMaterial(new MaterialData(MaterialType.PyroBanner, 0, new List<Color>(), 0));
		}
	}

	/// <summary>
	/// The Pyro banner always goes on the bottom railing. A failed add flashes the result panel for
	/// one second. The banner menu closes afterwards either way.
	/// </summary>
	public void CustomBannerClicked(BannerType bannerType, int subBannerIndex, int customBannerIndex)
	{
		bool pyroIsTopRailing = (bannerType == BannerType.Pyro ? false : isTopRailing);

		BannerData bannerData = bannerDataManager.GetBannerData(bannerType, subBannerIndex, customBannerIndex);
		bool bannerAdded = standManager.GetRailingData(pyroIsTopRailing).AddBanner(bannerData, standSize);
		if (!bannerAdded)
		{
			StartCoroutine(TifoView.ShowGameObjectForSeconds(addBannerResultPanel, 1f));
		}

		if (bannerType == BannerType.Pyro)
		{
			PlacePyroBanner();
		}
		else
		{
			standManager.ColorRailing(isTopRailing, selectedBannerIndex);
		}

		BannerButton();
	}

	// E.g. None, 3 Color, 5 Color, Special, Pyro
	void LoadColumnMaterials(GameObject materialsColumn, MaterialType materialType, int subItemIndex = 0)
	{
		// The middle column is index 1 and any other column is index 2.
		bool isMiddle = materialsColumn == middleColumnMaterials;
		int columnIndex = isMiddle ? 1 : 2;
		FillMaterialsColumn(columnIndex, materialType, subItemIndex);
		materialsColumn.SetActive(true);
	}

	void LoadColumnBanners(GameObject bannersColumn, BannerType bannerType, int subItemIndex = 0)
	{
		bool isMiddle = bannersColumn == middleColumnBanners;
		int columnIndex = isMiddle ? 1 : 2;
		FillBannersColumn(columnIndex, bannerType, subItemIndex);
		bannersColumn.SetActive(true);
	}

	/// <summary>
	/// While the color editor is open, a click on a variant closes the editor instead of assigning
	/// that material.
	/// </summary>
	public void CustomMaterialClicked(MaterialType materialType, int subMaterialIndex)
	{
		if (colorColumns.gameObject.activeSelf)
		{
			HideColorColumn();
			SetEditButtonActive(middleColumnMaterials, selectedSubItemIndex, true);
		}
		else
		{
			SelectMaterial(materialType, subMaterialIndex);
		}
	}

	static void SetEditButtonActive(GameObject column, int itemIndex, bool isActive)
	{
		Transform randomSelectedItem = column.transform.GetChild(0);
		// Indexes past the column's items, and children without an Edit button, are ignored.
		if (randomSelectedItem.childCount > itemIndex && randomSelectedItem.GetChild(itemIndex).FindChild("Edit") != null)
		{
			randomSelectedItem.GetChild(itemIndex).FindChild("Edit").gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// None and FlareOrange have no variants, so they are assigned at once. Other types close any
	/// open editor and right column, then fill the middle column and point the arrow at the chosen
	/// type.
	/// </summary>
	public void GenericMaterialClicked(MaterialType materialType)
	{
		selectedItemIndex = System.Array.IndexOf(availableMaterials, materialType);
		if (materialType == MaterialType.None || materialType == MaterialType.FlareOrange)
		{
			SelectMaterial(materialType, 0);
		}
		else
		{
			HideColorColumn();
			HideRightColumnMaterials();
			LoadColumnMaterials(middleColumnMaterials, materialType);
			SetMenuItem(leftColumnMaterials, "Arrow", selectedItemIndex);
		}
	}

	/// <summary>
	/// Clears each selected seat, unselects it, closes the fan menu and empties the selection.
	/// </summary>
	public void ClearCharacter()
	{
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			selectedSeats[i].Clear();
			selectedSeats[i].UnselectSeat();
		}
		CharacterButton();
		ClearSelectedSeats();
	}

	/// <summary>
	/// Stores the character number as the selected item, fills the custom column for it and scrolls
	/// that column to the top.
	/// </summary>
	public void CharacterClicked(int characterNumber)
	{
		selectedItemIndex = characterNumber;
		rightColumnCharacters.SetActive(true);
		FillCharactersColumn(1, characterNumber);
		rightColumnCharacters.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		SetMenuItem(leftColumnCharacters, "Arrow", selectedItemIndex);
	}

	/// <summary>
	/// The None type removes the selected banner from the current railing. Removing a pyro banner
	/// also clears its seat row; any other banner just needs the railing recolored. Other types
	/// open their variants in the middle column.
	/// </summary>
	public void GenericBannerClicked(BannerType bannerType)
	{
		if (bannerType == BannerType.None)
		{
			bool isPyroBanner = standManager.GetRailingData(isTopRailing).IsPyroBanner(selectedBannerIndex);
			bool bannerRemoved = standManager.GetRailingData(isTopRailing).RemoveBanner(selectedBannerIndex);
			if (bannerRemoved)
			{
				selectedBannerIndex = -1;
				if (isPyroBanner)
				{
					RemovePyroBanner();
				}
				else
				{
					standManager.ColorRailing(isTopRailing, selectedBannerIndex);
				}
			}

			BannerButton();
		}
		else
		{
			selectedItemIndex = System.Array.IndexOf(availableBanners, bannerType);
			LoadColumnBanners(middleColumnBanners, bannerType);
			SetMenuItem(leftColumnBanners, "Arrow", selectedItemIndex);
		}
	}

	public void CustomCharacterClicked(int characterNumber, int customCharacterIndex)
	{
		SelectCharacter(characterNumber, customCharacterIndex);
	}

	/// <summary>
	/// Saves the seats and the stand before opening the store. Store is one of the screens that
	/// restore state on return.
	/// </summary>
	public void UnavailableItemClicked()
	{
		SetSelectedSeats();
		SaveTifoData();
		Store.SetPreviousScene(Scenes.StandEditor);
		Scenes.LoadScene(Scenes.Store);
	}

	/// <summary>
	/// Aligns the named marker with the item's vertical middle: the marker's y is the item's y
	/// minus half its height. For example, an item at y -160 with height 100 puts the marker at
	/// -210.
	/// </summary>
	public static void SetMenuItem(GameObject parent, string name, int index)
	{
		Transform column = parent.transform.GetChild(0);
		RectTransform itemRectTransform = column.GetChild(index).GetComponent<RectTransform>();
		GameObject arrow = column.FindChild(name).gameObject;
		arrow.SetActive(true);
		RectTransform rectTransform = arrow.GetComponent<RectTransform>();
		Vector2 position = rectTransform.anchoredPosition;
		position.y = itemRectTransform.anchoredPosition.y - itemRectTransform.sizeDelta.y / 2;
		rectTransform.anchoredPosition = position;
	}

	/// <summary>
	/// True if any selected seat has a fan; it picks the guide text when a menu closes.
	/// </summary>
	bool IsASeatAssigned()
	{
		bool assigned = false;
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			assigned = assigned || selectedSeats[i].IsCharacterAssigned();
		}
		return assigned;
	}

	bool AreAllSelectedSeatsAssigned()
	{
		bool assigned = true;
		for (int i = 0; i < selectedSeats.Count; i++)
		{
			assigned = assigned && selectedSeats[i].IsCharacterAssigned();
		}

		return assigned;
	}

	/// <summary>
	/// Always hides the custom column. The guide text depends on whether the menu opened or closed.
	/// </summary>
	void ToggleCharacterColumns()
	{
		leftColumnCharacters.SetActive(isCharacterButtonSelected);
		HideRightColumnCharacters();

		string guideText;
		if (isCharacterButtonSelected)
		{
			guideText = ASSIGN_FANS_TEXT;
			leftColumnCharacters.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}
		else
		{
			guideText = IsASeatAssigned() ? SELECT_SEATS_FANS_TEXT : SELECT_SEATS_TEXT;
		}

		standManager.SetGuideText(guideText);
	}

	/// <summary>
	/// Toggles the fan menu, then closes any other open menu so that at most one menu is open.
	/// </summary>
	public void CharacterButtonUI()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}

		AudioManager.PlayButtonSound();
		CharacterButton();
		// Exclusivity
		if (isMaterialButtonSelected)
		{
			MaterialButton();
		}
		if (isBannerButtonSelected)
		{
			BannerButton();
		}
		if (isAnimSpeedButtonSelected)
		{
			AnimSpeedButton();
		}
	}

	/// <summary>
	/// Flips the static flag, swaps the sprite and shows or hides the columns. Calling it again
	/// undoes it, which the restore code relies on.
	/// </summary>
	void CharacterButton()
	{
		isCharacterButtonSelected = !isCharacterButtonSelected;
		Sprite sprite = isCharacterButtonSelected ? characterButtonSpriteSelected : characterButtonSprite;
		characterButton.GetComponent<Image>().sprite = sprite;

		ToggleCharacterColumns();
	}

	void ToggleBannerColumns()
	{
		leftColumnBanners.SetActive(isBannerButtonSelected);
		if (isBannerButtonSelected)
		{
			leftColumnBanners.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}
		HideMiddleColumnBanners();
	}

	public void AnimSpeedButtonUI()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}

		AudioManager.PlayButtonSound();
		AnimSpeedButton();
		if (isCharacterButtonSelected)
		{
			CharacterButton();
		}
		if (isMaterialButtonSelected)
		{
			MaterialButton();
		}
		if (isBannerButtonSelected)
		{
			BannerButton();
		}
	}

	void AnimSpeedButton()
	{
		isAnimSpeedButtonSelected = !isAnimSpeedButtonSelected;
		Sprite sprite = isAnimSpeedButtonSelected ? animSpeedButtonSpriteSelected : animSpeedButtonSprite;
		animSpeedButton.GetComponent<Image>().sprite = sprite;

		leftColumnAnimSpeed.SetActive(isAnimSpeedButtonSelected);
	}

	/// <summary>
	/// Highlights the label at animSpeedIndex in yellow and sets every other label to white.
	/// </summary>
	public void ColorAnimSpeedButtons(int animSpeedIndex)
	{
		Transform baseColumn = leftColumnAnimSpeed.transform.GetChild(0);
		for (int i = 0; i < baseColumn.childCount; i++)
		{
			Text text = baseColumn.GetChild(i).GetComponentInChildren<Text>();
			text.color = i == animSpeedIndex ? ColorDataManager.YELLOW : ColorDataManager.WHITE;
		}
	}

	/// <summary>
	/// The index is cast straight to AnimationSpeed, then the labels are recolored and the column
	/// closes.
	/// </summary>
	public void SetAnimationSpeed (int animSpeedIndex)
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}

		AudioManager.PlayButtonSound();
		standManager.SetAnimSpeed((AnimationSpeed)animSpeedIndex);
		ColorAnimSpeedButtons(animSpeedIndex);
		AnimSpeedButton();
	}

	public void BannerButtonUI()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}

		AudioManager.PlayButtonSound();
		BannerButton();
		// Exclusivity
		if (isCharacterButtonSelected)
		{
			CharacterButton();
		}
		if (isMaterialButtonSelected)
		{
			MaterialButton();
		}
		if (isAnimSpeedButtonSelected)
		{
			AnimSpeedButton();
		}
	}

	void BannerButton()
	{
		isBannerButtonSelected = !isBannerButtonSelected;
		Sprite sprite = isBannerButtonSelected ? bannerButtonSpriteSelected : bannerButtonSprite;
		bannerButton.GetComponent<Image>().sprite = sprite;

		ToggleBannerColumns();
	}

	/// <summary>
	/// The button's sibling index equals the material's index in availableMaterials, because
	/// FillMaterialsColumn places button i at sibling i.
	/// </summary>
	void SetupFlareStock()
	{
		// Find index of FlareColor
		Transform column = leftColumnMaterials.transform.GetChild(0);
		int flareColorIndex = System.Array.IndexOf(availableMaterials, MaterialType.FlareColor);
		Transform flareButtonTransform = column.GetChild(flareColorIndex);
		SetupFlareButton(flareButtonTransform);
	}

	/// <summary>
	/// At the cap, pack owners get a non-interactable button that is still marked available, while
	/// others keep a clickable button marked unavailable. The remaining-stock label is always
	/// refreshed.
	/// </summary>
	void SetupFlareButton(Transform flareButtonTransform)
	{
		Button flareButton = flareButtonTransform.GetComponent<Button>();
		MaterialButton materialButton = flareButtonTransform.GetComponent<MaterialButton>();
		if (FlareLimitReached())
		{
			bool isIAPOwned = iapManager.IsTricolorPackOwned();
			flareButton.interactable = !isIAPOwned;
			materialButton.SetItemAvailability(isIAPOwned);
		}
		else
		{
			flareButton.interactable = true;
			materialButton.SetItemAvailability(true);
		}

		materialButton.SetItemStock(GetRemainingFlares());
	}

	void SetupSmokeCanStock()
	{
		// Find index of SmokeCan
		Transform column = leftColumnMaterials.transform.GetChild(0);
		int smokeCanIndex = System.Array.IndexOf(availableMaterials, MaterialType.SmokeCan);
		Transform smokeCanTransform = column.GetChild(smokeCanIndex);
		SetupSmokeCanButton(smokeCanTransform);
	}

	void SetupSmokeCanButton(Transform smokeCanTransform)
	{
		Button smokeCanButton = smokeCanTransform.GetComponent<Button>();
		MaterialButton materialButton = smokeCanTransform.GetComponent<MaterialButton>();
		if (SmokeCanLimitReached())
		{
			bool isIAPOwned = iapManager.IsTricolorPackOwned();
			smokeCanButton.interactable = !isIAPOwned;
			materialButton.SetItemAvailability(isIAPOwned);
		}
		else
		{
			smokeCanButton.interactable = true;
			materialButton.SetItemAvailability(true);
		}

		materialButton.SetItemStock(GetRemainingSmokeCans());
	}

	void SetupSmallFlagStock()
	{
		// Find index of SmallFlag
		Transform column = leftColumnMaterials.transform.GetChild(0);
		int smallFlagIndex = System.Array.IndexOf(availableMaterials, MaterialType.SmallFlag);
		Transform smallFlagTransform = column.GetChild(smallFlagIndex);
		SetupSmallFlagButton(smallFlagTransform);
	}

	/// <summary>
	/// Reads the static standSize. On X90 the stock label is hidden and the button's interactable
	/// state is left unchanged.
	/// </summary>
	void SetupSmallFlagButton(Transform smallFlagTransform)
	{
		Button smallFlagButton = smallFlagTransform.GetComponent<Button>();
		MaterialButton materialButton = smallFlagTransform.GetComponent<MaterialButton>();

		bool isStockEnabled = standSize != StandSize.X90;
		materialButton.SetItemStockEnabled(isStockEnabled);
		if (isStockEnabled)
		{
			smallFlagButton.interactable = !SmallFlagLimitReached();
			materialButton.SetItemStock(GetRemainingSmallFlags());
		}
	}

	void SetupHandBannerStock()
	{
		// Find index of HandBanner
		Transform column = leftColumnMaterials.transform.GetChild(0);
		int handBannerIndex = System.Array.IndexOf(availableMaterials, MaterialType.HandBanner);
		Transform handBannerTransform = column.GetChild(handBannerIndex);
		SetupHandBannerButton(handBannerTransform);
	}

	void SetupHandBannerButton(Transform handBannerTransform)
	{
		Button handBannerButton = handBannerTransform.GetComponent<Button>();
		MaterialButton materialButton = handBannerTransform.GetComponent<MaterialButton>();

		handBannerButton.interactable = !HandBannerLimitReached();
		materialButton.SetItemStock(GetRemainingHandBanners());
	}

	/// <summary>
	/// The stock of each capped material is refreshed every time the menu opens, so counts follow
	/// the latest assignments. Closing the menu also closes the middle, right and color columns.
	/// </summary>
	void ToggleMaterialColumns()
	{
		leftColumnMaterials.SetActive(isMaterialButtonSelected);
		leftColumnMaterials.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		HideMiddleColumnMaterials();
		HideRightColumnMaterials();
		HideColorColumn();

		string guideText;
		if (isMaterialButtonSelected)
		{
			SetupFlareStock();
			SetupSmokeCanStock();
			SetupSmallFlagStock();
			SetupHandBannerStock();
			guideText = ASSIGN_MATERIALS_TEXT;
		}
		else
		{
			guideText = IsASeatAssigned() ? SELECT_SEATS_FANS_TEXT : SELECT_SEATS_TEXT;
		}

		standManager.SetGuideText(guideText);
	}

	public void MaterialButtonUI()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		
		AudioManager.PlayButtonSound();	
		MaterialButton();
		// Exclusivity
		if (isCharacterButtonSelected)
		{
			CharacterButton();
		}
		if (isBannerButtonSelected)
		{
			BannerButton();
		}
		if (isAnimSpeedButtonSelected)
		{
			AnimSpeedButton();
		}
	}

	/// <summary>
	/// Toggle for the material menu. It is used both to open and to close the menu, as the fan
	/// toggle is.
	/// </summary>
	void MaterialButton()
	{
		isMaterialButtonSelected = !isMaterialButtonSelected;
		Sprite sprite = isMaterialButtonSelected ? materialButtonSpriteSelected : materialButtonSprite;
		materialButton.GetComponent<Image>().sprite = sprite;

		ToggleMaterialColumns();
	}
}
