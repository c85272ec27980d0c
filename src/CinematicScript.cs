/*
 * Draws a full-screen texture in a flash color that fades in and out over _time4Flash seconds, or
 * holds it solid while _forceFlash is set. WhiteFlash and BlackFlash start short flashes. When
 * _muteMusic is set, music is muted from Awake and unmuted by BlackFlash. Start places _flashTime
 * halfway through a five-second white flash, so the scene opens at full white and fades out over
 * 2.5 s.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class CinematicScript : MonoBehaviour
{
	public AnimationClip _animation;
	public GameObject[] _texts;
	public float _time4text;
	public GameObject _player;
	public Camera _cam;
	private float _flashTime;
	public float _time4Flash;
	public Texture2D _fadeTexture;
	public Color _flashColor = Color.black;
	private Rect _screenRect;
	public bool _forceFlash;
	public bool _muteMusic;

	void Awake()
	{
		_player = (FindObjectOfType (typeof(PlayerControllerScript)) as PlayerControllerScript).gameObject;
		_cam = _player.GetComponentInChildren<Camera>();
		_screenRect = new Rect(0,0,Screen.width,Screen.height);
		if (MusicManagerScript.Instance != null && _muteMusic) {
			MusicManagerScript.Instance.audio.mute = true;
		}
	}

	void Start ()
	{
		_flashColor = Color.white;
		_time4Flash = 5.0f;
		_flashTime = Time.time-2.5f;
	}
	
	void Update ()
	{
	
	}

	public void StartCinematic()
	{
	}

	void OnGUI()
	{
		if(_forceFlash)
		{
			GUI.color = _flashColor;
			GUI.DrawTexture(_screenRect, _fadeTexture);
		}
		else if(Time.time - _flashTime < _time4Flash)
		{
			Color screenColor = _flashColor;
			// Alpha follows half a sine wave: 0 at the start, 1 at the midpoint and 0 at
			// _time4Flash, so a 0.5 s flash peaks at 0.25 s.
			screenColor.a = Mathf.Sin((Time.time - _flashTime)*(1/_time4Flash*Mathf.PI));
			GUI.color = screenColor;
			GUI.DrawTexture(_screenRect, _fadeTexture);
		}
	}

	public void WhiteFlash()
	{
		_flashTime = Time.time;
		_flashColor = Color.white;
		_time4Flash = 0.5f;
	}
	
	public void BlackFlash()
	{
		_flashTime = Time.time;
		_flashColor = Color.black;
		_time4Flash = 0.5f;
		if (MusicManagerScript.Instance != null && _muteMusic) {
			MusicManagerScript.Instance.audio.mute = false;
		}
	}
	
	public void Flash()
	{
		_flashTime = Time.time;
	}
	
	public void PlaySound()
	{
	}
	
	public void ShowText()
	{
	}
	
	public void Stop()
	{
	}

	
}
