using UnityEngine;

/// <summary>
/// An animal that runs away. Spooked makes it flee from the player for a while, then rest again.
/// </summary>
public class EnemyEvasiveBehavior : MonoBehaviour {
	
	[SerializeField] private string runClipName;
	[SerializeField] private float runSpeed = 6f;
	[SerializeField] private float fleeTime = 4f;
	private bool isFleeing = false;
	
	public void Spooked(){
		isFleeing = true;
		GetComponent<Animation>().CrossFade(runClipName, 0.2f);
		CancelInvoke("StopFleeing");
		Invoke("StopFleeing", fleeTime);
	}
	
	private void StopFleeing(){
		if(isFleeing && !GetComponent<EnemyAggressiveScript>().dead){
			GetComponent<EnemyIdleBehavior>().ResetState();
		}
		isFleeing = false;
	}
	
	private void Update(){
		if(isFleeing && !GetComponent<EnemyAggressiveScript>().dead){
			Vector3 away = transform.position - SimManager.instance.curPlayer.transform.position;
			away.y = 0;
			transform.position += away.normalized * runSpeed * Time.deltaTime;
			transform.eulerAngles = new Vector3(0, Mathf.Atan2(away.x, away.z)*Mathf.Rad2Deg, 0);
		}
	}
}
