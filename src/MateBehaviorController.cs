using UnityEngine;

/// <summary>
/// What a mate or foal does. An unbonded mate rests where it was placed. A bonded one follows the
/// player, or stays at the den when sent home or while the player is inside it; it fights the
/// player's target, walks to a treat and eats it, howls, is loved and sleeps with the family.
/// mateIndex is its slot in SimManager's mateAnimals.
/// </summary>
public class MateBehaviorController : MonoBehaviour {
	
	public int mateIndex;
	public bool isBonded = false;
	public bool isFollowing = false;
	[SerializeField] private string attackClipName;
	[SerializeField] private string eatClipName;
	[SerializeField] private string howlClipName;
	[SerializeField] private string loveClipName;
	[SerializeField] private string sleepClipName;
	[SerializeField] private string idleClipName;
	[SerializeField] private AudioClip howlSoundClip;
	[SerializeField] private AudioClip loveSoundClip;
	[SerializeField] private AudioClip eatSoundClip;
	[SerializeField] private AudioClip sleepSoundClip;
	[SerializeField] private AudioClip wakeSoundClip;
	private MateFollowBehavior followBehavior;
	private bool isInDen = false;
	private bool isHome = false;
	private bool isFighting = false;
	private bool isSleeping = false;
	private bool canBite = true;
	private GameObject treatToEat;
	
	private void Awake(){
		followBehavior = GetComponent<MateFollowBehavior>();
	}
	
	private void Start(){
		GetComponent<Animation>().CrossFade(idleClipName, 0.3f);
	}
	
	private void Update(){
		Transform target = SimManager.instance.curTarget;
		if(isSleeping){
			followBehavior.SetTarget(null, 0f, false);
		}else if(treatToEat != null){
			followBehavior.SetTarget(treatToEat.transform, 1.5f, false);
			if(followBehavior.IsNearTarget()){
				// The first to reach the treat eats it; the others see it gone.
				Destroy(treatToEat);
				treatToEat = null;
				GetComponent<Animation>().CrossFade(eatClipName, 0.3f);
				audio.PlayOneShot(eatSoundClip);
			}
		}else if(isFighting && target != null){
			followBehavior.SetTarget(target, 2.5f, true);
			if(followBehavior.IsNearTarget() && canBite){
				canBite = false;
				Invoke("CanBiteAgain", 1f);
				GetComponent<Animation>().CrossFade(attackClipName, 0.1f);
				if(!target.GetComponent<EnemyAggressiveScript>().Bitten(GetComponent<MateAggressiveScript>().GetAttackPower(), false, false)){
					StopFighting();
				}
			}
		}else if(isBonded && (isInDen || isHome)){
			followBehavior.SetTarget(SimManager.instance.GetDenCenter(), 2f, false);
		}else if(isBonded && isFollowing){
			followBehavior.SetTarget(SimManager.instance.curPlayer.transform, 3f, false);
		}else{
			followBehavior.SetTarget(null, 0f, false);
		}
	}
	
	private void CanBiteAgain(){
		canBite = true;
	}
	
	public void SetBondedMode(bool bonded){
		isBonded = bonded;
		isFollowing = bonded;
		isHome = false;
	}
	
	/// <summary>Makes a foal family: a newborn stays at the den, where the player is; a loaded one follows.</summary>
	public void HatchEgg(bool isNewborn){
		SetBondedMode(true);
		isInDen = isNewborn;
	}
	
	public void FollowPlayer(){
		isFollowing = true;
		isHome = false;
	}
	
	public void ReturnHome(){
		isFollowing = false;
		isHome = true;
	}
	
	public void SetDenMode(bool inDen){
		isInDen = inDen;
	}
	public void EnteredDen(){
		SetDenMode(true);
	}
	public void ExitDen(){
		SetDenMode(false);
	}
	
	public void StartFighting(){
		if(SimManager.instance.curTarget != null){
			isFighting = true;
		}
	}
	public void StopFighting(){
		isFighting = false;
	}
	
	public void EatTreat(GameObject treat){
		treatToEat = treat;
	}
	
	public void Howl(){
		GetComponent<Animation>().CrossFade(howlClipName, 0.3f);
		audio.PlayOneShot(howlSoundClip);
	}
	public void GetLoved(){
		GetComponent<Animation>().CrossFade(loveClipName, 0.3f);
		audio.PlayOneShot(loveSoundClip);
	}
	public void GoToSleep(){
		isSleeping = true;
		GetComponent<Animation>().CrossFade(sleepClipName, 0.5f);
		audio.PlayOneShot(sleepSoundClip);
	}
	public void WakeUp(){
		isSleeping = false;
		GetComponent<Animation>().CrossFade(idleClipName, 3f);
		audio.PlayOneShot(wakeSoundClip);
	}
	
	/// <summary>An unbonded mate again, resting where it is put.</summary>
	public void ResetMate(){
		SetBondedMode(false);
		isInDen = false;
		isFighting = false;
		isSleeping = false;
		treatToEat = null;
	}
}
