/*
 * Treats any screen whose width-to-height ratio is below 1.35 as a tablet.
 */
using UnityEngine;

public class ScreenSizeManager : MonoBehaviour
{
	static float tabletMaxScreenSizeRatio = 1.35f;

	public static bool IsTablet()
	{
		// For example, 1024x768 gives 1.33 and counts as a tablet, while 1920x1080 gives 1.78 and
		// does not.
		var screenSizeRatio = (float)Screen.width / (float)Screen.height;
		return screenSizeRatio < tabletMaxScreenSizeRatio;
	}
}
