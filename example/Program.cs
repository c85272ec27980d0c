using System;
using UnityEngine;

/// <summary>
/// The start: loads MainMenu, clicks Play, holds the Up binding through scene-commun until
/// EndScene is loaded, then prints the final text. Host.Log is printed as it is written.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.LoadScene = Scenes.Build;
		Application.LoadLevel("MainMenu");
		Host.Frame();
		Click(GameObject.Find("Play"));
		RunUntil(() => Application.loadedLevelName == "scene-commun", 10);
		Host.Press(InputManager.Instance.ButtonsMap["Up"]);
		RunUntil(() => Application.loadedLevelName == "EndScene", 30);
		Host.Release(InputManager.Instance.ButtonsMap["Up"]);
		Host.Frame();
		Console.WriteLine(GameObject.Find("FinalText").GetComponent<TextMesh>().text);
	}

	/// <summary>Frames until done, for at most that many seconds; says whether it got done.</summary>
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.02f) {
			Host.Frame();
		}
		return done();
	}

	/// <summary>Puts the mouse on the screen point where the main camera sees that world point.</summary>
	public static void MouseAt(Vector3 world)
	{
		Camera cam = Camera.main;
		Vector3 p = cam.transform.worldToLocalMatrix.MultiplyPoint3x4(world);
		float k = Screen.height * 0.5f / (float)Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Host.mousePosition = new Vector3(Screen.width * 0.5f + p.x / p.z * k, Screen.height * 0.5f + p.y / p.z * k, 0);
	}

	/// <summary>As a player clicks: the mouse onto the object, press, release, and away.</summary>
	public static void Click(GameObject target)
	{
		MouseAt(target.transform.position);
		Host.Frame();
		Host.Press(KeyCode.Mouse0);
		Host.Frame();
		Host.Release(KeyCode.Mouse0);
		Host.Frame();
		Host.mousePosition = Vector3.zero;
		Host.Frame();
	}
}
