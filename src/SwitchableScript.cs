using UnityEngine;
using System.Collections;

/// <summary>
/// A machine that a shot switches off. Its state is its enabled flag; switched off with a duration
/// above 0, it comes back on by itself after that many seconds.
/// </summary>
public class SwitchableScript : MonoBehaviour
{
	public System.Action SwitchOn;
	public System.Action SwitchOff;

	public float _switchDuration;

	private void Awake()
	{
		// Empty handlers, so raising the events never hits a null delegate.
		SwitchOn += () => {};
		SwitchOff += () => {};
	}

	public void Switch()
	{
		if (enabled) {
			enabled = false;
			SwitchOff();
			if (_switchDuration > 0) {
				// A disabled behaviour's coroutines go on, so the switch comes back by itself.
				StartCoroutine("SwitchBackOn");
			}
		}
		else {
			StopCoroutine("SwitchBackOn");
			TurnOn();
		}
	}

	IEnumerator SwitchBackOn()
	{
		yield return new WaitForSeconds(_switchDuration);
		TurnOn();
	}

	private void TurnOn()
	{
		enabled = true;
		SwitchOn();
	}
}
