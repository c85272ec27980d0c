/*
 * Main menu controller. Each assigned button's Clicked is wired to an action, and unassigned
 * buttons are skipped. Each action plays the current group's clip backwards from its end, then a
 * coroutine waits for the clip's length before switching groups, loading a scene or quitting.
 * Groups are swapped by deactivating one object and activating the other. Before a group is
 * hidden, its clip is reset to time 0 and speed 1, so it plays forward again when shown. MainGroup
 * uses its default clip, while the credits and settings groups address clips by the names
 * "CreditMenu" and "MenuSettings".
 */
using UnityEngine;
using System.Collections;

public class MenuScript : MonoBehaviour
{
    public GameObject MainGroup;
    public GameObject CreditsGroup;
    public GameObject SettingsGroup;


	public MenuButtonScript _startButton;
	public MenuButtonScript _exitButton;
    public MenuButtonScript _creditsButton;
    public MenuButtonScript _backButton;
    public MenuButtonScript _settingsButton;
    public MenuButtonScript _settingsToMain;
    public MenuButtonScript _restartButton;
    /// <summary>
    /// Scene loaded by the start button.
    /// </summary>
    public string _startScene = "scene-commun";

    // Use this for initialization
    void Start()
    {
        if (_startButton != null)
            _startButton.Clicked += () => Play();
        if (_exitButton != null)
            _exitButton.Clicked += () => Exit();
        if (_creditsButton != null)
            _creditsButton.Clicked += () => Credits();
        if (_backButton != null)
            _backButton.Clicked += () => BackToMainMenu();
        if (_settingsButton != null)
            _settingsButton.Clicked += () => Settings();
        if (_settingsToMain != null)
            _settingsToMain.Clicked += () => SettingsBack();
        if (_restartButton != null)
            _restartButton.Clicked += () => Restart();

        // The cursor is made visible for menu navigation.
        Screen.showCursor = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Play()
    {
        // Setting time to the clip's length and speed to -1 plays the clip backwards from its end.
        // The other actions use the same three steps.
        MainGroup.animation[MainGroup.animation.clip.name].time = MainGroup.animation.clip.length;
        MainGroup.animation[MainGroup.animation.clip.name].speed = -1;
        MainGroup.animation.Play();
        StartCoroutine("WaitAndLoad");
    }

    void Exit()
    {
        MainGroup.animation[MainGroup.animation.clip.name].time = MainGroup.animation.clip.length;
        MainGroup.animation[MainGroup.animation.clip.name].speed = -1;
        MainGroup.animation.Play();
        StartCoroutine("WaitAndExit");
    }

    void Restart()
    {
        MainGroup.animation[MainGroup.animation.clip.name].time = MainGroup.animation.clip.length;
        MainGroup.animation[MainGroup.animation.clip.name].speed = -1;
        MainGroup.animation.Play();
        StartCoroutine("WaitAndRestart");
    }

    void Credits()
    {
        MainGroup.animation[MainGroup.animation.clip.name].time = MainGroup.animation.clip.length;
        MainGroup.animation[MainGroup.animation.clip.name].speed = -1;
        MainGroup.animation.Play();
        StartCoroutine("WaitAndCredits");
    }

    void BackToMainMenu()
    {
        // The reversed clip is looked up by name, but its time and the wait in WaitAndBackToMain
        // both come from the group's default clip length.
        CreditsGroup.animation["CreditMenu"].time = CreditsGroup.animation.clip.length;
        CreditsGroup.animation["CreditMenu"].speed = -1;
        CreditsGroup.animation.Play();
        StartCoroutine("WaitAndBackToMain");
    }

    void Settings()
    {
        MainGroup.animation[MainGroup.animation.clip.name].time = MainGroup.animation.clip.length;
        MainGroup.animation[MainGroup.animation.clip.name].speed = -1;
        MainGroup.animation.Play();
        StartCoroutine("WaitAndSettings");
    }

    void SettingsBack()
    {
        SettingsGroup.animation["MenuSettings"].time = SettingsGroup.animation.clip.length;
        SettingsGroup.animation["MenuSettings"].speed = -1;
        SettingsGroup.animation.Play();
        StartCoroutine("WaitBackSettings");
    }

    IEnumerator WaitAndSettings()
    {
        yield return new WaitForSeconds(MainGroup.animation.clip.length);
        // The clip is restored to forward playback before its group is hidden, so reopening the
        // group shows it playing in again.
        MainGroup.animation[MainGroup.animation.clip.name].time = 0;
        MainGroup.animation[MainGroup.animation.clip.name].speed = 1;
        MainGroup.SetActiveRecursively(false);
        SettingsGroup.SetActiveRecursively(true);
        // Played after activation, since an inactive object's animation does not play.
        SettingsGroup.animation.Play();
    }

    IEnumerator WaitBackSettings()
    {
        yield return new WaitForSeconds(SettingsGroup.animation.clip.length);
        SettingsGroup.animation["MenuSettings"].time = 0;
        SettingsGroup.animation["MenuSettings"].speed = 1;
        // MainGroup is shown here without calling Play. Its clip was already reset to time 0 and
        // speed 1 when it was hidden.
        MainGroup.SetActiveRecursively(true);
        SettingsGroup.SetActiveRecursively(false);
    }

    IEnumerator WaitAndCredits()
    {
        yield return new WaitForSeconds(MainGroup.animation.clip.length);
        MainGroup.animation[MainGroup.animation.clip.name].time = 0;
        MainGroup.animation[MainGroup.animation.clip.name].speed = 1;
        MainGroup.SetActiveRecursively(false);
        CreditsGroup.SetActiveRecursively(true);
        CreditsGroup.animation.Play();
    }

    IEnumerator WaitAndBackToMain()
    {
        yield return new WaitForSeconds(CreditsGroup.animation.clip.length);
        CreditsGroup.animation["CreditMenu"].time = 0;
        CreditsGroup.animation["CreditMenu"].speed = 1;
        MainGroup.SetActiveRecursively(true);
        CreditsGroup.SetActiveRecursively(false);
    }

    IEnumerator WaitAndExit()
    {
        yield return new WaitForSeconds(MainGroup.animation.clip.length);
        // In the web player, quitting is replaced by a call to the page's CloseTab script
        // function.
        if (Application.isWebPlayer)
            Application.ExternalCall("CloseTab");
        else
            Application.Quit();
    }

    IEnumerator WaitAndLoad()
    {
        yield return new WaitForSeconds(MainGroup.animation.clip.length);
        MainGroup.animation[MainGroup.animation.clip.name].time = 0;
        MainGroup.animation[MainGroup.animation.clip.name].speed = 1;
        Application.LoadLevel(_startScene);
    }

    IEnumerator WaitAndRestart()
    {
        yield return new WaitForSeconds(MainGroup.animation.clip.length);
        MainGroup.animation[MainGroup.animation.clip.name].time = 0;
        MainGroup.animation[MainGroup.animation.clip.name].speed = 1;
        // Restart reloads the scene named MainMenu instead of _startScene.
        Application.LoadLevel("MainMenu");
    }
}
