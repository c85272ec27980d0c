/*
 * Destroys its game object _seconds after Start through a coroutine, and OnDestroy stops that
 * coroutine if the object goes away sooner.
 */
using UnityEngine;
using System.Collections;

public class DestroyInSecondsScript : MonoBehaviour
{
	public float _seconds = 1.0f;

	void Start ()
	{
		StartCoroutine("ToDestroy");
	}

	IEnumerator ToDestroy()
	{
		yield return new WaitForSeconds(_seconds);
		
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		StopCoroutine("ToDestroy");
	}
}
