/*
 * Serializable settings for one sound: the clip, volume, pitch and loop flag, plus an AudioSource
 * hidden from the inspector.
 */
using UnityEngine.Audio;
using UnityEngine;
using System;

[Serializable]
public class Sounds
{
    public string name;
    public AudioClip clip;
    
    [Range(0f, 10f)]
    public float volume;
    [Range(.1f, 3f)]
    public float pitch;

    public bool loop;

    [HideInInspector]
    public AudioSource source;

}
