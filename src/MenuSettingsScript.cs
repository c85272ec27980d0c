/*
 * Settings screen. The quality buttons step QualitySettings and save the level in PlayerPrefs
 * under "Quality". The sliders push mouse sensitivity and volume into SettingsManager, and the
 * invert button toggles InvertYAxis. Each label shows the current value. Start subscribes the
 * handlers first, then sets the sliders from SettingsManager, then restores the saved quality
 * level.
 */
using UnityEngine;

public class MenuSettingsScript : MonoBehaviour
{
    public MenuButtonScript _increaseQuality;
    public MenuButtonScript _decreaseQuality;
    public TextMesh _qualityText;
    public MenuButtonScript _invertMouseAxis;
    public TextMesh _invertMouseText;

    public SliderScript _mouseSensitivity;
    public SliderScript _volume;

    private KeySettingsScript[] _keySettings;
	// Use this for initialization
	void Awake () 
	{
		_keySettings = GetComponentsInChildren<KeySettingsScript>();

	}
	
	void Start () 
    {
        if (_increaseQuality != null)
        {
            _increaseQuality.Clicked += () => 
                {
                    QualitySettings.IncreaseLevel();
                    // The name is indexed by the current level, so level 2 shows the third name in
                    // QualitySettings.names.
                    _qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];

                    PlayerPrefs.SetInt("Quality", QualitySettings.GetQualityLevel());

                    // After every level change, the main camera's AdaptGraphicsScript reapplies
                    // its settings.
                    AdaptGraphics();
                };
        }

        if (_decreaseQuality != null)
        {
            _decreaseQuality.Clicked += () =>
                {
                    QualitySettings.DecreaseLevel();
                    _qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];

                    PlayerPrefs.SetInt("Quality", QualitySettings.GetQualityLevel());

                    AdaptGraphics();
                };
        }

        if (_mouseSensitivity != null)
        {
            _mouseSensitivity.ValueChanged += (x) =>
                {
                    // One slider value drives both axes. For example, 3 becomes (3,3).
                    SettingsManager.Instance.MouseSensitivity = new Vector2(x, x);
                };
            _mouseSensitivity.SetValue(SettingsManager.Instance.MouseSensitivity.x);
        }

        if (_volume != null)
        {
            _volume.ValueChanged += (x) => { SettingsManager.Instance.Volume = x; };
            _volume.SetValue(SettingsManager.Instance.Volume);
        }

        

        // Restores the saved level. If no "Quality" key exists, it falls back to the current
        // level, which leaves it unchanged.
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel()));            
        if (_qualityText != null)
        {
            _qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        }


        if (_invertMouseAxis != null)
        {
            _invertMouseAxis.Clicked += () =>
                {
                    SettingsManager.Instance.InvertYAxis = !SettingsManager.Instance.InvertYAxis;
                    // The label is refreshed inside the handler so it always matches the toggled
                    // flag.
                    _invertMouseText.text = SettingsManager.Instance.InvertYAxis ? "On" : "Off";
                };
        }
        _invertMouseText.text = SettingsManager.Instance.InvertYAxis ? "On" : "Off";

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
    
    void SaveSettings()
    {
    }

    void LoadSettings()
    {
    }

    void AdaptGraphics()
    {
        // Does nothing if the main camera has no AdaptGraphicsScript.
        AdaptGraphicsScript agS = Camera.main.GetComponent<AdaptGraphicsScript>();
        if (agS != null)
            agS.SetSettings();
    }
}
