// Stand-in for the NativeShare plugin, the device's share sheet: it prints what would be shared.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public string LastMessage { get; private set; }
	public string LastFilePath { get; private set; }

	public void Share(string shareText, string imagePath, string url, string subject)
	{
		LastMessage = shareText;
		LastFilePath = imagePath;
		Debug.Log("Share: " + shareText + " " + imagePath);
	}
}
