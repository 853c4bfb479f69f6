/*
 * Runs the banner editing screen. SetBannerParameters fills static fields with the banner type,
 * sub index and custom slot before the scene opens. Start loads the matching BannerData, puts its
 * prefab in the preview area and syncs the text field and both dropdowns to it. Each widget
 * callback edits bannerData and then calls SetBannerData, the shared static routine that paints
 * sprites, text, font and text effect onto a banner object. Save writes the colors and widget
 * values through BannerDataManager unless the tutorial is running. Tutorial steps chain button
 * listeners to walk the player through colors, text and saving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BannerEditor : MonoBehaviour
{
    public ColorColumns colorColumns;
    public GameObject bannerPreviewArea;
    public Dropdown fontDropdown;
    public Dropdown textEffectDropdown;
    public InputField inputField;

    private BannerDataManager bannerDataManager;
    private BannerData bannerData;
    private List<Color> colors;
    private GameObject bannerGO;

    /// <summary>
    /// Orthographic size given to the main camera in Start when ScreenSizeManager reports a tablet.
    /// </summary>
    private float tabletCameraSize = 26;

    /// <summary>
    /// Range of TutorialStep values this screen handles; SetupTutorialStep only unhooks the
    /// previous step's button when the current step is past the first.
    /// </summary>
    public static int firstTutorialStep = (int)TutorialStep.Banner_1;
    public static int lastTutorialStep = (int)TutorialStep.Banner_7;

    /// <summary>
    /// Static so the values survive the scene load between SetBannerParameters and Start; None
    /// makes LoadBannerData fall back to X9, sub index 3, custom slot 0.
    /// </summary>
    private static BannerType bannerType = BannerType.None;
    private static int subBannerIndex = 0;
    private static int customBannerIndex = 0;

    /// <summary>
    /// Order matters: a font dropdown index maps straight into this array, both when reading
    /// fontDropdown.value and when styling list items.
    /// </summary>
    private static BannerFont[] bannerFonts = { BannerFont.RobotoSlab, BannerFont.Freshman,
        BannerFont.JFRockSolid, BannerFont.KOMTITP, BannerFont.WoodcutterStorm,
        BannerFont.Nougat, BannerFont.OldLondon, BannerFont.RobinGraffiti, BannerFont.Omnibus
    };

    /// <summary>
    /// Same index mapping as bannerFonts, for the text effect dropdown.
    /// </summary>
    private static BannerTextEffect[] bannerTextEffects = { BannerTextEffect.Plain,
        BannerTextEffect.Outline, BannerTextEffect.Shadow, BannerTextEffect.HorizontalStripes,
        BannerTextEffect.VerticalStripes
    };

    private void Start()
    {
        if (ScreenSizeManager.IsTablet())
        {
            Camera.main.orthographicSize = tabletCameraSize;
        }
        // LoadBannerData must run first because ShowColorColumns and LoadBanner both read
        // bannerData, and LoadBanner creates bannerGO, which the Pyro branch below needs.
        LoadBannerData();
        ShowColorColumns();
        LoadBanner();

        // Every widget is set from the data, hidden ones too, since Save reads all three.
        SetupInputField();
        SetupFontDropdown();
        SetupTextEffectDropdown();
        // X1 banners take no text, font or effect; Pyro banners keep the text field but not font
        // or effect.
        if (bannerType == BannerType.X1)
        {
            inputField.gameObject.SetActive(false);
            fontDropdown.gameObject.SetActive(false);
            textEffectDropdown.gameObject.SetActive(false);
        }
        else if (bannerType == BannerType.Pyro)
        {
            fontDropdown.gameObject.SetActive(false);
            textEffectDropdown.gameObject.SetActive(false);
            bannerGO.GetComponent<PyroBanner>().Init(Camera.main, true);
        }

        if (TutorialManager.IsActive())
        {
            ContinueTutorial();
        }
    }

    private void ShowColorColumns()
    {
        // Two of the counted colors are handled apart from the plain columns; for X9 sub index 3
        // the count is 4, so 2 plain columns are shown. The outlier is off for X1 and Pyro, and
        // the fill column only appears when the effect is not Plain.
        int colorCountWithoutOutlies = GetColorCountWithTextEffect(bannerType, subBannerIndex) - 2;
        bool useOutlier = bannerType != BannerType.X1 && bannerType != BannerType.Pyro;
        bool useFillColor = bannerData.GetBannerTextEffect() != BannerTextEffect.Plain;
        colorColumns.Show(colorCountWithoutOutlies, useOutlier, useFillColor);
    }

    private void SetupFontDropdown()
    {
        BannerFont bannerFont = bannerData.GetBannerFont();
        // Array.IndexOf turns the stored font into its dropdown position.
        fontDropdown.value = System.Array.IndexOf(bannerFonts, bannerFont);
    }

    public void OnFontDropdownClicked()
    {
        if (TutorialManager.IsButtonDisabled())
        {
            return;
        }
        AudioManager.PlayButtonSound();
        // Restyles the open list so each item shows in the font it names.
        SetFontDropdownFonts();
    }

    private void SetFontDropdownFonts()
    {
        // Resets the scroll to the top, then walks the list items; child 0 of Content is skipped,
        // so child i is styled with bannerFonts[i - 1].
        Transform dropdownList = fontDropdown.transform.FindChild("Dropdown List");
        dropdownList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        Transform content = dropdownList.FindChild("Viewport").FindChild("Content");
        for (int i = 1; i < content.transform.childCount; i++)
        {
            Transform transform = content.transform.GetChild(i);
            Text textComponent = transform.GetComponentInChildren<Text>();
            BannerFont bannerFont = bannerFonts[i - 1];
            textComponent.font = LoadFont(bannerFont);
            textComponent.fontSize = GetDropdownFontSize(bannerFont);
        }
    }

    public static Font LoadFont(BannerFont bannerFont)
    {
        // Fonts come from Resources under "Banner Fonts", using the name from GetFontName.
        return Resources.Load<Font>("Banner Fonts/" + GetFontName(bannerFont));
    }

    private static int GetDropdownFontSize(BannerFont bannerFont)
    {
        // Point size per font for dropdown text only; fonts not listed use 32.
        switch (bannerFont)
        {
            case BannerFont.RobotoSlab:
            case BannerFont.RobinGraffiti:
                return 36;
            case BannerFont.Freshman:
                return 33;
            case BannerFont.Nougat:
            case BannerFont.OldLondon:
                return 38;
            case BannerFont.CrashALike:
                return 50;
            case BannerFont.WoodcutterStorm:
                return 34;
            default:
                return 32;
        }

    }

    private static string GetFontName(BannerFont bannerFont)
    {
        // Most fonts use the enum name as the resource name; only names with spaces or hyphens are
        // mapped here.
        switch (bannerFont)
        {
            case BannerFont.RobotoSlab:
                return "Roboto Slab";
            case BannerFont.WoodcutterStorm:
                return "Woodcutter Storm";
            case BannerFont.CrashALike:
                return "Crash-A-Like";
            default:
                return bannerFont.ToString();
        }
    }

    public void OnFontDropdownValueChanged()
    {
        // Relies on the option order matching bannerFonts; the label, the data and the preview are
        // all updated so they stay in step.
        BannerFont bannerFont = bannerFonts[fontDropdown.value];
        ApplyFontToFontDropdownLabel(bannerFont);
        bannerData.SetBannerFont(bannerFont);
        SetBannerData(bannerGO, bannerData);
    }

    private void ApplyFontToFontDropdownLabel(BannerFont bannerFont)
    {
        Text textComponent = fontDropdown.transform.FindChild("Label").GetComponent<Text>();
        textComponent.font = LoadFont(bannerFont);
        textComponent.fontSize = GetDropdownFontSize(bannerFont);
    }

    private void SetupTextEffectDropdown()
    {
        BannerTextEffect textEffect = bannerData.GetBannerTextEffect();
        textEffectDropdown.value = System.Array.IndexOf(bannerTextEffects, textEffect);
    }

    public void OnTextEffectDropdownClicked()
    {
        if (TutorialManager.IsButtonDisabled())
        {
            return;
        }
        AudioManager.PlayButtonSound();
        SetTextEffectDropdownEffects();
    }

    private void SetTextEffectDropdownEffects()
    {
        Transform dropdownList = textEffectDropdown.transform.FindChild("Dropdown List");
        dropdownList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        Transform content = dropdownList.FindChild("Viewport").FindChild("Content");
        for (int i = 1; i < content.transform.childCount; i++)
        {
            Transform transform = content.transform.GetChild(i);
            Text textComponent = transform.GetComponentInChildren<Text>();
            BannerTextEffect bannerTextEffect = bannerTextEffects[i - 1];
            SetTextEffect(textComponent, bannerTextEffect, ColorDataManager.BLUE, false);
        }
    }

    private static void SetTextEffect(Text textComponent, BannerTextEffect bannerTextEffect, Color effectColor, bool isBannerGO, BannerFont bannerFont = BannerFont.RobotoSlab)
    {
        // Removes any earlier Outline, Shadow, Mask and fill child first so repeated calls replace
        // the effect instead of stacking it; the text's first child, if any, is taken to be a fill
        // made here.
        DestroyImmediate(textComponent.GetComponent<Outline>());
        DestroyImmediate(textComponent.GetComponent<Shadow>());
        DestroyImmediate(textComponent.GetComponent<Mask>());

        if (textComponent.transform.childCount > 0)
        {
            DestroyImmediate(textComponent.transform.GetChild(0).gameObject);
        }
        
        switch (bannerTextEffect)
        {
            case BannerTextEffect.Outline:
                Outline outline = textComponent.gameObject.AddComponent<Outline>();
                outline.effectColor = effectColor;
                if (isBannerGO)
                {
                    // Banner text gets a wider outline; dropdown text keeps the component's
                    // default distance.
                    outline.effectDistance = new Vector2(2.5f, -2.5f);
                }
                break;
            case BannerTextEffect.Shadow:
                Shadow shadow = textComponent.gameObject.AddComponent<Shadow>();
                shadow.effectColor = effectColor;
                if (isBannerGO)
                {
                    shadow.effectDistance = new Vector2(5, -3);
                }
                else
                {
                    shadow.effectDistance = new Vector2(3, -2);
                }
                break;
            case BannerTextEffect.HorizontalStripes:
            case BannerTextEffect.VerticalStripes:
                // Stripes use the text as a Mask so the "Text Fill" image only shows inside the
                // glyphs; the fill's anchors stretch over the whole text and its offsets trim it
                // to part of it.
                textComponent.gameObject.AddComponent<Mask>();
                GameObject maskGO = new GameObject("Text Fill");
                RectTransform maskTransform = maskGO.AddComponent<RectTransform>();
                maskTransform.anchorMin = Vector2.zero;
                maskTransform.anchorMax = Vector2.one;
                maskTransform.pivot = new Vector2(.5f, .5f);
                if (isBannerGO)
                {
                    RectTransform textRectTransform = textComponent.GetComponent<RectTransform>();
                    float left = 0;
                    if (bannerTextEffect == BannerTextEffect.VerticalStripes)
                    {
                        // Vertical stripes start the fill past the middle plus 11 units, e.g. a
                        // 200-wide text rect gives left 111, so the right part of each glyph is
                        // tinted.
                        left = textRectTransform.rect.width / 2 + 11;
                    }
                    maskTransform.offsetMin = new Vector2(left, 0);
                    float top = 0;
                    if (bannerTextEffect == BannerTextEffect.HorizontalStripes)
                    {
                        // Horizontal stripes lower the fill's top by half the height plus the
                        // font's vertical offset; with height 60 and RobotoSlab (2.5) top is
                        // -32.5, so the lower part is tinted.
                        top = -(textRectTransform.rect.height / 2 + GetBannerTextVerticalOffset(bannerFont));
                    }
                    maskTransform.offsetMax = new Vector2(0, top);
                }
                else
                {
                    // Dropdown items use fixed insets instead: 65 from the left or 35 from the
                    // top.
                    float left = bannerTextEffect == BannerTextEffect.VerticalStripes ? 65 : 0;
                    maskTransform.offsetMin = new Vector2(left, 0);
                    float top = bannerTextEffect == BannerTextEffect.HorizontalStripes ? -35 : 0;
                    maskTransform.offsetMax = new Vector2(0, top);
                }
                Image maskImage = maskGO.AddComponent<Image>();
                maskImage.color = effectColor;
                // Parented with worldPositionStays false so the anchors and offsets above stay
                // relative to the text.
                maskGO.transform.SetParent(textComponent.transform, false);
                break;
        }
    }

    public void OnTextEffectDropdownValueChanged()
    {
        BannerTextEffect bannerTextEffect = bannerTextEffects[textEffectDropdown.value];
        ApplyEffectToTextEffectDropdownLabel(bannerTextEffect);
        // colors is re-read after the effect is set so SetColor and Save work on the list
        // bannerData now holds; ShowColorColumns runs again because the fill column depends on the
        // effect.
        bannerData.SetBannerTextEffect(bannerTextEffect);
        colors = bannerData.GetColors();
        SetBannerData(bannerGO, bannerData);
        ShowColorColumns();
    }

    private void ApplyEffectToTextEffectDropdownLabel(BannerTextEffect bannerTextEffect)
    {
        Text textComponent = textEffectDropdown.transform.FindChild("Label").GetComponent<Text>();
        SetTextEffect(textComponent, bannerTextEffect, ColorDataManager.BLUE, false);
    }

    public void OnInputFieldEndEdit()
    {
        // The text is taken only when editing ends, not on each keystroke.
        bannerData.SetText(inputField.text);
        SetBannerData(bannerGO, bannerData);
    }

    private void LoadBanner()
    {
        // The bundle is loaded, used for one instantiation and unloaded right after.
        AssetBundleCache.Init();
        string assetKey = "banner gameobjects";
        AssetBundleCache.LoadAssetBundle(assetKey);
        AssetBundle assetBundle = AssetBundleCache.GetAssetBundle(assetKey);
        bannerGO = LoadBannerGameObject(assetBundle, bannerData);
        // SetParent keeps local values, so the position is then snapped to the preview area's
        // world position.
        bannerGO.transform.SetParent(bannerPreviewArea.transform, false);
        bannerGO.transform.position = bannerPreviewArea.transform.position;
        SetBannerData(bannerGO, bannerData);
        AssetBundleCache.UnloadAssetBundle(assetKey);
    }

    public static GameObject LoadPyroBanner()
    {
        // Pyro banners come from Resources rather than the asset bundle, so LoadBannerGameObject
        // ignores the bundle for them.
        GameObject pyroGO = Resources.Load("Pyro Banner") as GameObject;
        return GameObject.Instantiate(pyroGO);
    }

    public static GameObject LoadBannerGameObject(AssetBundle assetBundle, BannerData bannerData)
    {
        if (bannerData.GetBannerType() == BannerType.Pyro)
        {
            return LoadPyroBanner();
        }

        // Prefab names are the type plus " Banner", with the sub index appended for X1 or for sub
        // index above 2: X4 sub 1 loads "X4 Banner", X9 sub 3 loads "X9 Banner 3", X1 sub 0 loads
        // "X1 Banner 0".
        string bannerName = bannerData.GetBannerType() + " Banner";
        int subBannerIndex = bannerData.GetSubIndex();
        if (bannerData.GetBannerType() == BannerType.X1 || subBannerIndex > 2)
        {
            bannerName += " " + subBannerIndex;
        }
        GameObject bannerGO = assetBundle.LoadAsset<GameObject>(bannerName);
        return GameObject.Instantiate(bannerGO);
    }

    private void SetupInputField()
    {
        // The limit depends on banner type through GetInputCharacterLimit.
        inputField.characterLimit = GetInputCharacterLimit();
        inputField.text = bannerData.GetText();
    }

    private int GetInputCharacterLimit()
    {
        // Unlisted types fall through to 0, which InputField treats as no limit.
        switch (bannerType)
        {
            case BannerType.X1:
                return 2;
            case BannerType.X4:
                return 6;
            case BannerType.X9:
                return 17;
            case BannerType.X17:
                return 26;
            case BannerType.Pyro:
                return 22;
        }
        Debug.Log("Returning 0 as character limit!!");
        return 0;
    }

    private void LoadBannerData()
    {
        bannerDataManager = new BannerDataManager();
        // Defaulting writes the static fields, so the fallback type also stays selected for later
        // visits.
        if (bannerType == BannerType.None)
        {
            bannerType = BannerType.X9;
            subBannerIndex = 3;
            customBannerIndex = 0;
        }
        bannerData = bannerDataManager.GetBannerData(bannerType, subBannerIndex, customBannerIndex);
        // colors is the working list that SetColor edits in place and Save hands to
        // BannerDataManager.
        colors = bannerData.GetColors();
    }

    public static int GetColorCountWithTextEffect(BannerType bannerType, int subBannerIndex)
    {
        // Total colors for a layout, text colors included: sub index 0 has 3, sub indexes 1 and 3
        // to 5 have 4, and 2 and 6 have 5; Pyro and unknown sub indexes give 0.
        switch (bannerType)
        {
            case BannerType.X4:
            case BannerType.X9:
            case BannerType.X17:
            case BannerType.X1:
                switch (subBannerIndex)
                {
                    case 0:
                        return 3;
                    case 1:
                    case 3:
                    case 4:
                    case 5:
                        return 4;
                    case 2:
                    case 6:
                        return 5;
                }
                break;
            case BannerType.Pyro:
                return 0;
        }
        Debug.Log("Returning 0 colors!!");
        return 0;
    }

    /// <summary>
    /// Must be called before the banner scene loads, because Start reads these statics once.
    /// </summary>
    public static void SetBannerParameters(BannerType _bannerType, int _subBannerIndex, int _customBannerIndex = 0)
    {
        bannerType = _bannerType;
        subBannerIndex = _subBannerIndex;
        customBannerIndex = _customBannerIndex;
    }

    public void Cancel()
    {
        if (TutorialManager.IsButtonDisabled())
        {
            return;
        }
        AudioManager.PlayButtonSound();
        Scenes.LoadScene(Scenes.StandEditor);
    }

    public void Save()
    {
        if (TutorialManager.IsButtonDisabled())
        {
            return;
        }
        AudioManager.PlayButtonSound();
        string text = inputField.text;
        // During the tutorial nothing is persisted; the scene still returns to the stand editor.
        if (!TutorialManager.IsActive())
        {
            // Font and effect come from the dropdowns, which is why Start syncs them even when
            // they are hidden.
            BannerFont bannerFont = bannerFonts[fontDropdown.value];
            BannerTextEffect bannerTextEffect = bannerTextEffects[textEffectDropdown.value];
            bannerDataManager.SetBannerData(bannerType, subBannerIndex, colors, text, bannerFont, bannerTextEffect, customBannerIndex);
            bannerDataManager.SaveChanges();
        }

        Scenes.LoadScene(Scenes.StandEditor);
    }

    void OnDisable()
    {
        // Tells StandEditor that this screen was the last one shown.
        StandEditor.SetPreviousScreen(Scenes.BannerEditor);
    }

    public void SetColor(int columnIndex, Color color)
    {
        // For sub index 1 and up, column 0 writes colors[1] and column 1 writes colors[0]; higher
        // columns map directly.
        if ((subBannerIndex >= 1) && columnIndex < 2)
        {
            columnIndex = 1 - columnIndex;
        }
        colors[columnIndex] = color;
        bannerData.SetColors(colors);
        SetBannerData(bannerGO, bannerData);
    }

    public static void SetBannerData(GameObject bannerGO, BannerData bannerData, bool isTopRailing = false)
    {
        BannerType bannerType = bannerData.GetBannerType();
        int subIndex = bannerData.GetSubIndex();
        List<Color> colors = bannerData.GetColors();
        string sortingLayerName = isTopRailing ? "Fan Banner Top" : "Fan Banner Bottom";
        if (bannerData.GetBannerType() == BannerType.Pyro)
        {
            sortingLayerName = "Row " + (PyroBanner.pyroBannerRowIndex + 1);
        }

        switch (subIndex)
        {
            case 0:
                // The last two children of the banner are left out of tinting; sub index 0 paints
                // every other child with colors[0].
                for (int i = 0; i < bannerGO.transform.childCount - 2; i++)
                {
                    SpriteRenderer spriteRenderer = bannerGO.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spriteRenderer.color = colors[0];
                    spriteRenderer.sortingLayerName = sortingLayerName;
                }
                break;
            case 1:
                for (int i = 0; i < bannerGO.transform.childCount - 2; i++)
                {
                    // The first child gets colors[0] and the rest get colors[1].
                    int colorIndex = i == 0 ? 0 : 1;
                    SpriteRenderer spriteRenderer = bannerGO.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spriteRenderer.color = colors[colorIndex];
                    spriteRenderer.sortingLayerName = sortingLayerName;
                }
                break;
            case 2:
                for (int i = 0; i < bannerGO.transform.childCount - 2; i++)
                {
                    int colorIndex = i;
                    // On X9 the fourth child reuses colors[1] instead of colors[3].
                    if (bannerType == BannerType.X9 && i == 3)
                    {
                        colorIndex = 1;
                    }

                    SpriteRenderer spriteRenderer = bannerGO.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spriteRenderer.color = colors[colorIndex];
                    spriteRenderer.sortingLayerName = sortingLayerName;
                }
                break;
            case 3:
            case 4:
            case 5:
                for (int i = 0; i < bannerGO.transform.childCount - 2; i++)
                {
                    int colorIndex = i;
                    SpriteRenderer spriteRenderer = bannerGO.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spriteRenderer.color = colors[colorIndex];
                    spriteRenderer.sortingLayerName = sortingLayerName;
                }
                break;
            case 6:
                // Colors 0 and 2 are swapped in the list from GetColors before painting, so child
                // 0 shows the third color.
                Color temp = colors[0];
                colors[0] = colors[2];
                colors[2] = temp;
                for (int i = 0; i < bannerGO.transform.childCount - 2; i++)
                {
                    int colorIndex = i;
                    SpriteRenderer spriteRenderer = bannerGO.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spriteRenderer.color = colors[colorIndex];
                    spriteRenderer.sortingLayerName = sortingLayerName;
                }
                break;
        }

        // Shadow
        SpriteRenderer shadowSpriteRenderer = bannerGO.transform.FindChild("Banner Shadow").GetComponent<SpriteRenderer>();
        shadowSpriteRenderer.sortingLayerName = sortingLayerName;

        // Text
        BannerTextEffect bannerTextEffect = bannerData.GetBannerTextEffect();
        // Plain text takes the last color; with an effect the second-to-last color fills the text
        // and the last one is the effect color. With 4 colors, Plain uses index 3, while Outline
        // uses 2 for the text and 3 for the outline.
        int colorIndexForText = bannerTextEffect == BannerTextEffect.Plain ? colors.Count - 1 : colors.Count - 2;
        Canvas textCanvas = bannerGO.GetComponentInChildren<Canvas>();
        textCanvas.sortingLayerName = sortingLayerName;
        Text text = textCanvas.transform.GetComponentInChildren<Text>();
        // While the tutorial runs, the text comes from TutorialManager instead of bannerData.
        text.text = TutorialManager.IsActive() ? TutorialManager.GetBannerText() : bannerData.GetText();
        // Pyro banners stop after the text and sorting layer; color, font and effect are not
        // applied.
        if (bannerType == BannerType.Pyro)
        {
            return;
        }
        text.color = colors[colorIndexForText];
        BannerFont bannerFont = bannerData.GetBannerFont();
        text.font = LoadFont(bannerFont);
        float offsetValue = GetBannerTextVerticalOffset(bannerFont);
        RectTransform textRectTransform = text.GetComponent<RectTransform>();
        // Both vertical offsets get the same value, so the rect keeps its height and shifts up by
        // the font's offset, e.g. 13.4 for OldLondon.
        textRectTransform.offsetMin = new Vector2(textRectTransform.offsetMin.x, offsetValue);
        textRectTransform.offsetMax = new Vector2(textRectTransform.offsetMax.x, offsetValue);
        SetTextEffect(text, bannerData.GetBannerTextEffect(), colors[colors.Count - 1], true, bannerFont);
    }

    private static float GetBannerTextVerticalOffset(BannerFont bannerFont)
    {
        // Per-font vertical nudge for banner text, also used for the horizontal stripe fill;
        // unlisted fonts use 2.5 like RobotoSlab.
        switch (bannerFont)
        {
            case BannerFont.RobotoSlab:
                return 2.5f;
            case BannerFont.Freshman:
                return -5;
            case BannerFont.JFRockSolid:
                return -2;
            case BannerFont.KOMTITP:
                return 5;
            case BannerFont.WoodcutterStorm:
                return 0;
            case BannerFont.Nougat:
                return 0.5f;
            case BannerFont.OldLondon:
                return 13.4f;
            case BannerFont.RobinGraffiti:
                return -5;
            case BannerFont.Omnibus:
                return -6.4f;
        }
        return 2.5f;
    }

    //======================
    // Tutorial
    //======================

    private void TutorialStepCompleted()
    {
        // Advances the tutorial, then rewires the listeners and arrow for the new step.
        TutorialManager.Instance().TutorialStepCompleted();
        SetupTutorialStep();
    }

    private GameObject GetGameObjectForTutorialStep(int tutorialStep)
    {
        // Extra values passed to StandEditor.GetColumnChild when picking the color column child
        // the arrow points at.
        int maleOffset = -6;
        int femaleOffset = -5;
        switch (tutorialStep)
        {
            case (int)TutorialStep.Banner_1:
                return StandEditor.GetColumnChild(colorColumns.transform.GetChild(0).gameObject, maleOffset);
            case (int)TutorialStep.Banner_2:
                return StandEditor.GetColumnChild(colorColumns.transform.GetChild(1).gameObject, femaleOffset);
            case (int)TutorialStep.Banner_3:
            case (int)TutorialStep.Banner_4:
                // Both text steps point at the input field's parent, which step 3 turns into a
                // button.
                return inputField.transform.parent.gameObject;
            case (int)TutorialStep.Banner_5:
                return StandEditor.GetColumnChild(colorColumns.transform.GetChild(2).gameObject, femaleOffset);
            case (int)TutorialStep.Banner_6:
                return StandEditor.GetColumnChild(colorColumns.transform.GetChild(3).gameObject, maleOffset);
            case (int)TutorialStep.Banner_7:
                // Found by name in the scene.
                return GameObject.Find("Save");
        }
        return null;
    }

    private Button GetButtonForTutorialStep(int tutorialStep)
    {
        GameObject gameObject = GetGameObjectForTutorialStep(tutorialStep);
        if (gameObject != null)
        {
            return gameObject.GetComponent<Button>();
        }
        return null;
    }

    private void EnableInputField()
    {
        inputField.enabled = true;
        inputField.ActivateInputField();
        // One-shot: the listener removes itself after enabling and focusing the field.
        inputField.GetComponentInParent<Button>().onClick.RemoveListener(EnableInputField);
    }

    private void OnEndEditInputField(InputField inputField)
    {
        // Locks the field again and stores the text with TutorialManager so SetBannerData shows
        // it. It then moves on with IncrementTutorialStep rather than TutorialStepCompleted.
        inputField.enabled = false;
        
        string text = inputField.text;
        TutorialManager.SetBannerText(text);
        SetBannerData(bannerGO, bannerData);
        
        TutorialManager.Instance().IncrementTutorialStep();
        SetupTutorialStep();
    }

    private void SetupTutorialStep()
    {
        TutorialManager tutorialManager = TutorialManager.Instance();
        int tutorialStep = tutorialManager.GetTutorialStep();
        string instructionText = "Edit your banner";
        TutorialManager.TutorialStepDelegate tutorialStepDelegate = null;
        GameObject tutorialGO = GetGameObjectForTutorialStep(tutorialStep);
        float yOffset = 0;
        TutorialArrow.Direction direction = TutorialArrow.Direction.Left;
        // Each case chooses the arrow offset and direction, the instruction and the delegate
        // TutorialManager receives.
        switch (tutorialStep)
        {
            case (int)TutorialStep.Banner_1:
            case (int)TutorialStep.Banner_2:
            case (int)TutorialStep.Banner_5:
            case (int)TutorialStep.Banner_6:
                tutorialManager.ShowArrow();
                yOffset = 70;
                // Color steps use the target column's ColorButton.Click as the step delegate.
                ColorButton columnButton = tutorialGO.GetComponent<ColorButton>();
                tutorialStepDelegate = columnButton.Click;
                break;
            case (int)TutorialStep.Banner_3:
                yOffset = 100f;
                direction = TutorialArrow.Direction.Down;
                instructionText = "Write something";
                // Adds an Image and a Button to the field's parent so it can be tapped and carry
                // the step listener, with EnableInputField as the delegate.
                inputField.transform.parent.gameObject.AddComponent<Image>();
                inputField.transform.parent.gameObject.AddComponent<Button>();
                tutorialStepDelegate = EnableInputField;
                break;
            case (int)TutorialStep.Banner_4:
                tutorialManager.HideArrow();
                // Step 4 waits for editing to end and returns before the listener swap below, so
                // the parent's listener stays until the next step removes it as tutorialStep - 1.
                inputField.onEndEdit.AddListener((string a) => { OnEndEditInputField(inputField); });
                return;
            case (int)TutorialStep.Banner_7:
                yOffset = 100f;
                direction = TutorialArrow.Direction.Down;
                tutorialStepDelegate = Save;
                break;
            case (int)TutorialStep.Banner_8:
                return;
        }

        tutorialManager.SetInstructionText(instructionText);

        // Unhooks the previous step's button before hooking the current one, so a button stops
        // advancing the tutorial once its step is past.
        if (tutorialStep > firstTutorialStep)
        {
            Button previousButton = GetButtonForTutorialStep(tutorialStep - 1);
            previousButton.onClick.RemoveListener(TutorialStepCompleted);
        }

        Button button = GetButtonForTutorialStep(tutorialStep);
        button.onClick.AddListener(TutorialStepCompleted);

        tutorialManager.SetTutorialStepDelegate(tutorialStepDelegate);
        tutorialManager.PlaceArrow(tutorialGO, yOffset, direction);
    }

    private void CloseTutorial(int tutorialStep)
    {
        // Callback given to TutorialManager.Init; it unhooks the given step's button.
        Button button = GetButtonForTutorialStep(tutorialStep);
        button.onClick.RemoveListener(TutorialStepCompleted);
    }

    private void ContinueTutorial()
    {
        // Reached from Start only when the tutorial is active.
        TutorialManager tm = TutorialManager.Load();
        tm.Init(CloseTutorial, false);

        // We need to disable the components because since these screens have been 
        // visited they will be enabled due to reusing the stand
        inputField.enabled = false;
        fontDropdown.enabled = false;
        textEffectDropdown.enabled = false;

        SetupTutorialStep();
    }
}
