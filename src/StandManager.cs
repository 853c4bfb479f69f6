using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Builds the editable stand from a prefab chosen by stand size, fills it from the saved tifo data
/// and writes the edited seats, railings and animation speed back.
/// </summary>
public class StandManager : MonoBehaviour
{
    public StandEditor standEditor;

    public ScrollRect scrollRect;

    public RectTransform standRT;

    private RailingData topRailingData;
    private RailingData bottomRailingData;

    private Text guideText;

    private Seat controlSeat;

    private Transform seatsTransform;
    private Transform topRailingTransform;
    private Transform bottomRailingTransform;

    private StandSize standSize;

    private AnimationSpeed animSpeed;

    public Seat ControlSeat
    {
        get { return controlSeat; }
    }

    public Transform SeatsTransform
    {
        get { return seatsTransform; }
    }

    public Transform BottomRailingTransform
    {
        get { return bottomRailingTransform; }
    }

    public StandSize StandSize
    {
        get { return standSize; }
    }

    /// <summary>
    /// Loads and sets up the needed stand data based on the given stand size.
    /// </summary>
    /// <param name="standSize">Stand size.</param>
    public void LoadStand(StandSize standSize)
    {
        // The size must be stored first, because every later step reads it to pick the prefab
        // path, the staged tifo and the railings.
        this.standSize = standSize;
        // The stand object has to exist before the tifo data is applied, since the seats, control
        // seat, railings and guide text are all found as children of it.
        LoadStandGO();
        LoadTifoData();
        SetupControlSeat();
        SetupRailings();
        SetupGuideText();
    }

    /// <summary>
    /// Loads the stand.
    /// </summary>
    private void LoadStandGO()
    {
        // The old stand is destroyed before the new one is made, so only one stand is ever
        // parented here and the scroll rect never points at a stale content.
        Destroy(standRT.gameObject);

        string path = "Editor Stands/" + standSize.ToString() + " Stand";
        GameObject standPrefab = Resources.Load(path) as GameObject;
        GameObject standGO = Instantiate(standPrefab);
        // Passing false keeps the prefab's local layout instead of its world position when it is
        // parented.
        standGO.transform.SetParent(transform, false);
        standRT = standGO.GetComponent<RectTransform>();

        // The scroll rect has to be pointed at the new content, otherwise it keeps scrolling the
        // destroyed stand.
        scrollRect.content = standRT;
    }

    /// <summary>
    /// Loads the tifo data for the stand.
    /// </summary>
    private void LoadTifoData()
    {
        TifoData tifoData = GetTifoData();

        topRailingData = tifoData.GetRailingData(true);
        bottomRailingData = tifoData.GetRailingData(false);
        animSpeed = tifoData.GetAnimSpeed();
        standEditor.ColorAnimSpeedButtons((int)animSpeed);

        // The seats transform must be found before GetSeats is called, as GetSeats reads its
        // children.
        seatsTransform = standRT.FindChild("Seats");

        SeatData[,] seatsData = tifoData.GetSeatData();
        Seat[,] seats = GetSeats();
        // The loop runs over the saved data's bounds while the seats grid follows the stand
        // dimensions, so both must match the same stand size or indexing fails.
        for (int i = 0; i < seatsData.GetLength(0); i++)
        {
            for (int j = 0; j < seatsData.GetLength(1); j++)
            {
                Seat seat = seats[i, j];
                SeatData seatData = seatsData[i, j];
                seat.Init(standEditor);
                seat.SetSeatData(seatData);
            }
        }
    }

    /// <summary>
    /// Gets the tifo data for the stand based on the scene context.
    /// </summary>
    private TifoData GetTifoData()
    {
        TifoDataManager tdm = new TifoDataManager(false);
        if (TutorialManager.IsActive())
        {
            return tdm.GetTutorialTifo();
        }

        return tdm.GetStagedTifo(standSize);
    }

    /// <summary>
    /// Gets the seats for this stand.
    /// </summary>
    /// <returns>The seats.</returns>
    public Seat[,] GetSeats()
    {
        Vector2 dims = TifoData.GetStandDimensions(standSize);
        int width = (int)dims.x;
        int length = (int)dims.y;
        Seat[,] seats = new Seat[width, length];

        for (int i = 0; i < width; i++)
        {
            Transform columnT = seatsTransform.GetChild(i);
            for (int j = 0; j < length; j++)
            {
                seats[i, j] = columnT.GetChild(j).GetComponent<Seat>();
            }
        }

        return seats;
    }

    /// <summary>
    /// Gets the seats data for this stand.
    /// </summary>
    /// <returns>The seats data.</returns>
    private SeatData[,] GetSeatsData()
    {
        Seat[,] seats = GetSeats();
        SeatData[,] data = new SeatData[seats.GetLength(0), seats.GetLength(1)];
        for (int i = 0; i < data.GetLength(0); i++)
        {
            for (int j = 0; j < data.GetLength(1); j++)
            {
                data[i, j] = seats[i, j].GetSeatData();
            }
        }

        return data;
    }

    /// <summary>
    /// Saves the tifo data for the stand based on the scene context.
    /// </summary>
    public void SaveTifoData()
    {
        SeatData[,] seatsData = GetSeatsData();
        TifoData td = new TifoData(seatsData, bottomRailingData, topRailingData, animSpeed, standSize);

        TifoDataManager tdm = new TifoDataManager(false);
        if (TutorialManager.IsActive())
        {
            tdm.SaveTutorialTifo(td);
        }
        else
        {//StandEditor
            tdm.SaveEditingTifo(td);
        }
    }

    /// <summary>
    /// Sets up control seat.
    /// </summary>
    private void SetupControlSeat()
    {
        controlSeat = standRT.FindChild("Control Seat").GetComponent<Seat>();
        controlSeat.Init(standEditor);
    }

    /// <summary>
    /// Sets up the railings.
    /// </summary>
    private void SetupRailings()
    {
        // The small X90 stand has no top railing, so the top railing transform stays unset and
        // must not be coloured there.
        if (standSize != StandSize.X90)//Top railing in small stand isn't needed
        {
            topRailingTransform = standRT.FindChild("Railing Top");
            ColorRailing(true, -1);
        }

        bottomRailingTransform = standRT.FindChild("Railing Bottom");
        ColorRailing(false, -1);
    }

    /// <summary>
    /// Gets the railing data for the given railing type.
    /// </summary>
    /// <returns>The railing data.</returns>
    /// <param name="isTopRailing">If set to <c>true</c> is top railing.</param>
    public RailingData GetRailingData(bool isTopRailing)
    {
        if (isTopRailing)
        {
            return topRailingData;
        }

        return bottomRailingData;
    }

    /// <summary>
    /// Colors the given railing type.
    /// </summary>
    /// <param name="isTopRailing">If set to <c>true</c> is top railing.</param>
    /// <param name="selectedBannerIndex">Selected banner index.</param>
    public void ColorRailing(bool isTopRailing, int selectedBannerIndex)
    {
        if (isTopRailing)
        {
            ColorRailing(topRailingTransform, topRailingData, selectedBannerIndex);
        }
        else
        {
            ColorRailing(bottomRailingTransform, bottomRailingData, selectedBannerIndex);
        }
    }

    /// <summary>
    /// Colors the railing.
    /// </summary>
    /// <param name="railingTransform">Railing transform.</param>
    /// <param name="railingData">Railing data.</param>
    /// <param name="selectedBannerIndex">Selected banner index.</param>
    private void ColorRailing(Transform railingTransform, RailingData railingData, int selectedBannerIndex)
    {
        for (int i = 0; i < railingTransform.childCount; i++)
        {
            railingTransform.GetChild(i).GetComponent<Image>().color = ColorDataManager.BANNER_DEFAULT_COLOR;
        }

        Color[] colors = 
        {
            new Color(0.0274509817f, 0.384313732f, 0.164705887f, 1),
            new Color(0.22745098f, 0.15294118f, 0.65882355f, 1),
            new Color(0.3529412f, 0.078431375f, 0.078431375f, 1),
            new Color(0.7607843f, 0.6392157f, 0, 1)
        };

        // The banner list is copied so the colouring never changes the railing data's own list.
        List<Banner> banners = new List<Banner>(railingData.GetBanners());
        for (int i = 0; i < banners.Count; i++)
        {
            Banner banner = banners[i];
            int position = banner.GetPosition();
            int size = banner.GetSize();

            // The selected banner is highlighted and the rest cycle through the four colours, so
            // banner 5 takes colors[1]; an index of -1 selects none.
            Color bannerColor = (i == selectedBannerIndex) ?
                ColorDataManager.BANNER_SELECTED_COLOR : colors[i % colors.Length];
            // A banner covers the cells from its position up to position plus size minus one, so a
            // banner at 3 with size 2 colours cells 3 and 4.
            for (int j = position; j < position + size; j++)
            {
                railingTransform.GetChild(j).GetComponent<Image>().color = bannerColor;
            }
        }
    }

    /// <summary>
    /// Sorts the banners by position.
    /// </summary>
    /// <param name="banners">Banners.</param>
    private static void SortBannersByPosition(ref List<Banner> banners)
    {
        banners.Sort((Banner x, Banner y) =>
                {
                    return x.GetPosition().CompareTo(y.GetPosition());
                });
    }

    /// <summary>
    /// Sets up the guide text.
    /// </summary>
    private void SetupGuideText()
    {
        guideText = standRT.FindChild("Text").GetComponent<Text>();
    }

    /// <summary>
    /// Sets the guide text.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetGuideText(string text)
    {
        guideText.text = text;
    }

    /// <summary>
    /// Sets the animation speed.
    /// </summary>
    /// <param name="animSpeed">Animation speed.</param>
    public void SetAnimSpeed(AnimationSpeed animSpeed)
    {
        this.animSpeed = animSpeed;
    }

    /// <summary>
    /// Clears the stand data.
    /// </summary>
    public void ClearStandData()
    {
        Vector2 dims = TifoData.GetStandDimensions(standSize);
        int width = (int)dims.x;
        int length = (int)dims.y;

        for (int i = 0; i < width; i++)
        {
            Transform columnT = seatsTransform.GetChild(i);
            for (int j = 0; j < length; j++)
            {
                columnT.GetChild(j).GetComponent<Seat>().Clear();
            }
        }

        // As in setup, X90 has no top railing, so only its bottom railing is cleared.
        if (standSize != StandSize.X90)//Top railing in small stand isn't needed
        {
            topRailingData.ClearBanners();
            ColorRailing(true, -1);
        }

        bottomRailingData.ClearBanners();
        ColorRailing(false, -1);

        animSpeed = AnimationSpeed.X1;
    }

    /// <summary>
    /// Determines whether position is within the bounds of the stand RT.
    /// </summary>
    /// <returns><c>true</c> if the specified position is within the bounds of the stand RT; otherwise, <c>false</c>.</returns>
    /// <param name="position">Position.</param>
    private bool IsWithinBounds(Vector2 position)
    {
        Vector2 size = standRT.rect.size;
        Vector2 pivot = standRT.position;
        bool xBound = position.x > pivot.x - size.x / 2f && position.x < pivot.x + size.x / 2f;
        bool yBound = position.y > pivot.y - size.y / 2f && position.y < pivot.y + size.y / 2f;
        return xBound && yBound;
    }

    /// <summary>
    /// Gets the max stand zoom scale based on its size.
    /// </summary>
    /// <returns>The max zoom.</returns>
    /// <param name="standSize">Stand size.</param>
    private static float GetMaxZoomScale(StandSize standSize)
    {
        switch (standSize)
        {
            case StandSize.X90: return 1.5f;
            case StandSize.X162: return 2.1f;
            default: return 1;
        }
    }

    private void ClampScrollRectPosition()
    {
        Vector2 pos = scrollRect.normalizedPosition;
        pos.x = Mathf.Clamp01(pos.x);
        pos.y = Mathf.Clamp01(pos.y);
        scrollRect.normalizedPosition = pos;
    }

    private float zoomSensitivity = 0.01f;

    /// <summary>
    /// Handles zoom input from the touch system.
    /// </summary>
    private void Update()
    {
        //Disable ScrollRect when we're pinching (i.e. having 2 finger touches)
        scrollRect.enabled = Input.touchCount < 2;

        // Only exactly two touches count as a pinch; three or more touches still disable scrolling
        // but do nothing else.
        if (Input.touchCount == 2)
        {
            //When zooming in, sometimes the position shifts, so we need to clamp it to in bounds
            ClampScrollRectPosition();

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            //If both touches are within the bounds of the stand, start zooming
            if (IsWithinBounds(touchZero.position) && IsWithinBounds(touchOne.position))
            {
                // Find the position in the previous frame of each touch
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame
                float prevTouchDist = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDist = (touchZero.position - touchOne.position).magnitude;

                // Scale factor based on the change in distance and the sensitivity
                float scaleFactor = prevTouchDist - touchDist;
                float stretchTargetValue = standRT.localScale.x - scaleFactor * zoomSensitivity;

                //Clamp it so it can never be smaller than a scale of 1 or bigger than its maximum
                stretchTargetValue = Mathf.Clamp(stretchTargetValue, 1, GetMaxZoomScale(standSize));
                standRT.localScale = new Vector3(stretchTargetValue, stretchTargetValue, stretchTargetValue);
            }
        }
    }
}
