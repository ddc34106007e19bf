using UnityEngine;

/// <summary>
/// An animal's health and fight. Health and damage grow with the player's level. A bitten animal
/// shows the damage, reports its health to the target panel and fights back or flees; a dead one
/// lies down as a trigger so that its body can be eaten.
/// </summary>
public class EnemyAggressiveScript : MonoBehaviour {
	
	public bool dead = false;
	public string enemyName;
	public bool canInstaKill = true;
	[SerializeField] private int baseHealth = 20;
	[SerializeField] private int baseDamage = 2;
	[SerializeField] private int experienceValue = 200;
	[SerializeField] private float runSpeed = 5f;
	[SerializeField] private float attackReach = 2.5f;
	[SerializeField] private float attackInterval = 1.5f;
	[SerializeField] private string runClipName;
	[SerializeField] private string attackClipName;
	[SerializeField] private string deathClipName;
	[SerializeField] private ParticleSystem bloodParticles;
	private int maxHealth = 20;
	private int curHealth = 20;
	private int attackDamage = 2;
	private bool isFighting = false;
	private bool isStunned = false;
	private bool canHit = true;
	private HUDText damageText;
	
	public void UpdateStatsForLevel(int level){
		// Grows by a fifth per level above 1, as the player's max health does, and heals fully.
		maxHealth = Mathf.CeilToInt(baseHealth * (1f + (level-1)/5f));
		attackDamage = Mathf.CeilToInt(baseDamage * (1f + (level-1)/5f));
		curHealth = maxHealth;
	}
	
	public float GetCurHealthPercentage(){
		return (float)curHealth/(float)maxHealth;
	}
	
	/// <summary>
	/// Returns false when the animal was already dead or dies from this hit, else true. An instakill
	/// takes all of its health.
	/// </summary>
	public bool Bitten(int damageAmount, bool knockBack, bool instaKill){
		if(dead){
			return false;
		}
		int lostHealth = instaKill ? curHealth : damageAmount;
		curHealth -= lostHealth;
		ShowDamage(lostHealth);
		if(SimManager.instance.IsBloodOn()){
			bloodParticles.Play();
		}
		Transform playerTrans = SimManager.instance.curPlayer.transform;
		if(knockBack){
			Vector3 away = transform.position - playerTrans.position;
			away.y = 0;
			transform.position += away.normalized * 2f;
		}
		SimManager.instance.UpdateTargetFromEnemy(gameObject, enemyName, GetCurHealthPercentage());
		if(curHealth <= 0){
			Die();
			return false;
		}
		if(GetComponent<EnemyBehaviorController>().myEnemyType == EnemyBehaviorController.EnemyType.Aggressive){
			StartFighting();
		}else{
			GetComponent<EnemyEvasiveBehavior>().Spooked();
		}
		return true;
	}
	
	private void ShowDamage(int amount){
		// Keeps the damage text it already shows, else takes a free one; none may be free.
		if(damageText == null){
			damageText = SimManager.instance.GetFreeDamageText();
		}
		if(damageText != null){
			damageText.GetComponent<UIFollowTarget>().target = transform;
			damageText.Add(-amount, Color.red, 1f, true);
			CancelInvoke("FreeDamageText");
			Invoke("FreeDamageText", 1f);
		}
	}
	private void FreeDamageText(){
		damageText.GetComponent<UIFollowTarget>().target = null;
		damageText = null;
	}
	
	private void Die(){
		dead = true;
		isFighting = false;
		GetComponent<Animation>().CrossFade(deathClipName, 0.2f);
		collider.isTrigger = true;
		SimManager.instance.KilledEnemy(experienceValue, gameObject);
		if(SimManager.instance.curTarget == transform){
			SimManager.instance.LoseTarget();
		}
		// The body is already inside the eat collider, so it is toggled to offer the body for eating.
		SimManager.instance.curPlayer.ToggleEatCollider();
	}
	
	public void StartFighting(){
		if(!dead){
			isFighting = true;
		}
	}
	
	/// <summary>A roar stops it moving and attacking for 2 s.</summary>
	public void StunEnemy(){
		isStunned = true;
		CancelInvoke("EndStun");
		Invoke("EndStun", 2f);
	}
	private void EndStun(){
		isStunned = false;
	}
	
	private void CanHitAgain(){
		canHit = true;
	}
	
	private void Update(){
		if(!isFighting || isStunned || dead){
			return;
		}
		Vector3 toPlayer = SimManager.instance.curPlayer.transform.position - transform.position;
		toPlayer.y = 0;
		transform.eulerAngles = new Vector3(0, Mathf.Atan2(toPlayer.x, toPlayer.z)*Mathf.Rad2Deg, 0);
		if(toPlayer.magnitude > attackReach){
			transform.position += toPlayer.normalized * runSpeed * Time.deltaTime;
			GetComponent<Animation>().CrossFade(runClipName, 0.2f);
		}else if(canHit){
			canHit = false;
			Invoke("CanHitAgain", attackInterval);
			GetComponent<Animation>().CrossFade(attackClipName, 0.1f);
			SimManager.instance.curPlayer.HurtPlayer(attackDamage);
		}
	}
	
	/// <summary>Back to the pool: alive, at full health, with a solid collider.</summary>
	public void ResetCollider(){
		dead = false;
		isFighting = false;
		isStunned = false;
		canHit = true;
		curHealth = maxHealth;
		collider.isTrigger = false;
		GetComponent<EnemyIdleBehavior>().ResetState();
	}
	
	/// <summary>The player died: the fight is over.</summary>
	public void ReturnToIdle(){
		isFighting = false;
	}
}
