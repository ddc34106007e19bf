using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A spawn point. When the player's active area (the trigger tagged "SpawnArea") reaches it, it
/// takes animals from SimManager's pools and places them around itself; when the area leaves it,
/// it gives back those still out.
/// </summary>
public class SpawnPointScript : MonoBehaviour {
	
	public enum SpawnType { Animals, Barn, Fish }
	[SerializeField] private SpawnType spawnType;
	[SerializeField] private int fishToSpawn = 2;
	[SerializeField] private float spawnRadius = 3f;
	private List<GameObject> spawnedList = new List<GameObject>();
	
	private void OnTriggerEnter(Collider colObj){
		if(colObj.tag == "SpawnArea" && spawnedList.Count == 0){
			if(spawnType == SpawnType.Animals){
				spawnedList = SimManager.instance.GetDinosaurs();
			}else if(spawnType == SpawnType.Barn){
				spawnedList = SimManager.instance.GetBarnAnimals();
			}else{
				spawnedList = SimManager.instance.GetSnackFish(fishToSpawn);
			}
			foreach(GameObject go in spawnedList){
				go.transform.position = transform.position + new Vector3(Random.Range(-spawnRadius, spawnRadius), 0, Random.Range(-spawnRadius, spawnRadius));
			}
		}
	}
	
	private void OnTriggerExit(Collider colObj){
		if(colObj.tag == "SpawnArea"){
			// An eaten body is back in its pool already, and inactive there.
			List<GameObject> stillOut = spawnedList.FindAll(go => go.activeSelf);
			if(spawnType != SpawnType.Fish){
				SimManager.instance.ReturnDinosaurs(stillOut);
			}else{
				foreach(GameObject go in stillOut){
					// Lethargic animals share the fish pools but go back by their own type.
					if(go.tag == "Fish"){
						SimManager.instance.ReturnSnackFish(go);
					}else{
						SimManager.instance.ReturnDinosaur(go);
					}
				}
			}
			spawnedList.Clear();
		}
	}
}
