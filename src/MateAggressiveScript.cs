using UnityEngine;

/// <summary>
/// A mate's or foal's attack power, which grows with its level.
/// </summary>
public class MateAggressiveScript : MonoBehaviour {
	
	private int attackPower = 2;
	
	public void UpdateStatsForLevel(int level){
		// The same growth as the player's attack: 1 more every two levels.
		attackPower = 2+(level/2);
	}
	
	public int GetAttackPower(){
		return attackPower;
	}
}
