/*
 * Rating and close controls shown over a tifo view. The caption comes in statically through Setup
 * and gets bold hashtags at Start. CheckIfShouldRate asks the server whether this player may rate
 * and stores the answer for ShouldRateTifo to return later. ShowRateMenu opens the menu with a
 * callback; Rate lights the balls and unlocks confirm, and Confirm sends the rating and then runs
 * that callback. ShowCloseTifoButton likewise stores a callback, which CloseTifo runs after hiding
 * the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class TifoRate : MonoBehaviour {

        public GameObject rateMenu;
        public UnityEngine.UI.Text captionText;
        public List<UnityEngine.UI.Button> rateButtons;
        public Sprite goldenBallSprite;
        public UnityEngine.UI.Button closeTifoButton;
        public UnityEngine.UI.Button confirmButton;

        /// <summary>
        /// Static so the search scene can pass the caption in through Setup before this scene
        /// starts; empty for the views that do not come from the search.
        /// </summary>
        private static string caption = string.Empty;

        private string tifoId;

        /// <summary>
        /// False from Start until the server's answer arrives in ShouldRateTifoCallback, so
        /// ShouldRateTifo reads false while the check is still pending.
        /// </summary>
        private bool shouldRateTifo;

        private OnRatedTifo onRatedTifo;

        /// <summary>
        /// One-based count of lit balls, set by Rate and sent by Confirm.
        /// </summary>
        private int rating;

        private Sprite brownBallSprite;
        private CloseTifoDelegate closeTifoDelegate;

        void Start() {
                shouldRateTifo = false;

                captionText.text = TifoSearchResult.FormatCaptionHashtags(caption);

                // The confirm label starts in the disabled colour; Rate swaps it to the button
                // colour once a rating is picked.
                confirmButton.GetComponentInChildren<UnityEngine.UI.Text>().color = confirmButton.colors.disabledColor;
                // Whatever sprite the first ball has at start is kept as the unlit look, which
                // Rate uses to reset balls above the chosen one.
                brownBallSprite = rateButtons[0].image.sprite;
        }

        public void CloseTifo() {
                AudioManager.PlayButtonSound();

                closeTifoButton.gameObject.SetActive(false);
                closeTifoDelegate();
        }

        public void ShowCloseTifoButton(CloseTifoDelegate closeTifoDelegate) {
                this.closeTifoDelegate = closeTifoDelegate;
                closeTifoButton.gameObject.SetActive(true);
        }

        public void CheckIfShouldRate(string tifoId) {
                GameSparksManager.CheckIfShouldRateTifo(tifoId, ShouldRateTifoCallback);
        }

        private void ShouldRateTifoCallback(bool shouldRateTifo) {
                this.shouldRateTifo = shouldRateTifo;
        }

        public bool ShouldRateTifo() {
                return shouldRateTifo;
        }

        public void ShowRateMenu(string tifoId, OnRatedTifo onRatedTifo) {
                rateMenu.SetActive(true);
                this.tifoId = tifoId;
                this.onRatedTifo = onRatedTifo;
        }

        private void HideRateMenu() {
                rateMenu.SetActive(false);
        }

        public static void Setup(string _caption) {
                caption = _caption;
        }

        /// <summary>
        /// Lights every ball up to and including the pressed one. For example, ballIndex 2 makes
        /// balls 0 to 2 golden and the rest brown, and stores rating 3.
        /// </summary>
        public void Rate(int ballIndex) {
                for (int i = 0; i < rateButtons.Count; i++) {
                        UnityEngine.UI.Button rateButton = rateButtons[i];
                        rateButton.image.sprite = i <= ballIndex ? goldenBallSprite : brownBallSprite;
                }

                rating = ballIndex + 1;

                // Only the first pick changes the confirm button, enabling it and recolouring its
                // label; later picks only change the balls and the rating.
                if (!confirmButton.interactable) {
                        confirmButton.interactable = true;
                        confirmButton.GetComponentInChildren<UnityEngine.UI.Text>().color = confirmButton.image.color;
                }
        }

        public void Confirm() {
                GameSparksManager.RateTifo(tifoId, rating);
                Finish();
        }

        private void Finish() {
                HideRateMenu();
                // Runs the callback given to ShowRateMenu once the menu is hidden, whether or not
                // the server call has finished.
                onRatedTifo();
        }

        public delegate void OnRatedTifo();
        public delegate void CloseTifoDelegate();
        public delegate void ShouldRateTifoDelegate(bool shouldRateTifo);
}
