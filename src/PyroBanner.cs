/*
 * Sets up a world-space banner canvas and, outside the banner editor, animates it every frame. The
 * text fill colour fades once from its initial colour to its target colour. The horizontal scale
 * swings back and forth between two values, with a new random duration for each swing. Init must
 * run first, since it is what turns animation on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PyroBanner : MonoBehaviour
{
	public static readonly int pyroBannerRowIndex = 6;

	public Canvas canvas;
	public Image bannerBaseImage;
	public Image textFillImage;
	public Color initialColor;
	public Color initialTextFillColor;
	public Color targetTextFillColor;
	public float initialScale;
	public float targetScale;
	public float colorLerpDuration;
	public float scaleLerpMinDuration;
	public float scaleLerpMaxDuration;

	private float colorStep;
	private float scaleStep;
	private bool animate;
	private float scaleLerpDuration;

	public void Init(Camera camera, bool isBannerEditor = false)
	{
		canvas.worldCamera = camera;
		canvas.enabled = true;
		canvas.renderMode = RenderMode.WorldSpace;
		bannerBaseImage.material.color = initialColor;
		animate = !isBannerEditor;

		// In the editor the banner stays still, and its base is resized to fit a one-ninth slot.
		if (isBannerEditor)
		{
			// Make the banner base smaller so that it fits into a 1/9th slot
			RectTransform bannerRect = bannerBaseImage.transform.GetComponent<RectTransform>();
			bannerRect.anchoredPosition = new Vector2(138f, -9f);
			bannerRect.sizeDelta = new Vector2(385f, 33f);
		}
		else
		{
			// Make the text bigger so that it fits into longer banner
			Text text = canvas.GetComponentInChildren<Text>();
			text.fontSize = 32;
		}

		scaleLerpDuration = Random.Range(scaleLerpMinDuration, scaleLerpMaxDuration);
	}

	void Update()
	{
		if (!animate)
		{
			return;
		}

		if (colorStep < 1f)
		{
			// With colorLerpDuration 2 at 60 frames per second, each frame adds about 0.008, so
			// the fade ends after about 120 frames. Color.Lerp clamps any step past 1.
			colorStep += Time.deltaTime / colorLerpDuration;
		}
		textFillImage.color = Color.Lerp(initialTextFillColor, targetTextFillColor, colorStep);

		if (scaleStep < 1f)
		{
			scaleStep += Time.deltaTime / scaleLerpDuration;
		}
		else
		{
			// At the end of a swing the two end scales trade places, so the next swing runs back
			// the other way, for example 1 to 1.2 and then 1.2 to 1.
			float targetScaleTemp = targetScale;
			targetScale = initialScale;
			initialScale = targetScaleTemp;
			scaleStep = 0f;

			scaleLerpDuration = Random.Range(scaleLerpMinDuration, scaleLerpMaxDuration);
		}
		var newScale = Mathf.Lerp(initialScale, targetScale, scaleStep);
		// Only the x scale changes; y and z keep their current values.
		var newScaleVector = new Vector3(newScale, transform.localScale.y, transform.localScale.z);
		transform.localScale = newScaleVector;
	}
}
