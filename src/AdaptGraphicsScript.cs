using UnityEngine;

/// <summary>
/// On the main camera: its costly effects run only at or above _minQuality.
/// </summary>
[RequireComponent(typeof(Camera))]
public class AdaptGraphicsScript : MonoBehaviour
{
	public Behaviour[] _effects;
	public int _minQuality = 3;

	void Start()
	{
		SetSettings();
	}

	public void SetSettings()
	{
		bool on = QualitySettings.GetQualityLevel() >= _minQuality;
		foreach (Behaviour effect in _effects) {
			effect.enabled = on;
		}
	}
}
