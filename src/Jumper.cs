/*
 * Jumper is a trigger pad that launches any body carrying CharacterMotorPhysicsScript along the
 * pad's own up axis. OnTriggerStay works out the launch velocity and stores it with the body's
 * Rigidbody. The next FixedUpdate applies that velocity once and then clears the target. A
 * cooldown, counted down in Update, stops repeated launches while the body stays inside. A
 * SwitchableScript turns the pad on and off by toggling its collider, its effects and
 * currentAcceleration.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Jumper : MonoBehaviour 
{
	public float jumpAcceleration;
    public float switchDuration;

	public GameObject Fx;
    public GameObject _sfx;
    public GameObject _activateSfx;
    public GameObject _desactivateSfx;

    /// <summary>
    /// Cooldown after a launch, in seconds. curTriggerDelay counts it down, and a launch can only
    /// happen once it reaches zero.
    /// </summary>
    private float triggerDelay = 0.5f;
    private float curTriggerDelay = 0.0f;

    private float currentAcceleration;
    public SwitchableScript _switchableObject;

    private Vector3 _nVelocity;
    private Rigidbody _player;

    private void Awake()
    {
        currentAcceleration = jumpAcceleration;
    }
	
	void Start () 
	{
		this.GetComponent<BoxCollider>().isTrigger = true;

        _switchableObject.SwitchOn += () => SwitchOn();
        _switchableObject.SwitchOff += () => SwitchOff();
        _switchableObject._switchDuration = switchDuration;
        // If the switchable starts disabled, the pad is off from the first frame.
        if (!_switchableObject.enabled)
            SwitchOff();

        curTriggerDelay = 0;
	}

    private void Update()
    {
        if (curTriggerDelay > 0)
        {
            // The countdown is clamped to exactly zero instead of going negative, because
            // OnTriggerStay tests curTriggerDelay == 0.
            if ((curTriggerDelay - Time.deltaTime) > 0)
                curTriggerDelay -= Time.deltaTime;
            else
                curTriggerDelay = 0;
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (curTriggerDelay == 0 && (col.gameObject.GetComponent<CharacterMotorPhysicsScript>() != null))
        {
            col.gameObject.GetComponent<CharacterMotorPhysicsScript>()._lockWhileJumper = true;

            // The velocity is rebuilt in the pad's frame: rotate so the pad's up is world up,
            // replace the vertical part with currentAcceleration, rotate back, then scale the
            // length to currentAcceleration. For a flat pad with incoming (3,-5,0) and
            // acceleration 10, this gives (3,10,0), whose length is 10.44, rescaled to about
            // (2.87,9.58,0).
            Vector3 nVelocity = col.gameObject.rigidbody.velocity;
            Quaternion rotation = Quaternion.FromToRotation(this.transform.up, Vector3.up);
            nVelocity = rotation * nVelocity;
            nVelocity.y = currentAcceleration;
            rotation = Quaternion.FromToRotation(Vector3.up, this.transform.up);
            nVelocity = rotation * nVelocity;
            nVelocity = nVelocity.normalized * currentAcceleration;

            _player = col.gameObject.GetComponent<Rigidbody>();
            
            // The velocity is stored instead of applied here, so FixedUpdate sets it once during
            // the physics step.
            _nVelocity = nVelocity;
            curTriggerDelay = triggerDelay;

            if (_sfx != null)
                Instantiate(_sfx, col.transform.position, col.transform.rotation);
        }
    }

    private void FixedUpdate()
    {
        if (_player != null)
        {
            _player.velocity = _nVelocity;

            _player = null;
        }
    }

    private void SwitchOn()
    {
        if (_activateSfx != null)
            Instantiate(_activateSfx, this.transform.position, this.transform.rotation);

        Fx.SetActiveRecursively(true);
        currentAcceleration = jumpAcceleration;
        GetComponent<BoxCollider>().enabled = true;
    }

    private void SwitchOff()
    {
        if (_desactivateSfx != null)
            Instantiate(_desactivateSfx, this.transform.position, this.transform.rotation);

        Fx.SetActiveRecursively(false);
        GetComponent<BoxCollider>().enabled = false;
        currentAcceleration = 0;
    }

    
}
