/*
 * Runs a state machine for an enemy: Update dispatches on CurrentBehaviour to one virtual handler
 * per state. Idle becomes Active once the player is seen, and Active returns to Idle after
 * _timeToLoseSight seconds without sight. Events from an optional SwitchableScript and BurstScript
 * force the Stunned, Idle or Bursting state. The property and all handlers are virtual so
 * subclasses can add behaviour per state.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class EnemyScript : MonoBehaviour {
	public SwitchableScript _switchableObject;
	public BurstScript _burstObject;
	public float _detectionRadius;
	public float _detectionAngle;
	public Vector3 _detectionDirection;
	public float _timeToLoseSight = 5.0f;
	private float _lastSight;
	private BehaviourEnum _currentBehaviour;
	/// <summary>
	/// Set in Awake from the first CharacterMotorPhysicsScript found; if there is none it stays
	/// null, and OnSight then returns false.
	/// </summary>
	protected Transform _playerTarget;
	
	public virtual BehaviourEnum CurrentBehaviour {
		get {
			return _currentBehaviour;
		}
		set {
			_currentBehaviour = value;
		}
	}
	
	public virtual void Awake() {
        CharacterMotorPhysicsScript player = (FindObjectOfType (typeof(CharacterMotorPhysicsScript)) as CharacterMotorPhysicsScript);
		if(player != null) {
			_playerTarget = player.transform;
		}
	}
	
	public virtual void Start () {
		if (_switchableObject != null) {
			_switchableObject.SwitchOff += delegate {
				CurrentBehaviour = BehaviourEnum.Stunned;
				if(_burstObject != null){
					_burstObject.enabled = false;
				}
			};
			_switchableObject.SwitchOn += delegate {
				CurrentBehaviour = BehaviourEnum.Idle;
				if(_burstObject != null){
					_burstObject.enabled = true;
				}
			};
		}
		if(_burstObject != null){
			_burstObject.Burst += delegate {
				CurrentBehaviour = BehaviourEnum.Bursting;
			};
			// A burst reset returns to Idle unless the enemy is switched off, so a stunned enemy
			// stays stunned.
			_burstObject.ResetBurst+= delegate {
				if(CurrentBehaviour != BehaviourEnum.Stunned){
					CurrentBehaviour = BehaviourEnum.Idle;
				}
			};
		}
	}

	public virtual void Update () {
		switch(CurrentBehaviour) {
			case BehaviourEnum.Idle:
			IdleUpdate();
			break;
			
			case BehaviourEnum.Active:
			ActiveUpdate();
			break;
			
			case BehaviourEnum.Stunned:
			StunnedUpdate();
			break;
			case BehaviourEnum.Bursting:
			BurstingUpdate();
			break;
			default:
			break;
		}
	}
	
	public virtual void IdleUpdate() {
		if(OnSight() && ReadyToActive()) {
			_lastSight = Time.time;
			CurrentBehaviour = BehaviourEnum.Active;
		}
	}
	
	public virtual void ActiveUpdate() {
		if(!OnSight()) {
			// Short losses of sight are tolerated: if the player was last seen at 10 s, the
			// default 5 s delay returns the enemy to Idle on the first frame after 15 s.
			if(_lastSight + _timeToLoseSight < Time.time) {
				CurrentBehaviour = BehaviourEnum.Idle;
			}
		} else {
			_lastSight = Time.time;
		}
	}
	
	public virtual void StunnedUpdate() {
		
	}

	public virtual void BurstingUpdate() {

	}

	public enum BehaviourEnum {Idle, Active, Stunned, Bursting}
	
	public virtual bool OnSight() {
		if(_playerTarget == null || (_playerTarget.position - transform.position).sqrMagnitude > _detectionRadius * _detectionRadius) {
			return false;
		}
		
		Vector3 rel = transform.worldToLocalMatrix.MultiplyPoint3x4(_playerTarget.position);
		// Rotating from _detectionDirection to forward measures the cone below around
		// _detectionDirection instead of local forward.
		rel = Quaternion.FromToRotation(_detectionDirection, Vector3.forward) * rel;
		
		// An angle of 360 or more turns off the cone test; otherwise the horizontal cosine must be
		// at least that of _detectionAngle, which applies on each side.
		if (_detectionAngle < 360.0f && rel.z / Mathf.Sqrt (rel.x*rel.x + rel.z*rel.z) < Mathf.Cos (Mathf.Deg2Rad*_detectionAngle)) {
			return false;
		}
		
		
		Ray myRay = new Ray(transform.position, _playerTarget.position - transform.position);
		Debug.DrawRay(transform.position, _playerTarget.position - transform.position);
		// This ray has no length limit and checks all layers; the player counts as seen only if no
		// non-trigger collider is nearer.
		RaycastHit[] hit = Physics.RaycastAll(myRay);
		
		RaycastHit targetHit = new RaycastHit();
		RaycastHit nearestHit = new RaycastHit();
		
		foreach(RaycastHit item in hit) {
			if(!item.collider.isTrigger) {
				if(item.transform == _playerTarget) {
					targetHit = item;
				} else {
					if(nearestHit.collider == null || nearestHit.distance > item.distance) {
						nearestHit = item;
					}
				}
			}
		}
		
		return targetHit.collider != null && (nearestHit.collider == null || targetHit.distance < nearestHit.distance);
	}
	
	public virtual bool ReadyToActive() {
		return true;
	}
	
	void OnGUI()
	{
		Debug.DrawLine(transform.position, transform.position + transform.rotation * Quaternion.FromToRotation(Vector3.forward, _detectionDirection) * (Quaternion.Euler (0, -_detectionAngle, 0) * Vector3.forward * _detectionRadius));
		
		Debug.DrawLine(transform.position, transform.position + transform.rotation * Quaternion.FromToRotation(Vector3.forward, _detectionDirection) * (Quaternion.Euler (0, _detectionAngle, 0) * Vector3.forward * _detectionRadius));
	}
}
