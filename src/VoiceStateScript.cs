/*
 * Plays random clips from _voices on the required AudioSource at random intervals between Play and
 * Stop, using a named coroutine so Stop can end it by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class VoiceStateScript : MonoBehaviour
{
    public AudioClip[] _voices;

    public float _minTimeToTalk = 1.0f;
    public float _maxTimeToTalk = 5.0f;

    private IEnumerator PlayVoices()
    {
        while (true)
        {
            float timeToWait = 0.0f;

            // Add the remains of the playing voice
            if (this.audio.clip != null)
            {
                // Waiting adds the rest of the current clip, so e.g. 2 seconds left plus the
                // default 1 to 5 gives a gap of 3 to 7 seconds.
                timeToWait += this.audio.clip.length - this.audio.time;
            }

            timeToWait += _minTimeToTalk + Random.value * (_maxTimeToTalk - _minTimeToTalk);

            yield return new WaitForSeconds(timeToWait);

            PlayVoice();
        }
    }

    private void PlayVoice()
    {
        this.audio.clip = _voices[Random.Range(0, _voices.Length)];
        this.audio.Play();
    }

    private void StopVoice()
    {
        this.audio.Stop();
    }

    public void Play()
    {
        StartCoroutine("PlayVoices");
    }

    public void Stop()
    {
        StopCoroutine("PlayVoices");
        StopVoice();
    }
}
