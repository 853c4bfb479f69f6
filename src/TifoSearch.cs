/*
 * Tifo search scene. Every filter (text, league, week, sort) lives in a static field, and each
 * change reloads this same scene; the new instance's Start rebuilds the dropdowns from those
 * fields and sends one GameSparksManager search. OnSearchComplete lays out one prefab row per
 * result. Until a league list has arrived, each search also asks for one, and once
 * OnLeagueListReceived stores it, it replaces the fallback list for later searches. Picking a row
 * hands its id and caption to the download and rate scenes, on some views after an ad. When an
 * update is available, Start shows the pop-up and sends no search.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class TifoSearch : MonoBehaviour {

        public ScrollRect scrollRect;
        public AdManager adManager;
        public InputField searchField;
        public Text infoText;
        public GameObject resultsHeader;
        public GameObject resultsTable;
        public Dropdown leagueDropdown;
        public Dropdown weekDropdown;
        public Button sortRatingsButton;
        public Button sortViewsButton;
        public List<Sprite> sortingSprites;
        public Button clearSearchButton;
        public UpdatePopUp updatePopUp;

        /// <summary>
        /// Statics outlive the scene reload that BeginSearch performs, which is how filters carry
        /// over from one search to the next.
        /// </summary>
        private static string searchString = string.Empty;
        /// <summary>
        /// 0 means all leagues; n &gt; 0 selects leagueList[n - 1], because the dropdown has "All
        /// Leagues" at index 0.
        /// </summary>
        private static int leagueValue = 0;
        /// <summary>
        /// 0 means any week; otherwise this is a week-of-year number, which SetupWeekDropdown
        /// converts to a dropdown index.
        /// </summary>
        private static int weekValue = 0;
        private static List<string> leagueList;

        private static SortType sortRatings = SortType.None;
        private static SortType sortViews = SortType.None;

        private static bool receivedLeagueList = false;

        /// <summary>
        /// Set by the screen that opened the search; Back loads it.
        /// </summary>
        private static int previousScreen;

        void Start() {
                // The early return leaves the filters, dropdowns and search untouched while the
                // update pop-up is shown.
                if (UpdateChecker.Instance.IsUpdateAvailable) {
                        updatePopUp.Show();
                        return;
                }

                searchField.text = searchString;
                // The clear button shows only when there is search text to clear.
                clearSearchButton.gameObject.SetActive(!searchString.Equals(string.Empty));

                SetupLeagueList();

                SetupLeagueDropdown();
                SetupWeekDropdown();
                SetSortingSprites();

                ShowInfoText("Loading...");

                Search();
        }

        private void SetupLeagueList() {
                if (!receivedLeagueList && leagueList == null) {
                        //Use fallback data until we receive the actual data from the endpoint.
                        leagueList = Leagues.GetLeagueListFallbackForFilter();
                }
        }

        /// <summary>
        /// Resets the static filters so the next load of the scene lists only the newest week on
        /// offer, unsorted and across all leagues.
        /// </summary>
        public static void SetupToShowCurrentWeekTifos() {
                searchString = string.Empty;
                leagueValue = 0;
                weekValue = GetMaxWeek(System.DateTime.Now);
                sortRatings = SortType.None;
                sortViews = SortType.None;
        }

        public static void SetPreviousScreen(int _previousScreen) {
                previousScreen = _previousScreen;
        }

        private void Search() {
                string league = string.Empty;
                if (leagueValue > 0) {
                        // Subtracts one for the "All Leagues" entry at dropdown index 0.
                        league = leagueList[leagueValue - 1];
                }

                int sortRatings = SortTypeToInt(TifoSearch.sortRatings);
                int sortViews = SortTypeToInt(TifoSearch.sortViews);
                // Asks for the league list only until it has arrived once; after that the stored
                // copy is used.
                int requestLeagueList = receivedLeagueList ? 0 : 1;

                GameSparksManager.SearchTifo(searchString, league, weekValue, sortRatings, sortViews, requestLeagueList, OnSearchComplete, OnLeagueListReceived, OnSearchError);
        }

        private void SetSortingSprites() {
                // The sprite list is indexed by enum value (None 0, Asc 1, Desc 2), so it needs at
                // least three entries in that order.
                sortRatingsButton.GetComponentInChildren<Image>().sprite = sortingSprites[(int)sortRatings];
                sortViewsButton.GetComponentInChildren<Image>().sprite = sortingSprites[(int)sortViews];
        }

        public void SortRatingsButton() {
                AudioManager.PlayButtonSound();

                // Each press cycles None, Desc, Asc, None; the other sort is reset, so only one
                // sort applies at a time.
                sortRatings = GetNextSortType(sortRatings);
                sortViews = SortType.None;

                BeginSearch();
        }

        public void SortViewsButton() {
                AudioManager.PlayButtonSound();

                sortViews = GetNextSortType(sortViews);
                sortRatings = SortType.None;

                BeginSearch();
        }

        /// <summary>
        /// Server encoding: 0 none, 1 ascending, -1 descending.
        /// </summary>
        private static int SortTypeToInt(SortType sortType) {
                switch (sortType) {
                case SortType.None:
                default:
                        return 0;
                case SortType.Asc:
                        return 1;
                case SortType.Desc:
                        return -1;
                }
        }

        private static SortType GetNextSortType(SortType sortType) {
                switch (sortType) {
                case SortType.None:
                        return SortType.Desc;
                case SortType.Desc:
                        return SortType.Asc;
                default:
                        return SortType.None;
                }
        }

        private void SetupLeagueDropdown() {
                // Cleared first because OnLeagueListReceived calls this again in the same scene,
                // with the real list replacing the fallback.
                leagueDropdown.ClearOptions();
                leagueDropdown.AddOptions(new List<string>() { "All Leagues" });
                leagueDropdown.AddOptions(leagueList);

                for (int i = 0; i < leagueDropdown.options.Count; i++) {
                        Dropdown.OptionData optionData = leagueDropdown.options[i];
                        string leagueCode = optionData.text;
                        // The league code in each option's text picks the flag before the text is
                        // replaced by the country name.
                        optionData.image = TifoSearchResult.LoadFlagSprite(leagueCode);
                        optionData.text = Leagues.GetCountryName(leagueCode);
                }

                leagueDropdown.value = leagueValue;
                leagueDropdown.RefreshShownValue();

                // The listener is attached after the value is restored, so restoring the saved
                // filter does not itself trigger a reload.
                leagueDropdown.onValueChanged.AddListener(a => { OnLeagueDropdownValueChange(); });
        }

        public void OnLeagueDropdownValueChange() {
                leagueValue = leagueDropdown.value;
                BeginSearch();
        }

        private void SetupWeekDropdown() {
                List<string> weekOptions = GetWeekOptions();
                weekDropdown.AddOptions(weekOptions);
                // Weeks are listed newest first, so index and week convert with Count - value; for
                // example, with 11 options, week 10 sits at index 1.
                weekDropdown.value = weekValue == 0 ? weekValue : weekDropdown.options.Count - weekValue;
                weekDropdown.RefreshShownValue();

                // As with the league dropdown, the listener is attached after the value is set, so
                // restoring the saved week does not trigger a reload.
                weekDropdown.onValueChanged.AddListener(a => { OnWeekDropdownValueChange(); });
        }

        public void OnWeekDropdownValueChange() {
                // Reverse of the mapping in SetupWeekDropdown: with 11 options, index 1 gives week
                // 10; index 0 gives 0, meaning any week.
                weekValue = weekDropdown.value == 0 ? weekDropdown.value : weekDropdown.options.Count - weekDropdown.value;
                BeginSearch();
        }

        /// <summary>
        /// The week number uses the current culture's calendar, with weeks starting on Monday and
        /// week 1 being the first full week. It is lowered by one while the current week is not yet
        /// shown.
        /// </summary>
        private static int GetMaxWeek(System.DateTime dateTime) {
                System.Globalization.Calendar calendar = System.Globalization.CultureInfo.CurrentCulture.Calendar;
                int weekOfYear = calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstFullWeek, System.DayOfWeek.Monday);

                if (!ShowCurrentWeek(dateTime)) {
                        weekOfYear--;
                }

                return weekOfYear;
        }

        private static List<string> GetWeekOptions() {
                System.DateTime dateTime = System.DateTime.Now;
                int maxWeek = GetMaxWeek(dateTime);
                int currentYear = dateTime.Year;

                List<string> weekOptions = new List<string>();

                // Newest first: a maxWeek of 10 gives "Week 10 …" down to "Week 1 …", all labelled
                // with the current year.
                for (int week = maxWeek; week >= 1; week--) {
                        weekOptions.Add("Week " + week + " " + currentYear);
                }

                return weekOptions;
        }

        private static bool ShowCurrentWeek(System.DateTime today) {
                // The cut-off is judged in UTC, so the local time zone does not change which week
                // is newest.
                today = today.ToUniversalTime();
                System.DayOfWeek cutOffDay = System.DayOfWeek.Wednesday;
                int cutOffHour = 12; //12pm GMT
                // A week is shown from Wednesday 12:00 UTC: Wednesday 11:00 gives false, Wednesday
                // 12:00 gives true, and Thursday to Saturday give true. Monday and Tuesday give
                // false.
                bool show = today.DayOfWeek > cutOffDay || (today.DayOfWeek == cutOffDay && today.Hour >= cutOffHour);

                // In DayOfWeek, Sunday is 0 and so fails the greater-than test, so it is set here
                // to count as after the cut-off.
                if (today.DayOfWeek == System.DayOfWeek.Sunday) {
                        show = true;
                }

                return show;
        }

        /// <summary>
        /// Marks the list as received so later searches stop requesting it, and rebuilds the
        /// dropdown in the current scene.
        /// </summary>
        private void OnLeagueListReceived(List<string> _leagueList) {
                leagueList = _leagueList;
                receivedLeagueList = true;
                SetupLeagueDropdown();
        }

        private void OnSearchComplete(List<TifoSearchResultData> searchResultData) {
                // An empty result only changes the message; no rows are built.
                if (searchResultData.Count == 0) {
                        ShowInfoText("Sorry, no tifos were found.");
                        return;
                }

                infoText.gameObject.SetActive(false);
                resultsHeader.SetActive(true);
                resultsTable.SetActive(true);

                GameObject resultPrefab = Resources.Load("Tifo Search/Tifo Result Entry") as GameObject;
                float resultPrefabHeight = resultPrefab.GetComponent<RectTransform>().sizeDelta.y;
                // The content is sized to hold every row so the ScrollRect can reach the last one;
                // for example, 12 rows of height 80 give 960.
                float contentHeight = searchResultData.Count * resultPrefabHeight;
                scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, contentHeight);

                for (int i = 0; i < searchResultData.Count; i++) {
                        GameObject resultInstance = Instantiate(resultPrefab);
                        resultInstance.transform.SetParent(scrollRect.content.transform, false);

                        resultInstance.GetComponent<TifoSearchResult>().Init(this, searchResultData[i]);

                        RectTransform resultTransform = resultInstance.GetComponent<RectTransform>();

                        // Rows stack downward from the content origin: with 80-unit rows, row 3
                        // sits at -240.
                        float position = -i * resultTransform.sizeDelta.y;
                        resultTransform.anchoredPosition = new Vector2(resultTransform.anchoredPosition.x, position);
                }
        }

        private void OnSearchError() {
                ShowInfoText("There has been an error. Please try again.");
        }

        private void ShowInfoText(string infoString) {
                infoText.text = infoString;
        }

        /// <summary>
        /// Does not touch the input field; the reload restores it from searchString, now empty, in
        /// Start.
        /// </summary>
        public void ClearSearchField() {
                searchString = string.Empty;
                BeginSearch();
        }

        public void OnSearchFieldEndEdit() {
                searchString = searchField.text;
                BeginSearch();
        }

        public void Back() {
                AudioManager.PlayButtonSound();

                // Before leaving, tells the screen being opened which screen it should return to.
                if (previousScreen == Scenes.MainMenu) {
                        MainMenu.SetPreviousScreen(Scenes.TifoSearch);
                } else if (previousScreen == Scenes.StandEditor) {
                        StandEditor.SetPreviousScreen(Scenes.MainMenu);
                }

                Scenes.LoadScene(previousScreen);
        }

        /// <summary>
        /// The id, texture and caption are stored statically in the next scenes before the scene
        /// loads. With an ad, the load waits for the ad's callback.
        /// </summary>
        public void ViewTifo(string tifoId, Texture2D tifoTexture, string tifoCaption) {
                TifoDownload.Setup(tifoId, tifoTexture);
                TifoRate.Setup(tifoCaption);

                if (ShouldShowAd()) {
                        adManager.ShowAd(LoadTifo);
                } else {
                        // LoadTifo ignores the result, so a skipped value just loads the scene
                        // now.
                        LoadTifo(ShowResult.Skipped); //No ad - continue like normal.
                }
        }

        private void LoadTifo(ShowResult showResult) {
                Scenes.LoadScene(Scenes.TifoDownload);
        }

        private bool ShouldShowAd() {
                // Owners of the tricolor pack never see ads, and their view counter is not
                // advanced.
                if (IAPManager.Instance().IsTricolorPackOwned()) {
                        return false;
                }

                int adFrequency = 5;
                string playerPrefsLabel = "Tifos TV Views";
                int viewCount = PlayerPrefs.GetInt(playerPrefsLabel, 0);
                // The counter wraps at 5 and is persisted. Starting from 0, views give 1, 2, 3, 4
                // (ad), 0, and so on, so the first ad comes on the fourth view and then on every
                // fifth view.
                viewCount = (viewCount + 1) % adFrequency;
                PlayerPrefs.SetInt(playerPrefsLabel, viewCount);
                PlayerPrefs.Save();

                return viewCount == (adFrequency - 1);
        }

        /// <summary>
        /// Searching is done by reloading the scene; the new instance's Start runs the query from
        /// the static filters.
        /// </summary>
        private void BeginSearch() {
                Scenes.LoadScene(Scenes.TifoSearch);
        }

        public void SearchButton() {
                AudioManager.PlayButtonSound();
                BeginSearch();
        }

        public delegate void OnSearchCompleteDelegate(List<TifoSearchResultData> searchResultData);
        public delegate void OnLeagueListReceivedDelegate(List<string> leagueList);
        public delegate void OnSearchErrorDelegate();

        /// <summary>
        /// Order matters: SetSortingSprites uses these values as sprite indexes.
        /// </summary>
        private enum SortType {
                None, Asc, Desc
        }
}
