/*
 * Removes its game object at start when running in the web player or the editor.
 */
using UnityEngine;

public class DestroyInWebPlayer : MonoBehaviour
{
	void Start()
	{
		if (Application.isWebPlayer || Application.isEditor) {
			Destroy(gameObject);
		}
	}
}
