/*
 * Reports a tap on a stand banner slot to the StandEditor on the main camera. The slot index is
 * the slot's sibling position, and it counts as a top banner when its parent's name contains
 * "Top".
 */
using UnityEngine;

public class BannerSlot : MonoBehaviour
{
	public void Click()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		
		AudioManager.PlayButtonSound();
		int slotIndex = transform.GetSiblingIndex();
		bool isTopBanner = transform.parent.name.Contains("Top");
		Camera.main.GetComponent<StandEditor>().BannerSlotClicked(slotIndex, isTopBanner);
	}
}
