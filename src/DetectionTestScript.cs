/*
 * Logs every frame whether target is within angle degrees of this object's forward axis and not
 * hidden by a nearer collider, and draws the cone edges for debugging.
 */
using UnityEngine;

public class DetectionTestScript : MonoBehaviour {
	public Transform target;
	public float angle;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (OnSight ())
			Debug.Log("On sight");
		else
			Debug.Log("! on sight");
	}
	
	bool OnSight() {
		Vector3 reltarget = transform.worldToLocalMatrix.MultiplyPoint3x4(target.position);
		Debug.Log (""+reltarget);
		
		// The ratio is the cosine of the horizontal angle to the target: with angle 45, a local
		// target at (1, 0, 2) gives 0.894, which is above 0.707, so it passes.
		if (reltarget.z / Mathf.Sqrt (reltarget.x*reltarget.x + reltarget.z*reltarget.z) > Mathf.Cos (Mathf.Deg2Rad*angle)) {
			Ray myRay = new Ray(transform.position, target.position - transform.position);
			Debug.DrawRay(transform.position, target.position - transform.position);
			RaycastHit[] hit = Physics.RaycastAll(myRay, Mathf.Infinity, 1 << LayerMask.NameToLayer ("DetectionRay"));
			
			RaycastHit targetHit = new RaycastHit();
			RaycastHit nearestHit = new RaycastHit();
			
			foreach(RaycastHit item in hit) {
				if(!item.collider.isTrigger) {
					if(item.transform == target) {
						targetHit = item;
					} else {
						if(nearestHit.collider == null || nearestHit.distance > item.distance) {
							nearestHit = item;
						}
					}
				}
			}
			
			// The target counts as visible only if it was hit and no other non-trigger collider on
			// the DetectionRay layer lies nearer along the ray.
			return targetHit.collider != null && (nearestHit.collider == null || targetHit.distance < nearestHit.distance);
		}
		else
			return false;
	}
	
	void OnGUI()
	{
		Debug.DrawLine(transform.position, transform.position + transform.rotation * (Quaternion.Euler (0, -angle, 0) * Vector3.forward * 10));
		
		Debug.DrawLine(transform.position, transform.position + transform.rotation * (Quaternion.Euler (0, angle, 0) * Vector3.forward * 10));
	}
}
