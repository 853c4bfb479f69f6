/*
 * A serializable banner description keyed by type, sub-banner index and custom index, holding its
 * colours as ColorData plus its text, font and text effect. The colour count and the text effect
 * are kept in step. A banner whose colour count reaches BannerEditor's text-effect count carries
 * one extra colour, which a non-plain effect uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BannerData
{
	[SerializeField]
	BannerType bannerType;
	[SerializeField]
	int subBannerIndex;
	[SerializeField]
	int customBannerIndex;
	[SerializeField]
	List<ColorData> colorData;
	[SerializeField]
	string text;
	[SerializeField]
	BannerFont bannerFont;
	[SerializeField]
	BannerTextEffect bannerTextEffect;

	public BannerData(BannerType bannerType, int subBannerIndex, List<Color> colors,
		string text = "", BannerFont bannerFont = BannerFont.RobotoSlab,
		BannerTextEffect bannerTextEffect = BannerTextEffect.Plain, int customBannerIndex = 0) 
	{
		this.bannerType = bannerType;
		this.subBannerIndex = subBannerIndex;
		this.customBannerIndex = customBannerIndex;
		this.text = text;
		this.bannerFont = bannerFont;
		this.bannerTextEffect = bannerTextEffect;
		SetColors(colors);
	}

	public BannerData()
	: this(BannerType.None, 0, new List<Color>())
	{
	}

	/// <summary>
	/// Returns how many slots a banner type covers. None and Pyro count as 0, and any other
	/// unlisted type logs a message and returns 0.
	/// </summary>
	public int GetBannerSize()
	{
		switch (bannerType)
		{
			case BannerType.None:
			case BannerType.Pyro:
				return 0;
			
			case BannerType.X1:
				return 1;

			case BannerType.X4:
				return 4;

			case BannerType.X9:
				return 9;

			case BannerType.X17:
				return 17;

		}

		Debug.Log("Returning banner size 0!");
		return 0;
	}

	public string GetText()
	{
		// A null text is replaced with an empty string and stored, so later reads get the stored
		// value.
		if (text == null)
		{
			text = string.Empty;
		}
		return text;
	}

	public void SetText(string text)
	{
		this.text = text;
	}

	public BannerFont GetBannerFont()
	{
		return bannerFont;
	}

	public void SetBannerFont(BannerFont bannerFont)
	{
		this.bannerFont = bannerFont;
	}

	public BannerTextEffect GetBannerTextEffect()
	{
		// Pyro never has a text effect. A Plain banner that already holds the full text-effect
		// colour count is reported, and stored, as Outline.
		if (bannerType == BannerType.Pyro)
		{
			bannerTextEffect = BannerTextEffect.Plain;
		}
		else if (bannerTextEffect == BannerTextEffect.Plain
			&& colorData.Count == BannerEditor.GetColorCountWithTextEffect(bannerType, subBannerIndex))
		{
			bannerTextEffect = BannerTextEffect.Outline;
		}

		return bannerTextEffect;
	}

	public void SetBannerTextEffect(BannerTextEffect bannerTextEffect)
	{
		if (bannerType == BannerType.Pyro)
		{
			this.bannerTextEffect = BannerTextEffect.Plain;
			return;
		}

		// Changing the effect adds or drops one colour so the list length matches. With a
		// text-effect count of 4, going Plain with 4 colours leaves 3, and going non-Plain with 3
		// colours adds a random default colour.
		var colorCountWithTextEffect = BannerEditor.GetColorCountWithTextEffect(bannerType, subBannerIndex);
		if (bannerTextEffect == BannerTextEffect.Plain && colorData.Count == colorCountWithTextEffect)
		{
			colorData.RemoveAt(colorData.Count - 1);
		}
		else if (bannerTextEffect != BannerTextEffect.Plain && colorData.Count < colorCountWithTextEffect)
		{
			colorData.Add(new ColorData(ColorDataManager.GetRandomDefaultColor()));
		}
		this.bannerTextEffect = bannerTextEffect;
	}

	public BannerType GetBannerType()
	{
		return bannerType;
	}

	public int GetSubIndex()
	{
		return subBannerIndex;
	}

	public List<Color> GetColors()
	{
		return ColorData.ColorDataToColors(colorData);
	}

	public void SetColors(List<Color> colors)
	{
		this.colorData = ColorData.ColorsToColorData(colors);
	}

	/// <summary>
	/// The identity the managers use to find a banner entry; colours and text are not compared.
	/// </summary>
	public bool Equal(BannerType bannerType, int subBannerIndex, int customBannerIndex)
	{
		return this.bannerType == bannerType &&
			this.subBannerIndex == subBannerIndex &&
			this.customBannerIndex == customBannerIndex;
	}
}
