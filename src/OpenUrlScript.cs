/*
 * Makes its menu button open url through Application.OpenURL when clicked.
 */
using UnityEngine;

[RequireComponent(typeof(MenuButtonScript))]
public class OpenUrlScript : MonoBehaviour {

    public string url;

    void Start()
    {
        GetComponent<MenuButtonScript>().Clicked += () => Application.OpenURL(url);
    }
}
