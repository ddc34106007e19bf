using UnityEngine;

/// <summary>
/// Sits on each of the player's trigger colliders (mouth, swipe, roar, attack3 and eat) and hands
/// what enters or leaves it to the player's matching action.
/// </summary>
public class PlayerTriggerScript : MonoBehaviour {
	
	public enum TriggerType { Mouth, Swipe, Roar, Attack3, Eat }
	[SerializeField] private TriggerType triggerType;
	
	private void OnTriggerEnter(Collider colObj){
		PlayerController player = SimManager.instance.curPlayer;
		GameObject go = colObj.gameObject;
		if(triggerType == TriggerType.Mouth){
			if(colObj.tag == "Enemy"){
				player.BiteEnemy(go);
			}else if(colObj.tag == "Snack"){
				player.EatSnack(go, false);
			}else if(colObj.tag == "Fish"){
				player.EatFish(go);
				// Nothing else releases the fish from the mouth.
				player.Invoke("PounceFinish", 0.5f);
			}
		}else if(triggerType == TriggerType.Swipe){
			if(colObj.tag == "Enemy"){
				player.SwipeEnemy(go);
			}else if(colObj.tag == "Snack"){
				player.EatSnack(go, true);
			}
		}else if(triggerType == TriggerType.Roar && colObj.tag == "Enemy"){
			player.StunEnemy(go);
		}else if(triggerType == TriggerType.Attack3 && colObj.tag == "Enemy"){
			player.StingEnemy(go);
		}else if(triggerType == TriggerType.Eat){
			// Only a dead animal's body can be eaten.
			if(colObj.tag == "Egg" || colObj.tag == "Grass" || colObj.tag == "Crop" || (colObj.tag == "Enemy" && go.GetComponent<EnemyAggressiveScript>().dead)){
				player.ShowEatAction(go);
			}
		}
	}
	
	private void OnTriggerExit(Collider colObj){
		if(triggerType == TriggerType.Eat){
			SimManager.instance.curPlayer.HideEatAction(colObj.gameObject);
		}
	}
}
