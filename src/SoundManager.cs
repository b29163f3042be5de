/*
 * Holds the effects and music volumes as a single instance; the getters return the stored values
 * unchanged.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance = null;

    public float sfxVolume = 1f;
    public float musicVolume = 1f;

    void Awake()
    {
        Instance = this;
    }

    public float getSfxVolPercent()
    {
        return sfxVolume;
    }

    public float getMusVolPercent()
    {
        return musicVolume;
    }
}
