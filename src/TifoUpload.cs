/*
 * Upload dialog for a finished tifo. The owner first registers callbacks with Setup, then
 * ShowUploadMenu supplies the texture, tifo index and stand size. Upload checks that league, week
 * and caption are filled in, then hands everything to a TifoDataManager. The text that manager
 * returns goes to the start callback, while the completion and error callbacks travel with the
 * upload itself. The league and week lists are built once, at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TifoUpload : MonoBehaviour {

        public GameObject uploadScreen;
        public InputField captionInput;
        public Dropdown leagueDropdown;
        public Dropdown weekDropdown;
        public RawImage tifoImage;

        private Texture2D texture2D;
        private int tifoIndex;
        private StandSize standSize;

        private StartUploadDelegate startUpload;
        private OnUploadedDelegate onUploaded;
        private OnUploadedErrorDelegate onUploadedError;

        void Start() {
                SetupLeagueDropdown();
                SetupWeekDropdown();
        }

        public delegate void OnUploadedDelegate();
        public delegate void OnUploadedErrorDelegate();
        public delegate void StartUploadDelegate(string resultText);

        public void Setup(StartUploadDelegate startUpload, OnUploadedDelegate onUploaded, OnUploadedErrorDelegate onUploadedError) {
                this.startUpload = startUpload;
                this.onUploaded = onUploaded;
                this.onUploadedError = onUploadedError;
        }

        /// <summary>
        /// Index 0 is the prompt, so league codes sit at dropdown value - 1, as UploadTifoData
        /// expects.
        /// </summary>
        private void SetupLeagueDropdown() {
                leagueDropdown.ClearOptions();
                leagueDropdown.AddOptions(new List<string>() { "Select league..." });

                List<string> leagueCodes = Leagues.GetLeagueCodesForUpload();
                leagueDropdown.AddOptions(leagueCodes);

                for (int i = 0; i < leagueDropdown.options.Count; i++) {
                        Dropdown.OptionData optionData = leagueDropdown.options[i];
                        string leagueCode = optionData.text;
                        optionData.image = TifoSearchResult.LoadFlagSprite(leagueCode);
                        optionData.text = Leagues.GetCountryName(leagueCode);
                }

                leagueDropdown.RefreshShownValue();
        }

        private void SetupWeekDropdown() {
                // A fixed list of 52 entries, "Week 1 …" to "Week 52 …", all labelled with the
                // given year.
                List<string> weekOptions = GetWeekOptions(2017);
                // No ClearOptions call here, so options already on the dropdown stay ahead of
                // these.
                weekDropdown.AddOptions(weekOptions);
        }

        private static List<string> GetWeekOptions(int year) {
                int weeks = 52;
                List<string> weekOptions = new List<string>();

                for (int week = 1; week <= weeks; week++) {
                        weekOptions.Add("Week " + week + " " + year);
                }

                return weekOptions;
        }

        /// <summary>
        /// Must be called before Upload, because it supplies the texture, index and stand size that
        /// UploadTifoData sends.
        /// </summary>
        public void ShowUploadMenu(Texture2D tifoTexture, int tifoIndex, StandSize standSize) {
                uploadScreen.SetActive(true);
                this.texture2D = tifoTexture;
                tifoImage.texture = texture2D;
                this.tifoIndex = tifoIndex;
                this.standSize = standSize;
        }

        public void HideUploadMenu() {
                uploadScreen.SetActive(false);
        }

        public void Upload() {
                AudioManager.PlayButtonSound();

                //Check if all fields are filled in
                if (leagueDropdown.value == 0 || weekDropdown.value == 0 || string.IsNullOrEmpty(captionInput.text)) {
                        // An incomplete form is dropped silently: the menu stays open and no
                        // callback runs.
                        return;
                }

                UploadTifoData();
        }

        private void UploadTifoData() {
                TifoDataManager tifoDataManager = new TifoDataManager(false);

                // Looks the codes up again, on the assumption that they come back in the same
                // order as when the dropdown was built.
                string league = Leagues.GetLeagueCodesForUpload()[leagueDropdown.value - 1];
                string caption = captionInput.text;
                // The dropdown index itself is sent as the week; index 0 never gets here because
                // Upload treats it as nothing chosen.
                int week = weekDropdown.value;

                string resultText = tifoDataManager.UploadTifo(texture2D, standSize, tifoIndex, league, caption, week, onUploaded, onUploadedError);

                // The start callback gets the returned text right away; success or failure arrives
                // later through onUploaded or onUploadedError.
                startUpload(resultText);
        }

        public void Cancel() {
                AudioManager.PlayButtonSound();
                uploadScreen.SetActive(false);
        }
}
