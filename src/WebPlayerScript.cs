/*
 * Destroys its object outside the web player and editor; otherwise draws a mouse-recovery hint
 * near the screen bottom.
 */
using UnityEngine;

public class WebPlayerScript : MonoBehaviour {
	
	//! Instance unique
	WebPlayerScript _instance = null;	
	public GUIStyle style;
	
	
	// Use this for initialization
	void Start () {
	
		if(_instance == null && (Application.isWebPlayer || Application.isEditor))
		{
			
		}
		else
		{
			Object.Destroy(gameObject);
		}
	}
	
	void OnGUI()
	{
		// The label sits 40 pixels above the bottom and is 24 high, so on a 600-pixel screen it
		// spans y 560 to 584.
		GUI.Label(new Rect (0,Screen.height - 40,Screen.width,24), "During the game press escape to recover the mouse",style);
		
	}
}
