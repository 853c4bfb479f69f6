/*
 * On the splash scene, starts push notifications and the analytics session, then opens the main
 * menu after half a second.
 */
using System.Collections;
using UnityEngine;

public class Splash : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		SetupOneSignal();
		GoogleAnalyticsV4.instance.StartSession();
		StartCoroutine(LoadMainMenu());
	}

	void SetupOneSignal()
	{
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
			.HandleNotificationOpened(HandleNotificationOpened)
			.EndInit();
	}

	/// <summary>
	/// Opening a notification shows this week's tifos in the search scene, with the main menu set
	/// as the screen to return to.
	/// </summary>
	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
		TifoSearch.SetupToShowCurrentWeekTifos();
		TifoSearch.SetPreviousScreen(Scenes.MainMenu);
		Scenes.LoadScene(Scenes.TifoSearch);
	}

	IEnumerator LoadMainMenu()
	{
		yield return new WaitForSeconds(0.5f);
		Scenes.LoadScene(Scenes.MainMenu);
	}
}
