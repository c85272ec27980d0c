/*
 * Passes calls to FreezePlayer, UnfreezePlayer and Respawn on to the matching actions so other
 * code can subscribe to them, and destroys its own game object on End. Start adds empty handlers
 * so the actions can be raised even with no subscribers.
 */
using System;
using UnityEngine;

public class DieSfxScript : MonoBehaviour
{
	public Action FreezePlayerEvent;
	public Action UnfreezePlayerEvent;
	public Action RespawnEvent;

	// Use this for initialization
	void Start ()
	{
		FreezePlayerEvent += () => { return; };
		UnfreezePlayerEvent += () => { return; };
		RespawnEvent += () => { return; };
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void FreezePlayer()
	{
		FreezePlayerEvent();
	}

	public void UnfreezePlayer()
	{
		UnfreezePlayerEvent();
	}

	public void Respawn()
	{
		RespawnEvent();
	}

	public void End()
	{
		Destroy(gameObject);
	}
}
