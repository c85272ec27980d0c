/*
 * Drives a robot enemy that wanders around its spawn point while idle and steers toward the player
 * while active, by changing its rigidbody's velocity. The CurrentBehaviour override plays open,
 * close and stun animations, voices and movement loops on each state change, tracking the open
 * pose in _open. IdleUpdate and ActiveUpdate both move through TryToAccess, which keeps motion at
 * spawn height. Switch and burst events toggle gravity and spawn voice effects.
 */
using UnityEngine;

public class TrooperScript : EnemyScript
{
	private Vector3 _initialPosition;
	private Vector3 _idleTarget;
    private float _lastTargetTime;

    public GameObject _robotToAnimate;
    private bool _open;

    public GameObject _openSfx;
    public GameObject _closeSfx;

    public VoiceStateScript _voicesAttack;
    public GameObject _stunnedVoicesSfx;
    public GameObject _burstedVoicesSfx;
    public GameObject _collisionSfx;

    public AudioSource _loopMove;
    public AudioSource _loopAttackMove;

    public float           _speed = 10.0f;
    public float           _maxVelocityChange = 10.0f;

    public override BehaviourEnum CurrentBehaviour
    {
        get
        {
            return base.CurrentBehaviour;
        }
        // Each branch reads _open before the Close block resets it, so Idle and Stunned pick their
        // animation from whether the robot was open. _open only becomes true when _robotToAnimate
        // is set, so without it the idle-variant animations are used.
        set
        {
            // Start
            if (value == BehaviourEnum.Active)
            {
                // Animate
                if (!_open && _robotToAnimate != null)
                {
                    if (_voicesAttack != null)
                        _voicesAttack.Play();

                    if (_openSfx != null)
                        Instantiate(_openSfx, transform.position, transform.rotation);

                    if (_loopAttackMove != null)
                        _loopAttackMove.Play();

                    if (_loopMove != null)
                        _loopMove.Stop();

                    _robotToAnimate.animation.Play("open_robot");
				    AnimationPlay("RobotIdleToActive");

                    _open = true;
                }
            }

            // Switch On
            if (value == BehaviourEnum.Idle)
            {
                GiveMeNewTarget();

                if (_open)
                {
                    AnimationPlayReverse("RobotIdleToActive");

                    if (_loopAttackMove != null)
                        _loopAttackMove.Stop();

                    if (_loopMove != null)
                        _loopMove.Play();
                }
                else
                {
                    if (_loopMove != null)
                        _loopMove.Play();

			        AnimationPlayReverse("RobotIdleToStun");
                }
            }

            // Stunned
            if (value == BehaviourEnum.Stunned)
            {
                if (_open)
                {
				    AnimationPlay("RobotActiveToStun");

                    if (_loopAttackMove != null)
                        _loopAttackMove.Stop();
                }
                else
                {
				    AnimationPlay("RobotIdleToStun");

                    if (_loopMove != null)
                        _loopMove.Stop();
                }
            }

            // Close
            if (value == BehaviourEnum.Idle || value == BehaviourEnum.Stunned)
            {
                if (_open && _robotToAnimate != null)
                {
                    if (_voicesAttack != null)
                        _voicesAttack.Stop();

                    _robotToAnimate.animation.Play("close_robot");

                    if (_closeSfx != null)
                        Instantiate(_closeSfx, transform.position, transform.rotation);

                    _open = false;
                }
            }

            base.CurrentBehaviour = value;
        }
    }

	public override void Awake()
	{
        // Captured before base.Awake so the wander area and the movement height are anchored at
        // the spawn position.
        _initialPosition = transform.position;
        _idleTarget = _initialPosition;

		base.Awake();
	}

	// Use this for initialization
	override public void Start()
	{
		// Playing the clip reversed from its end leaves the model at the idle pose at start.
		AnimationPlayReverse("RobotIdleToActive");

        _switchableObject.SwitchOn += () =>
        {
            // A switched-on robot floats; switching off restores gravity so it drops.
            rigidbody.useGravity = false;
        };

        _switchableObject.SwitchOff += () =>
        {
            if (_stunnedVoicesSfx != null)
                Instantiate(_stunnedVoicesSfx, transform.position, transform.rotation);

            rigidbody.useGravity = true;
        };

        _burstObject.Burst += () =>
        {
            if (_burstedVoicesSfx != null)
                Instantiate(_burstedVoicesSfx, transform.position, transform.rotation);
        };

        base.Start();
	}

    public override void IdleUpdate()
    {
        // A new target is chosen once within about 0.71 units (squared distance under 0.5) or
        // after 10 seconds without reaching it.
        if ((transform.position - _idleTarget).sqrMagnitude < 0.5f || _lastTargetTime + 10.0f < Time.time)
        {
            GiveMeNewTarget();
        }

        TryToAccess(_idleTarget);

        base.IdleUpdate();
    }

    public override void ActiveUpdate()
    {
        Hunt();

        base.ActiveUpdate();
    }

    void Hunt()
    {
        if (_playerTarget != null)
        {
            TryToAccess(_playerTarget.position);
        }
    }

	void GiveMeNewTarget()
	{
		// insideUnitSphere has length at most 1, and scaling by Random.value and 60 gives an
		// offset up to 60 units; e.g. (0.5, 0.3, 0) with value 0.5 gives (15, 9, 0), and resetting
		// y leaves the target 15 units along x at spawn height.
		Vector3 randomCenter = Random.insideUnitSphere;
		
		_idleTarget = _initialPosition + randomCenter * Random.value * 60.0f;
		_idleTarget.y = _initialPosition.y;

        _lastTargetTime = Time.time;
	}

	void TryToAccess(Vector3 target)
	{
		Vector3 targetVelocity = Vector3.zero;

		Vector3 target_new = target;
		target_new.y = _initialPosition.y;
		targetVelocity += ((target_new - transform.position).normalized);
		// Desired velocity is the unit direction toward the target, flattened to spawn height,
		// times _speed.
		targetVelocity *= _speed;

		
		Vector3 velocity = rigidbody.velocity;
		// Each axis of the change is clamped, then applied as VelocityChange so mass is ignored;
		// e.g. with _speed 10, limit 10 and current velocity (-5, 0, 0), the wanted (10, 0, 0)
		// needs 15 on x, clamped to 10.
		Vector3 velocityChange = (targetVelocity - velocity);
		velocityChange.x = Mathf.Clamp(velocityChange.x, -_maxVelocityChange, _maxVelocityChange);
		velocityChange.z = Mathf.Clamp(velocityChange.z, -_maxVelocityChange, _maxVelocityChange); 
        velocityChange.y = Mathf.Clamp(velocityChange.y, -_maxVelocityChange, _maxVelocityChange);
		rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);

        // LookAt uses the unflattened target, so the robot can pitch toward a point above or below
        // it.
        transform.LookAt(target);
	}
	
	void AnimationPlayReverse(string anim)
	{
		animation[anim].speed = -1;
		// Starting at the clip's length with speed -1 plays it from its end back to its start.
		animation[anim].time = animation[anim].length;
		animation.Play(anim);	
	}
	
	void AnimationPlay(string anim)
	{
		animation[anim].speed = 1;
		animation.Play(anim);
	}

    void OnCollisionEnter()
    {
        if (_collisionSfx != null)
            Instantiate(_collisionSfx, transform.position, transform.rotation);
    }
}
