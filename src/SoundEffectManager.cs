using UnityEngine;

/// <summary>
/// Plays the level's one-shot sound effects at a point in the world.
/// </summary>
public class SoundEffectManager : MonoBehaviour
{
    public AudioClip chainsawOneShot;
    public AudioClip punch;

    public static SoundEffectManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlayClip(AudioClip clip, Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position);
    }
}
