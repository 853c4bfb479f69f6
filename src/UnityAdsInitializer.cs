/*
 * Initializes Unity Ads at start with androidGameId and the test mode flag. It does so only where
 * ads are supported and not yet initialized, so reloading the scene does not repeat it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsInitializer : MonoBehaviour
{
	[SerializeField] bool testMode = false;
	[SerializeField] string androidGameId = "YOUR_ANDROID_GAME_ID";
	[SerializeField] string iosGameId = "YOUR_IOS_GAME_ID";

	// Use this for initialization
	void Start()
	{
		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(androidGameId, testMode);
		}
	}
}
