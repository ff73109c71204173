/*
 * Plays named clips through one AudioSource and keeps a single static instance, destroying later
 * copies.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    public static SoundManager Instance { get { return _instance; } }
    public AudioClip[] clips;
    private AudioSource audioSource;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
        audioSource = GetComponent<AudioSource>();
    }
    public void PlaySound(string name)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            // Every clip whose name matches is played, so duplicate names play together; an
            // unknown name plays nothing.
            if(clips[i].name == name)
            {
                audioSource.PlayOneShot(clips[i]);
            }
        }
    }
}
