/*
 * Holds the coin, button and music sources for other scripts through Instance, which Awake sets;
 * the sound toggle mutes the coin and button sources, and the music toggle mutes only the music
 * source.
 */
using UnityEngine;
/// <summary>
/// The game's sounds and music.
/// </summary>
public class SoundManager : MonoBehaviour {
    public static SoundManager Instance;
    public AudioSource coinSound;
    public AudioSource buttonSound;
    public AudioSource music;
    void Awake() {
        Instance = this;
    }
    public void PlayCoinSound() {
        coinSound.Play();
    }
    public void PlayButtonSound() {
        buttonSound.Play();
    }
    public void SetOnSound(bool on) {
        coinSound.mute = !on;
        buttonSound.mute = !on;
    }
    public void SetOnMusic(bool on) {
        music.mute = !on;
    }
}
