/*
 * Activates its own GameObject on Show; the update button calls MainMenu.OpenAppPageOnAppStore,
 * and the back button plays a sound, then loads the MainMenu scene.
 */
using UnityEngine;

public class UpdatePopUp : MonoBehaviour {

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void UpdateButton()
    {
        MainMenu.OpenAppPageOnAppStore();
    }

    public void BackButton()
    {
        AudioManager.PlayButtonSound();
        Scenes.LoadScene(Scenes.MainMenu);
    }
}
