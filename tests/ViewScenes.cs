/*
 * Builds in code the object hierarchies for the tifo view, My Tifos, tifo search and download
 * screens, and registers factories through Player.Prefab for the flare, smoke, pyro banner, banner
 * and search-result prefabs. Each Build method creates a root object, adds the screen's component,
 * then creates child objects through the EditorScenes and StartScenes helpers and assigns them to
 * that component's fields. Panels, popups and some buttons are left inactive or non-interactable.
 * The Register methods pass lambdas, so each prefab's objects are built only when its factory is
 * invoked, and every invocation builds a fresh hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the tifo view and My Tifos scenes and the bundles and prefabs that the view loads.
/// </summary>
public static class ViewScenes
{
	/// <summary>
	/// Every UI element here is created through EditorScenes.UIChild, and every sprite through
	/// StartScenes.Child with a SpriteRenderer.
	/// </summary>
	static GameObject UI(GameObject parent, string name, params Type[] components)
	{
		return EditorScenes.UIChild(parent, name, components);
	}

	static GameObject Sprite(GameObject parent, string name)
	{
		return StartScenes.Child(parent, name, typeof(SpriteRenderer));
	}

	public static void RegisterViewPrefabs()
	{
		Player.Prefab("flare/Flare Orange", () =>
		{
			GameObject flare = new GameObject("Flare Orange");
			// The hierarchy is Flare Orange > Flare (Animator) > Flame (two sprites) plus Smoke,
			// so the Flame sprites and Smoke sit under the Animator's object.
			GameObject animated = StartScenes.Child(flare, "Flare", typeof(Animator));
			GameObject flame = StartScenes.Child(animated, "Flame");
			Sprite(flame, "Flame 1");
			Sprite(flame, "Flame 2");
			StartScenes.Child(animated, "Smoke", typeof(SpriteRenderer), typeof(ParticleSystem));
			return flare;
		});
		Player.Prefab("Smoke Can", () =>
		{
			GameObject can = new GameObject("Smoke Can", typeof(SpriteRenderer), typeof(ParticleSystem));
			Sprite(can, "Smoke");
			return can;
		});
		Player.Prefab("Pyro Banner Flare Smoke", () => new GameObject("Pyro Banner Flare Smoke", typeof(ParticleSystem)));
		Player.Prefab("Pyro Banner", () =>
		{
			GameObject root = new GameObject("Pyro Banner");
			PyroBanner banner = root.AddComponent<PyroBanner>();
			banner.canvas = UI(root, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
			banner.bannerBaseImage = UI(banner.canvas.gameObject, "Base", typeof(Image)).GetComponent<Image>();
			banner.textFillImage = UI(banner.canvas.gameObject, "Fill", typeof(Image)).GetComponent<Image>();
			UI(banner.canvas.gameObject, "Text", typeof(Text));
			Sprite(root, "Banner Shadow");
			// Scale goes from 1 toward 1.1, with a color lerp duration of 1 and scale lerp
			// durations between 1 and 2.
			banner.initialScale = 1f;
			banner.targetScale = 1.1f;
			banner.colorLerpDuration = 1f;
			banner.scaleLerpMinDuration = 1f;
			banner.scaleLerpMaxDuration = 2f;
			return root;
		});
		// Four banner types times subtypes 0 to 6 give 28 registrations.
		foreach (BannerType type in new[] { BannerType.X1, BannerType.X4, BannerType.X9, BannerType.X17 })
		{
			for (int sub = 0; sub <= 6; sub++)
			{
				// X1 always gets the subtype suffix, for example "X1 Banner 0" to "X1 Banner 6".
				// Other types get a suffix only when the subtype is above 2. So X4 with subtypes
				// 0, 1 and 2 all produce "X4 Banner", registered three times under one path with
				// the same stripe count, while X4 with subtype 3 gives "X4 Banner 3".
				string name = type + " Banner" + (type == BannerType.X1 || sub > 2 ? " " + sub : "");
				// For X4, X9 or X17 with a subtype of 2 or less, X9 gets 4 stripes and the others
				// get 3. Every other case uses the colour count with text effect minus 2.
				int stripes = sub <= 2 && type != BannerType.X1 ? (type == BannerType.X9 ? 4 : 3) : BannerEditor.GetColorCountWithTextEffect(type, sub) - 2;
				// name and stripes are declared inside the loop body, so each lambda captures its
				// own copies rather than the last iteration's values.
				Player.Prefab("banner gameobjects/" + name, () => BannerPrefab(name, stripes));
			}
		}
	}

	/// <summary>
	/// Stripes are named "Stripe 0" to "Stripe n-1" and are created before the shadow and canvas,
	/// so they come first in child order. A stripe count of zero or less creates no stripes.
	/// </summary>
	static GameObject BannerPrefab(string name, int stripes)
	{
		GameObject banner = new GameObject(name);
		for (int i = 0; i < stripes; i++)
		{
			Sprite(banner, "Stripe " + i);
		}
		Sprite(banner, "Banner Shadow");
		GameObject canvas = UI(banner, "Canvas", typeof(Canvas));
		// The banner text rect is fixed at 300 by 40.
		UI(canvas, "Text", typeof(Text)).GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);
		return banner;
	}

	/// <summary>
	/// The panel starts inactive, with a single Text child.
	/// </summary>
	static GameObject PanelWithText(GameObject canvas, string name)
	{
		GameObject panel = UI(canvas, name, typeof(Image));
		UI(panel, "Text", typeof(Text));
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// The dropdown gets only a Label child as its caption text, and no option template.
	/// </summary>
	static Dropdown Dropdown(GameObject parent, string name)
	{
		Dropdown dropdown = UI(parent, name, typeof(Dropdown)).GetComponent<Dropdown>();
		dropdown.captionText = UI(dropdown.gameObject, "Label", typeof(Text)).GetComponent<Text>();
		return dropdown;
	}

	public static TifoView BuildView(StandSize size)
	{
		TifoView view = new GameObject("Tifo View").AddComponent<TifoView>();
		view.standSize = size;
		view.audioListener = EditorScenes.MainCamera<AudioListener>();
		GameObject canvas = EditorScenes.UI("Canvas", typeof(Canvas));
		view.canvas = canvas;
		view.rows = new List<GameObject>();
		// The stand dimensions are looked up again on each pass. One root-level row object is made
		// per unit of x, numbered from 1, so an x of 10 gives "Row 1" to "Row 10".
		for (int row = 0; row < TifoData.GetStandDimensions(size).x; row++)
		{
			view.rows.Add(new GameObject("Row " + (row + 1)));
		}
		view.topFanBannerAreaTransform = new GameObject("Top Banners").transform;
		view.bottomFanBannerAreaTransform = new GameObject("Bottom Banners").transform;
		view.saveEditButton = UI(canvas, "Save", typeof(Image), typeof(Button)).GetComponent<Button>();
		view.saveSprite = Resources.Load<UnityEngine.Sprite>("Tifo View/Save");
		view.editSprite = Resources.Load<UnityEngine.Sprite>("Tifo View/Edit");
		view.deleteButton = UI(canvas, "Delete", typeof(Image), typeof(Button));
		view.uploadButton = UI(canvas, "Upload", typeof(Image), typeof(Button));
		// Only Share and Zoom go into otherButtons. The Back button below is created but not
		// assigned to any field.
		view.otherButtons = new List<GameObject> { UI(canvas, "Share", typeof(Image), typeof(Button)), UI(canvas, "Zoom", typeof(Image), typeof(Button)) };
		UI(canvas, "Back", typeof(Image), typeof(Button));
		view.saveResultPanel = PanelWithText(canvas, "Result");
		view.confirmPopUp = PanelWithText(canvas, "Confirm Delete");
		view.tifosWorldBannerGO = UI(canvas, "Banner", typeof(Image));
		view.nativeShare = canvas.AddComponent<NativeShare>();

		// TifoUpload, TifoRate and TifoShare all live on the canvas object next to NativeShare,
		// and the view keeps a reference to each one.
		TifoUpload upload = canvas.AddComponent<TifoUpload>();
		upload.uploadScreen = PanelWithText(canvas, "Upload Form");
		upload.captionInput = UI(upload.uploadScreen, "Caption", typeof(InputField)).GetComponent<InputField>();
		upload.leagueDropdown = Dropdown(upload.uploadScreen, "League");
		upload.weekDropdown = Dropdown(upload.uploadScreen, "Week");
		// The week dropdown starts with a single placeholder option.
		upload.weekDropdown.options.Add(new Dropdown.OptionData("Select week..."));
		upload.tifoImage = UI(upload.uploadScreen, "Image", typeof(RawImage)).GetComponent<RawImage>();
		view.tifoUpload = upload;

		TifoRate rate = canvas.AddComponent<TifoRate>();
		rate.rateMenu = PanelWithText(canvas, "Rate Menu");
		rate.captionText = UI(canvas, "Caption", typeof(Text)).GetComponent<Text>();
		UnityEngine.Sprite brownBall = Resources.Load<UnityEngine.Sprite>("Tifo View/Brown Ball");
		rate.rateButtons = new List<Button>();
		// All five rating buttons start with the brown ball sprite. The golden sprite is stored
		// separately on the rate component.
		for (int i = 0; i < 5; i++)
		{
			Button ball = UI(rate.rateMenu, "Ball " + i, typeof(Image), typeof(Button)).GetComponent<Button>();
			ball.image.sprite = brownBall;
			rate.rateButtons.Add(ball);
		}
		rate.goldenBallSprite = Resources.Load<UnityEngine.Sprite>("Tifo View/Golden Ball");
		rate.closeTifoButton = UI(canvas, "Close Tifo", typeof(Image), typeof(Button)).GetComponent<Button>();
		// The close button starts hidden and confirm starts non-interactable.
		rate.closeTifoButton.gameObject.SetActive(false);
		rate.confirmButton = UI(rate.rateMenu, "Confirm", typeof(Image), typeof(Button)).GetComponent<Button>();
		UI(rate.confirmButton.gameObject, "Text", typeof(Text));
		rate.confirmButton.interactable = false;
		view.tifoRate = rate;

		TifoShare share = canvas.AddComponent<TifoShare>();
		share.shareMenu = PanelWithText(canvas, "Share Menu");
		view.tifoShare = share;
		return view;
	}

	public static MyTifos BuildMyTifos()
	{
		MyTifos myTifos = new GameObject("My Tifos").AddComponent<MyTifos>();
		myTifos.audioListener = myTifos.gameObject.AddComponent<AudioListener>();
		myTifos.canvas = EditorScenes.UI("Canvas", typeof(Canvas));
		GameObject list = EditorScenes.Column(myTifos.canvas, "Tifos");
		myTifos.scrollRect = list.GetComponent<ScrollRect>();
		// Nine tifo buttons, "Tifo 0" to "Tifo 8", go under the first child of the object returned
		// by EditorScenes.Column. Each one has a hidden Frame image.
		for (int i = 0; i < 9; i++)
		{
			GameObject button = UI(list.transform.GetChild(0).gameObject, "Tifo " + i, typeof(Image), typeof(Button));
			UI(button, "Number", typeof(Text));
			UI(button, "Frame", typeof(Image)).SetActive(false);
		}
		myTifos.adManager = myTifos.gameObject.AddComponent<AdManager>();
		return myTifos;
	}

	public static void RegisterSearchPrefabs()
	{
		Player.Prefab("Tifo Search/Tifo Result Entry", () =>
		{
			// The entry's root comes from EditorScenes.UI with a Button, and each display field
			// points at a named child.
			GameObject row = EditorScenes.UI("Tifo Result Entry", typeof(Button));
			TifoSearchResult result = row.AddComponent<TifoSearchResult>();
			result.tifoImage = UI(row, "Image", typeof(RawImage)).GetComponent<RawImage>();
			result.flagImage = UI(row, "Flag", typeof(Image)).GetComponent<Image>();
			result.caption = UI(row, "Caption", typeof(Text)).GetComponent<Text>();
			result.ratingIcon = UI(row, "Rating Icon", typeof(Image));
			result.rating = UI(row, "Rating", typeof(Text)).GetComponent<Text>();
			result.views = UI(row, "Views", typeof(Text)).GetComponent<Text>();
			return row;
		});
	}

	public static TifoSearch BuildSearch()
	{
		TifoSearch search = new GameObject("Tifo Search").AddComponent<TifoSearch>();
		GameObject canvas = EditorScenes.UI("Canvas", typeof(Canvas));
		search.scrollRect = EditorScenes.Column(canvas, "Results").GetComponent<ScrollRect>();
		search.adManager = search.gameObject.AddComponent<AdManager>();
		search.searchField = UI(canvas, "Search Field", typeof(InputField)).GetComponent<InputField>();
		search.infoText = UI(canvas, "Info", typeof(Text)).GetComponent<Text>();
		search.resultsHeader = UI(canvas, "Header");
		search.resultsHeader.SetActive(false);
		// The results table is the scroll rect's own object, so hiding it hides the whole results
		// column. The header starts hidden as well.
		search.resultsTable = search.scrollRect.gameObject;
		search.resultsTable.SetActive(false);
		search.leagueDropdown = Dropdown(canvas, "League");
		search.weekDropdown = Dropdown(canvas, "Week");
		// The search week dropdown starts with an "All weeks" option.
		search.weekDropdown.options.Add(new Dropdown.OptionData("All weeks"));
		search.sortRatingsButton = UI(canvas, "Sort Ratings", typeof(Image), typeof(Button)).GetComponent<Button>();
		search.sortViewsButton = UI(canvas, "Sort Views", typeof(Image), typeof(Button)).GetComponent<Button>();
		search.sortingSprites = new List<UnityEngine.Sprite>();
		// The sorting sprites are stored in the order None, Up, Down, at indices 0, 1 and 2.
		foreach (string sort in new[] { "None", "Up", "Down" })
		{
			search.sortingSprites.Add(Resources.Load<UnityEngine.Sprite>("Tifo Search/Sort " + sort));
		}
		search.clearSearchButton = UI(canvas, "Clear", typeof(Image), typeof(Button)).GetComponent<Button>();
		// UpdatePopUp is added to a plain UI child, which is then deactivated.
		search.updatePopUp = UI(canvas, "Update PopUp").AddComponent<UpdatePopUp>();
		search.updatePopUp.gameObject.SetActive(false);
		return search;
	}

	public static TifoDownload BuildDownload()
	{
		TifoDownload download = new GameObject("Tifo Download").AddComponent<TifoDownload>();
		// The download screen gets only a canvas with one Text child, and that Text is assigned to
		// the component.
		download.downloadText = UI(EditorScenes.UI("Canvas", typeof(Canvas)), "Text", typeof(Text)).GetComponent<Text>();
		return download;
	}
}
