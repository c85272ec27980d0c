/*
 * Keeps a single GlobalScript: the Instance getter finds one in the scene or creates one on a new
 * object, and Awake destroys any extra component. Each Update, the requested cursor lock is
 * applied whenever Screen.lockCursor differs from it.
 */
using UnityEngine;

public class GlobalScript : MonoBehaviour
{
	private static GlobalScript _instance;
	private bool _wantToBeLocked;

	public static GlobalScript Instance
	{
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GlobalScript)) as GlobalScript;

				if (_instance == null)
				{
					GameObject go = new GameObject("GlobalObject");

					_instance = go.AddComponent<GlobalScript>();
				}
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (Instance != null) {
			if(Instance != this) {
				Destroy(this);
			}
		}
	}

	public void lockCursor(bool state)
	{
		_wantToBeLocked = state;
	}

	void Update ()
	{
		if(_wantToBeLocked != Screen.lockCursor) {
			Screen.lockCursor = _wantToBeLocked;
		}
	}
}
