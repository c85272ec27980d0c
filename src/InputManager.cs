/*
 * Binds named actions to keys loaded from PlayerPrefs with defaults, and answers key queries
 * through Unity's Input. One lazily created shared instance holds the map, and rebinding writes
 * back to PlayerPrefs so the next construction loads it.
 */
using UnityEngine;

using System.Collections.Generic;

public class InputManager {
	private static InputManager _instance;
	private Dictionary<string, KeyCode> _buttonsMap;
	
	public InputManager() {
		_buttonsMap = new Dictionary<string, KeyCode>();
		
		// Each key is read under the action's own name, falling back to the default when nothing
		// was saved.
		_buttonsMap.Add("Left", (KeyCode)PlayerPrefs.GetInt("Left", (int)KeyCode.A));
		_buttonsMap.Add("Right", (KeyCode)PlayerPrefs.GetInt("Right", (int)KeyCode.D));
		_buttonsMap.Add("Up", (KeyCode)PlayerPrefs.GetInt("Up", (int)KeyCode.W));
		_buttonsMap.Add("Down", (KeyCode)PlayerPrefs.GetInt("Down", (int)KeyCode.S));
		_buttonsMap.Add("Fire", (KeyCode)PlayerPrefs.GetInt("Fire", (int)KeyCode.Mouse0));
		_buttonsMap.Add("IronSight", (KeyCode)PlayerPrefs.GetInt("IronSight", (int)KeyCode.Mouse1));
		_buttonsMap.Add("Jump", (KeyCode)PlayerPrefs.GetInt("Jump", (int)KeyCode.Space));
		_buttonsMap.Add("Sprint", (KeyCode)PlayerPrefs.GetInt("Sprint", (int)KeyCode.LeftShift));
		_buttonsMap.Add("QuickRestart", (KeyCode)PlayerPrefs.GetInt("QuickRestart", (int)KeyCode.R));
	}
	
	public static InputManager Instance {
		get {
			if (_instance == null) {
				_instance = new InputManager();
			}
			
			return _instance;
		}
	}
	
	public Dictionary<string, KeyCode> ButtonsMap {
		get { 
			return _buttonsMap;
		}
	}
	
	public bool GetButton(string button) {
		// Unknown names return false rather than throwing, since ContainsKey short-circuits before
		// the lookup.
		return _buttonsMap.ContainsKey(button) && Input.GetKey(_buttonsMap[button]);		
	}
	
	public bool GetButtonDown(string button) {
		return _buttonsMap.ContainsKey(button) && Input.GetKeyDown(_buttonsMap[button]);
	}
	
	public bool GetButtonUp(string button) {
		return _buttonsMap.ContainsKey(button) && Input.GetKeyUp(_buttonsMap[button]);
	}
	
	public void SetButton(string button, KeyCode code) {
		// Adds an unknown name or replaces an existing binding; the name doubles as the
		// PlayerPrefs key.
		_buttonsMap[button] = code;
		
		PlayerPrefs.SetInt(button, (int)code);
	}
}
