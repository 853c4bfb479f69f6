/*
 * Shows a tutorial overlay and keeps progress in static fields that other screens query without an
 * instance. Load instantiates the prefab, Init attaches it under the scene's Canvas and marks the
 * tutorial active, and each TutorialStepCompleted runs the caller's step delegate, then advances
 * the step. Close or Finish clears the flags and destroys the overlay, while the step counter and
 * banner text remain.
 */
using UnityEngine.UI;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public delegate void CloseTutorialDelegate(int tutorialStep);

    public Text text;
    public TutorialArrow tutorialArrow;
    public GameObject closeButton;
    TutorialStepDelegate tutorialStepDelegate;
    CloseTutorialDelegate closeTutorialDelegate;

    public delegate void TutorialStepDelegate();

    /// <summary>
    /// Static, so it outlives the overlay: neither Init nor Finish resets it, and a new run
    /// continues from the old step unless SetTutorialStep is called.
    /// </summary>
    static int tutorialStep;

    static bool isActive = false;
    static bool canBypass = false;
    /// <summary>
    /// A first-open Init clears it and only Finish sets it back, so later Init calls keep the close
    /// button hidden until then.
    /// </summary>
    static bool canCloseTutorial = true;
    static TutorialManager instance;
    static string bannerText;

    void OnEnable()
    {
        // Instance() returns the last enabled manager; disabling any manager sets it to null.
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    public static TutorialManager Instance()
    {
        return instance;
    }

    public static TutorialManager Load()
    {
        GameObject TutorialManagerTemplate = Resources.Load<GameObject>("Tutorial/Tutorial Manager");
        GameObject TutorialManagerInstance = Instantiate(TutorialManagerTemplate);
        return TutorialManagerInstance.GetComponent<TutorialManager>();
    }

    public void Init(CloseTutorialDelegate closeTutorialDelegate, bool isFirstOpen = false)
    {
        isActive = true;
        canBypass = false;

        PlaceGameObject();

        if (isFirstOpen)
        {
            canCloseTutorial = false;
        }

        closeButton.SetActive(canCloseTutorial);

        this.closeTutorialDelegate = closeTutorialDelegate;
    }

    public void Finish()
    {
        isActive = false;
        canBypass = false;
        canCloseTutorial = true;
        tutorialArrow.Destroy();
        Destroy(gameObject);
    }

    public static void SetBannerText(string _bannerText)
    {
        bannerText = _bannerText;
    }

    public static string GetBannerText()
    {
        return bannerText;
    }

    public static bool IsActive()
    {
        return isActive;
    }

    public static bool IsButtonDisabled()
    {
        // True while the tutorial runs, except inside TutorialStepCompleted's delegate call, where
        // canBypass is briefly true.
        return isActive && !canBypass;
    }

    public static bool IsBeforeEditCharacter()
    {
        return isActive && tutorialStep <= FanEditor.firstTutorialStep;
    }

    public static bool IsBeforeEditBanner()
    {
        return isActive && tutorialStep <= BannerEditor.firstTutorialStep;
    }

    public static bool IsAfterEditBanner()
    {
        return isActive && tutorialStep > BannerEditor.lastTutorialStep;
    }

    public static bool IsBeforeEditMaterial()
    {
        return isActive && tutorialStep <= StandEditor.firstEditMaterialTutorialStep;
    }

    public void Close()
    {
        AudioManager.PlayButtonSound();
        Finish();

        // Finish has already cleared the flags and queued destruction; the delegate gets the
        // unchanged current step.
        closeTutorialDelegate(tutorialStep);
    }

    public void PlaceArrow(GameObject currentStepGO, float size, TutorialArrow.Direction arrowDirection)
    {
        tutorialArrow.SetTransform(currentStepGO, size, arrowDirection);
    }

    void PlaceGameObject()
    {
        // Requires an active object named Canvas in the scene; Find returns null otherwise and the
        // next line throws.
        GameObject canvas = GameObject.Find("Canvas");

        transform.SetParent(canvas.transform, false);
        gameObject.name = "Tutorial Manager";
    }

    public void SetInstructionText(string instructionText)
    {
        text.text = instructionText;
    }

    public void ShowArrow()
    {
        tutorialArrow.gameObject.SetActive(true);
    }

    public void HideArrow()
    {
        tutorialArrow.gameObject.SetActive(false);
    }

    public void TutorialStepCompleted()
    {
        canBypass = true;
        // Requires SetTutorialStepDelegate first; the delegate sees the step being completed,
        // since the counter rises only after it returns.
        tutorialStepDelegate();
        canBypass = false;
        tutorialStep++;
    }

    public void IncrementTutorialStep()
    {
        tutorialStep++;
    }

    public void SetTutorialStepDelegate(TutorialStepDelegate tutorialStepDelegate)
    {
        this.tutorialStepDelegate = tutorialStepDelegate;
    }

    public void SetTutorialStep(int _tutorialStep)
    {
        tutorialStep = _tutorialStep;
    }

    public int GetTutorialStep()
    {
        return tutorialStep;
    }
}
