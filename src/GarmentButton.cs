/*
 * Routes a garment item's click to the FanEditor on the main camera: generic left-column items
 * send their type, and right-column items send their index.
 */
using UnityEngine;

public class GarmentButton : MonoBehaviour
{
 	public BodyPartType garmentType;

	[SerializeField]
	private bool isGenericGarment;
	private int itemIndex;
	private FanEditor fanEditor;

	private void Start()
	{
		fanEditor = Camera.main.GetComponent<FanEditor>();
	}

	public void SetButtonType(bool isGenericGarment, int itemIndex)
	{
		this.isGenericGarment = isGenericGarment;
		this.itemIndex = itemIndex;
	}

	public void GarmentClicked()
	{
  		if (TutorialManager.IsButtonDisabled())
  			return;

  		AudioManager.PlayButtonSound();
		if (isGenericGarment)
			fanEditor.GarmentClicked(garmentType);
		else
			fanEditor.CustomGarmentClicked(itemIndex);
	}
}
