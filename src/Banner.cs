/*
 * Serializable pairing of banner data with the railing slot where the banner starts; the banner's
 * size is read from its banner data.
 */
using UnityEngine;

[System.Serializable]
public class Banner {

	[SerializeField]
	private BannerData bannerData;
	[SerializeField]
	private int bannerPosition;

	public Banner (BannerData bannerData, int bannerPosition) {
		this.bannerData = bannerData;
		this.bannerPosition = bannerPosition;
	}

	public int GetSize () {
		return bannerData.GetBannerSize ();
	}

	public int GetPosition () {
		return bannerPosition;
	}

	public BannerData GetBannerData () {
		return bannerData;
	}
}
