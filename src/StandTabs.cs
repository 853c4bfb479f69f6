/*
 * Two tab buttons switch the editor between stand sizes: a tap recolours the tabs to highlight the
 * chosen one, then has the stand editor load that stand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StandTabs : MonoBehaviour
{
    public StandEditor standEditor;

    public List<Button> standTabButtons;

    public Sprite tabLeftSprite;
    public Sprite tabRightSprite;

    // Use this for initialization
    public void Init(StandSize standSize)
    {
        // The enum's integer value is matched against tab positions, so StandSize value 0 lights
        // tab 0 and value 1 lights tab 1.
        int ss = (int)standSize;

        standTabButtons[0].image.sprite = tabLeftSprite;
        standTabButtons[0].image.color = GetTabColor((ss == 0));

        standTabButtons[1].image.sprite = tabRightSprite;
        standTabButtons[1].image.color = GetTabColor((ss == 1));
    }

    public Color GetTabColor(bool isSelected)
    {
        if (isSelected)
        {
            return new Color(0, 66f / 255f, 220f / 255f);
        }

        return ColorDataManager.WHITE;
    }

    /// <summary>
    /// Handles when a stand tab button is tapped.
    /// </summary>
    /// <param name="standIndex">Stand index.</param>
    public void StandTabButtonTapped(int standIndex)
    {
        if (TutorialManager.IsButtonDisabled())
        {
            return;
        }

        AudioManager.PlayButtonSound();

        // The tab index is cast straight to StandSize, so button order must follow the enum's
        // order.
        StandSize standSize = (StandSize)standIndex;
        Init(standSize);
        standEditor.LoadStand(standSize, true);
    }
}
