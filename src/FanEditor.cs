/*
 * Drives a garment-editing screen for one stand character. On start it loads the stored character
 * data and asset bundles, fills the left column with the character's current garments, builds a
 * cached list of candidate garments per type, and spawns the character model. Clicking a
 * left-column type toggles a right column of that type's candidates. Picking a candidate writes it
 * into the character data, refreshes the model and the left column, and opens color columns whose
 * picks come back through SetColor. During an active tutorial, each step's button gets a listener
 * that advances to the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class FanEditor : MonoBehaviour
 {
	/// <summary>
	/// Tutorial steps handled here start at this number; SetupTutorialStep only unhooks a previous
	/// step's button for steps above it.
	/// </summary>
	public static int		firstTutorialStep = 6;

	public GameObject		leftColumn,
							rightColumn;
	public ColorColumns		colorColumns;

	/// <summary>
	/// Static, so values set through SetCharacterParameters before this scene loads survive the
	/// load; -1 means unset, and LoadCharacterData then uses character 1, slot 0.
	/// </summary>
	private static int		characterNumber = -1,
							customCharacterIndex;
	private CharacterDataManager
							characterDataManager;
	private CharacterData	characterData;
	private GameObject		characterGO;
	private Character		character;				// Model for the character in the middle of the screen
	/// <summary>
	/// Type whose candidates the right column shows; None while the right column is closed.
	/// </summary>
	private BodyPartType	selectedGarmentType = BodyPartType.None;
	/// <summary>
	/// The position in this array picks both the left column child and the allGarmentList sublist,
	/// via GetGarmentTypeIndex.
	/// </summary>
	private BodyPartType[]	garmentTypes = 
							{ 	BodyPartType.Hat,
							  	BodyPartType.Glasses,
							  	BodyPartType.Jacket,
							  	BodyPartType.Scarf,
							  	BodyPartType.Shirt,
							  	BodyPartType.Trouser };
	/// <summary>
	/// One candidate sublist per garmentTypes entry, in the same order; SetColor replaces entries
	/// in place, so recolors persist while switching types.
	/// </summary>
	private List<List<Garment>>		
							allGarmentList;		// List containing all the different garments for each garment type
	/// <summary>
	/// Index into both the right column's items and the current type's sublist; -1 when nothing is
	/// selected.
	/// </summary>
	private int 			selectedItemIndex = - 1;

	private void Start()
	{
		AssetBundleCache.Init();
		AssetBundleCache.LoadAssetBundle("generic animator");
		AssetBundleCache.LoadAssetBundle("shadow");

		LoadCharacterData();
		// The bundle name depends on characterNumber, which LoadCharacterData has just resolved.
		string assetBundleName = Character.GetAssetBundleName(characterNumber, MaterialType.None, false);
		AssetBundleCache.LoadAssetBundle(assetBundleName);

		// Must run before CreateAllGarmentList, which reads its color schemes back from the left
		// column images.
		FillLeftColumn();
		allGarmentList = CreateAllGarmentList();
		CreateCharacter();

		if (TutorialManager.IsActive())
			ContinueTutorial();
	}

	private void CreateCharacter()
	{
		characterGO = new GameObject ("Character");

		// Phone layout places the model further right and larger: x 4.4 at 1.3 scale, against x
		// 3.8 at 1.1 on tablets.
		if (ScreenSizeManager.IsTablet ()) {
			characterGO.transform.position = new Vector3 (3.8f, -0.8f);
			characterGO.transform.localScale *= 1.1f;
		} 
		else {
			characterGO.transform.position = new Vector3 (4.4f, -0.8f);
			characterGO.transform.localScale *= 1.3f;
		}

		character = characterGO.AddComponent<Character> ();
		character.Init (characterData, new MaterialData (), 0, false);
	}

	public void Play()
	{
		// Every public button handler here returns early while the tutorial disables buttons.
		if (TutorialManager.IsButtonDisabled())
			return;

		AudioManager.PlayButtonSound();
		character.AnimateOnce();
	}

	private void LoadCharacterData()
	{
		characterDataManager = new CharacterDataManager();
		if (characterNumber == -1)
		{
			characterNumber = 1;
			customCharacterIndex = 0;
		}
		characterData = characterDataManager.GetCharacterData(characterNumber, customCharacterIndex);
	}

	/// <summary>
	/// Reparents each object in pool under the scene object at "Pools/&lt;poolName&gt;". That
	/// object must exist, because GameObject.Find returns null otherwise.
	/// </summary>
	public static void PlaceInPoolArea(GameObject[] pool, string poolName)
	{
		Transform poolParent = GameObject.Find("Pools/"+poolName).transform;

		for (int i = 0; i < pool.Length; i++)
			pool[i].transform.SetParent(poolParent);
	}

	public static void SetCharacterParameters(int _characterNumber, int _customCharacterIndex)
	{
		characterNumber = _characterNumber;
		customCharacterIndex = _customCharacterIndex;
	}

	/// <summary>
	/// Scale applied after SetNativeSize so sprites fit their slot. For example, a character 4
	/// shirt gets 0.5 in the left column and 0.7 in the right. A character 4 hat gets 0.85, and the
	/// None candidate gets 0.8. Any type and character pair not listed keeps 1.0.
	/// </summary>
	private float GetSizeMultiplier(BodyPartType garmentType, bool isLeftColumn)
	{
		float multiplier = 1f;
		switch (garmentType)
		{
			case BodyPartType.None:
				multiplier = 0.8f;
				break;
			case BodyPartType.Hat:
				switch (characterNumber)
				{
					case 4:
						multiplier = 0.85f;
						break;
				}
				break;
			case BodyPartType.Jacket:
			case BodyPartType.Scarf:
				switch (characterNumber)
				{
					case 1:
					case 3:
						multiplier = 0.8f;
						break;
					case 4:
						multiplier = isLeftColumn ? 0.6f : 0.7f;
						break;
				}
				break;
			case BodyPartType.Shirt:
			case BodyPartType.Trouser:
				switch (characterNumber)
				{
					case 1:
					case 3:
						multiplier = 0.8f;
						break;
					case 4:
						multiplier = isLeftColumn ? 0.5f : 0.7f;
						break;
				}
				break;
		}
		return multiplier;
	}

	/// <summary>
	/// Returns left column offsets per type and character; for example, a character 4 jacket sits
	/// at (0, -248). Trousers use one offset for all characters, and any unmatched case gives zero.
	/// ShirtDetailPlain shares the shirt offsets because Garment.GetLayerTypes makes it the first
	/// layer, and so the garment type, of patterned shirts for characters 1 and 2.
	/// </summary>
	private Vector2 GetGarmentPosition(BodyPartType garmentType)
	{
		// These manual position fixes are being made only for the left column garments
		switch (garmentType)
		{
			case BodyPartType.Hat:
				switch (characterNumber)
				{
					case 1: return new Vector2(6f, -67f);
					case 2: return new Vector2(3f, -55f);
					case 3:	return new Vector2(6f, -67f);
					case 4: return new Vector2(0f, -72f);
				}
				break;
			case BodyPartType.Jacket:
				switch (characterNumber)
				{
					case 1:	return new Vector2(0f, -236f);
					case 2:	return new Vector2(0f, -235f);
					case 3:	return new Vector2(0f, -236f);
					case 4:	return new Vector2(0f, -248f);
				}
				break;
			case BodyPartType.Scarf:
				switch (characterNumber)
				{
					case 1: return new Vector2(0f, -426f);
					case 2: return new Vector2(0f, -409f);
					case 3: return new Vector2(0f, -464f);
					case 4: return new Vector2(0f, -401f);
				}
				break;
			case BodyPartType.Shirt:
			case BodyPartType.ShirtDetailPlain:
				switch (characterNumber)
				{
					case 1: return new Vector2(0f, -594f);
					case 2: return new Vector2(0f, -588f);
					case 3: return new Vector2(0f, -623f);
					case 4: return new Vector2(0f, -537f);
				}
				break;
			case BodyPartType.Trouser:
				return new Vector2(0f, -675f);
		}
		return Vector2.zero;
	}

	private void AdjustSize(Transform transform, BodyPartType garmentType, bool isLeftColumn)
	{
		RectTransform rectTransform = transform.GetComponent<RectTransform>();
		Image image = transform.GetComponent<Image>();
		// Resetting to the sprite's pixel size first makes the multiplier apply to that size, not
		// compound over repeated fills of the same left-column slot.
		image.SetNativeSize();
		rectTransform.sizeDelta *= GetSizeMultiplier(garmentType, isLeftColumn);

		if (isLeftColumn) // The left column items need to be placed dynamically, so they align with the character's parts
			rectTransform.anchoredPosition = GetGarmentPosition(garmentType);
	}

	private void FillGarment (Garment garment, Transform garmentTransform, bool isLeftColumn)
	{
		// The same left-column slot is refilled after every selection, so its existing children
		// are cleared before the new layer sprites are set.
		StandEditor.ClearTransformChildren(garmentTransform, 0, true);

		// Taken from the loaded data, not from the static field that GetSizeMultiplier and
		// GetGarmentPosition read.
		int characterNumber = characterData.GetCharacterNumber();
		CharacterBody.SetSprites (garmentTransform, characterNumber, garment.GetLayers(), true, false);

		BodyPartType garmentType = garment.GetGarmentType();
		AdjustSize(garmentTransform, garmentType, isLeftColumn);
	}

	private void FillLeftColumnGarment(BodyPartType garmentType, Garment garment)
	{
		// Glasses have no left-column slot to refresh.
		if (garmentType == BodyPartType.Glasses)
			return;

		int characterNumber = characterData.GetCharacterNumber();
		int garmentTypeIndex = GetGarmentTypeIndex(garmentType);
		// The slot is found by index under the column's first child, so the child order must match
		// garmentTypes.
		Transform garmentTransform = leftColumn.transform.GetChild(0).GetChild(garmentTypeIndex);
		if (garmentType == BodyPartType.Trouser && characterNumber != 4)
		{
			// Only show trousers for the 4th male character
			Destroy(garmentTransform.gameObject);
			return;
		}

		// The fallback is for display only; characterData is not changed. A character 4 jacket
		// gets layers [Jacket, JacketDetail, JacketShadow] colored blue and yellow. Any other type
		// gets [type, None, typeShadow] with blue only, since Garment reads the second color only
		// when the second layer is not None. SelectGarment also reaches this path when the None
		// candidate is picked.
		if (garment.IsEmpty()) // When for whatever reason this garment is empty (happens when you updated the app and added a new garment and your tifo data is restored, since data wasn't filled), fill it with a basic garment
		{
			BodyPartType garmentBottomLayerType = BodyPartType.None;
			if (characterNumber == 4 && garmentType == BodyPartType.Jacket) /* truely messy, but this is for the puffer jacket, because that is the only one with a different layering. Unfortunate exception that proves the rule. */
				garmentBottomLayerType = BodyPartType.JacketDetail;
			List<BodyPartType> layerTypes = Garment.GetLayerTypes(characterNumber, garmentType, garmentBottomLayerType);
			List<Color> colors = new List<Color>();
			colors.Add(ColorDataManager.BLUE);
			if (garmentBottomLayerType != BodyPartType.None)
				colors.Add(ColorDataManager.YELLOW);
			garment = new Garment(layerTypes, colors);
		}
		FillGarment(garment, garmentTransform, true);
	}

	private void FillLeftColumn()
	{
		for (int i = 0; i < garmentTypes.Length; i++)
		{
			BodyPartType garmentType = garmentTypes[i];
			Garment garment = characterData.GetGarment(garmentType);
			FillLeftColumnGarment(garmentType, garment);
		}
	}

	void OnDisable()
 	{
 		AssetBundleCache.UnloadAllAssetBundles();
 		StandEditor.SetPreviousScreen(Scenes.FanEditor);
	}

	/// <summary>
	/// During the tutorial nothing is persisted; only the scene changes.
	/// </summary>
	public void Save()
 	{
  		if (TutorialManager.IsButtonDisabled())
  			return;

  		AudioManager.PlayButtonSound();
 		if (!TutorialManager.IsActive())
 		{
 			characterDataManager.SetCharacterData(characterData, characterNumber, customCharacterIndex);
 			characterDataManager.SaveChanges();
 		}
 		Scenes.LoadScene(Scenes.StandEditor);
 	}

	public void Cancel()
 	{
  		if (TutorialManager.IsButtonDisabled())
  			return;

  		AudioManager.PlayButtonSound();
 		Scenes.LoadScene(Scenes.StandEditor);
 	}

	/// <summary>
	/// Deletes this character slot and saves at once. Unlike Save, it does not check whether the
	/// tutorial is active.
	/// </summary>
	public void Delete()
	{
  		if (TutorialManager.IsButtonDisabled())
  			return;

  		AudioManager.PlayButtonSound();
		characterDataManager.DeleteCharacter(characterNumber, customCharacterIndex);
		characterDataManager.SaveChanges();
		Scenes.LoadScene(Scenes.StandEditor);
	}

	/// <summary>
	/// Reads the slot's colors from the left column images: the slot's own image first, then each
	/// child except the last. For example, a slot with a top layer and a shadow child gives [slot
	/// color, top color]. The slot is looked up by the type's enum name, so child names must match.
	/// </summary>
	private List<Color> GetColorScheme(BodyPartType garmentType)
	{
		List<Color> colors = new List<Color>();
		// Destroy is deferred to the end of the frame, so during Start the trouser slot that
		// FillLeftColumn removed for characters other than 4 can still be found here.
		Transform garmentTransform = leftColumn.transform.GetChild(0).FindChild(garmentType.ToString());
		colors.Add(garmentTransform.GetComponent<Image>().color);
		for (int i = 0; i < garmentTransform.childCount - 1; i++) // Don't check the last child color: it is always just a shadow (with shadow colors being fixed) - So minus 1
			colors.Add(garmentTransform.GetChild(i).GetComponent<Image>().color);
		return colors;
	}

	/// <summary>
	/// Builds one sublist per garmentTypes entry in the same order, seeded with the colors
	/// currently shown on the left.
	/// </summary>
	private List<List<Garment>> CreateAllGarmentList()
	{
		List<List<Garment>> allGarmentList = new List<List<Garment>>();
		for (int i = 0; i < garmentTypes.Length; i++)
		{
			BodyPartType garmentType = garmentTypes[i];
			List<Color> colors = GetColorScheme(garmentType);
			List<Garment> garmentList = CreateGarmentList(garmentType, colors);
			allGarmentList.Add(garmentList);
		}
		return allGarmentList;
	}

	 /// <summary>
	 /// The candidate list holds a None entry first (except for shirts and trousers), then one
	 /// garment per top-layer variant from Garment.GetTopLayerTypes. Glasses give exactly [None,
	 /// Glasses].
	 /// </summary>
	 private List<Garment> CreateGarmentList(BodyPartType garmentType, List<Color> colors) 
	 {
		int characterNumber = characterData.GetCharacterNumber();
	 	List<Garment> garmentList = new List<Garment>();
		if (garmentType != BodyPartType.Shirt && garmentType != BodyPartType.Trouser) // These should not be removed, because they need to be there for layering
			garmentList.Add(new Garment(BodyPartType.None));
		if (garmentType == BodyPartType.Glasses) // This is the odd one out, it only happens that glasses and blank look "both" to be the same thing, so there are no layer types.
		{
			garmentList.Add(new Garment(BodyPartType.Glasses));
			return garmentList;
		}

		List<BodyPartType> garmentLayerTypes = Garment.GetTopLayerTypes(characterNumber, garmentType);
		for (int j = 0; j < garmentLayerTypes.Count; j++)
		{
			List<BodyPartType> layerTypes = Garment.GetLayerTypes(characterNumber, garmentType, garmentLayerTypes[j]);
			// GetLayerTypes always returns three types, so this appends one color per pass while
			// the shared list has fewer than three. For example, [blue] becomes [blue, yellow] and
			// then [blue, yellow, blue]. Later variants therefore see colors added by earlier
			// ones.
			if (layerTypes.Count > colors.Count)
			{
				Color bottomColor = colors[0] == ColorDataManager.BLUE ? ColorDataManager.YELLOW : ColorDataManager.BLUE;
				colors.Add(bottomColor);
			}
			garmentList.Add(new Garment(layerTypes, colors));
		}
		return garmentList;
	}

	private List<Garment> GetGarmentList(BodyPartType garmentType)
	{
		int garmentTypeIndex = GetGarmentTypeIndex(garmentType);
		return allGarmentList[garmentTypeIndex];
	}

	/// <summary>
	/// Marks the item as non-generic with its index, so clicks reach
	/// CustomGarmentClicked(itemIndex) through GarmentButton, which also honors tutorial button
	/// disabling.
	/// </summary>
	private void AddGarmentButton(GameObject garment, int itemIndex)
	{
		GarmentButton garmentButton = garment.AddComponent<GarmentButton>();
		garmentButton.SetButtonType(false, itemIndex);
		Button button = garment.AddComponent<Button>();
		button.onClick.AddListener(garmentButton.GarmentClicked);
	}

	/// <summary>
	/// Items are anchored to the top center and stacked at y = -80 - 180 × index; for example, item
	/// 2 sits at -440.
	/// </summary>
	private GameObject CreateGarmentGameObject(string name, int itemIndex, Transform parent)
	{
		float Y_START = - 80f;
		float Y_STEP = -180f;

		GameObject garment = new GameObject(name);
		RectTransform rect = garment.AddComponent<RectTransform>();
		rect.pivot = rect.anchorMax = rect.anchorMin = new Vector2(0.5f, 1f);
		rect.anchoredPosition = new Vector2(0, Y_START + itemIndex * Y_STEP);
		garment.AddComponent<Image>();
  		// Passing false keeps the anchored layout relative to the parent instead of preserving
  		// world position.
  		garment.transform.SetParent(parent, false);
  		// SetColor finds the item with GetChild(selectedItemIndex), so sibling order must equal
  		// the item index.
  		garment.transform.SetSiblingIndex(itemIndex);
  		AddGarmentButton(garment, itemIndex);
  		return garment;
	}

	private void HideColorColumn()
	{
		colorColumns.Hide();
		StandEditor.HideArrow(rightColumn);
	}

	/// <summary>
	/// Requires a selected right-column item. It recolors that item's image for the column, writes
	/// the color into the cached candidate, then reapplies the candidate through SelectGarment so
	/// the model and left column follow.
	/// </summary>
	public void SetColor(int columnIndex, Color color)
	{
		Transform garmentTransform = rightColumn.transform.GetChild(0).GetChild(selectedItemIndex);
		Transform layerTransform = columnIndex == 0 ? garmentTransform : garmentTransform.GetChild(columnIndex - 1); // The first color column (columnIndex 0) is the one for the garment image, the second columnIndex (1) for the shadow as a separate image (namely the third layer of a garment)
		Image image = layerTransform.GetComponent<Image>();
		image.color = color;
		Garment garment = FindGarment(selectedGarmentType, selectedItemIndex);
		garment.SetLayerColor(columnIndex, color);
		UpdateGarmentInList(garment, selectedGarmentType, selectedItemIndex);
		SelectGarment(garment, selectedItemIndex);
	}

	private void UpdateGarmentInList(Garment garment, BodyPartType garmentType, int itemIndex)
	{
		int garmentTypeIndex = GetGarmentTypeIndex(garmentType);
		// Replaces the entry in place, so reopening this type's column shows the recolored
		// candidate.
		allGarmentList[garmentTypeIndex][itemIndex] = garment;
	}

	private Garment FindGarment(BodyPartType garmentType, int itemIndex)
	{
		int garmentTypeIndex = GetGarmentTypeIndex(garmentType);
		return allGarmentList[garmentTypeIndex][itemIndex];
	}

	/// <summary>
	/// True for every type except None and Glasses, the same two that Garment.ColorCount treats as
	/// having no colors.
	/// </summary>
	private bool IsItemEditable(BodyPartType bodyPartType)
	{
		return bodyPartType != BodyPartType.None && bodyPartType != BodyPartType.Glasses;
	}

	/// <summary>
	/// Clears the selection and rebuilds the items from the cached candidates. Items are filled as
	/// non-left-column, so they keep the positions from CreateGarmentGameObject.
	/// </summary>
	private void FillRightColumn(BodyPartType garmentType)
	{
 		selectedItemIndex = -1;
		selectedGarmentType = garmentType;
   		rightColumn.SetActive(true);

  		List<Garment> garmentList = GetGarmentList(garmentType);
  		Transform contentArea = rightColumn.transform.GetChild(0);
   		StandEditor.ClearTransformChildren(contentArea, 1, true);
  		for (int i = 0; i < garmentList.Count; i++) 
  		{
  			Garment garment = garmentList[i];
  			GameObject garmentGameObject = CreateGarmentGameObject(garment.GetGarmentType().ToString(), i, contentArea);
  			FillGarment(garment, garmentGameObject.transform, false);
 		}
	}

	/// <summary>
	/// Linear search over garmentTypes; a type not in the array maps to index 0, the hat entry.
	/// </summary>
	private int GetGarmentTypeIndex(BodyPartType garmentType)
	{
		for (int i = 0; i < garmentTypes.Length; i++)
		{
			if (garmentType == garmentTypes[i])
				return i;
		}
		return 0; // Shouldn't ever happen
	}

	/// <summary>
	/// Clicking the type already open closes the column and clears the type; any other click moves
	/// the left arrow and rebuilds the column. The color columns are hidden in both cases.
	/// </summary>
	private void ToggleRightColumn(BodyPartType garmentType)
	{
		HideColorColumn();

		if (rightColumn.activeSelf && selectedGarmentType == garmentType)
		{
			selectedGarmentType = BodyPartType.None;
			rightColumn.SetActive(false);
			StandEditor.HideArrow(leftColumn);
		}
		else
		{
			StandEditor.SetMenuItem(leftColumn, "Arrow", GetGarmentTypeIndex(garmentType));
			FillRightColumn(garmentType);
		}
	}

	private void EditGarment(Garment garment, int itemIndex)
	{
		// One color column per non-shadow layer; for example, a jacket with bottom and top layers
		// shows two.
		int columns = garment.ColorCount();
		StandEditor.SetMenuItem(rightColumn, "Arrow", itemIndex);
		colorColumns.Show(columns, true, true);
	}

	private void SelectGarment(Garment garment, int itemIndex)
	{
		// The None candidate cannot name the slot it empties, so the currently open type is
		// removed instead.
		if (garment.GetGarmentType() == BodyPartType.None)
			characterData.RemoveGarment(selectedGarmentType);
		else
			characterData.SetGarment(garment);
		character.UpdateCharacterData(characterData);

		FillLeftColumnGarment(selectedGarmentType, garment);
	}

	/// <summary>
	/// Clicking a different item selects and applies it. Clicking the selected item again only
	/// deselects it and hides the colors; the garment stays on the character.
	/// </summary>
	public void CustomGarmentClicked(int itemIndex)
	{
		if (selectedItemIndex != itemIndex)
		{
			selectedItemIndex = itemIndex;
			Garment garment = FindGarment(selectedGarmentType, selectedItemIndex);
			SelectGarment(garment, selectedItemIndex);

			// Edit garment if it's colorable
 			if (garment.GetGarmentType() == BodyPartType.None || garment.GetGarmentType() == BodyPartType.Glasses)
 				HideColorColumn();
 			else
 				EditGarment(garment, selectedItemIndex);
		}
		else
		{
			selectedItemIndex = -1;
			HideColorColumn();
		}
	}

	/// <summary>
	/// Entry point for the generic left-column buttons.
	/// </summary>
	public void GarmentClicked(BodyPartType garmentType)
	{
		ToggleRightColumn(garmentType);
	}

	// *** Tutorial section ***
	private void TutorialStepCompleted()
	{
		// Advances the manager first, so SetupTutorialStep reads the new step number.
		TutorialManager.Instance().TutorialStepCompleted();
		SetupTutorialStep();
	}

	// Retrieves the column child for a tutorial step, which is either the GarmentButton, the ColorButton or the Save button --> Purpose: To add a TutorialStepCompleted delegate on top of a button click
	private GameObject GetGameObjectForTutorialStep(int tutorialStep)
	{
		// Returns null for any step without a target, such as 10.
		switch (tutorialStep)
		{
			case 6: return StandEditor.GetColumnChild(leftColumn, 4); // Jacket item in left column (character dependent)
			case 7: return StandEditor.GetColumnChild(rightColumn, 3); // Third right column item
			case 8: return StandEditor.GetColumnChild(colorColumns.transform.GetChild(0).gameObject, -5); // Green color button (fifth from bottom to top)
			case 9: return GameObject.Find("Save");
		}

		return null;
	}

	private Button GetButtonForTutorialStep(int tutorialStep)
	{
		GameObject parentGameObject = GetGameObjectForTutorialStep(tutorialStep);
		if (parentGameObject != null) // Came upon a case where it didn't have a parent object here, so added a check for this
			return parentGameObject.GetComponent<Button>();

		return null;
	}

	/// <summary>
	/// For steps 6 to 9, this picks the target, the arrow offset and direction, and a delegate that
	/// performs the target's own click. Step 10 returns before changing anything. It then moves the
	/// TutorialStepCompleted listener from the previous step's button to the current one. For
	/// example, at step 7 the listener moves from the left-column jacket to the third right-column
	/// item.
	/// </summary>
	private void SetupTutorialStep()
	{
		TutorialManager tutorialManager = TutorialManager.Instance();
 		int tutorialStep = tutorialManager.GetTutorialStep();

		string tutorialText = "Edit your fans";
		TutorialManager.TutorialStepDelegate tutorialStepDelegate = null;
		GameObject parentGameObject = GetGameObjectForTutorialStep(tutorialStep);
		float arrowWorldXOffset = 0f;
		TutorialArrow.Direction arrowDirection = TutorialArrow.Direction.Left;

		switch (tutorialStep)
		{
			case 6:
			case 7:
				arrowWorldXOffset = 100.0f;
				// The step 7 target exists only after step 6's click has opened the jacket column.
				GarmentButton garmentButton = parentGameObject.GetComponent<GarmentButton>();
				tutorialStepDelegate = garmentButton.GarmentClicked;
				break;

			case 8:
 				arrowWorldXOffset = 70.0f;
				ColorButton colorButton = parentGameObject.GetComponent<ColorButton>();
				tutorialStepDelegate = colorButton.Click;
				break;

			case 9:
				arrowWorldXOffset = 100.0f;
				arrowDirection = TutorialArrow.Direction.Down;
				tutorialStepDelegate = Save;
				break;

	 		case 10:
	 			return;
		}

		tutorialManager.SetInstructionText(tutorialText);

		if (tutorialStep > FanEditor.firstTutorialStep) // Remove the previous non-consumable listeners
		{
 			Button previousTutorialButton = GetButtonForTutorialStep(tutorialStep - 1);
			previousTutorialButton.onClick.RemoveListener(TutorialStepCompleted);

		}

		Button tutorialButton = GetButtonForTutorialStep(tutorialStep);
		tutorialButton.onClick.AddListener(TutorialStepCompleted);

		tutorialManager.SetTutorialStepDelegate(tutorialStepDelegate);
	 	tutorialManager.PlaceArrow(parentGameObject, arrowWorldXOffset, arrowDirection);
	}

	/// <summary>
	/// Passed to TutorialManager.Init as a callback; it unhooks the listener from the given step's
	/// button.
	/// </summary>
	private void CloseTutorial(int tutorialStep)
	{
		Button tutorialButton = GetButtonForTutorialStep(tutorialStep);
		tutorialButton.onClick.RemoveListener(TutorialStepCompleted);
	}

	private void ContinueTutorial()
	{
		// Runs at the end of Start, after both columns and the character exist, so the first
		// step's target can be found.
		TutorialManager tutorialManager = TutorialManager.Load();
		tutorialManager.Init(CloseTutorial, false);

		SetupTutorialStep();
	}
}
