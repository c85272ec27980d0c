/*
 * Tracks the trigger volume the player body last entered and respawns objects there. When a
 * collider with a CharacterMotorPhysicsScript enters, the teleport animation and sounds play. Only
 * when this checkpoint is not already the last one does it move the shared laser, start its own
 * emitters, stop the previous checkpoint's emitters and become the static last checkpoint.
 * SpawnAtLastCheckpoint later reads that static to place the respawned object.
 */
using UnityEngine;

public class CheckPointScript : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and null until the player enters any checkpoint, so until then
	/// SpawnAtLastCheckpoint does nothing.
	/// </summary>
	private static CheckPointScript _lastCheckPoint;
	public GameObject _respawnBase;
	public GameObject _emmiters;
	public AudioSource _openSfx;
	public AudioSource _closeSfx;
	public AudioSource _activeSfx;
	public GameObject _laserTarget;
	private GameObject _laser;

	private void Awake()
	{
		// Found by name, so all checkpoints move the same laser object; if none is found,
		// PlaceLaser does nothing.
		_laser = GameObject.Find("LaserBase");
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<CharacterMotorPhysicsScript>()) {
			if (_respawnBase != null) {
				_respawnBase.animation.Play("on_teleport");
			}
			// Re-entering the current checkpoint skips the laser and emitters but still plays the
			// sounds below.
			if (_lastCheckPoint == null || _lastCheckPoint != this) {
				PlaceLaser();
				StartEmmiter();
				if (_lastCheckPoint != null) {
					_lastCheckPoint.StopEmmiter();
				}
				_lastCheckPoint = this;
			}
			if (_openSfx != null) {
				_openSfx.Play();
			}
			if (_activeSfx != null) {
				_activeSfx.Play(30870);
			}
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.GetComponent<CharacterMotorPhysicsScript>()) {
			if (_respawnBase) {
				_respawnBase.animation.Play("off_teleport");
			}
			if (_closeSfx != null) {
				_closeSfx.Play();
			}
			if (_activeSfx != null) {
				_activeSfx.Stop();
			}
		}
	}

	private void StartEmmiter()
	{
		if (_emmiters != null) {
			_emmiters.animation.Play();
			ParticleSystem ps = _emmiters.GetComponentInChildren<ParticleSystem>();
			if (ps != null && !ps.isPlaying) {
				ps.Play();
			}
		}
	}

	private void StopEmmiter()
	{
		if (_emmiters != null) {
			_emmiters.animation.Stop();
			ParticleSystem ps = _emmiters.GetComponentInChildren<ParticleSystem>();
			if (ps != null && ps.isPlaying) {
				ps.Stop();
			}
		}
	}

	private void PlaceLaser()
	{
		if (_laser != null) {
			if (_laserTarget != null) {
				// With a target the laser only ever moves up; if it is already at or above the
				// target height, no clip is built.
				if (_laser.transform.position.y < _laserTarget.transform.position.y) {
					var keyframes = new Keyframe[2];
					keyframes[0] = new Keyframe(0.0f, _laser.transform.localPosition.y);
					// The curve goes from the laser's local height at 0 s to the target's height
					// in the laser's own frame at 2 s.
					keyframes[1] = new Keyframe(2.0f, _laser.transform.worldToLocalMatrix.MultiplyPoint3x4(_laserTarget.transform.position).y);
					var newCurve = new AnimationCurve(keyframes);
					var newClip = new AnimationClip();
					newClip.SetCurve("Game-obj_laser", typeof(Transform), "localPosition.y", newCurve);
					if (_laser.animation == null) {
						_laser.AddComponent(typeof(Animation));
					}
					_laser.animation.AddClip(newClip, "translation");
					_laser.animation.Play("translation");
				}
			}
			else {
				var keyframes = new Keyframe[2];
				keyframes[0] = new Keyframe(0.0f, _laser.transform.localPosition.y);
				// Without a target, the end point is 10 units below this checkpoint's height in
				// the laser's frame.
				keyframes[1] = new Keyframe(2.0f, _laser.transform.worldToLocalMatrix.MultiplyPoint3x4(transform.position).y - 10);
				var newCurve = new AnimationCurve(keyframes);
				var newClip = new AnimationClip();
				newClip.SetCurve("Game-obj_laser", typeof(Transform), "localPosition.y", newCurve);
				if (_laser.animation == null) {
					_laser.AddComponent(typeof(Animation));
				}
				_laser.animation.AddClip(newClip, "translation");
				_laser.animation.Play("translation");
			}
			_laser.audio.Play();
		}
	}

	public static void SpawnAtLastCheckpoint(GameObject obj)
	{
		if (_lastCheckPoint != null) {
			obj.transform.position = _lastCheckPoint.transform.position;
			obj.transform.rotation = _lastCheckPoint.transform.rotation;
			// Velocities are cleared only on non-kinematic bodies; obj must have a Rigidbody.
			if (!obj.rigidbody.isKinematic) {
				obj.rigidbody.angularVelocity = Vector3.zero;
				obj.rigidbody.velocity = Vector3.zero;
			}
		}
	}
}
