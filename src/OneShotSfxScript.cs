/*
 * Plays one random clip from _sfxs when created. When _forceToKillAtEnd is set, it destroys its
 * object after the clip's length. An empty list destroys the object at once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class OneShotSfxScript : MonoBehaviour 
{
	public AudioClip[] _sfxs;
    public bool _forceToKillAtEnd = true;
	
	private void Awake()
	{
		if (_sfxs.Length != 0)
		{
			// The integer Random.Range excludes its maximum, so three clips give an index of 0, 1
			// or 2.
			audio.clip = _sfxs[Random.Range(0, _sfxs.Length)];
			audio.Play();
			
            if (_forceToKillAtEnd)
            {
                StartCoroutine("DestroySfx");
            }
		}
		else
		{
			Destroy(gameObject);
		}
	}

	IEnumerator DestroySfx()
	{
		yield return new WaitForSeconds(audio.clip.length);
		if (gameObject != null)
			Destroy(gameObject);
	}

    void OnDestroy()
    {
        StopCoroutine("DestroySfx");
    }
}
