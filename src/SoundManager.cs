/*
 * Plays a random clip from the list without stopping, waiting for the previous clip's length plus
 * a fixed gap before each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private float lengthClips;
    public float timeBetweenClips;

    public List<AudioClip> clips = new List<AudioClip>();

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(RandomFonSound());
    }

    IEnumerator RandomFonSound()
    {
        while (true)
        {
            // lengthClips starts at 0, so the first clip plays after timeBetweenClips alone. The
            // length is stored even when SFXManager is absent, so the timing stays the same.
            yield return new WaitForSeconds(lengthClips + timeBetweenClips);
            int randIndex = UnityEngine.Random.Range(0, clips.Count);
            lengthClips = clips[randIndex].length;
            if (SFXManager.Instance != null)
                SFXManager.Instance.PlaySound(clips[randIndex], 1f);
        }
    }
}
