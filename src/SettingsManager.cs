/*
 * Keeps the game's quality, volume, mouse sensitivity and Y-axis inversion in one lazily created
 * shared instance, backed by PlayerPrefs. The private constructor loads stored values through the
 * public property setters, so each load also applies quality and volume to Unity and rewrites the
 * same PlayerPrefs keys. The volume, sensitivity and inversion setters raise SettingsChanged after
 * saving; the quality setter does not.
 */
using UnityEngine;

public class SettingsManager
{
    private static SettingsManager _instance;

    private int _quality;
    private float _volume;
    private Vector2 _mouseSensitivity;
    private bool _invertYAxis;

    public System.Action SettingsChanged;

    private SettingsManager()
    {
        // The empty handler keeps SettingsChanged non-null, so the setters called from
        // LoadSettings can invoke it without a null-reference exception.
        SettingsChanged += () =>
        {

        };

        LoadSettings();
    }

    public static SettingsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingsManager();
            }

            return _instance;
        }
    }

    public int Quality
    {
        get
        {
            return _quality;
        }

        set
        {
            _quality = value;
            QualitySettings.SetQualityLevel(value);

            PlayerPrefs.SetInt("Quality", _quality);
        }
    }

    public float Volume
    {
        get
        {
            return _volume;
        }

        set
        {
            _volume = value;
            AudioListener.volume = value;

            PlayerPrefs.SetFloat("Volume", value);

            SettingsChanged();
        }
    }

    public Vector2 MouseSensitivity
    {
        get
        {
            return _mouseSensitivity;
        }

        set
        {
            _mouseSensitivity = value;

            PlayerPrefs.SetFloat("MouseSensitivityX", _mouseSensitivity.x);
            PlayerPrefs.SetFloat("MouseSensitivityY", _mouseSensitivity.y);

            SettingsChanged();
        }
    }

    public bool InvertYAxis
    {
        get
        {
            return _invertYAxis;
        }

        set
        {
            _invertYAxis = value;

            // Stored as 1 or 0; LoadSettings treats any stored value above 0 as true.
            PlayerPrefs.SetInt("InvertYAxis", _invertYAxis ? 1 : 0);

            SettingsChanged();
        }
    }

    public void SaveSettings()
    {
    }

    public void LoadSettings()
    {
        // Missing keys fall back to the current Unity quality level, volume 1, sensitivity 10 on
        // both axes and no inversion.
        Quality = PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(Quality);

        Volume = PlayerPrefs.GetFloat("Volume", 1.0f);

        MouseSensitivity = new Vector2(PlayerPrefs.GetFloat("MouseSensitivityX", 10.0f), PlayerPrefs.GetFloat("MouseSensitivityY", 10.0f));

        InvertYAxis = PlayerPrefs.GetInt("InvertYAxis", 0) > 0;
    }
}
