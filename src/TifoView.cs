/*
 * Builds the stadium view of one tifo and handles the save, share, upload, edit, delete and rating
 * actions around it. A static Setup overload chosen before the scene loads decides where the tifo
 * comes from: staged, saved on disk, or downloaded. Start sets up the buttons for that source and
 * runs LoadTifoData, which places railing banners and turns each seat into a Character grouped by
 * character number and animation material. It then builds body parts bundle by bundle while
 * reporting loading progress, and PrepareScene reveals the canvas. Screenshot actions hide the
 * canvas, capture, restore it, then save, share or upload the image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TifoView : MonoBehaviour {

	public GameObject canvas;
	public AudioListener audioListener;
	public List<GameObject> rows;
	public Button saveEditButton;
	public GameObject deleteButton;
	public GameObject uploadButton;
	public List<GameObject> otherButtons;
	public GameObject saveResultPanel;
	public NativeShare nativeShare;
	public Sprite saveSprite;
	public Sprite editSprite;
	public Transform topFanBannerAreaTransform;
	public Transform bottomFanBannerAreaTransform;
	public GameObject confirmPopUp;
	public GameObject tifosWorldBannerGO;
	public Sprite tifosWorldBannerNoIcons;
	public StandSize standSize;

	public TifoUpload tifoUpload;
	public TifoRate tifoRate;
	public TifoShare tifoShare;

	enum ScreenshotPurpose {
		Save,
		Share,
		Upload
	};

	enum TifoLoadLocation {
		Staged,
		Disk,
		Downloaded
	};

	/// <summary>
	/// These statics are written by Setup before the scene loads and read after it starts, so they
	/// keep their values across scene loads.
	/// </summary>
	private static int previousScreen;
	private static int tifoIndex;
	private static TifoLoadLocation tifoLoadLocation;
	private static string tifoId;
	private static bool isTallTifo;
	private static int maxSeats;
	private static AnimationSpeed animSpeed;


	/// <summary>
	/// Keeps the UI and audio off while the tifo loads; PrepareScene turns both back on.
	/// </summary>
	void OnEnable () {
		canvas.SetActive(false);
		audioListener.enabled = false;
	}

	/// <summary>
	/// SetupSceneButtons reads the location stored by an earlier Setup call. The three upload
	/// callbacks are registered here, so results reported by tifoUpload come back to this view.
	/// </summary>
	void Start () {
		AssetBundleCache.Init();
		AssetBundleCache.LoadAssetBundle("generic animator");
		Application.targetFrameRate = 60;
		SetupSceneButtons();
		SetupTifosWorldBanner();
		StartCoroutine(LoadTifoData());
		tifoUpload.Setup(new TifoUpload.StartUploadDelegate(OnTifoUploadStart), 
						new TifoUpload.OnUploadedDelegate(OnTifoUploaded),
						new TifoUpload.OnUploadedErrorDelegate(OnTifoUploadedError));
	}

	private void SetupTifosWorldBanner() {
	}

	/// <summary>
	/// Downloaded tifos hide save/edit, delete and the other buttons. Staged tifos get a save
	/// action and no delete button, and disk tifos get an edit action. Removing old listeners first
	/// stops a second call from stacking handlers.
	/// </summary>
	private void SetupSceneButtons() {
		if (tifoLoadLocation == TifoLoadLocation.Downloaded) {
			saveEditButton.gameObject.SetActive(false);
			deleteButton.SetActive(false);
			for (int i = 0; i < otherButtons.Count; ++i) {
				otherButtons[i].SetActive(false);
			}
		} else {
			bool isSaveButton = tifoLoadLocation == TifoLoadLocation.Staged;
			saveEditButton.onClick.RemoveAllListeners();
			if (isSaveButton) {
				saveEditButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SaveTifo));
				deleteButton.SetActive(false);
			} else {
				saveEditButton.onClick.AddListener(new UnityEngine.Events.UnityAction(EditTifo));
			}
			saveEditButton.GetComponent<Image>().sprite = isSaveButton ? saveSprite : editSprite;
		}
		// Upload is offered for the player's own tifos (staged or saved), not for downloaded ones.
		uploadButton.SetActive(tifoLoadLocation != TifoLoadLocation.Downloaded);
	}

	/// <summary>
	/// Shows the saved tifo at _tifoIndex on disk.
	/// </summary>
	public static void Setup (int _previousScreen, int _tifoIndex) {
		previousScreen = _previousScreen;
		tifoIndex = _tifoIndex;
		tifoLoadLocation = TifoLoadLocation.Disk;
	}

	/// <summary>
	/// Shows the staged tifo that has not been saved yet.
	/// </summary>
	public static void Setup (int _previousScreen) {
		previousScreen = _previousScreen;
		tifoLoadLocation = TifoLoadLocation.Staged;
	}

	/// <summary>
	/// Shows the downloaded tifo identified by _tifoId.
	/// </summary>
	public static void Setup (int _previousScreen, string _tifoId) {
		previousScreen = _previousScreen;
		tifoId = _tifoId;
		tifoLoadLocation = TifoLoadLocation.Downloaded;
	}

	public static float GetAnimSpeed () {
		return GetAnimSpeedFloat(animSpeed);
	}

	/// <summary>
	/// Any speed not listed, including X1, plays at normal speed 1.0.
	/// </summary>
	static private float GetAnimSpeedFloat (AnimationSpeed animSpeed) {
		switch (animSpeed) {
			case AnimationSpeed.X1:
			default:
				return 1.0f;
			case AnimationSpeed.X1_25:
				return 1.25f;
			case AnimationSpeed.X1_50:
				return 1.5f;
		}
	}

	/// <summary>
	/// Waits one frame, then hides the canvas so buttons are left out of the image. After the
	/// capture the canvas is shown again. The two-second wait gives the screenshot time to be
	/// written to disk before it is resized or shared. Saves are resized to 640 and uploads to 256,
	/// and only the upload texture is passed on.
	/// </summary>
	private IEnumerator CaptureTifoScreenshot (ScreenshotPurpose screenshotPurpose) {
		yield return null; // wait one frame
		canvas.SetActive(false);
		yield return new WaitForEndOfFrame(); // wait for screenshot to be taken to avoid bug where screenshot top differs from rendered
		string imageName = string.Empty;
		switch (screenshotPurpose) {
			case ScreenshotPurpose.Save:
				imageName = FileManager.GenerateImageName();
				break;
			case ScreenshotPurpose.Share:
				imageName = FileManager.GetShareImageName();
				break;
			case ScreenshotPurpose.Upload:
				imageName = FileManager.GetUploadImageName();
				break;
		}
		string path = FileManager.GenerateScreenShotPath(imageName);
		Application.CaptureScreenshot(path);
		canvas.SetActive(true);
		yield return new WaitForSeconds(2);
		switch (screenshotPurpose) {
			case ScreenshotPurpose.Save:
				FileManager.ResizeImage(imageName, 640);
				SaveTifoData(imageName);
				break;
			case ScreenshotPurpose.Share:
				ShareTifoImage(imageName);
				break;
			case ScreenshotPurpose.Upload:
				Texture2D tifoTexture = FileManager.ResizeImage(imageName, 256);
				StartTifoUpload(tifoTexture);
				break;
		}
	}

	private void StartTifoUpload(Texture2D tifoTexture) {
		// -1 tells the upload menu that the tifo has no saved index because it is only staged.
		int indexToUse = tifoLoadLocation == TifoLoadLocation.Staged ? -1 : tifoIndex;
		tifoUpload.ShowUploadMenu(tifoTexture, indexToUse, standSize);
	}

	private void ShareTifoImage(string imageName) {
		string filePath = FileManager.GetImagePath(imageName);
		string shareMessage = "I just made a tifo on Tifos World! #tifosworld";
		// Downloaded tifos are shared with a different caption from the player's own creations.
		if (tifoLoadLocation == TifoLoadLocation.Downloaded) {
			shareMessage = "Tifos World TV #tifosworld";
		}
		nativeShare.Share(shareMessage, filePath, string.Empty, string.Empty);
	}

	private IEnumerator DeleteImage(string imageName) {
		yield return new WaitForSeconds(10f);
		FileManager.DeleteImage(imageName);
	}

	public void ShareTifo () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		LogShareEvent("My Tifos");
		StartCoroutine(CaptureTifoScreenshot(ScreenshotPurpose.Share));
	}

	/// <summary>
	/// The result string from SaveNewTifo is shown for one second on the first child of
	/// saveResultPanel, which must hold a Text component.
	/// </summary>
	private void SaveTifoData (string imageName) {
		TifoDataManager tifoDataManager = new TifoDataManager(false);
		string result = tifoDataManager.SaveNewTifo(imageName, standSize);
		GameObject resultGo = saveResultPanel.transform.GetChild(0).gameObject;
		resultGo.GetComponent<Text>().text = result;
		StartCoroutine(ShowGameObjectForSeconds(saveResultPanel, 1));
	}

	public static IEnumerator ShowGameObjectForSeconds(GameObject gameObject, float seconds = 1) {
		gameObject.SetActive(true);
		yield return new WaitForSeconds(seconds);
		gameObject.SetActive(false);
	}

	public void SaveTifo () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		StartCoroutine(CaptureTifoScreenshot(ScreenshotPurpose.Save));
	}

	/// <summary>
	/// Passes the tifo index and stand size to the editor together with this scene, so the editor's
	/// back action returns to this view.
	/// </summary>
	public void EditTifo () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		TifoDataManager tifoDataManager = new TifoDataManager(false);
		tifoDataManager.SetEditingTifo(tifoIndex, standSize);
		StandEditor.SetStandSize(standSize);
		StandEditor.SetPreviousScreen(GetCurrentScene());
		Scenes.LoadScene(Scenes.StandEditor);
	}

	public void UploadTifo () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		StartCoroutine(CaptureTifoScreenshot(ScreenshotPurpose.Upload));
	}

	/// <summary>
	/// Called by tifoUpload when the upload begins. It closes the upload menu and flashes the
	/// status text it was given.
	/// </summary>
	public void OnTifoUploadStart(string resultText) {
		tifoUpload.HideUploadMenu();
		GameObject resultGo = saveResultPanel.transform.GetChild(0).gameObject;
		resultGo.GetComponent<Text>().text = resultText;
		StartCoroutine(ShowGameObjectForSeconds(saveResultPanel, 1));
	}

	public void OnTifoUploaded() {
		GameObject resultGo = saveResultPanel.transform.GetChild(0).gameObject;
		resultGo.GetComponent<Text>().text = "Tifo uploaded!";
		StartCoroutine(ShowGameObjectForSeconds(saveResultPanel, 1));
	}

	public void OnTifoUploadedError() {
		GameObject resultGo = saveResultPanel.transform.GetChild(0).gameObject;
		resultGo.GetComponent<Text>().text = "An error occured. Please try again";
		StartCoroutine(ShowGameObjectForSeconds(saveResultPanel, 1));
	}

	/// <summary>
	/// Any stand size other than X90 is treated as the X162 view.
	/// </summary>
	private int GetCurrentScene () {
		int currentScene = standSize == StandSize.X90 ? Scenes.TifoViewX90 : Scenes.TifoViewX162;
		return currentScene;
	}

	public void CancelDelete () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		HideConfirmPopUp();
	}

	/// <summary>
	/// Deletion happens only after this confirmation; Delete just opens the popup.
	/// </summary>
	public void ConfirmDelete () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		DeleteTifo();
		HideConfirmPopUp();
	}

	private void HideConfirmPopUp () {
		confirmPopUp.SetActive(false);
	}

	public void Delete () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		confirmPopUp.SetActive(true);
	}

	/// <summary>
	/// Returns to MyTifos through the loading screen, since the deleted tifo can no longer be
	/// shown.
	/// </summary>
	private void DeleteTifo () {
		TifoDataManager tifoDataManager = new TifoDataManager(false);
		tifoDataManager.DeleteTifoAt(tifoIndex);
		LoadingScreen.SetSceneToLoad(Scenes.MyTifos);
		Scenes.LoadScene(Scenes.LoadingScreen);
	}

	/// <summary>
	/// The result is a base x for the banner size on this stand plus one seat width (2.45) per
	/// position. For example, X162 with size 4 at position 2 gives -19.6 + 2 * 2.45 = -14.7. A
	/// size-17 banner on X90 returns 0 whatever its position. A size missing from the table keeps
	/// base 0 and logs a message.
	/// </summary>
	private float GetBannerXPosition(int bannerPosition, int bannerSize) {
		float seatWidth = 2.45f;
		float referenceXPosition = 0;
		switch (standSize) {
			case StandSize.X90:
				switch (bannerSize) {
					case 1:
						referenceXPosition = -19.6f;
						break;
					case 4:
						referenceXPosition = -15.9f;
						break;
					case 9:
						referenceXPosition = -9.8f;
						break;
					case 17:
						return 0;
				}
				break;
			case StandSize.X162:
				switch (bannerSize) {
					case 1:
						referenceXPosition = -23.3f;
						break;
					case 4:
						referenceXPosition = -19.6f;
						break;
					case 9:
						referenceXPosition = -13.5f;
						break;
					case 17:
						referenceXPosition = -3.8f;
						break;
				}
				break;
		}

		if (referenceXPosition == 0) {
			Debug.Log("MinX is 0!!");
		}

		return referenceXPosition + (bannerPosition * seatWidth);
	}

	private void AdjustBannerPosition(GameObject bannerGO, int bannerPosition, int bannerSize) {
		Vector3 pos = bannerGO.transform.position;
		pos.x = GetBannerXPosition(bannerPosition, bannerSize);
		pos.y = -0.3f;
		bannerGO.transform.position = pos;
	}

	/// <summary>
	/// Loads the banner object, applies its data, places it by position and size, then parents it
	/// under the top or bottom banner area. Parenting keeps its local values (worldPositionStays is
	/// false).
	/// </summary>
	private GameObject CreateBannerGO (Banner banner, AssetBundle assetBundle, bool isTopRailing) {
		BannerData bannerData = banner.GetBannerData();
		int bannerPosition = banner.GetPosition();
		GameObject bannerGO = BannerEditor.LoadBannerGameObject(assetBundle, bannerData);
		BannerEditor.SetBannerData(bannerGO, bannerData, isTopRailing);
		AdjustBannerPosition(bannerGO, bannerPosition, bannerData.GetBannerSize());
		Transform parentTransform = isTopRailing ? topFanBannerAreaTransform : bottomFanBannerAreaTransform;
		bannerGO.transform.SetParent(parentTransform, false);
		return bannerGO;
	}

	private void LoadPyroBanner(BannerData bannerData) {
		GameObject pyroBannerGo = BannerEditor.LoadPyroBanner();
		pyroBannerGo.transform.SetParent(rows[PyroBanner.pyroBannerRowIndex].transform, false);
		BannerEditor.SetBannerData(pyroBannerGo, bannerData, false);
	}

	/// <summary>
	/// Only the first pyro banner is handled; it goes onto the pyro row and is removed from the
	/// list so it is not built again as a railing banner. The banner bundle is loaded only when
	/// banners remain and is unloaded after they are all created.
	/// </summary>
	private void LoadRailingData(RailingData railingData, bool isTopRailing) {
		List<Banner> banners = railingData.GetBanners();
		for (int i = 0; i < banners.Count; ++i) {
			if (banners[i].GetBannerData().GetBannerType() == BannerType.Pyro) {
				LoadPyroBanner(banners[i].GetBannerData());
				banners.RemoveAt(i);
				break;
			}
		}
		if (banners.Count > 0) {
			string assetBundleName = "banner gameobjects";
			AssetBundleCache.LoadAssetBundle(assetBundleName);
			AssetBundle assetBundle = AssetBundleCache.GetAssetBundle(assetBundleName);
			for (int i = 0; i < banners.Count; i++) {
				Banner banner = banners[i];
				GameObject bannerGameObject = CreateBannerGO(banner, assetBundle, isTopRailing);
				// A lone size-17 banner on X162 is centred at x = 0, overriding the -3.8 base from
				// GetBannerXPosition.
				if (standSize == StandSize.X162 && banners.Count == 1 && banner.GetBannerData().GetBannerType() == BannerType.X17) {
					bannerGameObject.transform.position = new Vector3(0, bannerGameObject.transform.position.y, bannerGameObject.transform.position.z);
				}
			}
			AssetBundleCache.UnloadAssetBundle(assetBundleName);
		}
	}

	/// <summary>
	/// Does nothing when no loading screen instance exists.
	/// </summary>
	public static void SetLoadingProgress(float progress) {
		LoadingScreen loadingScreen = LoadingScreen.Instance();
		if (loadingScreen != null) {
			loadingScreen.SetProgress(progress);
		}
	}

	/// <summary>
	/// One dictionary per character number, from StandEditor.numCharacters, with each dictionary
	/// keyed by animation material.
	/// </summary>
	private Dictionary<MaterialType, List<Character>>[] CreateCharacterArray () {
		Dictionary<MaterialType, List<Character>>[] characterArray = new Dictionary<MaterialType, List<Character>>[StandEditor.numCharacters];
		for (int i = 0; i < characterArray.Length; ++i) {
			characterArray[i] = new Dictionary<MaterialType, List<Character>>();
		}
		return characterArray;
	}

	private void InsertCharacterInArray (Character character, ref Dictionary<MaterialType, List<Character>>[] characterArray) {
		// Character numbers start at 1, so character 1 lands at index 0.
		int characterIndex = character.GetCharacterNumber() - 1;
		MaterialType materialType = character.GetMaterialType();
		/* Encode as same material type as far as animation is concerned */
		switch (materialType) {
			case MaterialType.PlasticScarf: materialType = MaterialType.Scarf; break;
			case MaterialType.FlareColor:
			case MaterialType.PyroBanner: materialType = MaterialType.FlareOrange; break;
			case MaterialType.SmokeCan: materialType = MaterialType.None; break;
		}
		if (characterArray[characterIndex].ContainsKey(materialType)) {
			characterArray[characterIndex][materialType].Add(character);
		} else {
			List<Character> characters = new List<Character>();
			characters.Add(character);
			characterArray[characterIndex].Add(materialType, characters);
		}
	}

	/// <summary>
	/// The tutorial tifo takes priority over any location set by Setup. Only the downloaded path
	/// creates its manager with true.
	/// </summary>
	private TifoData GetTifoData() {
		if (TutorialManager.IsActive()) {
			TifoDataManager tifoDataManager = new TifoDataManager(false);
			return tifoDataManager.GetTutorialTifo();
		}
		switch (tifoLoadLocation) {
			case TifoLoadLocation.Staged:
			default: {
				TifoDataManager tifoDataManager = new TifoDataManager(false);
				return tifoDataManager.GetStagedTifo(standSize);
			}
			case TifoLoadLocation.Disk: {
				TifoDataManager tifoDataManager = new TifoDataManager(false);
				return tifoDataManager.GetTifo(tifoIndex);
			}
			case TifoLoadLocation.Downloaded:
				TifoDataManager dTifoDataManager = new TifoDataManager(true);
				return dTifoDataManager.GetDownloadedTifo(tifoId);
		}
	}

	/// <summary>
	/// Empty seats (null) and seats without an assigned character are skipped. Every other seat
	/// becomes a placed Character grouped for bundle loading.
	/// </summary>
	private Dictionary<MaterialType, List<Character>>[] BatchFanAnimations(SeatData[,] crowdData) {
		Dictionary<MaterialType, List<Character>>[] characterArray = CreateCharacterArray();
		for (int i = 0; i < crowdData.GetLength(0); ++i) {
			for (int j = 0; j < crowdData.GetLength(1); ++j) {
				SeatData seat = crowdData[i,j];
				if (seat == null) {
					continue;
				}
				CharacterData characterData = seat.GetCharacter();
				MaterialData materialData = seat.GetMaterial();
				if (characterData.IsAssigned()) {
					Character character = CreateCharacter(i, j, characterData, materialData);
					InsertCharacterInArray(character, ref characterArray);
				}
			}
		}
		return characterArray;
	}

	/// <summary>
	/// For each character number and each of the six material keys, it loads that character's
	/// animation bundle, plus the flare bundle for flares and the None bundle for hand banners. It
	/// builds all body parts, then unloads those two character bundles again.
	/// </summary>
	private IEnumerator InitialiseAnimations(Dictionary<MaterialType, List<Character>>[] characterArray) {
		MaterialType[] materialTypes = {
			MaterialType.None,
			MaterialType.Cardboard,
			MaterialType.Scarf,
			MaterialType.FlareOrange,
			MaterialType.SmallFlag,
			MaterialType.HandBanner
		};
		for (int i = 0; i < characterArray.Length; ++i) {
			for (int j = 0; j < materialTypes.Length; ++j) {
				MaterialType materialType = materialTypes[j];
				List<Character> characterList;
				bool hasRelatedCharacters = characterArray[i].TryGetValue(materialType, out characterList);
				if (hasRelatedCharacters) {
					if (materialType == MaterialType.FlareOrange || materialType == MaterialType.FlareColor) {
						AssetBundleCache.LoadAssetBundle("flare");
					}
					string assetBundleName = Character.GetAssetBundleName(i + 1, materialType, true);
					AssetBundleCache.LoadAssetBundle(assetBundleName);
					if (materialType == MaterialType.HandBanner) {
						string noneAssetBundleName = Character.GetAssetBundleName(i + 1, MaterialType.None, true);
						AssetBundleCache.LoadAssetBundle(noneAssetBundleName);
					}
					for (int characterIndex = 0; characterIndex < characterList.Count; ++characterIndex) {
						characterList[characterIndex].CreateBodyParts();
					}
					AssetBundleCache.UnloadAssetBundle(assetBundleName);
					if (materialType == MaterialType.HandBanner) {
						string noneAssetBundleName = Character.GetAssetBundleName(i + 1, MaterialType.None, true);
						AssetBundleCache.UnloadAssetBundle(noneAssetBundleName);
					}
				}
				// Progress is the number of finished steps over the total. With 6 material types,
				// the first step of character 1 reports 1/(numCharacters * 6), and the final step
				// reports exactly 1.
				float progress = (float) (i * materialTypes.Length + j + 1) / (float) (characterArray.Length * materialTypes.Length);
				SetLoadingProgress(progress);
				// Yields after every step so the loading screen can redraw between bundle loads.
				yield return null;
			}
		}
	}

	private static SeatData[,] EnlargeTifo(SeatData[,] crowdData, int rowScale, int columnScale) {
		int rows = crowdData.GetLength(0) * rowScale;
		int columns = crowdData.GetLength(1) * columnScale;
		SeatData[,] enlargedCrowdData = new SeatData[rows, columns];
		int seatCount = 0;
		for (int i = 0; i < enlargedCrowdData.GetLength(0); ++i) {
			for (int j = 0; j < enlargedCrowdData.GetLength(1); ++j) {
				seatCount++;
				if (seatCount > maxSeats) {
					enlargedCrowdData[i, j] = null;
					continue;
				}
				if (i < crowdData.GetLength(0)) {
					if (j < crowdData.GetLength(1)) {
						enlargedCrowdData[i, j] = crowdData[i, j];
						continue;
					} else {
						enlargedCrowdData[i, j] = crowdData[i, j - crowdData.GetLength(1)];
						continue;
					}
				}
				if (j < crowdData.GetLength(1)) {
					enlargedCrowdData[i, j] = crowdData[i - crowdData.GetLength(0), j];
				} else {
					enlargedCrowdData[i, j] = crowdData[i - crowdData.GetLength(0), j - crowdData.GetLength(1)];
				}
			}
		}
		return enlargedCrowdData;
	}

	/// <summary>
	/// The top railing exists only on stands other than X90. The animation speed is stored
	/// statically before the characters are built. PrepareScene runs only after every body part has
	/// been created.
	/// </summary>
	private IEnumerator LoadTifoData () {
		TifoData tifoData = GetTifoData();
		/* show banners from railings and pyro banner */
		if (standSize != StandSize.X90) {
			LoadRailingData(tifoData.GetRailingData(true), true);
		}
		LoadRailingData(tifoData.GetRailingData(false), false);
		
		SeatData[,] crowdData = tifoData.GetSeatData();
		animSpeed = tifoData.GetAnimSpeed();
		Dictionary<MaterialType, List<Character>>[] characterArray = BatchFanAnimations(crowdData);
		yield return InitialiseAnimations(characterArray);
		PrepareScene();
	}

	/// <summary>
	/// Reveals the view once loading finishes. It drops the loading scene, restores the UI and
	/// listener, loads stadium audio while switching the audio sources off, and starts the
	/// characters. The tutorial continues if active; otherwise a downloaded tifo is counted as
	/// viewed and starts the rate-and-close flow.
	/// </summary>
	private void PrepareScene () {
		Resources.UnloadUnusedAssets();
		Scenes.UnloadScene(Scenes.LoadingScreen);
		canvas.SetActive(true);
		audioListener.enabled = true;
		AudioManager audioManager = AudioManager.Instance();
		if (audioManager != null) {
			audioManager.LoadStadiumAudio();
			audioManager.ToggleAudioSources(false);
		}
		NotifyCharacters();
		AssetBundleCache.UnloadAllAssetBundles();
		if (TutorialManager.IsActive()) {
			ContinueTutorial();
		} else if (tifoLoadLocation == TifoLoadLocation.Downloaded) {
			RegisterTifoView();
			tifoRate.CheckIfShouldRate(tifoId);
			StartCoroutine(ScheduleCloseButtonActivation(8));
		}
	}

	private void RegisterTifoView() {
		GameSparksManager.RegisterTifoView(tifoId);
	}

	/// <summary>
	/// Offers the close button only after the given delay, eight seconds when called from
	/// PrepareScene.
	/// </summary>
	private IEnumerator ScheduleCloseButtonActivation(float seconds) {
		yield return new WaitForSeconds(seconds);
		tifoRate.ShowCloseTifoButton(new TifoRate.CloseTifoDelegate(CloseDownloadedTifo));
	}

	/// <summary>
	/// Closing a downloaded tifo asks for a rating first when tifoRate says so. Either path ends at
	/// the share menu, and closing that menu returns to previousScreen.
	/// </summary>
	private void CloseDownloadedTifo() {
		if (tifoRate.ShouldRateTifo()) {
			tifoRate.ShowRateMenu(tifoId, 
				new TifoRate.OnRatedTifo(ShowShareMenu));
		} else {
			ShowShareMenu();
		}
	}

	private void ShowShareMenu() {
		tifoShare.ShowShareMenu(
			new TifoShare.OnClosedMenu(CloseShareMenu),
			new TifoShare.ShareDelegate(ShareDownloadedTifo)
		);
	}

	private void CloseShareMenu() {
		Scenes.LoadScene(previousScreen);
	}

	private void ShareDownloadedTifo() {
		LogShareEvent("Tifos TV");
		StartCoroutine(CaptureTifoScreenshot(ScreenshotPurpose.Share));
	}

	private void LogShareEvent(string category) {
		if (GoogleAnalyticsV4.instance) {			
			GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction("Share"));
		}
	}
 
	/// <summary>
	/// Notifies every Character under each row and starts any pyro banner with the main camera. It
	/// runs after all body parts exist.
	/// </summary>
	private void NotifyCharacters () {
		for (int rowIndex = 0; rowIndex < rows.Count; ++rowIndex) {
			Transform rowTransform = rows[rowIndex].transform;
			Character[] characters = rowTransform.GetComponentsInChildren<Character>();
			for (int characterIndex = 0; characterIndex < characters.Length; ++characterIndex) {
				characters[characterIndex].Notify();
			}
			PyroBanner pyroBanner = rowTransform.GetComponentInChildren<PyroBanner>();
			if (pyroBanner != null) {
				pyroBanner.Init(Camera.main, false);
			}
		}
	}

	private Character CreateCharacter (int rowIndex, int seatIndex, CharacterData characterData, MaterialData materialData) {
		// Pyro banner seats that IsPyroBannerSmokeCanSeat reports as smoke can seats become a red
		// smoke can instead.
		if (materialData.GetMaterialType() == MaterialType.PyroBanner && Seat.IsPyroBannerSmokeCanSeat(standSize, seatIndex)) {
			materialData = new MaterialData(MaterialType.SmokeCan, 0, new List<Color>{ ColorDataManager.RED }, 0);
		}
		int characterIndex = characterData.GetCharacterNumber();
		MaterialType materialType = materialData.GetMaterialType();
		string name = "Character " + characterIndex + " " + materialType.ToString();
		GameObject characterGO = new GameObject(name);
		PlaceCharacter(characterGO, rowIndex, seatIndex);
		Character character = characterGO.AddComponent<Character>();
		// The row is passed 1-based, matching GetYPosition's row numbering.
		character.Init(characterData, materialData, rowIndex + 1, true);
		return character;
	}

	// rowIndex starts at 0
	private float GetYPosition (int rowIndex) {
		// Heights are per row and stand size: X90 has 6 rows and X162 has 9. Any other row or size
		// returns 0.
		int seatRowNumber = rowIndex + 1;
		switch (standSize) {
			case StandSize.X90:
				switch (seatRowNumber) {
					case 1:
						return 1f;
					case 2:
						return 0.8f;
					case 3:
						return 0.8f;
					case 4:
						return 0.8f;
					case 5:
						return 0.9f;
					case 6:
						return 1.1f;
				}
				break;
			case StandSize.X162:
				switch (seatRowNumber) {
					case 1:
						return 1.82f;
					case 2:
						return 1.6f;
					case 3:
						return 1.42f;
					case 4:
						return 1.24f;
					case 5:
						return 1.18f;
					case 6:
						return 1.06f;
					case 7:
						return 1.06f;
					case 8:
						return 1f;
					case 9:
						return 1f;
				}
				break;
		}
		return 0;
	}

	/// <summary>
	/// Left edge of the first seat; unknown stand sizes start at 0.
	/// </summary>
	private float GetXMin() {
		switch (standSize) {
			case StandSize.X90:
				return -16.7f;
			case StandSize.X162:
				return -17.4f;
			default:
				return 0;
		}
	}

	// seatIndex starts at 0
	private void PlaceCharacter (GameObject characterGO, int rowIndex, int seatIndex) {
		// Seats are spaced 2.4 apart on X90 and 2.05 on X162. For example, X90 seat 3 sits at
		// -16.7 + 3 * 2.4 = -9.5. Each character is scaled by 1.1 and parented to its row with its
		// local values kept.
		float xMin = GetXMin();
		float distanceBetweenSeats = standSize == StandSize.X90 ? 2.4f : 2.05f;
		Vector3 pos = characterGO.transform.position;
		pos.x = xMin + seatIndex * distanceBetweenSeats;
		pos.y = GetYPosition(rowIndex);
		characterGO.transform.position = pos;
		characterGO.transform.localScale = characterGO.transform.localScale * 1.1f;
		characterGO.transform.SetParent(rows[rowIndex].transform, false);
	}

	public void Back () {
		if (TutorialManager.IsButtonDisabled()) {
			return;
		}
		AudioManager.PlayButtonSound();
		// When returning to the stand editor, it passes the stand size and this scene so the
		// editor can come back here.
		if (previousScreen == Scenes.StandEditor) {
			StandEditor.SetStandSize(standSize);
			StandEditor.SetPreviousScreen(GetCurrentScene());
		}
		LoadingScreen.SetSceneToLoad(previousScreen);
		Scenes.LoadScene(Scenes.LoadingScreen);
	}

	/// <summary>
	/// Turns back on the audio sources that PrepareScene switched off.
	/// </summary>
	void OnDisable () {
		AudioManager audioManager = AudioManager.Instance();
		if (audioManager != null) {
			audioManager.ToggleAudioSources(true);
		}
	}

	private void TutorialStepCompleted () {
		TutorialManager tutorialManager = TutorialManager.Instance();
		tutorialManager.TutorialStepCompleted();
		SetupTutorialStep();
	}

	/// <summary>
	/// Steps 12, 18, 27 and 35 highlight the Back button, found by name.
	/// </summary>
	private GameObject GetGameObjectForTutorialStep(int tutorialStep) {
		switch (tutorialStep) {
			case 12:
			case 18:
			case 27:
			case 35:
				return GameObject.Find("Back");
			default:
				return null;
		}
	}

	private Button GetButtonForTutorialStep(int tutorialStep) {
		GameObject gameObject = GetGameObjectForTutorialStep(tutorialStep);
		if (gameObject != null) {
			return gameObject.GetComponent<Button>();
		}
		return null;
	}

	/// <summary>
	/// Steps 13, 19, 28 and 36 need no setup on this screen. Step 54 shows the closing message and
	/// ends the tutorial after two seconds. The remaining steps highlight Back with an arrow and
	/// advance the tutorial when it is clicked.
	/// </summary>
	private void SetupTutorialStep () {
		TutorialManager tutorialManager = TutorialManager.Instance();
		int tutorialStep = tutorialManager.GetTutorialStep();
		string instructions = string.Empty;
		TutorialManager.TutorialStepDelegate delegateToUse = Back;
		GameObject gameObjectToHighlight = GetGameObjectForTutorialStep(tutorialStep);
		float rotationToUse = 100;
		TutorialArrow.Direction arrowDirection = TutorialArrow.Direction.Left;
		switch (tutorialStep) {
			case 12: // go back
			case 18:
				instructions = "Place your fans";
				break;
			case 27:
			case 35:
				instructions = "Place your materials";
				break;
			case 13:
			case 19:
			case 28:
			case 36:
				return;
			case 54: // end tutorial
				tutorialManager.HideArrow();
				instructions = "Have fun with\nTifos World!";
				tutorialManager.SetInstructionText(instructions);
				StartCoroutine(EndTutorial());
				return;
		}
		tutorialManager.SetInstructionText(instructions);
		Button button = GetButtonForTutorialStep(tutorialStep);
		button.onClick.AddListener(new UnityEngine.Events.UnityAction(TutorialStepCompleted));
		tutorialManager.SetTutorialStepDelegate(delegateToUse);
		tutorialManager.PlaceArrow(gameObjectToHighlight, rotationToUse, arrowDirection);
	}

	private IEnumerator EndTutorial() {
		yield return new WaitForSeconds(2);
		TutorialManager tutorialManager = TutorialManager.Instance();
		tutorialManager.Finish();
	}

	/// <summary>
	/// Detaches the step-completion handler from the button for the given step when the tutorial
	/// closes.
	/// </summary>
	private void CloseTutorial (int tutorialStep) {
		Button button = GetButtonForTutorialStep(tutorialStep);
		button.onClick.RemoveListener(new UnityEngine.Events.UnityAction(TutorialStepCompleted));
	}

	/// <summary>
	/// Loads the tutorial manager, registers CloseTutorial and sets up the current step.
	/// </summary>
	private void ContinueTutorial () {
		TutorialManager tutorialManager = TutorialManager.Load();
		tutorialManager.Init(new TutorialManager.CloseTutorialDelegate(CloseTutorial), false);
		SetupTutorialStep();
	}
}
