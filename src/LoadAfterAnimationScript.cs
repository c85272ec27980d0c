using UnityEngine;
using System.Collections;

public class LoadAfterAnimationScript : MonoBehaviour
{
    public string _SceneToLoad;

	// Use this for initialization
	void Start ()
	{
        // Does nothing when there is no Animation, so the scene is never loaded.
        if (animation != null)
        {
            animation.Play();
            StartCoroutine("LoadAtEnd");
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    IEnumerator LoadAtEnd()
    {
        // Waits for the clip's length in real play time, not for the animation to end.
        yield return new WaitForSeconds(animation.clip.length);
        Application.LoadLevel(_SceneToLoad);
    }
}
