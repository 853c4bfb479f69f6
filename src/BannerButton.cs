/*
 * A banner choice button that paints its own image and its child images from a colour list and
 * toggles its text and buy marker. On click it reports to the StandEditor found on the main
 * camera, choosing the call by its item level. SetItemAvailability should run after SetItemLevel,
 * because SetItemLevel overwrites the Unavailable level that SetItemAvailability sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BannerButton : MonoBehaviour
{
	public BannerType bannerType;
	public int subBannerIndex;
	ItemLevel itemLevel;
	StandEditor standEditor;

	void Start()
	{
		standEditor = Camera.main.GetComponent<StandEditor>();
	}

	public void SetTextEnabled(string text)
	{
		if (bannerType != BannerType.Pyro)
		{
			// The text shows only when it is non-empty. Empty text also switches the outline off,
			// but nothing here switches the outline back on.
			transform.FindChild("Text")
				.gameObject.SetActive(text != string.Empty);
			if (text == string.Empty)
			{
				transform.FindChild("Text Outline")
				.gameObject.SetActive(false);
			}
		}
	}

	public void SetItemLevel(ItemLevel itemLevel)
	{
		this.itemLevel = itemLevel;
	}

	public void SetItemAvailability(bool isAvailable)
	{
		var buyBg = transform.FindChild("Buy");
		if (buyBg != null)
		{
			buyBg.gameObject.SetActive(!isAvailable);
		}

		if (!isAvailable)
		{
			itemLevel = ItemLevel.Unavailable;
		}
	}

	public void SetColors(List<Color> colors)
	{
		// Works on a copy, so the inserts and the swap below leave the caller's list unchanged.
		List<Color> colorsTemp = new List<Color>(colors);

		if (colorsTemp.Count == 0)
		{
			return;
		}

		if (bannerType == BannerType.X4 || bannerType == BannerType.X17)
		{
			if (subBannerIndex == 1)
			{
				// For X4 and X17 sub-banner 1, colour 1 is repeated so the child images line up:
				// [a,b,c,d] becomes [a,b,b,c,d].
				colorsTemp.Insert(2, colorsTemp[1]);
			}
		}

		if (bannerType == BannerType.X9)
		{
			if (subBannerIndex == 2)
			{
				colorsTemp.Insert(3, colorsTemp[1]);
			}
		}

		if (subBannerIndex == 6)
		{
			// Sub-banner 6 swaps the first and third colours.
			var temp = colorsTemp[0];
			colorsTemp[0] = colorsTemp[2];
			colorsTemp[2] = temp;
		}

		// Colour 0 goes to this image, and colour i goes to child i-1.
		GetComponent<Image>().color = colorsTemp[0];
		for (int i = 1; i < colorsTemp.Count; i++)
		{
			Color color = colorsTemp[i];
			transform.GetChild(i - 1).GetComponent<Image>().color = color;
		}

		// Uses the caller's original count, before any insert. Fewer colours than the text-effect
		// count means no outline colour was given.
		if (colors.Count < BannerEditor.GetColorCountWithTextEffect(bannerType, subBannerIndex))
		{
			transform.FindChild("Text Outline").gameObject.SetActive(false);
		}
	}

	public void BannerClicked()
	{
		if (TutorialManager.IsButtonDisabled())
		{
			return;
		}
		
		AudioManager.PlayButtonSound();
		switch (itemLevel)
		{
			case ItemLevel.Generic:
				standEditor.GenericBannerClicked(bannerType);
				break;

			case ItemLevel.Custom:
				// Custom banners are always opened with custom index 0.
				standEditor.CustomBannerClicked(bannerType, subBannerIndex, 0);
				break;

			case ItemLevel.Unavailable:
				standEditor.UnavailableItemClicked();
				break;
		}
	}
}
