/*
 * Shows and hides a menu group through its Animation. With more than one clip, Open and Close both
 * play the first clip in enumeration order. With a single clip, Open plays it forward and Close
 * plays it backwards from its end. Coroutines raise Opened or Closed after the clip's length, and
 * Closed's default handler deactivates the whole group.
 */
using UnityEngine;
using System.Collections;

public class MenuGroupScript : MonoBehaviour 
{
	public System.Action Opened;
	public System.Action Closed;
	
	private void Awake()
	{
		Opened += () => {};
		Closed += () => 
		{ this.gameObject.SetActiveRecursively(false);};
	}

	public virtual void Close()
	{
 		// Without an Animation, Close does nothing and the group stays active.
 		if (animation != null)
        {
            if (animation.GetClipCount() > 1)
            {
                IEnumerator it = animation.GetEnumerator();
                it.MoveNext();
                // With several clips, no coroutine is started, so Opened and Closed are not raised
                // on this path.
                animation.Play((it.Current as AnimationState).name);
            }
            else
            {
                // Starting at the clip's end with speed -1 plays it in reverse.
                animation[animation.clip.name].time = animation.clip.length;
                animation[animation.clip.name].speed = -1;
                animation.Play();
                StartCoroutine("WaitForClosed");
            }
        }
	}

	public virtual void Open()
	{
		this.gameObject.SetActiveRecursively(true);
		if (animation != null)
        {
            if (animation.GetClipCount() > 1)
            {
                IEnumerator it = animation.GetEnumerator();
                it.MoveNext();
                animation.Play((it.Current as AnimationState).name);
            }
            else
            {
                animation[animation.clip.name].time = 0;
                animation[animation.clip.name].speed = 1;
                animation.Play();
                // A close still pending would hide the group again.
                StopCoroutine("WaitForClosed");
                StartCoroutine("WaitForOpened");
            }            
        }
	}

	private IEnumerator WaitForClosed()
	{
		// The wait uses the clip's length, which is also the duration of the reversed play at
		// speed -1.
		yield return new WaitForSeconds(animation.clip.length);
		Closed();
	}

	private IEnumerator WaitForOpened()
	{
		yield return new WaitForSeconds(animation.clip.length);
		Opened();
	}
}
