using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip buttonTapClip;

    // Private fields.
    private AudioSource musicAudioSource;
    private AudioSource crowdAudioSource;
    private static AudioManager instance;
    private bool isMute; // True -> no audio.
    private string muteKey = "IsMute"; // Player data key.

    void OnEnable() {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // Needs at least two AudioSource components on this object: the first plays music and
        // button taps, the second crowd audio.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        musicAudioSource = audioSources[0];
        crowdAudioSource = audioSources[1];

        LoadMuteData();
    }

    // Method to access public AudioManager Instance.
    public static AudioManager Instance() {
        return instance;
    }

    public static void PlayButtonSound() {
        if (instance != null) {
            instance.musicAudioSource.PlayOneShot(instance.buttonTapClip);
        }
    }

    public void LoadStadiumAudio() {
        int numStadiumAudio = 2;
        // Integer Range excludes the max, so this picks 1 or 2, matching the numbered clip files.
        int randomIdx = Random.Range(1, numStadiumAudio + 1);
        string filename = "Stadium Audio/Stadium Audio " + randomIdx;
        AudioClip clip = Resources.Load<AudioClip>(filename);
        crowdAudioSource.clip = clip;
    }

    // Only call during game. Not menu (eg paused).
    public void ToggleAudioSources(bool playMusic) {
        // When muted, neither source is started or stopped.
        if (!isMute) {
            if (playMusic) {
                musicAudioSource.Play();
                crowdAudioSource.Stop();
            }
            else {
                musicAudioSource.Stop();
                crowdAudioSource.Play();
            }
        }
    }

    // Used on start. Loads the saved Mute Data for current player,
    // i.e. If the toggle was on for last session.
    private void LoadMuteData() {
        // A missing key reads as 0, so a first session starts unmuted.
        isMute = PlayerPrefs.GetInt(muteKey) == 1;
        ToggleMusic();
    }

    // Save Mute Data, saves the current toggle for next session.
    public void SaveMuteData() {
        int value = (isMute) ? 1 : 0; // Convert bool to int.
        PlayerPrefs.SetInt(muteKey, value);
    }

    // Private method to toggle music on and off.
    private void ToggleMusic() {
        // Only the music source, which also carries button taps, is muted here.
        musicAudioSource.mute = isMute;
    }

    // Public method to toggle music.
    public void ToggleMute() {
        instance.isMute = !instance.isMute;
        ToggleMusic();
    }

    // Getter for isMute.
    public bool IsMute() {
        return instance.isMute;
    }
}
