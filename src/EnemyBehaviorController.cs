using UnityEngine;

/// <summary>
/// How a pooled animal behaves, and where it goes back to. enemyIndex is its slot in the list it
/// was pooled from.
/// </summary>
public class EnemyBehaviorController : MonoBehaviour {
	
	public enum EnemyType { Aggressive, Evasive, Lethargic }
	
	public EnemyType myEnemyType;
	public int enemyIndex;
	public bool isBarnAnimal = false;
	
	/// <summary>
	/// A roar within 20 units: an aggressive animal turns on the player, an evasive one flees and a
	/// lethargic one stays where it is.
	/// </summary>
	public void React(){
		if(myEnemyType == EnemyType.Aggressive){
			GetComponent<EnemyAggressiveScript>().StartFighting();
		}else if(myEnemyType == EnemyType.Evasive){
			GetComponent<EnemyEvasiveBehavior>().Spooked();
		}
	}
}
