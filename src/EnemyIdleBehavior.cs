using UnityEngine;

/// <summary>
/// An animal's resting state: standing where it is, playing its idle clip.
/// </summary>
public class EnemyIdleBehavior : MonoBehaviour {
	
	[SerializeField] private string idleClipName;
	
	private void Start(){
		ResetState();
	}
	
	public void ResetState(){
		GetComponent<Animation>().CrossFade(idleClipName, 0.3f);
	}
}
