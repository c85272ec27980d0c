using UnityEngine;
using System.Collections;

public class MusicManagerScript : MonoBehaviour 
{
	public AudioClip[] _musics;
	public float _minTimeBeforeMusic;
	public float _maxTimeBeforeMusic;
	public int _minTrack;
	public int _maxTrack;

	// Singleton instance
	private static MusicManagerScript _instance;
	
	public static MusicManagerScript Instance
	{
		get { return _instance;}
	}


	void Awake()
	{
		// _instance is the manager kept from an earlier scene, if any. A duplicate loaded with a
		// later scene destroys itself, so the music keeps playing across scenes.
		if (_instance != null && _instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}
	
	void Start () 
	{
        // The Random.Range int form excludes the upper bound, hence +1. Example: tracks 2..4 give
        // 2, 3 or 4. _maxTrack must be below _musics.Length.
        audio.clip = _musics[Random.Range(_minTrack, _maxTrack + 1)];
        audio.Play();
        // Started once the clip is set, since its first wait reads the clip's length.
        StartCoroutine("PlayMusic");
	}

    IEnumerator PlayMusic()
    {
        while (true)
        {
            // Waits one clip's length. If the clip loops, it waits again without a pause.
            yield return new WaitForSeconds(audio.clip.length);

            if (!audio.loop)
            {
                // A pause picked evenly from min to max, e.g. min 5, max 15, value 0.3 gives 8
                // seconds.
                float nextTime = _minTimeBeforeMusic + Random.value * (_maxTimeBeforeMusic - _minTimeBeforeMusic);
                yield return new WaitForSeconds(nextTime);

                if (_musics.Length > 0)
                    audio.clip = _musics[Random.Range(_minTrack, _maxTrack + 1)];
                audio.Play();
            }
        }
    }

    void OnDestroy()
    {
        StopCoroutine("PlayMusic");
    }
	
    public void ChangeTracks(int minTrack, int maxTrack, int minTime, int maxTime)
    {
        _minTrack = minTrack;
        _maxTrack = maxTrack;
        _minTimeBeforeMusic = minTime;
        _maxTimeBeforeMusic = maxTime;

        // Loops when there is a single track or no pause between tracks.
        audio.loop = (_minTrack == _maxTrack) || _maxTimeBeforeMusic == 0;

        // Restarted so the wait matches the new clip and does not switch in the middle of the
        // track.
        StopCoroutine("PlayMusic");
        audio.Stop();
        audio.clip = _musics[Random.Range(_minTrack, _maxTrack + 1)];
        audio.Play();
        StartCoroutine("PlayMusic");
    }
}
