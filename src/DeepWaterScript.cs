using UnityEngine;

/// <summary>
/// A deep-water trigger: the player swims while inside it.
/// </summary>
public class DeepWaterScript : MonoBehaviour {
	
	private void OnTriggerEnter(Collider colObj){
		if(colObj.tag == "Player"){
			SimManager.instance.curPlayer.EnterWater();
		}
	}
	
	private void OnTriggerExit(Collider colObj){
		if(colObj.tag == "Player"){
			SimManager.instance.curPlayer.LeaveWater();
		}
	}
}
