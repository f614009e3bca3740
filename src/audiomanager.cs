/*
 * Plays the assigned background clip on the given AudioSource when the scene starts.
 */
using UnityEngine;

public class audiomanager : MonoBehaviour
{
    public AudioClip backgroundMusic;
    public AudioSource audioSource;

    void Start()
    {
        audioSource.clip = backgroundMusic;
        audioSource.Play();
    }
}
