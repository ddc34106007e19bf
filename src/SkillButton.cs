using UnityEngine;

/// <summary>
/// A skill button's cooldown. Fire fills the button's cooldown sprite, which then empties to 0 over
/// the cool time.
/// </summary>
public class SkillButton : MonoBehaviour {
	
	private float fireTime = 0;
	private float coolTime = 0;
	
	public void Fire(float newCoolTime){
		fireTime = Time.time;
		coolTime = newCoolTime;
		GetComponent<UISprite>().fillAmount = 1;
	}
	
	private void Update(){
		UISprite cooldownSprite = GetComponent<UISprite>();
		if(cooldownSprite.fillAmount > 0){
			// Worked out from the time of the last Fire, so a button that was hidden is right when shown again.
			cooldownSprite.fillAmount = Mathf.Clamp(1f - (Time.time - fireTime)/coolTime, 0f, 1f);
		}
	}
}
