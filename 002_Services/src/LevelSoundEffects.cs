using UnityEngine;

/// <summary>
/// The current level's music: a loop before the start and the main loop while driving.
/// </summary>
public class LevelSoundEffects : MonoBehaviour
{
    public static LevelSoundEffects instance { get; private set; }

    public AudioClip prefaceLoop;
    public AudioClip mainLoop;

    private void Awake()
    {
        instance = this;
    }
}
