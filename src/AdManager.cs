using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    // Show ad if ready and call back when ad finish showing.
    public void ShowAd(System.Action<ShowResult> showAdCallback)
    {
        // If no ad is ready, the callback still gets Failed, so callers always hear back.
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions { resultCallback = showAdCallback };
            Advertisement.Show(string.Empty, options);
        }
        else
        {
            showAdCallback(ShowResult.Failed);
        }
    }
}
