/*
 * Keeps one persistent audio object across scenes. It gives each entry in sounds its own
 * AudioSource with that entry's settings, starts the entry named "Theme" on Start, and plays other
 * entries when asked for them by name.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{
    public Sounds[] sounds;
    public static AudioManager instance;

    
    private void Awake()
    {
       
        // A later duplicate destroys itself and returns before it adds any sources.
        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        foreach (Sounds s in sounds)
        {
            s.source= gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
       
    }
    private void Start()
    {
        Play("Theme");
    }
    public void Play (string name)
    {
        Sounds s = Array.Find(sounds, sound => sound.name == name);
        s.source.Play();
    }
}
