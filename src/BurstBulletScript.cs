using UnityEngine;

/// <summary>
/// A turret's bullet: it bursts on the player as an enemy does and goes, and goes on hitting
/// anything else solid.
/// </summary>
public class BurstBulletScript : BurstScript
{
	protected override void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<CharacterMotorPhysicsScript>() != null) {
			BurstOn(col);
			Destroy(gameObject);
		}
		else if (!col.isTrigger) {
			Destroy(gameObject);
		}
	}
}
