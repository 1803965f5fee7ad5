/*
 * Wraps one AudioSource, taken from the object or added to it, that plays a horn clip either
 * looped until stopped or for a fixed time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horn : MonoBehaviour
{
    public AudioClip defaultHorn;
    private AudioSource source;

    public bool IsPlaying
    {
        get { return source && source.isPlaying; }
    }

    private void OnEnable()
    {
        // Each enable restores defaultHorn, so a clip set by SetCustomHorn lasts only until the
        // next re-enable.
        source = GetComponent<AudioSource>();
        if (!source)
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        

        source.clip = defaultHorn;
        source.loop = false;
        source.playOnAwake = false;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void PlayHorn()
    {
        source.loop = true;
        source.Play();
    }

    public void StopHorn()
    {
        source.loop = false;
        source.Stop();
    }

    public void PlaySingleHorn(float time=1f)
    {
        // Overlapping calls each stop the horn at their own end time, so an earlier call can cut a
        // later one short.
        StartCoroutine(PlayHornCoroutine(time));
    }

    public void SetCustomHorn(AudioClip clip)
    {
        source.clip = clip;
    }

    public void Reset()
    {
        source.clip = defaultHorn;
    }

    private IEnumerator PlayHornCoroutine(float time)
    {
        yield return null;
        PlayHorn();
        yield return new WaitForSeconds(time);
        StopHorn();
    }
}
