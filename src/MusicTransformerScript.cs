/*
 * On Awake, switches the scene-persistent music manager to this scene's track range and pauses, if
 * a manager exists.
 */
using UnityEngine;

public class MusicTransformerScript : MonoBehaviour 
{
	public int _minTrack;
	public int _maxTrack;
	public int _minTime;
	public int _maxTime;

	void Awake()
	{
		if (MusicManagerScript.Instance != null)
		{
			MusicManagerScript.Instance.ChangeTracks(_minTrack, _maxTrack, _minTime, _maxTime);
		}
	}
}
