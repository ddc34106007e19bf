/*
 * Drives the player creature from joystick or keyboard input and reports its actions to
 * SimManager.instance. Update reads input into forceAmount and rotateAmount, runs the action keys,
 * probes for ground and picks locomotion animation, sound and particles. FixedUpdate turns those
 * two values into rigidbody velocity and advances the eating progress bar. Actions work by
 * clearing shared flags such as canAct, canMove, canAttack and canRoar, then restoring them
 * through Invoke calls by method name after fixed delays. Trigger callbacks track water, dens,
 * caves, mates and death zones, while the public methods let other scripts deliver damage, food
 * and level changes.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	#region Variables
	//script communication
	private Transform myTransform;
	private Rigidbody myRigidbody;
	public Transform camTarget;
	[SerializeField] private Transform rayPosition;
	[SerializeField] private Transform upperBodyTransform;
	[SerializeField]private Animation animationBody;
	public UIJoystick speedJoystick;
	public UIJoystick turnJoystick;
	public UIJoystick fullJoystick;
	[SerializeField]private CapsuleCollider mouthCollider;
	[SerializeField]private SphereCollider swipeCollider;
	[SerializeField]private SphereCollider roarCollider;
	[SerializeField]private SphereCollider attack3Collider;
    [SerializeField]
    private Transform mouthTreatPosition;
	/// <summary>
	/// Set by SetAttackDamage as 2 plus half the level using integer division, so level 5 gives 2 +
	/// 2 = 4.
	/// </summary>
	public int attackDamage;
	
	//animations
	[SerializeField]
	private string[] idleClipNames;
	[SerializeField]private string walkClipName;
	[SerializeField]private string walkBackwardsClipName;
	[SerializeField]private string runClipName;
	[SerializeField]private float runClipSpeed;
	[SerializeField]private string runBackwardsClipName;
	[SerializeField]private string roarClipName;
	[SerializeField]private string roarFastClipName;
	[SerializeField]
	private string[] attackClipNames;
	[SerializeField]
	private string[] runAtackClipNames;
	[SerializeField]private string attack2ClipName;
	[SerializeField]private string runAtack2ClipName;
	[SerializeField]private string attack3ClipName;
	[SerializeField]private string hitClipName;
	[SerializeField]private string swallowClipName;
	[SerializeField]private string eatFromFloorClipName;
	[SerializeField]private string drinkClipName;
	[SerializeField]private string deathClipName;
	[SerializeField]private string sleepClipName;
	[SerializeField]private string jumpClipName;
	[SerializeField]private string jumpingLoopClipName;
	[SerializeField]private string pounceClipName;
    [SerializeField]
    private string swimClipName;
	[SerializeField]private string layDownClipName;
	[SerializeField]private string restClipName;


	//sounds
	[SerializeField]
	private AudioClip roarSoundClip;
	[SerializeField]private AudioClip roarFamilySoundClip;
	[SerializeField]
	private AudioClip walkSoundClip;
	[SerializeField]private AudioClip runSoundClip;
	[SerializeField]private AudioClip deathSoundClip;
	[SerializeField]
	private AudioClip attackSoundClip;
	[SerializeField]private AudioClip[] attack2SoundClips;
	[SerializeField]private AudioClip jumpSoundClip;
	[SerializeField]private AudioClip chewSoundClip;
	[SerializeField]private AudioClip eatEggClip;
	[SerializeField]private AudioClip drinkSoundClip;
	[SerializeField]private AudioClip splashSoundClip;
	[SerializeField]private AudioClip attack3SoundClip;
	[SerializeField]private ParticleSystem levelUpParticleEffect;
	[SerializeField]private ParticleSystem mouthHitParticleEffect;
	[SerializeField]private ParticleSystem tailHitParticleEffect;
	[SerializeField]private ParticleSystem rippleParticleEffect;
	[SerializeField]
	private ParticleSystem attack3ParticleEffect;
	
	//regular variables
	private float forceAmount = 0;
	/// <summary>
	/// Speed scale. Its baseline is 1 + (level - 1) / 100, so level 11 gives 1.1. Run multiplies it
	/// by 8, giving 8.8 at level 11, and StopRunning recomputes the baseline rather than dividing
	/// by 8.
	/// </summary>
	private float forceMultiplier = 1f;
	/// <summary>
	/// Turning input for the current frame, clamped to -1.9 to 1.9.
	/// </summary>
	private float rotateAmount = 0;
	private int curLevel = 1;
	/// <summary>
	/// General action lock: most actions need it true, and Update only changes locomotion animation
	/// while both it and canAttack are true.
	/// </summary>
	private bool canAct = true;
	/// <summary>
	/// Also cleared during the level-up roar and Sleep. Update and FixedUpdate skip all input and
	/// movement while it is false.
	/// </summary>
	private bool isAlive = true;
	private bool isGrounded = true;
	private bool isWalking = false;
	private bool isRunning = false;
	/// <summary>
	/// True steers tank-style along the body's forward axis. False steers relative to the camera's
	/// yaw, as FixedUpdate shows.
	/// </summary>
	private bool cameraIsLocked = true;
	private bool canRoar = true;
	private bool canAttack = true;
	private bool canMove = true;
	private bool canAttack3 = true;
	private bool canJump = true;
	private bool isDualJoysticks = false;

	[SerializeField]private HUDText myHudText;
	[SerializeField]private MobileSimpleRpgCamera myCamController;
	[SerializeField]private Camera playerCamera;
	[SerializeField]
	private Transform camTransform;
	
	[SerializeField]private ParticleSystem runDustParticles;
	[SerializeField]private ParticleSystem runWaterParticles;
	[SerializeField]private UISprite biteStackSprite;
	[SerializeField]private ParticleSystem instaKillParticle;
	[SerializeField]
	private GameObject eatButton;
	[SerializeField]private UISlider eatSlider;
	[SerializeField]private SphereCollider eatCollider;
	/// <summary>
	/// The object the eat button refers to. EatingComplete reads its tag, so it must be set before
	/// eating completes.
	/// </summary>
	private GameObject curObjectToEat;
	/// <summary>
	/// Eating progress from 0 to 1, shown on eatSlider.
	/// </summary>
	private float eatCompletionAmount = 0f;
	private bool isEating = false;
	/// <summary>
	/// Bite stacks needed for a full charge. SwipeEnemy scales its damage by stackCount /
	/// totalStackForInstakill.
	/// </summary>
	private int totalStackForInstakill = 10;
	private int stackCount = 0;
	private bool isSwimming;
	private bool isInWater;
	#endregion
	private void Awake(){
		myTransform = transform;
		// These references are cached here so later calls do not look the components up again.
		myRigidbody = rigidbody;
	}
	// Use this for initialization
	private void Start () {
		// The pounce clip and the run-attack clips get upper-body mixing transforms, so blending
		// them affects only that part of the skeleton. The legs keep playing the run or walk
		// cycle.
		animationBody[runClipName].speed = runClipSpeed;
		animationBody[roarClipName].speed = 2f;
		animationBody[roarFastClipName].speed = 2f;
		animationBody[pounceClipName].AddMixingTransform(upperBodyTransform);
		foreach(string curName in runAtackClipNames){
			animationBody[curName].speed = 2f;
			animationBody[curName].AddMixingTransform(upperBodyTransform);
		}
		// A stored camera style of 1 starts the player in camera-relative steering.
		if(PlayerPrefs.GetInt("CameraStyle") == 1){
			FreeCamera();
		}
		// Cancelling first keeps only one pending LayDown. Every later re-arm follows this same
		// cancel-then-invoke pattern.
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}

	public void SetDualJoysticks(bool isActive){
		isDualJoysticks = isActive;
	}
	
	// Update is called once per frame
	private void Update () {
		forceAmount = 0;
		rotateAmount = 0;
		if(isAlive){
			if(isDualJoysticks){
				// Stick offset is divided by 20 and clamped. A y offset of 30 gives 1.5, while 60
				// gives 3, which is clamped to 2. Backward input is capped at -1, so reversing is
				// at most half the top forward input.
				forceAmount = Mathf.Clamp(speedJoystick.position.y/20f, -1f, 2f);
				rotateAmount = Mathf.Clamp(turnJoystick.position.x/20f, -1.9f, 1.9f);
			}else{
				forceAmount = Mathf.Clamp(fullJoystick.position.y/20f, -1f, 2f);
				rotateAmount = Mathf.Clamp(fullJoystick.position.x/20f, -1.9f, 1.9f);
			}
			// Keys override the joystick values read above whenever they are held.
			if(Input.GetKey(KeyCode.W)){
				forceAmount = 2f;
			}else if(Input.GetKey(KeyCode.S)){
				forceAmount = -1f;
			}
			
			if(Input.GetKey(KeyCode.A)){
				rotateAmount = -1.9f;
			}else if(Input.GetKey(KeyCode.D)){
				rotateAmount = 1.9f;
			}
			// The else-if chain lets at most one action key fire per frame, with H taking
			// priority.
			if(Input.GetKeyDown(KeyCode.H)){
				Attack2();
			}else if(Input.GetKeyDown(KeyCode.J)){
				Attack();
			}else if(Input.GetKeyDown(KeyCode.K)){
				Roar();
			}else if(Input.GetKeyDown(KeyCode.L)){
				Run();
			}
			// Grounded means a ray cast 2.5 units along the body's local down from rayPosition
			// hits something. The check is redone every frame.
			isGrounded = false;
			float distToGround = 2.5f;
			Ray myRay = new Ray(rayPosition.position, -myTransform.up);
			RaycastHit hit;
			if(Physics.Raycast(myRay, out hit, distToGround)){
				isGrounded = true;
			}
			
			
			
			if(canAct && canAttack){
				if(isSwimming){
					if(!animationBody.isPlaying){
						animationBody.CrossFade(swimClipName, 0.5f);
					}
				}else if(isGrounded && canJump){
					// With no input, the idle clip is started only on the walk-to-idle transition
					// or once nothing is playing, so it is not restarted every frame.
					if(forceAmount == 0 && rotateAmount == 0){
						if(isWalking || !animationBody.isPlaying){
							int randIdleClip = Random.Range(0, idleClipNames.Length);
							animationBody.CrossFade(idleClipNames[randIdleClip], 0.5f);
							// LayDown is re-armed only when walking stops, so the 5 s lay-down
							// countdown starts from the moment the player becomes still.
							if(isWalking){
								CancelInvoke("LayDown");
								Invoke("LayDown", 5f);
							}
							isWalking = false;
						}
						if(isRunning){
							if(isInWater){
								if(runWaterParticles.isPlaying){runWaterParticles.Stop();}
							}else{
								if(runDustParticles.isPlaying){runDustParticles.Stop();} 
							}
						}
					}else{
						if(!isRunning){
							// The footstep clip is swapped only when the source is silent, so a
							// step sound already playing finishes before the walk and run sounds
							// change.
							if(audio.clip != walkSoundClip && !audio.isPlaying){
								audio.clip = walkSoundClip;
							}
							if(forceAmount < 0){
								animationBody.CrossFade(walkBackwardsClipName, 0.5f);
							}else{
								animationBody.CrossFade(walkClipName, 0.5f);
							}
						}else{
							if(audio.clip != runSoundClip && !audio.isPlaying){
								audio.clip = runSoundClip;
							}
							if(isInWater){
								if(!runWaterParticles.isPlaying){runWaterParticles.Play();}
							}else{
								if(!runDustParticles.isPlaying){runDustParticles.Play();} 
							}
							animationBody.CrossFade(runClipName, 0.5f);
						}
						// Starting a locomotion sound also cancels the pending LayDown, so the
						// creature will not lie down while moving.
						if(!audio.isPlaying){
							audio.volume = 1f;
							audio.Play();
							CancelInvoke("LayDown");
						}
						isWalking = true;
					}
				}else{
					if(runDustParticles.isPlaying){runDustParticles.Stop();}
					// While airborne outside a jump, vertical speed is clamped to the range -20 to
					// 0. Upward motion is removed and falls are capped at 20 units per second.
					myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, Mathf.Clamp(myRigidbody.velocity.y, -20f, 0f), myRigidbody.velocity.z);
					animationBody.CrossFade(jumpingLoopClipName, 0.5f);
				}
			}
		}
	}
	
	private void FixedUpdate(){
		if(isAlive){
			if(cameraIsLocked){
				if(canMove){
					// Velocity goes along local forward as forceAmount times forceMultiplier, and
					// gravity's vertical component is kept. For example, an input of 2 at
					// multiplier 1 gives a speed of 2. Turning is handed to the camera controller
					// rather than applied to this transform.
					myRigidbody.velocity = myTransform.TransformDirection(new Vector3(0,myRigidbody.velocity.y, forceAmount*forceMultiplier));
					myCamController.ExternallyEditRotation(rotateAmount);
				}else if(isEating){
					myRigidbody.velocity = Vector3.zero;
				}
			}else if(forceAmount != 0 || rotateAmount != 0){
				if(canMove){
					// Heading is the stick direction added to the camera yaw. For example, force 0
					// and rotate 1.9 give atan2 = 90°, which means facing right of the camera,
					// while force -1 and rotate 0 give 180°.
					float newRot = (Mathf.Atan2(rotateAmount, forceAmount)*Mathf.Rad2Deg)+camTransform.eulerAngles.y;
					myTransform.eulerAngles = new Vector3(0,newRot,0);
					// In camera-relative mode the speed ignores stick magnitude and is 2 * (1 +
					// forceMultiplier). That is 4 when walking at multiplier 1 and 18 when running
					// at 8.
					myRigidbody.velocity = myTransform.TransformDirection(new Vector3(0,myRigidbody.velocity.y, 2f*(1f+forceMultiplier)));
				}
			}else{
				// With no input in camera-relative mode, the whole velocity is zeroed, including
				// its vertical part.
				myRigidbody.velocity = Vector3.zero;
			}
		}
		if(isEating){
			// Progress rises by 0.01 per physics step, so a full bar takes 100 steps. That is 2 s
			// at Unity's default 0.02 s fixed timestep. This runs even when isAlive is false.
			eatCompletionAmount += 0.01f;
			eatSlider.sliderValue = eatCompletionAmount;
			if(eatCompletionAmount >= 1f){
				EatingComplete();
			}
		}else if(!isEating && eatCompletionAmount > 0f){
			// When eating stops without completing, the bar drains ten times slower than it fills.
			eatCompletionAmount -= 0.001f;
			eatSlider.sliderValue = eatCompletionAmount;
		}
	}
	
	private void FreeCamera(){
		cameraIsLocked = false;
	}
	
	private void LockCamera(){
		cameraIsLocked = true;
	}
	
	/// <summary>
	/// Roar locks actions for 0.5 s and has a 2 s cooldown through canRoar. Its trigger collider is
	/// live for 0.2 s.
	/// </summary>
	private void Roar(){
		if(canAct && canRoar && isAlive && SimManager.instance.HasEnergy()){
			canAct = false;
			canRoar = false;
			if(isWalking || isRunning){	
				// While moving, the fast roar is blended over locomotion instead of replacing it.
				// When standing, the full roar is cross-faded in.
				animationBody.Blend(roarFastClipName, 20f, 0.5f);
			}else{
				animationBody.CrossFade(roarClipName, 0.3f);
			}
			AudioSource.PlayClipAtPoint(roarSoundClip, myTransform.position);
			roarCollider.enabled = true;
			Invoke("DisableRoarCollider", 0.2f);
			SimManager.instance.MakeAllEnemiesReact(2f);
			
			
			Invoke("SetCanRoar", 2f);
			Invoke("AllowAct", 0.5f);
			if (isRunning){
				StopRunning();
			}
            RippleWater();
		}
	}
	
	private void SetCanRoar(){
		canRoar = true;
	}
	
	private void DisableRoarCollider(){
		roarCollider.enabled = false;
	}
	
	/// <summary>
	/// The J key lands here. It plays attack2ClipName with the swipe collider and spins the
	/// animated body 180° locally over 0.3 s. FaceForward turns the body back and restores movement
	/// at 0.7 s, and canAttack returns at 0.9 s. DisableSwipeCollider at 0.3 s also clears the bite
	/// stack, so each swipe uses up the stack it had.
	/// </summary>
	private void Attack(){
		if(canAct && canAttack && isAlive && SimManager.instance.HasEnergy()){
			animationBody.Stop();
            animationBody.CrossFade(attack2ClipName, 0.1f);
			Invoke("DisableSwipeCollider", 0.3f);
			canAttack = false;
			canMove = false;
			biteStackSprite.fillAmount = (float)stackCount/(float)totalStackForInstakill;
			instaKillParticle.Stop();
			AudioSource.PlayClipAtPoint(attackSoundClip, myTransform.position);
			iTween.RotateTo(animationBody.gameObject, iTween.Hash("y", 180f, "time", 0.3f, "isLocal", true));
			swipeCollider.enabled = true;
			Invoke("FaceForward", 0.7f);
			// Cancelling first prevents an earlier pending CanAttack from re-enabling attacks
			// before this attack's 0.9 s cooldown ends.
			CancelInvoke("CanAttack");
			Invoke("CanAttack", 0.9f);
			SimManager.instance.Attack(0.9f);
			if (isRunning){
				StopRunning();
			}
			myRigidbody.velocity = Vector3.zero;
		}
	}
	private void FaceForward(){
		iTween.RotateTo(animationBody.gameObject, iTween.Hash("y", 0f, "time", 0.3f, "isLocal", true));
		canMove = true;
	}
	private void CanAttack(){
		canAttack = true;
	}
	
	/// <summary>
	/// Bite attack. It checks canAct but not canAttack, and AllowAct restores both canAct and
	/// canMove 0.4 s later. The mouth collider stays enabled for only 0.1 s, and BiteEnemy turns it
	/// off sooner on a hit.
	/// </summary>
	private void Attack2(){
		if(canAct && isAlive && SimManager.instance.HasEnergy()){
			string useClipName = attackClipNames[Random.Range(0, attackClipNames.Length)];
			canMove = false;
			if(isWalking || isRunning){
				// While walking or running, a run-attack clip is blended in. Start gave these
				// clips upper-body mixing, so the legs keep moving.
				useClipName = runAtackClipNames[Random.Range(0, runAtackClipNames.Length)];
				animationBody.Blend(useClipName, 10f, 0.1f);
			}else{
				animationBody.Stop();
				animationBody.CrossFade(useClipName, 0.1f);
			}
			mouthCollider.enabled = true;
			Invoke("DisableMouthCollider", 0.1f);
			AudioSource.PlayClipAtPoint(attack2SoundClips[Random.Range(0, attack2SoundClips.Length)], myTransform.position);
			canAct = false;
			CancelInvoke("AllowAct");
			Invoke("AllowAct", 0.4f);
			SimManager.instance.Attack2(0.4f);
			RippleWater();
			if (isRunning){
				StopRunning();
			}
		}
	}
	
	private void Attack3(){
		// Attack3 has an 8 s cooldown via canAttack3; its collider stays enabled for 1 s until
		// FinishAttack3.
		if(canAct && isAlive && SimManager.instance.HasEnergy() && canAttack3){
			canMove = false;
			canAct = false;
			canAttack3 = false;
			myRigidbody.velocity = Vector3.zero;
			animationBody.Stop();
			animationBody.CrossFade(attack3ClipName, 0.5f);
			attack3Collider.enabled = true;
			AudioSource.PlayClipAtPoint(attack3SoundClip, myTransform.position);
			// The idle cross-fade is queued at 0.3 s, while movement and actions stay locked until
			// FinishAttack3.
			Invoke("PlayIdle", 0.3f);
			Invoke("FinishAttack3", 1f);
			Invoke("CanAttack3Again", 8f);
			SimManager.instance.Attack3(8f);
			RippleWater();
		}
	}
	
	private void ToggleAttack3Collider(){
		if(attack3Collider.enabled){
			attack3Collider.enabled = false;
		}else{
			attack3Collider.enabled = true;
		}
	}
	private void FinishAttack3(){
		AllowAct();
		AllowMove();
		attack3Collider.enabled = false;
	}
	
	private void CanAttack3Again(){
		canAttack3 = true;
	}
	
	private void Jump(){
		// Jumping requires isGrounded from this frame's raycast. It also clears canAct, which
		// keeps Update's airborne clamp from cancelling the 6 units per second upward launch.
		if(canAct && isAlive && SimManager.instance.HasEnergy() && canJump && isGrounded){
			canAct = false;
			canJump = false;
			animationBody.CrossFade(jumpClipName, 0.1f);
			AudioSource.PlayClipAtPoint(jumpSoundClip, myTransform.position);
			if(runDustParticles.isPlaying || runWaterParticles.isPlaying){
				runDustParticles.Stop();
				runWaterParticles.Stop();
			}
			myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 6f, myRigidbody.velocity.z);
			// At 0.4 s the jumping loop starts if the creature is still airborne. At 0.8 s
			// CanJumpAgain unlocks actions and jumping.
			Invoke("CheckIfGrounded", 0.4f);
			Invoke("CanJumpAgain", 0.8f);
			SimManager.instance.Attack3(0.8f);
			RippleWater();
		}
	}
	
	private void CheckIfGrounded(){
		if(!isGrounded){
			animationBody.CrossFade(jumpingLoopClipName, 0.2f);
		}
	}
	private void CanJumpAgain(){
		canAct = true;
		canJump = true;
		// Run particles were stopped at take-off, so they are restarted here to match the current
		// surface.
		if(isRunning){
			if(isInWater){
				runWaterParticles.Play();
			}else{
				runDustParticles.Play();
			}
		}
	}
	private void DisableMouthCollider(){
		mouthCollider.enabled = false;
	}
	private void DisableSwipeCollider(){
		swipeCollider.enabled = false;
		ResetStackCount();
	}
	private void AllowMove(){
		canMove = true;
	}
	
	/// <summary>
	/// Lies down only when free to act and without forward input. Turning input is not checked. The
	/// rest clip is queued to follow the lay-down clip.
	/// </summary>
	private void LayDown(){
        if (canAct && forceAmount == 0)
        {
            animationBody.CrossFade(layDownClipName, 0.3f);
            animationBody.CrossFadeQueued(restClipName, 0.3f);
        }
	}
	
	/// <summary>
	/// Drinking is blended in and locks actions for 1 s through AllowAct.
	/// </summary>
	private void Drink(){
		if(canAct && isAlive && SimManager.instance.HasEnergy()){
			AudioSource.PlayClipAtPoint(drinkSoundClip, Vector3.zero);
			animationBody.Blend(drinkClipName, 10f, 0.1f);
			canAct = false;
			Invoke("AllowAct", 1f);
			SimManager.instance.DrinkWater(1f);
		}
	}
	
	/// <summary>
	/// L toggles running, and running is refused while swimming. Starting multiplies the speed
	/// scale by 8 and tweens the camera field of view to 70 over 1 s through ChangeCameraFOV.
	/// </summary>
	private void Run(){
		if(isAlive && !isSwimming && SimManager.instance.HasEnergy()){
			if(!isRunning){
				forceMultiplier *= 8f;
				isRunning = true;
				SimManager.instance.Run(3f);
				float fromFOV = playerCamera.fieldOfView;
				iTween.ValueTo(gameObject, iTween.Hash("from", fromFOV, "to", 70f, "time", 1f, "onupdate", "ChangeCameraFOV"));
				if(isInWater){
					runWaterParticles.Play();
				}else{
					runDustParticles.Play();
				}
			}else{
				StopRunning();
			}
		}
	}
	
	private void StopRunning(){
		// Recomputed from the level rather than divided by 8. A second StopRunning therefore
		// leaves the value unchanged, and StartEating and PlayRoarAnimation can call this even
		// when not running.
		forceMultiplier = 1f+(curLevel-1)/100f;
		isRunning = false;
		audio.volume = 0.2f;
		float fromFOV = playerCamera.fieldOfView;
		// The field of view eases back to 50 over 0.3 s, and the running audio is dropped to 0.2
		// volume.
		iTween.ValueTo(gameObject, iTween.Hash("from", fromFOV, "to", 50f, "time", 0.3f, "onupdate", "ChangeCameraFOV"));
		runDustParticles.Stop();
		runWaterParticles.Stop();
		SimManager.instance.StopRunning();
	}
	
	/// <summary>
	/// Called every tween step by iTween through the "onupdate" name given in Run and StopRunning.
	/// </summary>
	private void ChangeCameraFOV(float newValue){
		playerCamera.fieldOfView = newValue;
	}
	
	public void HurtPlayer(int dmgAmount){
		if(isAlive){
			// The hit clip plays only when no action is running, so attacks and other locked
			// actions keep their animation. Damage is still applied.
			if(canAct){
				animationBody.Stop();
				animationBody.Blend(hitClipName, 0.5f);
			}
			SimManager.instance.PlayerHit(dmgAmount);
			myHudText.Add(-dmgAmount, Color.red, 0.5f, true);
			if(isEating){
				CancelEating();
			}
		}
	}
	
	public void OutOfEnergy(){
		StopRunning();
		CancelInvoke("StopRunning");
	}
	
	/// <summary>
	/// Restores both action and movement, and restarts the 5 s lay-down countdown.
	/// </summary>
	private void AllowAct(){
		canAct = true;
		canMove = true;
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}
	
	public void EatSnack(GameObject eatObject, bool didKick){
		eatObject.GetComponent<EnemyEvasiveBehavior>().Spooked();
		// Launches the object in this player's local space, 12 up and 20 forward scaled by the
		// level factor. At level 21 that is 20 * 1.2 = 24 forward.
		eatObject.rigidbody.velocity = myTransform.TransformDirection(0,12f,20f*(1+(curLevel-1)/100f));
		SimManager.instance.ScareCritter();
        mouthHitParticleEffect.Play();
	}
	
	public void EatFish(GameObject eatObject){
		mouthCollider.enabled = false;
		swipeCollider.enabled = false;
		// The fish is parented to the mouth point and made kinematic with its collider off, so it
		// rides along with the head. PounceFinish later releases it.
		eatObject.transform.parent = mouthTreatPosition;
		eatObject.transform.position = mouthTreatPosition.position;
		eatObject.transform.localEulerAngles = mouthTreatPosition.localEulerAngles;
		eatObject.GetComponent<FishScript>().Eaten();
		Debug.Log(eatObject.rigidbody.isKinematic);
		// Velocity is zeroed only while the body is still dynamic.
		if(!eatObject.rigidbody.isKinematic){
			eatObject.rigidbody.velocity = Vector3.zero;
		}
		eatObject.collider.enabled = false;
		eatObject.rigidbody.isKinematic = true;
		AudioSource.PlayClipAtPoint(splashSoundClip, myTransform.position);
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		SimManager.instance.EatTreat();
		// Keeps a running total in PlayerPrefs under "DinosEaten", reading the old value and
		// writing it plus one.
		int fishEaten = PlayerPrefs.GetInt("DinosEaten");
		PlayerPrefs.SetInt("DinosEaten", fishEaten+1);
        mouthHitParticleEffect.Play();
	}
	
	public void EatEgg(GameObject eatObject){
		eatObject.SetActive(false);
		animationBody.CrossFade(swallowClipName, 0.5f);
		AudioSource.PlayClipAtPoint(eatEggClip, Vector3.zero);
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		SimManager.instance.EatTreat();
		// Keeps a persistent egg count in PlayerPrefs under "EggsEaten".
		int curEggsEaten = PlayerPrefs.GetInt("EggsEaten");
		PlayerPrefs.SetInt("EggsEaten", curEggsEaten+1);
		mouthHitParticleEffect.Play();
		SimManager.instance.GainTreat(0);
	}
	
	public void ShowEatAction(GameObject objectToEat){
		curObjectToEat = objectToEat;
		NGUITools.SetActive(eatButton, true);
	}
	
	public void HideEatAction(GameObject objectToEat){
		// Only the object currently offered can hide the eat button. Leaving another edible's
		// range does not cancel the current one.
		if(objectToEat == curObjectToEat){
			eatCompletionAmount = 0f;
			eatSlider.sliderValue = eatCompletionAmount;
			isEating = false;
			curObjectToEat = null;
			canAct = true;
			canMove = true;
			NGUITools.SetActive(eatButton, false);
		}
	}
	
	public void ToggleEatCollider(){
		// The collider is disabled, then re-enabled 0.05 s later. This lets trigger-enter events
		// fire again for objects still overlapping it.
		eatCollider.enabled = false;
		Invoke("EatColliderOn", 0.05f);
	}
	private void EatColliderOn(){
		eatCollider.enabled = true;
	}
	
	/// <summary>
	/// Starts the fill in FixedUpdate and locks actions and movement. FixedUpdate holds velocity at
	/// zero while eating in tank mode.
	/// </summary>
	private void StartEating(){
		isEating = true;
		canAct = false;
		canMove = false;
		animationBody.CrossFade(eatFromFloorClipName, 0.2f);
		myRigidbody.velocity = Vector3.zero;
		StopRunning();
	}
	private void StopEating(){
		isEating = false;
		canAct = true;
		canMove = true;
		PlayIdle();
	}
	/// <summary>
	/// Unlike StopEating, this also clears the target, the progress bar and the eat button.
	/// HurtPlayer uses it when the player is hit mid-meal.
	/// </summary>
	private void CancelEating(){
		curObjectToEat = null;
		isEating = false;
		eatCompletionAmount = 0f;
		eatSlider.sliderValue = eatCompletionAmount;
		NGUITools.SetActive(eatButton, false);
		canAct = true;
		canMove = true;
	}
	
	private void EatingComplete(){
		isEating = false;
		eatCompletionAmount = 0f;
		eatSlider.sliderValue = eatCompletionAmount;
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		// The reward depends on the target's tag. Any other tag still finishes the meal and resets
		// state, but gives nothing.
		if(curObjectToEat.tag == "Enemy"){
			SimManager.instance.EatEnemy(curObjectToEat);
		}else if(curObjectToEat.tag == "Egg"){
			EatEgg(curObjectToEat);
		}else if(curObjectToEat.tag == "Grass"){
			SimManager.instance.EatGrass();
			SimManager.instance.RepositionGrass(curObjectToEat);
		
		}else if(curObjectToEat.tag == "Crop"){
			SimManager.instance.EatCrop();
			curObjectToEat.GetComponent<CropScript>().CropEaten();
		}
		PlayIdle();
		NGUITools.SetActive(eatButton, false);
		// Re-arming the eat collider lets a neighbouring edible offer itself again right away.
		ToggleEatCollider();
		canAct = true;
		canMove = true;
	}
	
	private void ResetStackCount(){
		stackCount = 0;
		biteStackSprite.fillAmount = (float)stackCount/(float)totalStackForInstakill;
		instaKillParticle.Stop();
	}
	private void AddToStackCount(int amountToAdd){
		// Stacks build only from level 10 upward and are capped at totalStackForInstakill. The
		// insta-kill particle shows once the cap is reached.
		if(curLevel >= 10){
			stackCount += amountToAdd;
			if(stackCount >= totalStackForInstakill){
				stackCount = totalStackForInstakill;
				instaKillParticle.Play();
			}
			biteStackSprite.fillAmount = (float)stackCount/(float)totalStackForInstakill;
		}
	}
	
	private void PounceFinish(){
		Time.timeScale = 1f;
		animationBody.CrossFade(eatFromFloorClipName, 0.3f);
		// A fish held kinematically at the mouth point is released. It gets physics back and is
		// set upright, keeping only its yaw.
		if(mouthTreatPosition.childCount > 0){
			Transform child = mouthTreatPosition.GetChild(0);
			if(child.rigidbody.isKinematic){
				child.parent = null;
				child.rigidbody.isKinematic = false;
				child.eulerAngles = new Vector3(0, child.eulerAngles.y, 0);
			}
		}
		ToggleEatCollider();
		Invoke("AllowAct", 0.5f);
		myRigidbody.velocity = Vector3.zero;
	}
	
	public void BiteEnemy(GameObject biteObject){
		EnemyAggressiveScript curScript = biteObject.GetComponent<EnemyAggressiveScript>();
		if(!curScript.dead){
			// Disabling the mouth collider on the first contact makes one bite count only once.
			mouthCollider.enabled = false;
			bool instaKill = false;
			// The HUD target and the bite stack update only when Bitten returns true. Each counted
			// bite pushes the 3 s stack reset further out, so bites must land less than 3 s apart
			// to keep building the stack.
			if(curScript.Bitten(attackDamage, false, instaKill)){
				SimManager.instance.UpdateTargetEnemy(biteObject, curScript.enemyName, curScript.GetCurHealthPercentage());
				AddToStackCount(1);
				CancelInvoke("ResetStackCount");
				Invoke("ResetStackCount", 3f);
			}
			mouthHitParticleEffect.Play();
		}
	}
	public void StingEnemy(GameObject biteObject){
		EnemyAggressiveScript curScript = biteObject.GetComponent<EnemyAggressiveScript>();
		// A sting deals triple damage and does not touch the bite stack.
		if(curScript.Bitten(attackDamage*3, true, false)){
			SimManager.instance.UpdateTargetEnemy(biteObject, curScript.enemyName, curScript.GetCurHealthPercentage());
		}
		mouthHitParticleEffect.Play();
	}
	public void SwipeEnemy(GameObject biteObject){
		EnemyAggressiveScript curScript = biteObject.GetComponent<EnemyAggressiveScript>();
		bool instaKill = false;
		if(stackCount >= totalStackForInstakill && curScript.canInstaKill){
			instaKill = true;
		}
		
		// The multiplier is truncated to an integer. Stacks 0–3 give ×1, for example 1 + 0.9 = 1.9
		// → 1. Stacks 4–6 give ×2, stacks 7–9 give ×3, and a full stack of 10 gives ×4.
		if(curScript.Bitten(attackDamage*(int)(1f + (3f*((float)stackCount/(float)totalStackForInstakill))), true, instaKill)){
			SimManager.instance.UpdateTargetEnemy(biteObject, curScript.enemyName, curScript.GetCurHealthPercentage());
		}
		tailHitParticleEffect.Play();
	}
	public void StunEnemy(GameObject stunObject){
		stunObject.GetComponent<EnemyAggressiveScript>().StunEnemy();
	}

	public void PlayerKilled(){
		if(isAlive){
			// Cancelling every pending Invoke keeps the timed callbacks from turning flags like
			// canAct and canMove back on after death.
			CancelInvoke();
			isAlive = false;
			mouthCollider.enabled = false;
			animationBody.CrossFade(deathClipName, 0.2f);
			audio.volume = 1f;
			audio.PlayOneShot(deathSoundClip);
		}
	}
	
	public void ResetState(){
		iTween.Stop();
		isAlive = true;
		canAct = true;
		isRunning = false;
		isWalking = false;
		canRoar = true;
		canAttack3 = true;
		canMove = true;
		canJump = true;
	    CanAttack();
		// Restores the non-running speed for the current level, along with the rotation freeze and
		// camera controller that a death-zone fall changed.
		forceMultiplier = 1f+(curLevel-1)/100f;
		collider.enabled = true;
		mouthCollider.enabled = false;
		roarCollider.enabled = false;
		attack3Collider.enabled = false;
		PlayIdle();
		playerCamera.GetComponent<SmoothFollow>().enabled = false;
		myCamController.enabled = true;
		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
	}
	
	public void PlayIdle(){
		animationBody.CrossFade(idleClipNames[Random.Range(0, idleClipNames.Length)], 0.5f);
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}
	
	public void LeveledUp(){
		PlayRoarAnimation();
		levelUpParticleEffect.Play();
	}
	
	public void PlayRoarAnimation(){
		// Clearing isAlive freezes input and movement for the 1 s level-up roar. DoneLevelingUp
		// sets it back.
		isAlive = false;
		canAct = false;
		canMove = false;
		StopRunning();
		animationBody.CrossFade(roarClipName, 0.5f);
		audio.volume = 1f;
		audio.PlayOneShot(roarSoundClip);
		Invoke("DoneLevelingUp", 1f);
	}
	public void PlayFamilyRoar(){
		animationBody.CrossFade(roarClipName, 0.5f);
		audio.volume = 1f;
		audio.PlayOneShot(roarFamilySoundClip);
	}
	
	public void Sleep(){
		// Sleep reuses isAlive = false to block input and movement until WakeUp sets it back.
		canAct = false;
		isAlive = false;
		animationBody.CrossFade(sleepClipName, 0.5f);
	}
	
	public void WakeUp(){
		canAct = true;
		isAlive = true;
		animationBody.CrossFade(idleClipNames[Random.Range(0, idleClipNames.Length)], 3f);
	}
	
	private void DoneLevelingUp(){
		isAlive = true;
		canAct = true;
		canMove = true;
		PlayIdle();
	}
	
	public void SetAttackDamage(int myLevel){
		attackDamage = 2+(myLevel/2);
	}
	
	public void SetSize(int myLevel){
		curLevel = myLevel;
		// Scale grows by 1/200 per level and is clamped at 1.4. Level 41 gives 1.2 and level 81 or
		// above gives 1.4. Speed grows twice as fast, so level 41 gives 1.4.
		float newSize = Mathf.Clamp(1f+(myLevel-1)/200f, 1f, 1.4f);
		forceMultiplier = 1f+(myLevel-1)/100f;
		myTransform.localScale = new Vector3(newSize,newSize,newSize);
	}
	
	private void RippleWater(){
		if(isInWater){
			rippleParticleEffect.Play();
		}
	}

    /// <summary>
    /// Swimming turns off gravity and the constant force and zeroes vertical speed, so the body
    /// stays at its current height. LeaveWater restores both forces. The isInWater flag is set
    /// separately, by the Water trigger.
    /// </summary>
    public void EnterWater(){
		SimManager.instance.ShowDrinkButton(false);
	    isSwimming = true;
		AudioSource.PlayClipAtPoint(splashSoundClip, myTransform.position);
		RippleWater();
		myRigidbody.useGravity = false;
		myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 0, myRigidbody.velocity.z);
		constantForce.enabled = false;
		animationBody.CrossFade(swimClipName, 0.5f);
		if(isRunning){
			StopRunning();
			runDustParticles.Stop();
			runWaterParticles.Stop();
		}
	}
	
	public void LeaveWater(){
		Debug.Log("leaving swimming");
		myRigidbody.useGravity = true;
		constantForce.enabled = true;
		RippleWater();
		isSwimming = false;
		if(isRunning){
			runWaterParticles.Stop();
			runDustParticles.Play();
		}
		SimManager.instance.ShowDrinkButton(true);
	}
	
	private void OnTriggerEnter(Collider colObj){
		// The !isInWater guard handles only the first entry. If running, dust particles are
		// swapped for water particles.
		if(colObj.tag == "Water" && !isInWater){
			SimManager.instance.ShowDrinkButton(true);
			isInWater = true;
			RippleWater();
			AudioSource.PlayClipAtPoint(splashSoundClip, myTransform.position);
			if(isRunning && runDustParticles.isPlaying){
				runDustParticles.Stop();
				runWaterParticles.Play();
			}
        }
        else if(colObj.tag == "Fossil"){
			SimManager.instance.CollectFossil(colObj.gameObject);
        }
        else if(colObj.tag == "Den"){
			SimManager.instance.EnteredDen();
        }
        else if (colObj.tag == "Mate" && colObj.transform.parent != null){
			SimManager.instance.FoundMate(colObj.transform.parent.gameObject);
		}
		// Cave and death checks sit outside the else-if chain, so they run whatever the first
		// check matched.
		if(colObj.tag == "CaveZone"){
			SimManager.instance.EnteredCave();
		}
		if(colObj.tag == "DeathCollider" && isAlive){
			// On a death zone, the camera follow switches to SmoothFollow and all rigidbody
			// constraints are lifted. The body is sent down at 10 and spun randomly up to 15 rad/s
			// per axis. ResetState undoes the camera and constraint changes.
			myCamController.enabled = false;
			playerCamera.GetComponent<SmoothFollow>().enabled = true;
			SimManager.instance.PlayerKilled();
			myRigidbody.constraints = RigidbodyConstraints.None;
			myRigidbody.velocity = new Vector3(0, -10f, 0);
			myRigidbody.angularVelocity = new Vector3(Random.Range(-15f,15f), Random.Range(-15f,15f), Random.Range(-15f,15f));
		}
	}

    private void OnTriggerExit(Collider colObj)
    {
        if (colObj.tag == "Water")
        {
            SimManager.instance.ShowDrinkButton(false);
            isInWater = false;
            // When leaving water while running, water particles are swapped back to dust.
            if (runWaterParticles.isPlaying && isRunning)
            {
                runWaterParticles.Stop();
                runDustParticles.Play();
            }
            RippleWater();
        }
        else if (colObj.tag == "Den")
        {
            SimManager.instance.ExitDen();
        }
        else if (colObj.tag == "Mate")
        {
            SimManager.instance.LeftMate();
        }
        if (colObj.tag == "CaveZone")
        {
            SimManager.instance.ExitCave();
        }
    }
}
