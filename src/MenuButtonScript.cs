/*
 * Turns a ClickableScript into a menu button. Hovering swaps in _overMaterial and plays
 * _overSound. Leaving restores the saved material. A click raises Clicked and then plays
 * _clicSound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(ClickableScript))]
public class MenuButtonScript : MonoBehaviour 
{
	public System.Action Clicked;

	public Material _overMaterial;
	private Material _oldMaterial;

    public AudioClip _overSound;
    public AudioClip _clicSound;
    private ClickableScript _clickable;
	
	private void Awake()
	{
		// The empty handler keeps Clicked non-null, so Execute can invoke it even when nothing has
		// subscribed.
		Clicked += () => {};
        _clickable = this.GetComponent<ClickableScript>();
	}

	void Start () 
	{
        if (_clickable != null)
        {
            _clickable.Clicked += () => Execute();
            _clickable.Entered += () => Enter();
            _clickable.Exited += () => Exit();
        }
	}

	void Enter () 
	{
		// Saved so that Exit can put back the material that was there before hovering.
		_oldMaterial = renderer.material;
		renderer.material = _overMaterial;

        if(_overSound)
        {
            audio.clip = _overSound;
            audio.Play();
        }
	}

	void Exit () 
	{
		renderer.material = _oldMaterial;
	}

	void Execute () 
	{
		Clicked();

        if (_clicSound)
        {
            audio.clip = _clicSound;
            audio.Play();
        }
	}
}
