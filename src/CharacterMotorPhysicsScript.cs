using UnityEngine;

/// <summary>
/// Moves the player's rigidbody from the InputManager bindings, in the player's facing, and jumps
/// from the ground.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CharacterMotorPhysicsScript : MonoBehaviour
{
	public float _speed = 10.0f;
	public float _sprintSpeed = 20.0f;
	public float _maxVelocityChange = 10.0f;
	public float _jumpSpeed = 8.0f;
	/// <summary>How far below the player's collider the ground is looked for.</summary>
	public float _groundDistance = 0.1f;

	/// <summary>Set by a Jumper: the pad owns the velocity until the player lands again.</summary>
	public bool _lockWhileJumper;

	void FixedUpdate()
	{
		bool grounded = IsGrounded();
		if (_lockWhileJumper) {
			if (grounded && rigidbody.velocity.y <= 0) {
				_lockWhileJumper = false;
			}
			return;
		}

		InputManager input = InputManager.Instance;
		Vector3 targetVelocity = new Vector3(Axis("Left", "Right"), 0, Axis("Down", "Up"));
		targetVelocity = transform.rotation * targetVelocity.normalized;
		targetVelocity *= input.GetButton("Sprint") ? _sprintSpeed : _speed;

		// As TryToAccess drives a trooper: each axis changes by at most _maxVelocityChange. The
		// vertical speed is left to gravity and jumps.
		Vector3 velocityChange = (targetVelocity - rigidbody.velocity);
		velocityChange.x = Mathf.Clamp(velocityChange.x, -_maxVelocityChange, _maxVelocityChange);
		velocityChange.z = Mathf.Clamp(velocityChange.z, -_maxVelocityChange, _maxVelocityChange);
		velocityChange.y = 0;
		if (grounded && input.GetButton("Jump")) {
			velocityChange.y = _jumpSpeed - rigidbody.velocity.y;
		}
		rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
	}

	float Axis(string negative, string positive)
	{
		return (InputManager.Instance.GetButton(positive) ? 1 : 0) - (InputManager.Instance.GetButton(negative) ? 1 : 0);
	}

	bool IsGrounded()
	{
		// A short ray down from the centre meets a solid collider that is not the player's own.
		float reach = collider.bounds.size.y * 0.5f + _groundDistance;
		foreach (RaycastHit hit in Physics.RaycastAll(new Ray(transform.position, -Vector3.up), reach)) {
			if (!hit.collider.isTrigger && hit.collider != collider) {
				return true;
			}
		}
		return false;
	}
}
