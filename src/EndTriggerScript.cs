/*
 * When any collider enters, its local position and rotation are reset, the end animation and sound
 * start, the laser is destroyed, music is muted and the level time is stored in _finalTime. After
 * the clip's length, the music is unmuted, the cursor is freed and EndScene loads.
 */
using UnityEngine;
using System.Collections;

public class EndTriggerScript : MonoBehaviour
{
	public Animation _animEnd;
	public GameObject _laser;
	public static float _finalTime;

	void OnTriggerEnter(Collider col)
	{
		col.transform.localPosition = Vector3.zero;
		col.transform.localRotation = Quaternion.Euler (Vector3.forward);
		_animEnd.Play();
		audio.Play();
		Destroy(_laser);
		if (MusicManagerScript.Instance != null) {
			MusicManagerScript.Instance.audio.mute = true;
		}
		_finalTime = Time.timeSinceLevelLoad;
		StartCoroutine(WaitForAnimationEnd());
	}

	IEnumerator WaitForAnimationEnd()
	{
		yield return new WaitForSeconds (_animEnd.clip.length);
		if (MusicManagerScript.Instance != null) {
			MusicManagerScript.Instance.audio.mute = false;
		}
		Screen.showCursor = true;
		Screen.lockCursor = false;
		Application.LoadLevel("EndScene");
	}
}
