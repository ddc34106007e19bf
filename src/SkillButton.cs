using UnityEngine;

/// <summary>
/// A skill button's cooldown. Fire fills the button's cooldown sprite, which then empties to 0 over
/// the cool time.
/// </summary>
public class SkillButton : MonoBehaviour {
	
	private UISprite cooldownSprite;
	private float fireTime = 0;
	private float coolTime = 0;
	
	private void Awake(){
		cooldownSprite = GetComponent<UISprite>();
		cooldownSprite.fillAmount = 0;
	}
	
	public void Fire(float newCoolTime){
		fireTime = Time.time;
		coolTime = newCoolTime;
		cooldownSprite.fillAmount = 1;
	}
	
	private void Update(){
		if(cooldownSprite.fillAmount > 0){
			// Worked out from the time of the last Fire, so a button that was hidden is right when shown again.
			cooldownSprite.fillAmount = Mathf.Clamp(1f - (Time.time - fireTime)/coolTime, 0f, 1f);
		}
	}
}
