using UnityEngine;

/// <summary>
/// Grass that the player can eat, tagged "Grass". It places itself in the active area at start and
/// moves to the area's rim when the area leaves it.
/// </summary>
public class GrassScript : MonoBehaviour {
	
	private void Start(){
		SimManager.instance.InitialRepositionGrass(gameObject);
	}
	
	private void OnTriggerExit(Collider colObj){
		if(colObj.tag == "SpawnArea"){
			SimManager.instance.RepositionGrass(gameObject);
		}
	}
}
