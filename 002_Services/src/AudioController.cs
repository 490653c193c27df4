/*
 * Serves every screen through instance as the one long-lived audio object. Effects go through
 * _soundSource with PlayOneShot, so several can overlap, and the sound toggle is checked as each
 * one starts. Music goes through _musicSource one clip at a time, always looping, and only its
 * mute follows the music toggle. Each named method picks a clip set in the Inspector and hands it
 * to PlaySound or PlayMusic; level music takes its clip from the caller instead.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds through one source and its music through another. Sounds are skipped
/// while the sound toggle is off; music keeps running muted while the music toggle is off.
/// </summary>
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Null until the first Awake; a later duplicate never replaces it.
    /// </summary>
    public static AudioController instance { get; private set; }

    [SerializeField] private AudioSource _soundSource;
    [SerializeField] private AudioSource _musicSource;

    [Header("Sounds")]
    [SerializeField] private AudioClip _buttonClick;
    [SerializeField] private AudioClip _pageSwoosh;
    [SerializeField] private AudioClip _dialogueClosed;
    [SerializeField] private AudioClip _sliderTick;
    [SerializeField] private AudioClip _purchaseTime;
    [SerializeField] private AudioClip _purchaseLevel;
    [SerializeField] private AudioClip _purchaseCoins;
    [SerializeField] private AudioClip _upgradePurchased;
    [SerializeField] private AudioClip _chestOpen;
    [SerializeField] private AudioClip _chestItemCollected;
    [SerializeField] private AudioClip _coin;
    [SerializeField] private AudioClip _go;
    [SerializeField] private AudioClip _headFlip;
    [SerializeField] private AudioClip _neckCrack;
    [SerializeField] private AudioClip _driverDown;
    [SerializeField] private AudioClip _outOfFuel;

    [Header("Music")]
    [SerializeField] private AudioClip _mainMenuMusic;
    [SerializeField] private AudioClip _gameOverLoop;

    private void Awake()
    {
        // The first one lives across scenes; a scene's own copy removes itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The toggle is read on each call, so a settings change applies to the next effect, and
    /// effects already playing are not cut off.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (GamePreferences.Instance.GetSoundToggle())
        {
            _soundSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Applies the stored music toggle to the running music.
    /// </summary>
    public void UpdateMusicVolume()
    {
        // Call this after the music toggle changes. Because it only mutes, the track keeps its
        // position and becomes audible again where it is.
        _musicSource.mute = !GamePreferences.Instance.GetMusicToggle();
    }

    private void PlayMusic(AudioClip clip)
    {
        // Mute is applied before Play, so a new track never sounds briefly while music is off.
        UpdateMusicVolume();
        _musicSource.clip = clip;
        _musicSource.loop = true;
        // Play starts the clip from its beginning, even when the same clip was already playing.
        _musicSource.Play();
    }

    public void PlayButtonClick() { PlaySound(_buttonClick); }

    public void PlayPageSwoosh() { PlaySound(_pageSwoosh); }

    public void PlayDialogueClosed() { PlaySound(_dialogueClosed); }

    public void PlaySliderTick() { PlaySound(_sliderTick); }

    public void PurchaseTime() { PlaySound(_purchaseTime); }

    public void PlayPurchaseLevel() { PlaySound(_purchaseLevel); }

    public void PlayPurchaseCoins() { PlaySound(_purchaseCoins); }

    public void PlayUpgradePurchased() { PlaySound(_upgradePurchased); }

    public void PlayChestOpen() { PlaySound(_chestOpen); }

    public void PlayChestItemCollected() { PlaySound(_chestItemCollected); }

    public void PlayCoinSound() { PlaySound(_coin); }

    public void PlayGo() { PlaySound(_go); }

    public void PlayHeadFlip() { PlaySound(_headFlip); }

    public void PlayNeckCrack() { PlaySound(_neckCrack); }

    public void PlayDriverDown() { PlaySound(_driverDown); }

    public void PlayOutOfFuel() { PlaySound(_outOfFuel); }

    public void PlayMainMenuMusic() { PlayMusic(_mainMenuMusic); }

    public void PlayLevelPreloop(AudioClip clip) { PlayMusic(clip); }

    /// <summary>
    /// Stops whatever music is on, not only a preloop.
    /// </summary>
    public void StopLevelPreloop() { _musicSource.Stop(); }

    public void PlayLevelMusic(AudioClip clip) { PlayMusic(clip); }

    public void PlayGameOverLoop() { PlayMusic(_gameOverLoop); }

    /// <summary>
    /// The level's music ends with the run.
    /// </summary>
    public void OnLevelGameOver() { _musicSource.Stop(); }
}
