using UnityEngine;
using System.Collections;

/// <summary>
/// The attack of an enemy: when the player touches its trigger while this is enabled, the player
/// is pushed away, Burst is raised, and ResetBurst follows after _resetDelay seconds.
/// </summary>
public class BurstScript : MonoBehaviour
{
	public System.Action Burst;
	public System.Action ResetBurst;

	public float _burstForce = 20.0f;
	public float _resetDelay = 2.0f;

	private void Awake()
	{
		Burst += () => {};
		ResetBurst += () => {};
	}

	protected virtual void OnTriggerEnter(Collider col)
	{
		// Trigger messages reach disabled scripts too, and a stunned enemy does not burst.
		if (enabled && col.GetComponent<CharacterMotorPhysicsScript>() != null) {
			BurstOn(col);
		}
	}

	protected void BurstOn(Collider player)
	{
		Vector3 away = (player.transform.position - transform.position).normalized;
		player.rigidbody.AddForce(away * _burstForce, ForceMode.VelocityChange);
		Burst();
		StartCoroutine("WaitForReset");
	}

	IEnumerator WaitForReset()
	{
		yield return new WaitForSeconds(_resetDelay);
		ResetBurst();
	}
}
