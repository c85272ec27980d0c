/*
 * Hides every child mesh renderer when this object rises 90 or more units above the player and
 * shows them again when it drops back below 90. It acts only on the frame where that height
 * difference crosses 90, using the value stored from the previous frame.
 */
using UnityEngine;

public class DesactivateScript : MonoBehaviour
{
	private PlayerControllerScript _player;
	private float _lastDistance;

	void Start ()
	{
		_player = (FindObjectOfType (typeof(PlayerControllerScript)) as PlayerControllerScript);
	}

	void Update ()
	{
		if (_player != null) {
			float y = transform.position.y - _player.transform.position.y;


			if (_lastDistance < 90 && y >= 90) {
				MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in meshes) {
					mesh.enabled = false;
				}
			}
			else if (_lastDistance >= 90 && y < 90) {
				MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in meshes) {
					mesh.enabled = true;
				}
			}

			_lastDistance = y;
		}
	}
}
