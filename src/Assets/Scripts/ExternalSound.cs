/*
 * Once, in Awake, stops and disables the sibling AudioSource when SoundManager.MasterSEVolume is
 * 0.01 or less, and otherwise copies that volume to it.
 */
using UnityEngine;

public class ExternalSound : MonoBehaviour {

    AudioSource audio;

    void Awake()
    {
        audio = GetComponent<AudioSource>();
        if (SoundManager.MasterSEVolume <= 0.01f)
        {
            audio.Stop();
            audio.enabled = false;
        }
        else
        {
            audio.volume = SoundManager.MasterSEVolume;
        }
    }
    
}
