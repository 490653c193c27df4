/*
 * Groups one AudioClip and its Audio object with the play, pause and stop buttons, volume slider
 * and pause-status text.
 */
using UnityEngine.UI;
using UnityEngine;
using EazyTools.SoundManager;

/// <summary>
/// Serializable so Unity can show and store these fields in the inspector.
/// </summary>
[System.Serializable]
public struct EazySoundDemoAudioControls
{
    public AudioClip audioclip;
    public Audio audio;
    public Button playButton;
    public Button pauseButton;
    public Button stopButton;
    public Slider volumeSlider;
    public Text pausedStatusTxt;
}
