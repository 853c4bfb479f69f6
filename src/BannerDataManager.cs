/*
 * Keeps every banner's saved settings in a list that is loaded once at construction and written
 * back only after SetBannerData has marked a change. Loading prefers the saved file, tops it up
 * with any banner variants it lacks, and otherwise builds a default list. During the tutorial the
 * file is ignored. Lookups match on type, sub-banner index and custom index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannerDataManager
{
	bool changed;
	List<BannerData> bannerDataList;

	public BannerDataManager()
	{
		bannerDataList = LoadDataList();
		changed = false;
	}

	static List<BannerData> LoadDataList()
	{
		if (TutorialManager.IsActive())
		{
			// The tutorial always starts from default banners, so saved edits do not reach it.
			return CreateDataList();
		}
		
		var filename = FileManager.FILENAME_BANNER_DATA;
		var list = (List<BannerData>)FileManager.LoadData(filename);
		if (list != null)
		{
			// Brings an older saved list up to date by appending the default banner variants it
			// lacks.
			AddNewBannersIfNeeded(ref list);
			return list;
		}

		return CreateDataList();
	}

	static void AddNewBannersIfNeeded(ref List<BannerData> dataList)
	{
		// Checks sub-banners 3 to 6 of X4, X9 and X17 (12 checks), then X1 sub-banners 0, 2, 3, 4
		// and 6, then the single Pyro banner.
		var requiresSubBannerIndexes = new BannerType[] { BannerType.X4, BannerType.X9, BannerType.X17 };
		var fromIndex = 3;
		var toIndex = 6;
		for (var i = 0; i < requiresSubBannerIndexes.Length; i++)
		{
			var bannerType = requiresSubBannerIndexes[i];
			for (var j = fromIndex; j <= toIndex; j++)
			{
				AddNewBannerIfNeeded(bannerType, j, ref dataList);
			}
		}

		AddNewBannerIfNeeded(BannerType.X1, 0, ref dataList);

		// New 1/1 indexes
		AddNewBannerIfNeeded(BannerType.X1, 2, ref dataList);
		AddNewBannerIfNeeded(BannerType.X1, 3, ref dataList);
		AddNewBannerIfNeeded(BannerType.X1, 4, ref dataList);
		AddNewBannerIfNeeded(BannerType.X1, 6, ref dataList);

		AddNewBannerIfNeeded(BannerType.Pyro, 0, ref dataList);
	}

	static void AddNewBannerIfNeeded(BannerType bannerType, int subBannerIndex, ref List<BannerData> dataList)
	{
		bool found = false;
		for (var i = 0; i < dataList.Count; i++)
		{
			// Only an entry with custom index 0 counts as present.
			if (dataList[i].Equal(bannerType, subBannerIndex, 0))
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			var colors = GetColors(bannerType, subBannerIndex);
			dataList.Add(new BannerData(bannerType, subBannerIndex, colors));
		}
	}

	static List<Color> GetColors(BannerType bannerType, int subBannerIndex)
	{
		// A five-colour template; the sub-banner index decides which entries are used.
		var colors = new Color[] { ColorDataManager.YELLOW, ColorDataManager.BLUE, ColorDataManager.WHITE, ColorDataManager.BLACK, ColorDataManager.WHITE };
		if (bannerType == BannerType.X17 && subBannerIndex == 1)
		{
			// During the tutorial, X17 sub-banner 1 starts with set colours, which differ before
			// and after the banner editing step.
			if (TutorialManager.IsBeforeEditBanner())
			{
				colors[0] = ColorDataManager.BLACK;
				colors[1] = ColorDataManager.WHITE;
				colors[3] = ColorDataManager.BLUE;
				colors[4] = ColorDataManager.BLACK;
			}
			else if (TutorialManager.IsAfterEditBanner())
			{
				colors[0] = colors[4] = ColorDataManager.BLUE;
				colors[1] = colors[3] = ColorDataManager.YELLOW;
			}
		}
		List<Color> colorList = new List<Color>();
		switch (bannerType)
		{
			case BannerType.X4:
			case BannerType.X9:
			case BannerType.X17:
			case BannerType.X1:
				// Sub-banner 0 takes template entries [0,3,4], sub-banner 1 takes [0,1,3,4], and 2
				// or 6 take all five. Pyro and None get an empty list.
				colorList.Add(colors[0]);
				if (subBannerIndex >= 1)
				{
					colorList.Add(colors[1]);
				}
				if (subBannerIndex == 2 || subBannerIndex == 6)
				{
					colorList.Add(colors[2]);
				}
				colorList.Add(colors[3]);
				colorList.Add(colors[4]);
				break;
		}
		return colorList;
	}

	static int GetMaxSubBannerIndex(BannerType bannerType)
	{
		switch (bannerType)
		{
			case BannerType.Pyro:
				return 0;

			case BannerType.X1:
				return 6;

			case BannerType.X4:
			case BannerType.X9:
			case BannerType.X17:
				return 6;
		}

		Debug.Log("Returning 0 max sub-banner index!");
		return 0;
	}

	static List<BannerData> CreateDataList()
	{
		var minSubBannerIndex = 0;
		var dataList = new List<BannerData>();
		// Index 0 of StandEditor.availableBanners is skipped. X1, X4, X9 and X17 get one entry for
		// each sub-banner from 0 to 6, while Pyro and other types get only sub-banner 0.
		for (int i = 1; i < StandEditor.availableBanners.Length; i++)
		{
			var bannerType = StandEditor.availableBanners[i];
			var maxSubBannerIndex = GetMaxSubBannerIndex(bannerType);
			for (var j = minSubBannerIndex; j <= maxSubBannerIndex; j++)
			{
				//Check if sub-banner requires colors
				var colors = GetColors(bannerType, j);
				var newData = new BannerData(bannerType, j, colors);
				dataList.Add(newData);
			}
		}

		return dataList;
	}

	public void SaveChanges()
	{
		if (changed)
		{
			var filename = FileManager.FILENAME_BANNER_DATA;
			FileManager.SaveData(filename, bannerDataList);
		}
	}

	public BannerData GetBannerData(BannerType bannerType, int subBannerIndex, int customBannerIndex)
	{
		for (int i = 0; i < bannerDataList.Count; i++)
		{
			BannerData bannerData = bannerDataList[i];
			if (bannerData.Equal(bannerType, subBannerIndex, customBannerIndex))
			{
				return bannerData;
			}
		}
		// An unmatched lookup returns a None banner, which is not added to the list.
		return new BannerData();
	}

	public void SetBannerData(BannerType bannerType, int subBannerIndex, List<Color> colors,
		string text, BannerFont bannerFont, BannerTextEffect bannerTextEffect, int customBannerIndex)
	{
		bool found = false;
		// Every matching entry is updated, not just the first.
		for (var i = 0; i < bannerDataList.Count; i++)
		{
			BannerData bannerData = bannerDataList[i];
			if (bannerData.Equal(bannerType, subBannerIndex, customBannerIndex))
			{
				// Colours are set before the text effect, because SetBannerTextEffect adds or
				// removes a colour based on the current count.
				bannerData.SetColors(colors);
				bannerData.SetText(text);
				bannerData.SetBannerFont(bannerFont);
				bannerData.SetBannerTextEffect(bannerTextEffect);
				found = true;
			}
		}

		if (!found)
		{
			var data = new BannerData(bannerType, subBannerIndex, colors,
				text, bannerFont, bannerTextEffect, customBannerIndex);
			bannerDataList.Add(data);
		}

		// Marks the list dirty so that SaveChanges writes the file.
		changed = true;
	}
}
