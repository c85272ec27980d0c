using UnityEngine;

/// <summary>
/// The player's controls (Fire, IronSight, QuickRestart) and its death: PreKill spawns the die
/// effect, whose clip events freeze the player, respawn it on the last checkpoint and release it.
/// </summary>
[RequireComponent(typeof(CharacterMotorPhysicsScript))]
public class PlayerControllerScript : MonoBehaviour
{
	public GameObject _dieSfx;

	private WeaponScript _weapon;
	private CharacterMotorPhysicsScript _motor;
	private DieSfxScript _dying;

	void Awake()
	{
		_weapon = GetComponent<WeaponScript>();
		_motor = GetComponent<CharacterMotorPhysicsScript>();
	}

	void Start()
	{
		GlobalScript.Instance.lockCursor(true);
	}

	void Update()
	{
		// A frozen player's motor is off, and so are its controls.
		if (!_motor.enabled) {
			return;
		}
		if (InputManager.Instance.GetButtonDown("Fire")) {
			_weapon.Shoot();
		}
		if (InputManager.Instance.GetButtonDown("IronSight")) {
			_weapon.IronSight();
		}
		if (InputManager.Instance.GetButtonDown("QuickRestart")) {
			PreKill();
		}
	}

	public void PreKill()
	{
		// The die effect goes at its clip's end; until then a new death does nothing.
		if (_dying != null) {
			return;
		}
		GameObject sfx = Instantiate(_dieSfx, transform.position, transform.rotation) as GameObject;
		_dying = sfx.GetComponent<DieSfxScript>();
		_dying.FreezePlayerEvent += () => Freeze(true);
		_dying.RespawnEvent += () => CheckPointScript.SpawnAtLastCheckpoint(gameObject);
		_dying.UnfreezePlayerEvent += () => Freeze(false);
	}

	private void Freeze(bool state)
	{
		_motor.enabled = !state;
		rigidbody.velocity = Vector3.zero;
	}
}
