/*
 * Keeps the last MusicManager to wake as a static instance so any code can switch tracks by clip
 * name; "Stop" stops the source, and a name matching no track leaves the current music as it is.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] tracks;

    void Awake()
    {
        instance = this;
    }

    public static void SwitchToMusic(string music)
    {
        if (music == "Stop")
        {
            instance.audioSource.Stop();
            return;
        }

        foreach (AudioClip track in instance.tracks)
        {
            if (track.name == music)
            {
                instance.audioSource.clip = track;
                instance.audioSource.Play();
            }
        }
    }
}
