/*
 * A key-binding field. A click gives it focus and makes it blink an underscore. OnGUI then binds
 * the next key press, mouse button or shift to _keyName in InputManager and shows the new binding.
 */
using UnityEngine;



[RequireComponent(typeof(ClickableScript))]
public class KeySettingsScript : MonoBehaviour {

	public string _keyName;

	private bool _focus;
	/// <summary>
	/// Set after binding a mouse button, so that button's mouse-up ends focus instead of being read
	/// as a new binding.
	/// </summary>
	public bool _waitUp;

	public TextMesh _textMesh;
	// Use this for initialization
	void Start ()
	{
		RefreshText();

		GetComponent<ClickableScript>().Clicked += () =>
			{
				if (!_focus)
				{
					_focus = true;
					_waitUp = false;
				}
			};
	}

	private void RefreshText()
	{
		// If _keyName has no entry in the map, the text is left as it was.
		if (_textMesh != null && InputManager.Instance.ButtonsMap.ContainsKey(_keyName))
			_textMesh.text = InputManager.Instance.ButtonsMap[_keyName].ToString();
	}
	

	void Update()
	{
		if (_focus && !_waitUp)
		{
			// Time.time * 2, truncated, changes parity every half second. For example, 1.3 s gives
			// 2 (even, underscore) and 1.6 s gives 3 (odd, blank).
			if (((int)(Time.time * 2))%2 == 0)
				_textMesh.text = "_";
			else
				_textMesh.text = "";
		}
	}

	void OnGUI()
	{
		if (_focus)
		{
			Event e = Event.current;
			if (e.isKey && e.type == EventType.KeyDown)
			{
				Debug.Log("Set button [" + _keyName + "] : " + e.keyCode);
				InputManager.Instance.SetButton(_keyName, e.keyCode);
				_focus = false;
				RefreshText();
				e.Use();
			}
			else if (!_waitUp && e.isMouse && e.type == EventType.mouseDown)
			{
				Debug.Log("Set button [" + _keyName + "] : " + (KeyCode.Mouse0 + e.button));
				// Mouse key codes are consecutive, so button 1 maps to KeyCode.Mouse1.
				InputManager.Instance.SetButton(_keyName, KeyCode.Mouse0 + e.button);
				_waitUp = true;
				RefreshText();
				e.Use();
			}
			else if (e.shift)
			{
				Debug.Log("Set button [" + _keyName + "] : " + (KeyCode.LeftShift));
				InputManager.Instance.SetButton(_keyName, KeyCode.LeftShift);
				_focus = false;
				RefreshText();
				e.Use();
			}
			else if (_waitUp && e.isMouse && e.type == EventType.mouseUp)
				_focus = false;
		}
	}
}
