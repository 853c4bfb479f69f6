/*
 * Share menu shown over a tifo. ShowShareMenu opens it and stores two callbacks, which Close and
 * Share run after the button sound. The social buttons forward to MainMenu's link openers.
 */
using UnityEngine;

public class TifoShare : MonoBehaviour {

        public GameObject shareMenu;

        private OnClosedMenu onClosedMenu;
        private ShareDelegate shareDelegate;

        void Start() {
        }

        public void ShowShareMenu(OnClosedMenu onClosedMenu, ShareDelegate shareDelegate) {
                shareMenu.SetActive(true);
                this.onClosedMenu = onClosedMenu;
                this.shareDelegate = shareDelegate;
        }

        public void Close() {
                AudioManager.PlayButtonSound();
                // This method does not hide shareMenu itself; hiding it is up to the callback.
                onClosedMenu();
        }

        public void Share() {
                AudioManager.PlayButtonSound();
                shareDelegate();
        }

        public void FacebookButton() {
                MainMenu.OpenFacebook();
        }

        public void YouTubeButton() {
                MainMenu.OpenYouTube();
        }

        public void InstagramButton() {
                MainMenu.OpenInstagram();
        }

        public void TwitterButton() {
                MainMenu.OpenTwitter();
        }

        public delegate void OnClosedMenu();
        public delegate void ShareDelegate();
}
