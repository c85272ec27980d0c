/*
 * Spawns the assigned effect object at this transform whenever the sibling SwitchableScript raises
 * SwitchOff.
 */
using UnityEngine;

[RequireComponent(typeof(SwitchableScript))]
public class DesactivateFeedbackScript : MonoBehaviour
{
	public GameObject _desactivateSfx;

	void Start()
	{
		if (_desactivateSfx != null) {
			GetComponent<SwitchableScript>().SwitchOff += delegate {
				Instantiate (_desactivateSfx, transform.position, transform.rotation);
			};
		}
	}
}
