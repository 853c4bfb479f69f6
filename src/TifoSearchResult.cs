using System.Collections;
using UnityEngine;

public class TifoSearchResult : MonoBehaviour {

        public UnityEngine.UI.RawImage tifoImage;
        public UnityEngine.UI.Image flagImage;
        public UnityEngine.UI.Text caption;
        public GameObject ratingIcon;
        public UnityEngine.UI.Text rating;
        public UnityEngine.UI.Text views;

        private TifoSearch tifoSearch;
        private TifoSearchResultData tifoSearchResultData;

        private Texture2D tifoTexture2d;

        public void Init(TifoSearch tifoSearch, TifoSearchResultData tifoSearchResultData) {
                this.tifoSearch = tifoSearch;
                this.tifoSearchResultData = tifoSearchResultData;

                ShowData();
        }

        private void ShowData() {
                caption.text = FormatCaptionHashtags(tifoSearchResultData.Caption);

                GameSparksManager.GetUploadedFileUrl(tifoSearchResultData.UploadId, OnTifoImageURLReceived);

                flagImage.sprite = LoadFlagSprite(tifoSearchResultData.League);

                // F2 gives two decimals (3.456 shows "3.46"); N0 adds group separators in the
                // current culture (12345 shows "12,345" where commas are used).
                rating.text = tifoSearchResultData.Rating.ToString("F2");
                views.text = tifoSearchResultData.Views.ToString("N0");
        }

        private void OnTifoImageURLReceived(string fileUrl) {
                StartCoroutine(DownloadTifoImage(fileUrl));
        }

        private IEnumerator DownloadTifoImage(string fileUrl) {
                WWW www = new WWW(fileUrl);
                yield return www;

                tifoTexture2d = www.texture;
                tifoImage.texture = tifoTexture2d;
        }

        public static string FormatCaptionHashtags(string caption) {
                string formattedString = string.Empty;

                // Splits on single spaces, and each word gets a trailing space, so the result
                // always ends with one. "#goal" becomes "<b>#goal</b>" for rich text.
                string[] words = caption.Split(' ');

                for (int i = 0; i < words.Length; i++) {
                        string word = words[i];

                        if (word.StartsWith("#")) {
                                word = "<b>" + word + "</b>";
                        }

                        formattedString += (word + " ");
                }

                return formattedString;
        }

        public static Sprite LoadFlagSprite(string countryCode) {
                // Flag sprites are looked up by the lower-cased code under Resources/Flag Images.
                return Resources.Load<Sprite>("Flag Images/" + countryCode.ToLower());
        }

        public void Click() {
                AudioManager.PlayButtonSound();
                tifoSearch.ViewTifo(tifoSearchResultData.TifoId, tifoTexture2d, tifoSearchResultData.Caption);
        }
}
