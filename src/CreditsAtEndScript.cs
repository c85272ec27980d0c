/*
 * Activates the assigned next menu and all its children when GoNext is called.
 */
using UnityEngine;

public class CreditsAtEndScript : MonoBehaviour
{
	public GameObject _nextMenu;

	public void GoNext()
	{
		_nextMenu.SetActiveRecursively(true);
	}
}
