/*
 * Drives a turret enemy that, while active, fires a bullet at the player each time _fireDelay
 * seconds pass. The CurrentBehaviour override compares the still-unchanged base state with the
 * incoming value, so open and close effects fire only on real transitions into or out of Active,
 * while the model animations follow from the new state and _open. Shoot hooks each bullet's burst
 * event back to the turret's voice effect.
 */
using UnityEngine;

public class TurretScript : EnemyScript
{
    public GameObject _bulletPrefab;

    public float _fireDelay;
    public float _firePower;
    private float _lastFireTime;

    public GameObject _baseToAnimate;

    public GameObject _openSfx;
    public GameObject _closeSfx;
    public GameObject _shootSfx;
    public GameObject _burstedVoicesSfx;
    public GameObject _stunnedVoicesSfx;

    private bool _open;

    public VoiceStateScript _voices;

    public override BehaviourEnum CurrentBehaviour
    {
        get
        {
            return base.CurrentBehaviour;
        }
        // base.CurrentBehaviour is assigned last because the getter returns it; until then
        // CurrentBehaviour still holds the old state, which the transition checks rely on.
        set
        {
            // Start
            if (CurrentBehaviour != BehaviourEnum.Active && value == BehaviourEnum.Active)
            {
                // Resetting the timer on entry makes the first shot wait a full _fireDelay.
                _lastFireTime = Time.time;

                if (_baseToAnimate != null)
                {
                    _baseToAnimate.animation.Play("open tourelle");
                }

                if (_openSfx != null)
                    Instantiate(_openSfx, transform.position, transform.rotation);

                if (_voices != null)
                    _voices.Play();
            }


            // Stop
            if (CurrentBehaviour == BehaviourEnum.Active && value != BehaviourEnum.Active)
            {
                if (_baseToAnimate != null)
                {
                    _baseToAnimate.animation.Play("close tourelle");
                }

                if (_closeSfx != null)
                    Instantiate(_closeSfx, transform.position, transform.rotation);

                if (_voices != null)
                    _voices.Stop();
            }

            // Open
            if (value == BehaviourEnum.Active && !_open)
            {
				AnimationPlay("TurretIdleToActive");
                _open = true;
            }

            // Close
            if (value == BehaviourEnum.Idle)
            {
                // _open is read before the Close block clears it, choosing the reverse of
                // whichever animation brought the turret to its current pose.
                if (_open)
                {
					AnimationPlayReverse("TurretIdleToActive");
				}
				else
				{
					AnimationPlayReverse("TurretIdleToStun");
				}
            }

            //Stunned
            if (value == BehaviourEnum.Stunned)
            {
                if (_open)
                {
                    AnimationPlay("TurretActiveToStun");
                }
                else
                {
                    AnimationPlay("TurretIdleToStun");
                }
            }
            
            //Close
            if (value == BehaviourEnum.Idle || value == BehaviourEnum.Stunned)
            {
                if (_open)
                {
                    _open = false;
                }
            }
            
            base.CurrentBehaviour = value;
        }
    }

    override public void Start()
    {
        AnimationPlayReverse("TurretIdleToActive");

        _switchableObject.SwitchOff += () =>
        {
            if (_stunnedVoicesSfx != null)
                Instantiate(_stunnedVoicesSfx, transform.position, transform.rotation);
        };

        if (_burstObject != null)
        {
            _burstObject.Burst += () =>
            {
                if (_burstedVoicesSfx != null)
                    Instantiate(_burstedVoicesSfx, transform.position, transform.rotation);
            };
        }

        base.Start();
    }

    override public void ActiveUpdate()
    {
        // E.g. with _fireDelay 2 and a last shot at time 10, the next shot fires on the first
        // frame after time 12.
        if (_lastFireTime + _fireDelay < Time.time)
        {
            Shoot();
        }

        base.ActiveUpdate();
	}

    void Shoot()
    {
        // The bullet spawns one local unit above the turret's pivot, transformed to world space
        // with rotation and scale.
        GameObject bullet = Instantiate(_bulletPrefab, transform.localToWorldMatrix.MultiplyPoint3x4(Vector3.up*1.0f), transform.rotation) as GameObject;

        Vector3 target = (_playerTarget.position - transform.position).normalized;

        // Force is along the unit direction to the player, so _firePower alone sets its size.
        bullet.rigidbody.AddForce(target * _firePower);

        if (bullet.GetComponent<BurstBulletScript>() != null)
        {
            // Inside this handler transform is the turret's, so the burst voice plays at the
            // turret, not where the bullet burst.
            bullet.GetComponent<BurstBulletScript>().Burst += () =>
            {
                if (_burstedVoicesSfx != null)
                    Instantiate(_burstedVoicesSfx, transform.position, transform.rotation);
            };
        }

        if (_shootSfx != null)
            Instantiate(_shootSfx, transform.position, transform.rotation);

        _lastFireTime = Time.time;
    }
	
	void AnimationPlayReverse(string anim)
	{
		animation[anim].speed = -1;
		animation[anim].time = animation[anim].length;
		animation.Play(anim);	
	}
	
	void AnimationPlay(string anim)
	{
		animation[anim].speed = 1;
		animation.Play(anim);
	}
}
