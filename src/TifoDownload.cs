/*
 * Shows the tifo picked in the search. Setup stores its id statically before this scene loads, and
 * Start either reuses a locally saved copy or asks GameSparksManager to download it. A downloaded
 * tifo is saved through TifoDataManager and then, like a saved one, opened through the loading
 * screen in the X90 or X162 view according to its stand size. A failed download shows an error and
 * returns to the search after 1.5 seconds.
 */
using UnityEngine;

public class TifoDownload : MonoBehaviour {

        public UnityEngine.UI.Text downloadText;

        /// <summary>
        /// Static so TifoSearch.ViewTifo can set it through Setup before this scene exists; Start
        /// reads it for both the cache check and the download request.
        /// </summary>
        private static string tifoId;
        private static Texture2D tifoTexture;

        private TifoDataManager tifoDataManager;

        // Use this for initialization
        void Start() {
                // Built in Start, so the download callbacks, which arrive later, can use it to
                // save the result.
                tifoDataManager = new TifoDataManager(true);

                if (tifoDataManager.HasTifoBeenDownloaded(tifoId)) {
                        ShowTifo(tifoDataManager.GetDownloadedTifo(tifoId));
                } else {
                        GameSparksManager.DownloadTifo(tifoId, OnTifoDownloaded, OnTifoDownloadError);
                }
        }

        private void OnTifoDownloaded(TifoDownloadData tifoDownloadData) {
                TifoData tifoData = tifoDownloadData.TifoData;

                tifoDataManager.SaveDownloadedTifo(tifoData);

                ShowTifo(tifoData);
        }

        private static void ShowTifo(TifoData tifoData) {
                TifoView.Setup(Scenes.TifoSearch, tifoData.GetTifoId());

                // Any stand size other than X90 goes to the X162 view.
                int game = tifoData.GetStandSize() == StandSize.X90 ? Scenes.TifoViewX90 : Scenes.TifoViewX162;
                LoadingScreen.SetSceneToLoad(game);
                Scenes.LoadScene(Scenes.LoadingScreen);
        }

        private void OnTifoDownloadError() {
                downloadText.text = "DOWNLOAD ERROR";
                StartCoroutine(LoadTifoSearch());
        }

        private System.Collections.IEnumerator LoadTifoSearch() {
                // The pause keeps the error text on screen before the search scene replaces this
                // one.
                yield return new WaitForSeconds(1.5f);
                Scenes.LoadScene(Scenes.TifoSearch);
        }

        public static void Setup(string _tifoId, Texture2D _tifoTexture) {
                tifoId = _tifoId;
                tifoTexture = _tifoTexture;
        }

        public delegate void OnTifoDownloadedDelegate(TifoDownloadData tifoDownloadData);
        public delegate void OnTifoDownloadErrorDelegate();
}
