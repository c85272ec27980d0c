using UnityEngine;

/// <summary>
/// Holds no state, and both Unity callbacks are empty.
/// </summary>
public class CinematicManagerScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
