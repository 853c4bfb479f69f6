/*
 * Records the banners placed along a stand's railing, each with a start slot and a size, and works
 * out slot occupancy from them. Slots are rebuilt from the banner list on every query rather than
 * stored. AddBanner places each new banner in the first free run, and adding a pyro banner first
 * removes an existing one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RailingData {

	[SerializeField]
	private int spaces;
	[SerializeField]
	private List<Banner> banners;

	public RailingData () {
		banners = new List<Banner> ();
	}

	public List<Banner> GetBanners () {
		return banners;
	}

	public void ClearBanners () {
		banners.Clear ();
	}

	private static int GetRailingSpaces (StandSize standSize) {
		// The X90 stand has 17 railing spaces; every other size has 20.
		int spaces = (standSize == StandSize.X90) ? 17 : 20;
		return spaces;
	}

	public int GetBannerIndexInSlot (int bannerSlotIndex, StandSize standSize) {
		int[] railingSlots = GetRailingSlots (standSize);
		// Slots hold the banner index plus one, so 0 means empty and is reported as -1.
		if (railingSlots [bannerSlotIndex] == 0) {
			return -1;
		}
		int bannerIndex = railingSlots [bannerSlotIndex] - 1;
		return bannerIndex;
	}

	public bool IsPyroBanner (int bannerIndex) {
		bool isPyroBanner = bannerIndex == GetPyroBannerIndex ();
		return isPyroBanner;
	}

	public int GetPyroBannerIndex () {
		for (int i = 0; i < banners.Count; i++) {
			if (banners [i].GetBannerData ().GetBannerType () == BannerType.Pyro) {
				return i;
			}
		}
		return -1;
	}

	private int[] GetRailingSlots (StandSize standSize) {
		int spaces = GetRailingSpaces (standSize);
		int[] railingSlots = new int[spaces];
		for (int i = 0; i < banners.Count; i++) {
			int position = banners [i].GetPosition ();
			int size = banners [i].GetSize ();
			// A banner at position 3 with size 2 marks slots 3 and 4 with its index plus one; on
			// overlap, later banners overwrite earlier ones.
			for (int j = position; j < position + size; j++) {
				railingSlots [j] = i + 1;
			}
		}
		return railingSlots;
	}

	private int GetNextFreePosition (int bannerSize, StandSize standSize) {
		int[] railingSlots = GetRailingSlots (standSize);
		int maxIndex = -1;
		// First fit: returns the lowest start whose bannerSize slots are all empty, or -1. With 20
		// slots and size 4, starts 0 to 16 are tried.
		for (int i = 0; i <= railingSlots.Length - bannerSize; i++) {
			int bannerIndex = i;
			bool free = true;
			for (int j = bannerIndex; j < bannerIndex + bannerSize; j++) {
				free = free && (railingSlots [j] == 0);
			}
			if (free) {
				maxIndex = bannerIndex;
				break;
			}
		}
		return maxIndex;
	}

	public bool RemoveBanner (int bannerIndex) {
		// Negative indices are ignored, which covers the -1 from GetPyroBannerIndex when there is
		// no pyro banner.
		if (bannerIndex >= 0) {
			banners.RemoveAt (bannerIndex);
			return true;
		}
		return false;
	}

	public bool AddBanner (BannerData bannerData, StandSize standSize) {
		// The position is chosen before any pyro banner is removed, so the old pyro banner's slots
		// still count as taken.
		int position = GetNextFreePosition (bannerData.GetBannerSize (), standSize);
		if (position >= 0) {
			if (bannerData.GetBannerType () == BannerType.Pyro) {
				RemoveBanner (GetPyroBannerIndex ());
			}
			banners.Add (new Banner (bannerData, position));
			return true;
		}
		return false;
	}
}
