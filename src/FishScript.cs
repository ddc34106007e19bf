using UnityEngine;

/// <summary>
/// A fish in the river. While free it swims from point to point along the river path; once eaten it
/// stops until the pool hands it out again.
/// </summary>
public class FishScript : MonoBehaviour {
	
	[SerializeField] private float swimSpeed = 2f;
	private int pathIndex = 0;
	private bool isFree = true;
	
	private void Update(){
		if(!isFree){
			// The pool turns the collider back on when it takes the fish back.
			isFree = collider.enabled && transform.parent == null;
			return;
		}
		Transform[] track = SimManager.instance.GetTrack();
		Vector3 toPoint = track[pathIndex].position - transform.position;
		if(toPoint.magnitude < 0.5f){
			pathIndex = (pathIndex+1) % track.Length;
		}else{
			transform.position += toPoint.normalized * Mathf.Clamp(swimSpeed*Time.deltaTime, 0f, toPoint.magnitude);
			transform.eulerAngles = new Vector3(0, Mathf.Atan2(toPoint.x, toPoint.z)*Mathf.Rad2Deg, 0);
		}
	}
	
	public void Eaten(){
		isFree = false;
	}
}
