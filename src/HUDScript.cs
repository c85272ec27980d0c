/*
 * Keeps a heads-up display current: each frame it copies the weapon's ammo count and the level's
 * elapsed time into text meshes, and each GUI pass draws the current aiming texture centred on
 * screen, which IronSight swaps between crosshair and iron sight.
 */
using UnityEngine;


public class HUDScript : MonoBehaviour {


	public Texture2D _crossHair;
	public Vector2 _crossHairSize;
	public Texture2D _ironSight;
	public Vector2 _ironSightSize;

	private Texture2D _currentTexture;
	private Vector2 _currentSize;

	public TextMesh _ammoCount;
	private WeaponScript _weapon;
	public TextMesh _timeHud;

	public bool _visible = true;

	// Use this for initialization
	void Awake() {
		_currentTexture = _crossHair;
		_currentSize = _crossHairSize;
		// The weapon is looked up only here, so ammo text needs a WeaponScript present at startup.
		_weapon = FindObjectOfType(typeof(WeaponScript)) as WeaponScript;
	}

	// Update is called once per frame
	void Update() {
		if (_weapon != null && _ammoCount != null) {
			_ammoCount.text = "" + _weapon.Ammos;
		}
		if (_timeHud) {
			_timeHud.text = TimeToString(Time.timeSinceLevelLoad);
		}
	}

	string TimeToString(float time) {
		// Worked example: 3725 seconds gives hours 1, minutes 62-60=2, seconds 3725-3720=5, shown
		// as "01:02:05".
		int hours = (int)time / 3600;
		int minutes = ((int)time / 60) - (hours * 60);
		int seconds = (int)time - ( (hours * 3600) + (minutes * 60) );
		return (hours < 10 ? "0" : "") + hours + (minutes < 10 ? ":0" : ":") + minutes + (seconds < 10 ? ":0" : ":") + seconds;
	}

	void OnGUI() {
		if (_visible) {
			//Draw the cross hair at the center of the screen
			GUI.DrawTexture (new Rect (
				Screen.width * 0.5f - _currentSize.x * 0.5f,
				Screen.height * 0.5f - _currentSize.y * 0.5f,
				_currentSize.x, _currentSize.y), _currentTexture);
		}
	}

	//Ironsight
	public void IronSight(bool iron) {
		// Texture and size change together, and OnGUI draws the new pair on its next pass.
		if (iron) {
			_currentSize = _ironSightSize;
			_currentTexture = _ironSight;
		} else {
			_currentSize = _crossHairSize;
			_currentTexture = _crossHair;
		}
	}
}
