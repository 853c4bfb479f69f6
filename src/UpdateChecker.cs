/*
 * App update check for the session. The first instance becomes the singleton and survives scene
 * loads. It fetches the Play Store page for this bundle id, reads the version from the HTML and
 * sets IsUpdateAvailable if that number is greater than Application.version. TifoSearch reads the
 * flag in its Start, and the flag stays false until the request has finished and parsed.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpdateChecker : MonoBehaviour {

        static UpdateChecker instance;
        public static UpdateChecker Instance {
                get { return instance; }
        }

        bool isUpdateAvailable;
        public bool IsUpdateAvailable {
                get { return isUpdateAvailable; }
        }

        void Start() {
                // A second instance destroys its own game object, which leaves the first one as
                // Instance.
                if (instance == null) {
                        instance = this;
                } else {
                        Destroy(gameObject);
                }

                DontDestroyOnLoad(instance);

                CheckForUpdate();
        }

        private void CheckForUpdate() {
                string marketURLAndroid = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

                string marketURL = marketURLAndroid;
                StartCoroutine(GetURLData(marketURL));
        }

        private void CompareAppVersions(float marketAppVersion) {
                // Versions are compared as floats: store "1.3" against app "1.2" gives true, and
                // equal versions give false.
                float currentAppVersion = float.Parse(Application.version);
                isUpdateAvailable = marketAppVersion > currentAppVersion;
        }

        /* the following methods read the ios / android version of the app from the app store and compare it with the game's version. */
        private void CheckForAndroidAppUpdate(WWW www) {
                // Reads the version from the store page's HTML by the markers around it; if the
                // markup changes, the markers are not found and no update is shown.
                string beforeVersion = "<div class=\"content\" itemprop=\"softwareVersion\">";
                string afterVersion = "</div>";
                int beforeIndex = www.text.IndexOf(beforeVersion);
                if (beforeIndex < 0) {
                        return;
                }
                // Everything after the marker up to the next closing div is the version;
                // whitespace around the number is accepted by float.Parse.
                string version = www.text.Substring(beforeIndex + beforeVersion.Length);
                int afterIndex = version.IndexOf(afterVersion);
                string versionResult = version.Substring(0, afterIndex);

                float marketAppVersion = float.Parse(versionResult);

                CompareAppVersions(marketAppVersion);
        }

        /// <summary>
        /// Reads the first lookup result's version; an empty results array leaves the flag
        /// unchanged.
        /// </summary>
        private void CheckForIOSAppUpdate(WWW www) {
                AppleStoreLookupData appleStoreLookup = JsonUtility.FromJson<AppleStoreLookupData>(www.text);

                if (appleStoreLookup.results.Length > 0) {
                        AppleStoreAppData appData = appleStoreLookup.results[0];

                        CompareAppVersions(appData.version);
                }
        }

        IEnumerator GetURLData(string url) {
                WWW www = new WWW(url);
                yield return www;

                // A failed request is only logged, so IsUpdateAvailable stays false.
                if (!String.IsNullOrEmpty(www.error)) {
                        Debug.Log("App update checker error: " + www.error);
                } else {
                        CheckForAndroidAppUpdate(www);
                }
        }
}
