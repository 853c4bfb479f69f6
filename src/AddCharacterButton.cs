/*
 * Sets up a button that adds one numbered character to the stand through StandEditor. Init must
 * run before AddCharacter, because it stores the editor and picks the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddCharacterButton : MonoBehaviour
{
	public Sprite[] sprites;
	private StandEditor standEditor;
	private int characterNumber;

	public void Init(int characterNumber, StandEditor standEditor)
	{
		this.characterNumber = characterNumber;
		this.standEditor = standEditor;
		SetSprite();
	}

	private void SetSprite()
	{
		Image image = GetComponent<Image>();
		// Character numbers start at 1, so number 1 uses sprites[0].
		image.sprite = sprites[characterNumber - 1];
		image.SetNativeSize();
		
		RectTransform rect = GetComponent<RectTransform>();
		// Shrinks the native sprite size to 45 percent, so 200x100 becomes 90x45.
		rect.sizeDelta *= 0.45f;
	}

	public void AddCharacter()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		
		AudioManager.PlayButtonSound();
		standEditor.AddCharacter(characterNumber);
	}
}
