using UnityEngine;

/// <summary>
/// The walking of a mate or foal after the target that MateBehaviorController gives it: it walks
/// near and runs far or when chasing, and stops within the stop distance.
/// </summary>
public class MateFollowBehavior : MonoBehaviour {
	
	[SerializeField] private string idleClipName;
	[SerializeField] private string walkClipName;
	[SerializeField] private string runClipName;
	[SerializeField] private float walkSpeed = 3f;
	[SerializeField] private float runSpeed = 14f;
	private Transform target;
	private float stopDistance = 3f;
	private bool isChasing = false;
	private bool isMoving = false;
	
	public void SetTarget(Transform newTarget, float newStopDistance, bool chase){
		target = newTarget;
		stopDistance = newStopDistance;
		isChasing = chase;
	}
	
	public bool IsNearTarget(){
		Vector3 toTarget = target.position - transform.position;
		toTarget.y = 0;
		// A chased target has moved on since this mate's last step, so the chase counts a step behind as near.
		return toTarget.magnitude <= stopDistance + (isChasing ? 0.5f : 0.01f);
	}
	
	/// <summary>A newborn foal starts at the den as family, at level 1.</summary>
	public void SetBornVariables(Vector3 bornPosition){
		transform.position = bornPosition;
		GetComponent<MateBehaviorController>().HatchEgg(true);
		GetComponent<MateAggressiveScript>().UpdateStatsForLevel(1);
	}
	
	private void Update(){
		if(target == null){
			return;
		}
		Vector3 toTarget = target.position - transform.position;
		toTarget.y = 0;
		float distance = toTarget.magnitude;
		if(distance > stopDistance){
			// Runs when more than 8 units away, so it keeps up with a running player.
			bool run = isChasing || distance > 8f;
			transform.position += toTarget.normalized * Mathf.Clamp((run ? runSpeed : walkSpeed)*Time.deltaTime, 0f, distance - stopDistance);
			transform.eulerAngles = new Vector3(0, Mathf.Atan2(toTarget.x, toTarget.z)*Mathf.Rad2Deg, 0);
			GetComponent<Animation>().CrossFade(run ? runClipName : walkClipName, 0.3f);
			isMoving = true;
		}else if(isMoving){
			isMoving = false;
			GetComponent<Animation>().CrossFade(idleClipName, 0.3f);
		}
	}
}
