/*
 * Runs one play session as the scene-wide controller for the player animal, its three possible
 * mates and two possible foals. Start loads saved progress from PlayerPrefs, FixedUpdate ticks the
 * hunger, thirst, energy and health bars, and GainExperience levels every family member. Enemies,
 * snack animals and barn animals come from object pools that a coroutine fills over many frames;
 * other scripts take groups out with GetDinosaurs, GetSnackFish or GetBarnAnimals and hand them
 * back through the Return methods. Timed state changes chain through Invoke and CancelInvoke by
 * method name, so renaming any of those methods breaks its timer without a compile error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Start rather than Awake, so it stays null for any script that reads it before
	/// this component's Start has run.
	/// </summary>
	public static SimManager instance;
	
	//GUI Vars
	[SerializeField] private GameObject allGUIObjects;
	
	//Experience Variables
	private int curExperience = 1;
	/// <summary>
	/// Recomputed from curLevel as ceil(1000 × (1 + (level − 1) / 2)): level 1 needs 1000, level 2
	/// needs 1500 and level 5 needs 3000.
	/// </summary>
	private int experienceToNextLevel = 1000;
	[SerializeField] private UISlider experienceSlider;
	[SerializeField] private UILabel experienceLabel;
	
	//Player Stat GUI Variables
	[SerializeField] private GameObject healthPanel;
	[SerializeField] private GameObject energyPanel;
	[SerializeField] private UISlider healthSlider;
	[SerializeField] private UISlider hungerSlider;
	[SerializeField] private UISlider thirstSlider;
	[SerializeField] private UISlider energySlider;
	//Player Stat Vars
	private int curLevel = 1;
	/// <summary>
	/// Whole hit points. Start and each level-up set it to maxHealth, DamagePlayer lowers it, and
	/// regeneration in FixedUpdate rebuilds it from healthAmount.
	/// </summary>
	private int curHealth;
	/// <summary>
	/// Recomputed as ceil(100 × (1 + (level − 1) / 5)), so level 6 gives 200 and level 11 gives
	/// 300.
	/// </summary>
	private int maxHealth = 100;
	/// <summary>
	/// Seconds passed to Invoke before hunger or thirst begins draining; energy waits a third of
	/// it, about 3.33 seconds, before refilling.
	/// </summary>
	private float loseDelay = 10;
	/// <summary>
	/// Fraction removed from a bar on each FixedUpdate step while it drains. Hunger starting at 0.5
	/// lasts 12500 steps; energy drains 35 times faster, at 0.0014 per step.
	/// </summary>
	private float loseSpeed = 0.00004f;
	/// <summary>
	/// Fraction added per FixedUpdate step while health or hunger refills; thirst and energy refill
	/// at double this, 0.003 per step.
	/// </summary>
	private float gainSpeed = 0.0015f;
	/// <summary>
	/// FixedUpdate checks each lose flag before its gain flag with else-if, so when both are true
	/// for one stat only the drain runs.
	/// </summary>
	private bool loseHealth = false;
	private bool loseHunger = false;
	private bool loseThirst = false;
	private bool loseEnergy = false;
	private bool gainHealth = false;
	private bool gainHunger = false;
	private bool gainThirst = false;
	private bool gainEnergy = false;
	/// <summary>
	/// Normalized 0 to 1 values mirrored onto the sliders. Health also has the whole-number
	/// curHealth; the other three exist only as fractions.
	/// </summary>
	private float healthAmount = 1;
	private float hungerAmount = 0.5f;
	private float thirstAmount = 0.5f;
	private float energyAmount = 1f;
	
	//Skill GUI Vars
	[SerializeField] private SkillButton attackCooldownSprite;
	[SerializeField] private SkillButton attack2CooldownSprite;
	[SerializeField] private SkillButton attack3CooldownSprite;
	[SerializeField] private SkillButton roarCooldownSprite;
	[SerializeField] private UISprite runCooldownSprite;
	[SerializeField] private SkillButton drinkCooldownSprite;
	[SerializeField] private SkillButton familyHowlCooldownSprite;
	[SerializeField] private SkillButton familyTreatCooldownSprite;
	[SerializeField] private SkillButton familySleepCooldownSprite;
	
	//Thirst GUI Var
	[SerializeField] private GameObject drinkButton;
	
	//Target GUI Vars
	[SerializeField] private GameObject targetPanel;
	[SerializeField] private UISprite targetPicSprite;
	[SerializeField] private UILabel targetNameLabel;
	[SerializeField] private UISlider targetHealthSlider;
	/// <summary>
	/// Transform of the enemy shown in the target panel. UpdateTargetFromEnemy compares against it,
	/// so only the selected enemy can refresh the health slider.
	/// </summary>
	public Transform curTarget;
	
	//Flashscreen GUI Vars
	[SerializeField] private TweenAlpha flashSpriteTween;
	[SerializeField] private TweenAlpha damageSpriteTween;
	
	//Stats Panel Vars
	[SerializeField] private GameObject hudPanel;
	[SerializeField] private GameObject statsPanel;
	[SerializeField] private UILabel stats_levelLabel;
	[SerializeField] private UILabel stats_healthLabel;
	[SerializeField] private UILabel stats_hungerLabel;
	[SerializeField] private UILabel stats_thirstLabel;
	[SerializeField] private UILabel stats_energyLabel;
	[SerializeField] private UILabel stats_experienceLabel;
	[SerializeField] private UILabel stats_attackLabel;
	[SerializeField] private UILabel stats_dinosDefeatedLabel;
	[SerializeField] private UILabel stats_dinosEatenLabel;
	[SerializeField] private UILabel stats_eggsEatenLabel;
	[SerializeField] private UILabel stats_bonesFoundLabel;
	
	//Map Panel Vars
	[SerializeField] private GameObject mapPanel;
	[SerializeField] private Transform map_PlayerIconTransform;
	[SerializeField] private Transform map_MateIconTransform;
	[SerializeField] private UISprite denMapIcon;
	
	//Info Panel Vars
	[SerializeField] private GameObject infoPanel;
	[SerializeField] private GameObject info_survivalPanel;
	[SerializeField] private GameObject info_dinoInfoPanel;
	[SerializeField] private GameObject info_controlsPanel;
	[SerializeField] private UISprite info_DinoPictureSprite;
	[SerializeField] private UILabel info_DinoNameLabel;
	[SerializeField] private UISlider info_AggressionSlider;
	[SerializeField] private UISlider info_healthSlider;
	[SerializeField] private UISlider info_attackSlider;
	[SerializeField] private UISlider info_speedSlider;
	[System.Serializable]
	public class DinoInfo
	{
		public string dinoName;
		public string dinoPicName;
		public float aggressionAmount = 1;
		public float healthAmount = 1;
		public float attackAmount = 1;
		public float speedAmount = 1;
	}
	
	//Reset Panel Vars
	[SerializeField] private GameObject resetPromptPanel;
	
	//Settings Panel Vars
	[SerializeField] private GameObject settingsPanel;
	[SerializeField] private GameObject[] dualJoysticks;
	[SerializeField] private GameObject singleJoystick;
	[SerializeField] private UISprite[] volumeSprites;
	[SerializeField] private AudioClip volumeUpSoundClip;
	[SerializeField] private AudioClip volumeDownSoundClip;
	
	/// <summary>
	/// Carousel data for the info panel; the next and previous buttons wrap around its ends, so it
	/// needs at least one entry.
	/// </summary>
	[SerializeField] private DinoInfo[] dinosaurInformationArray;
	/// <summary>
	/// Starts at 1, but ShowDinoInfoPanel resets it to 0 before the first entry is drawn.
	/// </summary>
	int infoDinoIndex = 1;
	
	//Player Vars
	[SerializeField] private Transform playerSpawnPoint;
	public PlayerController curPlayer;
	
	
	//Enemy Spawn Vars
	List <GameObject> allEnemiesList = new List<GameObject>();
	
	/// <summary>
	/// Its radius is the distance from the player at which grass is placed. The medium and high
	/// quality settings overwrite it with 90 and 180.
	/// </summary>
	[SerializeField] private SphereCollider enemySpawnCollider;
	
	//Rain
	[SerializeField] private ParticleSystem rainParticles;
	bool isRaining;
	
	//Pooled Object Stuff
	[SerializeField] private Transform dinoPoolHolder;
	[System.Serializable]
	public class Dinosaurs
	{
		/// <summary>
		/// One object pool. pooledDinos holds the inactive instances and amountInPool counts them;
		/// every take and return changes both together, and takes always remove index 0. minToSpawn
		/// and maxToSpawn bound a group's size, both inclusive, and amountToPool is how many are
		/// created at load.
		/// </summary>
		public GameObject dinoPrefab;
		public List <GameObject> pooledDinos = new List <GameObject>();
		public int amountInPool = 0;
		public int minToSpawn = 1;
		public int maxToSpawn = 1;
		public int amountToPool = 5;
		
	}
	/// <summary>
	/// Pools for the enemy groups; ReturnDinosaur routes objects back here by their enemyIndex, so
	/// each prefab's index must match its position in this array.
	/// </summary>
	[SerializeField] private Dinosaurs[] enemyDinosaurList;
	/// <summary>
	/// Pools taken by GetSnackFish; objects whose controller reports the Lethargic type are routed
	/// back here by enemyIndex.
	/// </summary>
	[SerializeField] private Dinosaurs[] snackFishList;
	
	[SerializeField] private Dinosaurs barnAnimal;
	
	[SerializeField] private GameObject fishSpawnPointHolder;
	[SerializeField] private GameObject enemySpawnPointHolder;
	/// <summary>
	/// Start drops each unbonded mate on a random one of these. SpawnEnemyPool activates them only
	/// after every pool is full.
	/// </summary>
	[SerializeField] Transform[] enemySpawnPoints;
	/// <summary>
	/// Turns true when SpawnEnemyPool finishes. It gates roar reactions and keeps the quality
	/// setters silent while Start applies the saved setting.
	/// </summary>
	bool spawningComplete = false;
	
	//Fossil Spawns
	[SerializeField] private GameObject[] fossilPrefabs;
	/// <summary>
	/// Paired by index with fossilPrefabs, so it needs at least as many entries.
	/// </summary>
	[SerializeField] private Transform[] fossilSpawnPoints;
	
	//Animation Text
	[SerializeField] private UILabel announcementLabel;
	/// <summary>
	/// Cached in Start; MakeAnnouncement replays these, so announcements cannot be made before
	/// Start has run.
	/// </summary>
	private TweenAlpha announcementLabelAlphaTween;
	private TweenPosition announcementLabelPositionTween;
	
	//Experience Text
	[SerializeField] private UILabel experienceGainLabel;
	private TweenAlpha experienceGainLabelAlphaTween;
	private TweenPosition experienceGainLabelPositionTween;
	
	//Menus
	[SerializeField] private GameObject denActions;
	[SerializeField] private GameObject outsideActions;
	[SerializeField] private Transform outsideActionButtonsPanel;
	[SerializeField] private GameObject denPanel;
	
	[SerializeField] private Transform denCenterTransform;
	/// <summary>
	/// Loaded from the DenFound key. It decides where the player starts and where ResetGame
	/// respawns them.
	/// </summary>
	bool denIsDiscovered = false;
	bool isInDen = false;
	
	//Family
	[SerializeField] private GameObject breedParticles;
	
	//  Pup 1
	[SerializeField] private GameObject pup1Prefab;
	/// <summary>
	/// Exists only once the first foal is loaded in Start or bred with BreedPup1; every use is
	/// guarded by hasPup1.
	/// </summary>
	GameObject pup1Animal;
	[SerializeField] private GameObject pup1LockedPanel;
	[SerializeField] private GameObject pup1AvailablePanel;
	[SerializeField] private UISlider pup1HappinessSlider;
	[SerializeField] private UILabel pup1_levelLabel;
	[SerializeField] private UILabel pup1_attackLabel;
	int pup1CurExperience = 1;
	int pup1ExperienceToNextLevel = 1000;
	int pup1CurrentLevel = 1;
	/// <summary>
	/// Player level at which the first foal's locked panel opens, provided at least one mate is
	/// bonded.
	/// </summary>
	int pup1UnlockLevel = 5;
	bool hasPup1 = false;
	//  Pup 2
	[SerializeField] private GameObject pup2Prefab;
	GameObject pup2Animal;
	[SerializeField] private GameObject pup2LockedPanel;
	[SerializeField] private GameObject pup2AvailablePanel;
	[SerializeField] private UISlider pup2HappinessSlider;
	[SerializeField] private UILabel pup2_levelLabel;
	[SerializeField] private UILabel pup2_attackLabel;
	int pup2CurExperience = 1;
	int pup2ExperienceToNextLevel = 1000;
	int pup2CurrentLevel = 1;
	/// <summary>
	/// Level at which the second foal's locked panel opens. The check only runs once the first
	/// foal's condition passes.
	/// </summary>
	int pup2UnlockLevel = 20;
	bool hasPup2 = false;
	//  Treats
	[SerializeField] private GameObject[] treatPrefabs;
	[SerializeField] private UILabel[] treatCountLabels;
	[SerializeField] private SkillButton[] treatCooldownSprite;
	/// <summary>
	/// Three slots matching FeedTreat1 to FeedTreat3; each count is saved under TreatCount plus its
	/// index.
	/// </summary>
	int[] treatCounts = new int[3];
	/// <summary>
	/// Cleared by SpawnTreat and set again by AllowTreatSpawn five seconds later, which makes a
	/// shared cooldown for all three treats.
	/// </summary>
	bool canSpawnTreat = true;
	
	//Mate 
	[SerializeField] private GameObject bondButton;
	//  Mates
	[SerializeField] private GameObject[] mateAnimals;
	[SerializeField] private GameObject[] mateLockedPanel;
	[SerializeField] private UISlider[] mateHappinessSlider;
	[SerializeField] private UILabel[] mate_levelLabel;
	[SerializeField] private UILabel[] mate_attackLabel;
	/// <summary>
	/// Three entries per mate. Loops run to mateAnimals.Length and index these arrays with it, so
	/// that inspector array may hold at most three mates.
	/// </summary>
	int[] mateCurExperience = new int[]{1,1,1};
	int[] mateExperienceToNextLevel = new int[]{1000,1000,1000};
	int[] mateCurrentLevel = new int[]{1,1,1};
	
	
	//Pack Abilities
	bool[] mateIsFollowing = new bool[3];
	bool canPackHowl = true;
	bool canPackLove = true;
	bool canPackSleep = true;
	
	/// <summary>
	/// A second bonded flag beside each mate controller's own isBonded. Start and MakeBond set
	/// both; some loops read this array and others read the controller.
	/// </summary>
	bool[] mateIsBonded = new bool[3];
	
	//Sound Clips
	[SerializeField] private AudioSource rainAudio;
	[SerializeField] private AudioClip collectedFossilSound;
	[SerializeField] private AudioClip levelUPSound;
	[SerializeField] private AudioClip uiClickSound;
	[SerializeField] private AudioClip uiClickSound2;
	[SerializeField] private AudioClip uiClickSound3;
	[SerializeField] private AudioClip outOfEnergySound;
	[SerializeField] private AudioClip breedSound;
	[SerializeField] private AudioClip treatSpawnSound;
	
	//Rate the Game
	[SerializeField] private UniRate myUnirateHandler;
	
	//Light Vars
	[SerializeField] private Light gameDirLight;
	[SerializeField] private Light gamePointLight;
	/// <summary>
	/// Tells ToggleTimeOfDay and ChangeTimeOfDay which way to switch. The transition coroutines set
	/// it at their first step.
	/// </summary>
	public bool isDaytime = true;
	[SerializeField] private Color daytime_fogColor;
	[SerializeField] private Color daytime_AmbientLightColor;
	[SerializeField] private Color daytime_BackgroundColor;
	[SerializeField] private Color nighttime_fogColor;
	[SerializeField] private Color nighttime_AmbientLightColor;
	[SerializeField] private Color nighttime_BackgroundColor;
	/// <summary>
	/// Loop bound for the gradual transitions. Each step adds 0.01, so 2 gives 200 steps.
	/// </summary>
	float transitionTime = 2f;
	
	                    //Animal Colors
	[SerializeField] private GameObject altAnimalColorsPanel;
	//Select Animal Colors
	[System.Serializable]
	public class UnlockableItem
	{
		/// <summary>
		/// One color option. It unlocks once curLevel reaches lockedUntilLevel; until then its
		/// label shows "LVL" and that level instead of the name.
		/// </summary>
		public string name;
		public int lockedUntilLevel;
		public GameObject lockPanel;
		public UILabel itemLabel;
	}
	[SerializeField] private UnlockableItem[] colorUnlockables;
	[SerializeField] private UnlockableItem[] maneColorUnlockables;
	[SerializeField] private GameObject[] animalSelectLocks;
	/// <summary>
	/// Material slots by index: 0 is the player, 1 to 3 the mates, 4 and 5 the foals. The same
	/// numbering runs through horseManeMaterials, animalSelectLocks, animalPreviewSprites and the
	/// colorIndex and maneColorIndex keys.
	/// </summary>
	[SerializeField] private Material[] horseMaterials;
	[SerializeField] private Material[] horseManeMaterials;
	[SerializeField] private Texture[] altAnimalColors;
	[SerializeField] private Texture[] altAnimalManeColors;
	[SerializeField] private Transform highlightTransform;
	/// <summary>
	/// Slot the SetColor and SetManeColor methods change. The SelectHorse methods set it, and
	/// ShowColorsPanel resets it to 0.
	/// </summary>
	int curHorseMatIndex = 0;
	int colorIndex = 0;
	
	[SerializeField] private UISprite[] animalPreviewSprites;
	
	//Unlock Lvl 10 Attack
	[SerializeField] private GameObject lockedAttack2Button;
	[SerializeField] private GameObject lockedAttack3Button;
	[SerializeField] private TweenAlpha lockedAttack2Panel;
	[SerializeField] private TweenAlpha lockedAttack3Panel;
	/// <summary>
	/// Set by FoundMate from the mate controller's mateIndex and used by MakeBond as a position in
	/// mateAnimals, so the two numberings must agree.
	/// </summary>
	int currentBondIndex = 0;
	
	//Damage Text Bank
	[SerializeField] private HUDText[] damageTexts;
	
	//Treasure Chest UI
	[SerializeField] private UISprite[] treasureChestSprites;
	/// <summary>
	/// One flag per chest, matching OpenChest0 to OpenChest7, the eight facts and the "/8" shown on
	/// the stats panel.
	/// </summary>
	bool[] chestsFound = new bool[8];
	
	//Animal Facts
	string[] animalFacts = new string[]
	{
		"Horses can enhance their ability to smell by curling their lip and using the flehmen response!",
		"Horses have three eyelids, two normal onces and a third called the nictitating membrane!",
		"The Przewalski’s horse is the only true wild horse species left in existance!",
		"When a herd is resting, atleast one horse remains standing as a lookout for danger!",
		"Horses have better memories than elephants!",
		"Horses are measured in hands. One hand is equivalent to 4 inches!",
		"A young horses under 1 year of age is called a foal. Foal are usually born at night!",
		"You can tell if a horse is cold by feeling it's ears. If its ears are cold then so is the horse!"
	};
	[SerializeField] private GameObject animalFactPanel;
	[SerializeField] private TweenScale animalFactPanelTweenScale;
	[SerializeField] private UILabel animalFactLabel;
	[SerializeField] private UILabel animalFactPanelTitle;
	[SerializeField] private AudioClip showFactSoundClip;
	
	
	//Misc Vars
	[SerializeField] private GameObject[] instructionsPanels;
	/// <summary>
	/// Set and cleared around the instruction panels; nothing shown here reads it.
	/// </summary>
	bool instructionMode = false;
	int instructionIndex = 0;
	bool isRunning = false;
	int volumeLevel = 10;
	/// <summary>
	/// True until the first joystick setter runs, so the setting Start applies makes no click
	/// sound.
	/// </summary>
	bool initSet = true;
	
	//River Path
	public Transform[] riverPathPoints;
	bool isBloodOn = false;
	
	void Start ()
	{
	
		instance = this;
		
		// These tweens are replayed by MakeAnnouncement and ShowExperienceGain, which GainLevel
		// and CollectFossil call later.
		announcementLabelAlphaTween = announcementLabel.GetComponent<TweenAlpha>();
		announcementLabelPositionTween = announcementLabel.GetComponent<TweenPosition>();
		experienceGainLabelAlphaTween = experienceGainLabel.GetComponent<TweenAlpha>();
		experienceGainLabelPositionTween = experienceGainLabel.GetComponent<TweenPosition>();
		
		
		// Only the level is guarded by HasKey. GetInt returns 0 for a missing key, so a fresh save
		// starts with 0 experience.
		if(PlayerPrefs.HasKey("curLevel"))
		curLevel = PlayerPrefs.GetInt("curLevel");
		curExperience = PlayerPrefs.GetInt("curExperience");
		
		// Both values come from the level; at level 3 this gives maxHealth 140 and a threshold of
		// 2000.
		maxHealth = Mathf.CeilToInt(100f * (1f + (curLevel-1)/5f));
		curHealth = maxHealth;
		experienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (curLevel-1)/2f));
		
		healthSlider.sliderValue = healthAmount;
		
		hungerSlider.sliderValue = hungerAmount;
		// Hunger and thirst stay at their starting value for loseDelay seconds before their drain
		// flags switch on.
		Invoke("StartLosingHunger", loseDelay);
		
		thirstSlider.sliderValue = thirstAmount;
		Invoke("StartLosingThirst", loseDelay);	
			
		energySlider.sliderValue = energyAmount;
		
		curPlayer.SetAttackDamage(curLevel);
		curPlayer.SetSize(curLevel);
		
		// Slot 0 is the player. The preview sprite names count from 1, so saved color index 2
		// shows animalPreview3.
		int tempColorIndex = PlayerPrefs.GetInt("colorIndex0");
		horseMaterials[0].mainTexture = altAnimalColors[tempColorIndex];
		horseManeMaterials[0].mainTexture = altAnimalManeColors[PlayerPrefs.GetInt("maneColorIndex0")];
		animalPreviewSprites[0].spriteName = "animalPreview"+(tempColorIndex+1).ToString();
		
		// Both coroutines fill the world over many frames. Until spawningComplete turns true,
		// roars reach no enemies.
		StartCoroutine("SpawnEnemyPool");
		StartCoroutine("SpawnFossils");
		
		if(PlayerPrefs.HasKey("DenFound"))
		{
			denIsDiscovered = true;
		}
		// With a discovered den the session starts inside it, turned to a yaw of 90 degrees and
		// showing the den menu.
		if(denIsDiscovered)
		{
			curPlayer.transform.position = denCenterTransform.position;
			curPlayer.transform.eulerAngles = new Vector3(0f,90f,0f);
			NGUITools.SetActive(denActions, true);
			NGUITools.SetActive(outsideActions, false);
			isInDen = true;
			denMapIcon.spriteName = "houseIcon";
		}
		
		for(int i = 0; i < treatCounts.Length; ++i)
		{
			// A missing key reads as 0, so treats never collected show "0x".
			treatCounts[i] = PlayerPrefs.GetInt("TreatCount"+i.ToString());
			treatCountLabels[i].text = treatCounts[i].ToString() + "x";
		}
		
		Transform playerTrans = curPlayer.transform;
		
		// A saved HasMate key restores a bonded mate beside the player; otherwise the mate waits
		// at a random enemy spawn point with random coat and mane.
		for(int i = 0; i < mateAnimals.Length; ++i)
		{
			if(PlayerPrefs.HasKey("HasMate"+i.ToString()))
			{
				//Load Level and XP
				mateCurrentLevel[i] = Mathf.Clamp(PlayerPrefs.GetInt("mateCurrentLevel"+i.ToString()), 1, 50);
				mateCurExperience[i] = PlayerPrefs.GetInt("mateCurExperience"+i.ToString());
				// Same curve as the player's threshold; a level 4 mate needs 2500.
				mateExperienceToNextLevel[i] = Mathf.CeilToInt(1000f * (1f + (mateCurrentLevel[i]-1)/2f));
						
				// Places the mate at a random point in a square reaching 4 units to each side of
				// the player.
				mateAnimals[i].transform.position = new Vector3(Random.Range(playerTrans.position.x - 4, playerTrans.position.x + 4),playerTrans.position.y,Random.Range(playerTrans.position.z - 4, playerTrans.position.z + 4));
				mateAnimals[i].GetComponent<MateBehaviorController>().SetBondedMode(true);
				mateAnimals[i].GetComponent<MateAggressiveScript>().UpdateStatsForLevel(mateCurrentLevel[i]);
				mateIsBonded[i] = true;
				
				int tempMateMatIndex = PlayerPrefs.GetInt("colorIndex"+(i+1).ToString());
				horseMaterials[i+1].mainTexture = altAnimalColors[tempMateMatIndex];
				horseManeMaterials[i+1].mainTexture = altAnimalManeColors[PlayerPrefs.GetInt("maneColorIndex"+(i+1).ToString())];
				animalPreviewSprites[i+1].spriteName = "animalPreview"+(tempMateMatIndex+1).ToString();
			}
			else
			{
				mateAnimals[i].transform.position = enemySpawnPoints[Random.Range(0,enemySpawnPoints.Length)].position;
				int rand = Random.Range(0,altAnimalColors.Length);
				horseMaterials[i+1].mainTexture = altAnimalColors[rand];
				horseManeMaterials[i+1].mainTexture = altAnimalManeColors[Random.Range(0,altAnimalManeColors.Length)];
				animalPreviewSprites[i+1].spriteName = "animalPreview"+(rand+1).ToString();
			}
		}
		
		
		if(PlayerPrefs.HasKey("HasPup1"))
		{
			// Saved foals are recreated inside a square of ±4 units around the den center, not at
			// the player.
			pup1Animal = (GameObject)Instantiate(pup1Prefab, new Vector3(Random.Range(denCenterTransform.position.x - 4, denCenterTransform.position.x + 4),denCenterTransform.position.y,Random.Range(denCenterTransform.position.z - 4, denCenterTransform.position.z + 4)), Quaternion.identity);
			//Load Level and XP
			pup1CurrentLevel = PlayerPrefs.GetInt("pup1CurrentLevel");
			pup1CurExperience = PlayerPrefs.GetInt("pup1CurExperience");
			pup1ExperienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (pup1CurrentLevel-1)/2f));
			
			// Argument false is passed when restoring a saved foal; BreedPup1 instead calls
			// SetBornVariables for a newborn.
			pup1Animal.GetComponent<MateBehaviorController>().HatchEgg(false);
			pup1Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup1CurrentLevel);
			hasPup1 = true;
			
			int tempPup1MatIndex = PlayerPrefs.GetInt("colorIndex4");
			horseMaterials[4].mainTexture = altAnimalColors[tempPup1MatIndex];
			horseManeMaterials[4].mainTexture = altAnimalManeColors[PlayerPrefs.GetInt("maneColorIndex4")];
			animalPreviewSprites[4].spriteName = "animalPreview"+(tempPup1MatIndex+1).ToString();
		}
		if(PlayerPrefs.HasKey("HasPup2"))
		{
			pup2Animal = (GameObject)Instantiate(pup2Prefab, new Vector3(Random.Range(denCenterTransform.position.x - 4, denCenterTransform.position.x + 4),denCenterTransform.position.y,Random.Range(denCenterTransform.position.z - 4, denCenterTransform.position.z + 4)), Quaternion.identity);
			//Load Level and XP
			pup2CurrentLevel = PlayerPrefs.GetInt("pup2CurrentLevel");
			pup2CurExperience = PlayerPrefs.GetInt("pup2CurExperience");
			pup2ExperienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (pup2CurrentLevel-1)/2f));
			
			pup2Animal.GetComponent<MateBehaviorController>().HatchEgg(false);
			pup2Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup2CurrentLevel);
			hasPup2 = true;
			
			int tempPup2MatIndex = PlayerPrefs.GetInt("colorIndex5");
			horseMaterials[5].mainTexture = altAnimalColors[tempPup2MatIndex];
			horseManeMaterials[5].mainTexture = altAnimalManeColors[PlayerPrefs.GetInt("maneColorIndex5")];
			animalPreviewSprites[5].spriteName = "animalPreview"+(tempPup2MatIndex+1).ToString();
		}
		
		// Attack 2 unlocks from level 10; GainLevel does the same when level 10 is first reached.
		if(curLevel >= 10)
			UnlockAttack2();
		
		// The upper bound of the integer Random.Range is excluded, so this rolls 0 to 3 and rain
		// starts one session in four.
		if(Random.Range(0,4) == 0)
		{
			isRaining = true;
			rainParticles.Play();
			rainAudio.Play();
		}
		
		// Each session starts in full daylight without a transition.
		InstantDaytime();
		
		if(PlayerPrefs.GetInt("ControlSettings") == 1)
		{
			SetDualJoysticks();
		}
		else
		{
			SetSingleJoysticks();
		}
		
		if(PlayerPrefs.GetInt("ActivateShadows") == 1)
		{
			gameDirLight.shadows = LightShadows.Soft;
		}
		if(PlayerPrefs.GetInt("ActivateBlood") == 1)
		{
			isBloodOn = true;
		}
		
		// A saved -1 selects low and 1 selects high; 0, which a missing key also reads as, leaves
		// the scene's own quality values alone.
		if(PlayerPrefs.GetInt("GameQuality") == -1)
		{
			SetQualityLow();
		}
		else if(PlayerPrefs.GetInt("GameQuality") == 1)
		{
			SetQualityHigh();
		}
		
		
		// Shown only until the flag is saved; ResetData deletes every key, so the tutorial returns
		// after a reset.
		if(PlayerPrefs.GetInt("SeenInstructions") == 0)
		{
			StartInstructions();
			PlayerPrefs.SetInt("SeenInstructions", 1);
		}
		
		// Both displays read values loaded above, so they must run after the loading steps.
		UpdateExperienceDisplay();
		UpdateStatsPanel();
	}
	
	void Update()
	{		
		// Escape quits; Update also rewrites every stats label each frame, even while the panel is
		// hidden.
		if(Input.GetKeyDown("escape"))
		    	Application.Quit();
		
		UpdateStatsPanel();
	}
	
	        //Light Stuff
	void ToggleTimeOfDay()
	{
		// The opposite transition is stopped first so two coroutines never lerp the same settings
		// toward different targets. The rain roll runs on every toggle.
		if(isDaytime)
		{
			StopCoroutine("SetDaytime");
			
			StartCoroutine("SetNighttime");
		}
		else
		{
			StopCoroutine("SetNighttime");
		
			StartCoroutine("SetDaytime");
		}
		ChanceForRain();
	}
	void ChanceForRain()
	{
		// Rolls 0 to 5, so rain starts one time in six; any other roll stops rain and fades its
		// audio out.
		if(Random.Range(0,6) == 0)
		{
			isRaining = true;
			rainParticles.Play();
			rainAudio.Play();
			StartCoroutine(SoftStartAudio(rainAudio));
		}
		else
		{
			isRaining = false;
			rainParticles.Stop();
			StartCoroutine(SoftStopAudio(rainAudio));
		}
	}
	/// <summary>
	/// Runs 200 steps of 0.05 seconds, about 10 seconds. Each step moves the colors 2 percent of
	/// the remaining distance, so about 1.8 percent (0.98^200) of the gap is left at the end. The
	/// point light is switched off only after the loop.
	/// </summary>
	IEnumerator SetDaytime()
	{
		isDaytime = true;
		gameDirLight.enabled = true;
		float curTransitionTime = 0;
		while(curTransitionTime < transitionTime)
		{
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight,daytime_AmbientLightColor,0.02f);
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor,daytime_fogColor,0.02f);
			Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, daytime_BackgroundColor, 0.02f);
			gameDirLight.color = Color.Lerp(gameDirLight.color,daytime_AmbientLightColor,0.02f);
			gamePointLight.intensity = Mathf.Lerp(gamePointLight.intensity, 0f,0.02f);
			curTransitionTime += 0.01f;
			yield return new WaitForSeconds(0.05f);
		}
		gamePointLight.enabled = false;
	}
	
	/// <summary>
	/// Mirrors SetDaytime: the point light comes on at once and rises toward intensity 1, and the
	/// directional light is disabled only when the loop ends.
	/// </summary>
	IEnumerator SetNighttime()
	{
		isDaytime = false;
		gamePointLight.enabled = true;
		float curTransitionTime = 0;
		while(curTransitionTime < transitionTime)
		{
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight,nighttime_AmbientLightColor,0.02f);
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor,nighttime_fogColor,0.02f);
			Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, nighttime_BackgroundColor, 0.02f);
			gameDirLight.color = Color.Lerp(gameDirLight.color,nighttime_AmbientLightColor,0.02f);
			gamePointLight.intensity = Mathf.Lerp(gamePointLight.intensity, 1f,0.02f);
			curTransitionTime += 0.01f;
			yield return new WaitForSeconds(0.05f);
		}
		gameDirLight.enabled = false;
	}
	
	void InstantDaytime()
	{
		// Sets every lighting value at once, with no coroutine, and uses the skybox;
		// InstantNighttime instead clears to a solid color.
		RenderSettings.ambientLight = daytime_AmbientLightColor;
		RenderSettings.fogColor = daytime_fogColor;
		Camera.main.clearFlags = CameraClearFlags.Skybox;
		Camera.main.backgroundColor = daytime_BackgroundColor;
		gameDirLight.color = daytime_AmbientLightColor;
		gamePointLight.enabled = false;
		gamePointLight.intensity = 0f;
		isDaytime = true;
	}
	void InstantNighttime()
	{
		RenderSettings.ambientLight = nighttime_AmbientLightColor;
		RenderSettings.fogColor = nighttime_fogColor;
		Camera.main.clearFlags = CameraClearFlags.Color;
		Camera.main.backgroundColor = nighttime_BackgroundColor;
		gameDirLight.color = nighttime_AmbientLightColor;
		gamePointLight.enabled = true;
		gamePointLight.intensity = 1f;
		isDaytime = false;
	}
	
	
	//Fossils
	IEnumerator SpawnFossils()
	{
		// Spawns one prefab per 0.1 seconds at the spawn point with the same index. Chests whose
		// Fossil key is saved are not spawned and are marked found.
		for(int i = 0; i < fossilPrefabs.Length; ++i)
		{
			if(!PlayerPrefs.HasKey("Fossil"+i.ToString()))
			{
				Instantiate(fossilPrefabs[i], fossilSpawnPoints[i].position, Quaternion.identity);
			}
			else
			{
				chestsFound[i] = true;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	/// Records the chest under Fossil plus its index, so SpawnFossils skips it in later sessions,
	/// and shows its icon and fact straight away.
	/// </summary>
	public void CollectFossil(GameObject fossilObj)
	{
		MakeAnnouncement("You found a chest!");
		
		// The index comes from the collected object's CollectableFossil component and must be a
		// valid index into treasureChestSprites and chestsFound.
		int index = fossilObj.GetComponent<CollectableFossil>().index;
		PlayerPrefs.SetInt("Fossil"+index.ToString(),1);
		AudioSource.PlayClipAtPoint(collectedFossilSound, Vector3.zero);
		Destroy(fossilObj);
		treasureChestSprites[index].enabled = true;
		chestsFound[index] = true;
		
		// Bumps a lifetime counter that the stats panel shows out of 8.
		int bonesFound = PlayerPrefs.GetInt("BonesFound");
		PlayerPrefs.SetInt("BonesFound", bonesFound+1);
	}
	
	//Dinosaur Pooling
	IEnumerator SpawnEnemyPool()
	{
		// Each instance is created at the origin, parented under dinoPoolHolder and counted;
		// waiting 0.01 seconds per object spreads the work over many frames.
		for(int j = 0; j < enemyDinosaurList.Length; ++j)
		{
			int numToSpawn = enemyDinosaurList[j].amountToPool;
			for(int i = 0; i < numToSpawn; ++i)
			{
				GameObject newEnemy = (GameObject) Instantiate(enemyDinosaurList[j].dinoPrefab, Vector3.zero, Quaternion.identity);
				newEnemy.transform.parent = dinoPoolHolder;
				enemyDinosaurList[j].pooledDinos.Add(newEnemy);
				enemyDinosaurList[j].amountInPool ++;
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		for(int j = 0; j < snackFishList.Length; ++j)
		{
			int numToSpawn = snackFishList[j].amountToPool;
			for(int i = 0; i < numToSpawn; ++i)
			{
				GameObject newEnemy = (GameObject) Instantiate(snackFishList[j].dinoPrefab, Vector3.zero, Quaternion.identity);
				newEnemy.transform.parent = dinoPoolHolder;
				snackFishList[j].pooledDinos.Add(newEnemy);
				snackFishList[j].amountInPool ++;
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		int numToSpawn2 = barnAnimal.amountToPool;
		for(int i = 0; i < numToSpawn2; ++i)
		{
			GameObject newEnemy = (GameObject) Instantiate(barnAnimal.dinoPrefab, Vector3.zero, Quaternion.identity);
			newEnemy.transform.parent = dinoPoolHolder;
			barnAnimal.pooledDinos.Add(newEnemy);
			barnAnimal.amountInPool ++;
			yield return new WaitForSeconds(0.01f);
		}
		
		// Spawn points are enabled only after every pool is full, so the first requests find
		// objects waiting.
		foreach(Transform spawnPoint in enemySpawnPoints)
		{
			spawnPoint.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.01f);
		}
		
		fishSpawnPointHolder.SetActive(true);
		
		// From here MakeAllEnemiesReact reaches enemies and the quality setters play their click.
		spawningComplete = true;
	}
	/// <summary>
	/// Hands out one group from an enemy pool and activates it. The caller owns the list and must
	/// return each object through ReturnDinosaur or ReturnDinosaurs.
	/// </summary>
	public List<GameObject> GetDinosaurs()
	{
		List<GameObject> listToReturn = new List<GameObject>();
		
		int index = Random.Range(0,enemyDinosaurList.Length);
		
		// Starting from a random pool, moves forward to the first pool able to supply its full
		// maxToSpawn. If none from there to the end can, an empty list comes back without checking
		// earlier pools.
		while(enemyDinosaurList[index].maxToSpawn > enemyDinosaurList[index].amountInPool)
		{
			index ++;
			if(index >= enemyDinosaurList.Length)
			{
				index = 0;
				return listToReturn;
			}
		}
		
		// The int Random.Range excludes its upper bound, hence the + 1: with min 2 and max 4 the
		// group holds 2, 3 or 4 animals.
		int numToSpawn = Random.Range(enemyDinosaurList[index].minToSpawn, enemyDinosaurList[index].maxToSpawn + 1);
		
		for(int i = 0; i < numToSpawn; ++i)
		{
			// Takes from the front; the RemoveAt and the counter decrement below keep the list and
			// amountInPool in step.
			GameObject go = enemyDinosaurList[index].pooledDinos[0];
			
			go.SetActive(true);
			go.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
			// Pooled objects may come back with trigger colliders, so solid collision is restored
			// on every take.
			go.collider.isTrigger = false;
			
			if(go.tag == "Snack")
			{
				go.rigidbody.isKinematic = false;
				go.collider.enabled = true;
			}
			
			enemyDinosaurList[index].pooledDinos.RemoveAt(0);
			enemyDinosaurList[index].amountInPool--;
			go.transform.parent = null;
			
			// Each animal gets a uniform scale between 1.3 and 1.5.
			float rand = Random.Range(1.3f,1.5f);
			go.transform.localScale = new Vector3(rand, rand, rand);
			
			listToReturn.Add(go);
			// Also tracked in allEnemiesList, which ReactByDistance and ResetDinosaurs walk.
			allEnemiesList.Add(go);
		}
		
		return listToReturn;
	}
	public void ReturnDinosaurs(List<GameObject> dinoList)
	{
		foreach(GameObject go in dinoList)
		{
			ReturnDinosaur(go);
		}
	}
	/// <summary>
	/// Deactivates the object, cancels its LeanTween animations and parks it at the origin under
	/// dinoPoolHolder before adding it back to a pool.
	/// </summary>
	public void ReturnDinosaur(GameObject go)
	{
		go.GetComponent<EnemyAggressiveScript>().ResetCollider();
		EnemyBehaviorController ebc = go.GetComponent<EnemyBehaviorController>();
		int index = ebc.enemyIndex;
		LeanTween.cancel(go);
		go.collider.enabled = true;
		go.SetActive(false);
		go.transform.parent = dinoPoolHolder;
		go.transform.position = Vector3.zero;
		
		// The object's controller picks the pool: barn animals first, then the Lethargic type into
		// the snack pools, and everything else into the enemy pools, each by enemyIndex.
		if(ebc.isBarnAnimal)
		{
			barnAnimal.pooledDinos.Add(go);
			barnAnimal.amountInPool ++;
		}
		else if(ebc.myEnemyType == EnemyBehaviorController.EnemyType.Lethargic)
		{
			snackFishList[index].pooledDinos.Add(go);
			snackFishList[index].amountInPool ++;
		}
		else
		{
			enemyDinosaurList[index].pooledDinos.Add(go);
			enemyDinosaurList[index].amountInPool ++;
		}
		allEnemiesList.Remove(go);
	}
	/// <summary>
	/// Sends every tracked enemy except those tagged Fish back to idle; ResetGame calls it after
	/// the player respawns.
	/// </summary>
	void ResetDinosaurs()
	{
		for(int i = 0; i < allEnemiesList.Count; ++i)
		{
			if(allEnemiesList[i].tag != "Fish")
			{
				EnemyIdleBehavior idleBehavior = allEnemiesList[i].GetComponent<EnemyIdleBehavior>();
				allEnemiesList[i].GetComponent<EnemyAggressiveScript>().ReturnToIdle();
				idleBehavior.ResetState();
			}
		}
	}
	
	public List<GameObject> GetBarnAnimals()
	{
		List<GameObject> listToReturn = new List<GameObject>();
		
	
		// All or nothing: if the rolled count exceeds the pool, nothing is handed out.
		int numToSpawn = Random.Range(barnAnimal.minToSpawn, barnAnimal.maxToSpawn + 1);
		
		if(numToSpawn > barnAnimal.amountInPool)
		{
			return listToReturn;
		}
		
		for(int i = 0; i < numToSpawn; ++i)
		{
			GameObject go = barnAnimal.pooledDinos[0];
			go.SetActive(true);
			go.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
			go.collider.isTrigger = false;
			barnAnimal.pooledDinos.RemoveAt(0);
			barnAnimal.amountInPool--;
			go.transform.parent = null;
			
			float rand = Random.Range(1.3f,1.5f);
			go.transform.localScale = new Vector3(rand, rand, rand);
			
			listToReturn.Add(go);
			allEnemiesList.Add(go);
		}
		
		return listToReturn;
	}
	
	
	//Spawn Snack Food
	public List<GameObject> GetSnackFish(int numToSpawn)
	{
		// Takes up to numToSpawn animals, each from a randomly chosen snack pool. Zero or a
		// negative count returns an empty list.
		List<GameObject> listToReturn = new List<GameObject>();
		
		for(int j = 0; j < numToSpawn; ++j)
		{
			int index = Random.Range(0,snackFishList.Length);
		
			// Moves forward past empty pools; reaching the end returns the animals gathered so
			// far, which can be fewer than asked for.
			while(snackFishList[index].amountInPool <= 0)
			{
				index ++;
				if(index >= snackFishList.Length)
				{
					return listToReturn;
				}
			}
	
			GameObject go = snackFishList[index].pooledDinos[0];
			
			go.SetActive(true);
			go.collider.isTrigger = false;
			
			// Snack and Fish objects only get physics back; anything else also gets its stats
			// scaled to the player's level.
			if(go.tag == "Snack" || go.tag == "Fish")
			{
				go.rigidbody.isKinematic = false;
			}
			else
			{
				go.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(curLevel);
			}
			
			snackFishList[index].pooledDinos.RemoveAt(0);
			snackFishList[index].amountInPool--;
			go.transform.parent = null;
			
			// Scale is random between 1 and 1.5, wider than the 1.3 to 1.5 used for enemies.
			float randomScale = Random.Range(1f,1.5f);
			go.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
			
			listToReturn.Add(go);
			allEnemiesList.Add(go);
		}
		
		return listToReturn;
	}
	/// <summary>
	/// Same parking steps as ReturnDinosaur, but always into a snack pool by enemyIndex.
	/// </summary>
	public void ReturnSnackFish(GameObject go)
	{
		LeanTween.cancel(go);
		go.collider.enabled = true;
		go.SetActive(false);
		go.transform.parent = dinoPoolHolder;
		go.transform.position = Vector3.zero;
		int index = go.GetComponent<EnemyBehaviorController>().enemyIndex;
		snackFishList[index].pooledDinos.Add(go);
		snackFishList[index].amountInPool ++;
		
		allEnemiesList.Remove(go);
	}
	/// <summary>
	/// The roar starts its cooldown icon and a half-second energy drain even before pools are
	/// ready; only the enemy reaction waits for spawningComplete.
	/// </summary>
	public void MakeAllEnemiesReact(float coolTime)
	{
		if(spawningComplete)
		{
			StartCoroutine("ReactByDistance");
		}
		roarCooldownSprite.Fire(coolTime);
		LoseEnergy();
		Invoke("StopLosingEnergy", 0.5f);
	}
	IEnumerator ReactByDistance()
	{
		// Has no yield, so it is an ordinary method that does all its work as soon as it is called
		// and returns null. Every tracked enemy within 20 units of the player reacts, except those
		// tagged Fish.
		foreach(GameObject go in allEnemiesList)
		{
			if(Vector3.Distance(curPlayer.transform.position, go.transform.position) < 20f && go.tag != "Fish")
			go.GetComponent<EnemyBehaviorController>().React();
		}
		return null;
	}

	/// <summary>
	/// Energy drains for the whole run, because StopLosingEnergy does nothing while isRunning is
	/// true; StopRunning clears the flag before calling it.
	/// </summary>
	public void Run(float coolTime)
	{
		runCooldownSprite.enabled = true;
		LoseEnergy();

		isRunning = true;
	}
	public void StopRunning()
	{
		runCooldownSprite.enabled = false;
		isRunning = false;
		StopLosingEnergy();
	}
	
	/// <summary>
	/// The three attacks differ only in their icon and drain time: 0.1, 0.3 and 0.5 seconds. At
	/// 0.0014 per step, a longer drain costs more energy.
	/// </summary>
	public void Attack(float coolTime)
	{
		attackCooldownSprite.Fire(coolTime);
		LoseEnergy();
		Invoke("StopLosingEnergy", 0.1f);
	}
	public void Attack2(float coolTime)
	{
		attack2CooldownSprite.Fire(coolTime);
		LoseEnergy();
		Invoke("StopLosingEnergy", 0.3f);
	}
	public void Attack3(float coolTime)
	{
		attack3CooldownSprite.Fire(coolTime);
		LoseEnergy();
		Invoke("StopLosingEnergy", 0.5f);
	}
	
	/// <summary>
	/// Mates join only while following the player; existing foals join in every case. KilledEnemy
	/// and LoseTarget call StopPrideAttack to end the fight.
	/// </summary>
	public void PrideAttack()
	{
		foreach(GameObject mateGO in mateAnimals)
		{
			MateBehaviorController mbc = mateGO.GetComponent<MateBehaviorController>();
			if(mbc.isFollowing)
			{
				mbc.StartFighting();
			}
		}
		
		if(hasPup1)
		{
			MateBehaviorController mbc = pup1Animal.GetComponent<MateBehaviorController>();
			mbc.StartFighting();
		}
		if(hasPup2)
		{
			MateBehaviorController mbc = pup2Animal.GetComponent<MateBehaviorController>();
			mbc.StartFighting();
		}
	}
	public void StopPrideAttack()
	{
		foreach(GameObject mateGO in mateAnimals)
		{
			MateBehaviorController mbc = mateGO.GetComponent<MateBehaviorController>();
			if(mbc.isFollowing)
			{
				mbc.StopFighting();
			}
		}
		if(hasPup1)
		{
			MateBehaviorController mbc = pup1Animal.GetComponent<MateBehaviorController>();
			mbc.StopFighting();
		}
		if(hasPup2)
		{
			MateBehaviorController mbc = pup2Animal.GetComponent<MateBehaviorController>();
			mbc.StopFighting();
		}
	} 
	
	public void DrinkWater(float coolTime)
	{
		// Thirst refills at 0.003 per step for 2 seconds, while energy drains for half a second.
		drinkCooldownSprite.Fire(coolTime);
		GainThirst();
		Invoke("StopGainingThirst", 2);
		LoseEnergy();
		Invoke("StopLosingEnergy", 0.5f);
	}
	
	/// <summary>
	/// Each food method sets hunger refilling, grants its experience and schedules the stop; the
	/// stop then restarts the hunger drain after loseDelay.
	/// </summary>
	public void EatTreat()
	{
		GainHunger();
		GainExperience(150);
		Invoke("StopGainingHunger", 1);
	}
	
	public void ScareCritter()
	{
		GainExperience(100);
	}
	
	public void EatGrass()
	{
		GainHunger();
		GainExperience(50);
		Invoke("StopGainingHunger", 0.5f);
	}
	
	public void EatCrop()
	{
		GainHunger();
		GainExperience(100);
		Invoke("StopGainingHunger", 0.5f);
	}
	
	public void EatEnemy(GameObject enemyObject)
	{
		// The eaten animal goes back to its pool before the rewards; its lifetime count feeds the
		// stats panel.
		ReturnDinosaur(enemyObject);
		GainHunger();
		GainExperience(150);
		Invoke("StopGainingHunger", 2);
		
		int dinosEaten = PlayerPrefs.GetInt("DinosEaten");
		PlayerPrefs.SetInt("DinosEaten",dinosEaten+1);
	}
	
	public void KilledEnemy(int experienceToGain, GameObject enemyObject)
	{
		GainExperience(experienceToGain);
		// Only stops tracking the enemy here; nothing in this method returns the object to its
		// pool.
		allEnemiesList.Remove(enemyObject);
		
		int dinosDefeated = PlayerPrefs.GetInt("DinosDefeated");
		PlayerPrefs.SetInt("DinosDefeated",dinosDefeated+1);
		
		StopPrideAttack();
	}
	
	public void PlayerHit(int dmgAmount)
	{
		// Ignored once health is gone. Each hit cancels any pending regeneration and restarts a
		// 10-second wait before GainHealth runs.
		if(curHealth > 0)
		{
			DamagePlayer(dmgAmount);
			gainHealth = false;
			iTween.ShakePosition(healthPanel, new Vector3(0.05f,0.01f,0f), 0.2f);
			CancelInvoke("GainHealth");
			Invoke("GainHealth", 10);
		}
	}
	
	void DamagePlayer(int dmgAmount)
	{
		// Health can go below zero; the curHealth > 0 guard makes PlayerKilled run only on the hit
		// that crosses zero.
		if(curHealth > 0)
		{
			curHealth -= dmgAmount;
			FlashHurt();
			
			if(curHealth <= 0)
			{
				PlayerKilled();
			}
			healthAmount = (float)curHealth/(float)maxHealth;
			healthSlider.sliderValue = healthAmount;
		}
	}
	
	/// <summary>
	/// The flash at 4 seconds covers the screen before ResetGame moves the player at 4.5 seconds.
	/// </summary>
	public void PlayerKilled()
	{
		curPlayer.PlayerKilled();
		Invoke("FlashScreen",4);
		Invoke("ResetGame",4.5f);
	}
	void ResetGame()
	{
		// The respawn point follows denIsDiscovered as it is when this runs, not when the player
		// died.
		if(denIsDiscovered)
		{
			curPlayer.transform.position = denCenterTransform.position;
			curPlayer.transform.eulerAngles = new Vector3(0f,90f,0f);
		}
		else
		{
			curPlayer.transform.position = playerSpawnPoint.position;
		}
		
		
		curPlayer.ResetState();
		LoseTarget();
		// Vitals return to their starting values, while level and experience are kept; the drain
		// timers restart as in Start.
		curHealth = maxHealth;
		healthAmount = 1;
		hungerAmount = 0.5f;
		thirstAmount = 0.5f;
		energyAmount = 1f;
		healthSlider.sliderValue = healthAmount;
		hungerSlider.sliderValue = hungerAmount;
		CancelInvoke("StartLosingHunger");
		Invoke("StartLosingHunger", loseDelay);
		thirstSlider.sliderValue = thirstAmount;
		CancelInvoke("StartLosingThirst");
		Invoke("StartLosingThirst", loseDelay);
		energySlider.sliderValue = energyAmount;
		UpdateStatsPanel();
		
		//Reset Mate + Pups 
		foreach(GameObject mateGO in mateAnimals)
		{
			MateBehaviorController mbc = mateGO.GetComponent<MateBehaviorController>();
			// Bonded mates and any foals are moved into a ±4 unit square around the respawned
			// player.
			if(mbc.isBonded)
			{
				mateGO.transform.position = 
					new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4),
					curPlayer.transform.position.y,Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
				mbc.SetDenMode(false);
			}
		}
		if(hasPup1)
		{
			pup1Animal.transform.position = 
					new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4),
					curPlayer.transform.position.y,Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
		}
		if(hasPup2)
		{
			pup2Animal.transform.position = 
					new Vector3(Random.Range(curPlayer.transform.position.x - 4, curPlayer.transform.position.x + 4),
					curPlayer.transform.position.y,Random.Range(curPlayer.transform.position.z - 4, curPlayer.transform.position.z + 4));
		}
		
		ResetDinosaurs();
	}
	
	/// <summary>
	/// Every bonded mate and existing foal earns the same amount as the player, and each total is
	/// saved after the level check.
	/// </summary>
	public void GainExperience(int expGain)
	{
		curExperience += expGain;
		
		//Gain Exp for Mate
		for(int i = 0; i < mateAnimals.Length; ++i)
		{
			if(mateAnimals[i].GetComponent<MateBehaviorController>().isBonded)
			{
				mateCurExperience[i] += expGain;
				// At most one level is gained per call; any surplus carries over and is checked
				// again on the next gain.
				if(mateCurExperience[i] >= mateExperienceToNextLevel[i])
				{
					if(mateCurrentLevel[i] < 50)
					{
						MateGainLevel(i);
					}
					else
					{
						// At level 50 the surplus is dropped and the bar stays full.
						mateCurExperience[i] = mateExperienceToNextLevel[i];
					}
				}
				
				PlayerPrefs.SetInt("mateCurExperience"+i.ToString(), mateCurExperience[i]);
			}
		}
		
		if(hasPup1)
		{
			pup1CurExperience += expGain;
			if(pup1CurExperience >= pup1ExperienceToNextLevel)
			{
				if(pup1CurrentLevel < 50)
				{
					Pup1GainLevel();
				}
				else
				{
					pup1CurExperience = pup1ExperienceToNextLevel;
				}
			}
			PlayerPrefs.SetInt("pup1CurExperience", pup1CurExperience);
		}
		if(hasPup2)
		{
			pup2CurExperience += expGain;
			if(pup2CurExperience >= pup2ExperienceToNextLevel)
			{
				if(pup2CurrentLevel < 50)
				{
					Pup2GainLevel();
				}
				else
				{
					pup2CurExperience = pup2ExperienceToNextLevel;
				}
			}
			PlayerPrefs.SetInt("pup2CurExperience", pup2CurExperience);
		}
		
		ShowExperienceGain(expGain.ToString());
		
		// The player caps at level 100; at the cap experience is held at the threshold, so the bar
		// shows full.
		if(curExperience >= experienceToNextLevel)
		{
			if(curLevel < 100)
			{
				GainLevel();
			}
			else
			{
				curExperience = experienceToNextLevel;
			}
		}
		PlayerPrefs.SetInt("curExperience", curExperience);
		
		UpdateExperienceDisplay();
	}
	
	/// <summary>
	/// Subtracts the old threshold before recomputing it. At level 2 with 1600 experience and a
	/// threshold of 1500, 100 carries over toward the new threshold of 2000.
	/// </summary>
	void GainLevel()
	{
		curLevel ++;
		curExperience -= experienceToNextLevel;
		AudioSource.PlayClipAtPoint(levelUPSound, Vector3.zero);
		experienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (curLevel-1)/2f));
		
		maxHealth = Mathf.CeilToInt(100f * (1f + (curLevel-1)/5f));
		curHealth = maxHealth;
		curPlayer.SetAttackDamage(curLevel);
		curPlayer.SetSize(curLevel);
		curPlayer.LeveledUp();
		// A level-up also restores health and refills all four bars.
		MaxOutStats();
		UpdateExperienceDisplay();
		
		PlayerPrefs.SetInt("curLevel",curLevel);
		
		MakeAnnouncement("LEVEL UP!");
		// Both announcements share one label, so "Unlocked Kick!" replaces "LEVEL UP!" in the same
		// frame.
		if(curLevel == 10)
		{
			MakeAnnouncement("Unlocked Kick!");
			UnlockAttack2();
		}
	}
	
	void MateGainLevel(int mateIndex)
	{
		mateCurrentLevel[mateIndex] ++;
		// Carries the surplus over just as GainLevel does, then pushes the new level into the
		// mate's combat stats and saves it.
		mateCurExperience[mateIndex] -= mateExperienceToNextLevel[mateIndex];
		mateExperienceToNextLevel[mateIndex] = Mathf.CeilToInt(1000f * (1f + (mateCurrentLevel[mateIndex]-1)/2f));
		mateAnimals[mateIndex].GetComponent<MateAggressiveScript>().UpdateStatsForLevel(mateCurrentLevel[mateIndex]);
		
		PlayerPrefs.SetInt("mateCurrentLevel"+mateIndex.ToString(),mateCurrentLevel[mateIndex]);
	}
	
	void Pup1GainLevel()
	{
		pup1CurrentLevel ++;
		pup1CurExperience -= pup1ExperienceToNextLevel;
		pup1ExperienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (pup1CurrentLevel-1)/2f));
		pup1Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup1CurrentLevel);
		PlayerPrefs.SetInt("pup1CurrentLevel",pup1CurrentLevel);
	}
	void Pup2GainLevel()
	{
		pup2CurrentLevel ++;
		pup2CurExperience -= pup2ExperienceToNextLevel;
		pup2ExperienceToNextLevel = Mathf.CeilToInt(1000f * (1f + (pup2CurrentLevel-1)/2f));
		pup2Animal.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(pup2CurrentLevel);
		PlayerPrefs.SetInt("pup2CurrentLevel",pup2CurrentLevel);
	}
	void PlayerOutOfEnergy()
	{
		curPlayer.OutOfEnergy();
	}
	
	public bool HasEnergy()
	{
		// Anything at or below 0.01 counts as empty: the energy panel shakes, a sound plays and
		// false is returned.
		if(energyAmount > 0.01f)
		{
			return true;
		}
		
		else
		{
			iTween.ShakePosition(energyPanel, new Vector3(0.05f,0.01f,0f), 0.2f);
			AudioSource.PlayClipAtPoint(outOfEnergySound, Vector3.zero);
			return false;
		}
	}
	
	public void LoseTarget()
	{
		NGUITools.SetActive(targetPanel, false);
		curTarget = null;
		StopPrideAttack();
	}
	public void UpdateTargetEnemy(GameObject newTarget, string targetName, float targetHealth)
	{
		// The sprite name comes from the lower-cased display name plus "Target", so "Boar" needs a
		// sprite called boarTarget.
		targetPicSprite.spriteName = targetName.ToLower()+"Target";
		NGUITools.SetActive(targetPanel, true);
		CancelInvoke("HideTargetPanel");
		// Each new selection restarts a 10-second timer that hides the panel; curTarget itself
		// stays set.
		Invoke("HideTargetPanel",10);
		targetNameLabel.text = targetName;
		targetHealthSlider.sliderValue = targetHealth;
		curTarget = newTarget.transform;
		PrideAttack();
	}
	
	public void UpdateTargetFromEnemy(GameObject newTarget, string targetName, float targetHealth)
	{
		if(newTarget.transform == curTarget)
		{
			targetHealthSlider.sliderValue = targetHealth;
		}
	}
	
	void HideTargetPanel()
	{
		NGUITools.SetActive(targetPanel, false);
	}
	
	
	void UpdateExperienceDisplay()
	{
		// The bar is a fraction of the threshold: 750 of 1500 fills it halfway.
		experienceSlider.sliderValue = (float)curExperience/(float)experienceToNextLevel;
		experienceLabel.text = GetCommaString(curExperience)+"/"+GetCommaString(experienceToNextLevel);
	}
	void UpdateStatsPanel()
	{
		stats_levelLabel.text = curLevel.ToString();
		stats_healthLabel.text = GetCommaString(curHealth)+"/"+GetCommaString(maxHealth);
		// Bars show as truncated percentages, so 0.499 reads as 49%.
		stats_hungerLabel.text = ((int)(hungerAmount*100)).ToString()+"%";
		stats_thirstLabel.text = ((int)(thirstAmount*100)).ToString()+"%";
		stats_energyLabel.text = ((int)(energyAmount*100)).ToString()+"%";
		stats_experienceLabel.text = GetCommaString(curExperience)+"/"+GetCommaString(experienceToNextLevel);
		stats_attackLabel.text = curPlayer.attackDamage.ToString();
		
		for(int i = 0; i < mateAnimals.Length; ++i)
		{
			// The happiness sliders show each mate's and foal's progress toward its next level.
			mateHappinessSlider[i].sliderValue = (float)mateCurExperience[i]/(float)mateExperienceToNextLevel[i];
			mate_levelLabel[i].text = mateCurrentLevel[i].ToString();
		}
		
		if(hasPup1)
		{
			pup1HappinessSlider.sliderValue = (float)pup1CurExperience/(float)pup1ExperienceToNextLevel;
			pup1_levelLabel.text = pup1CurrentLevel.ToString();
		}
		if(hasPup2)
		{
			pup2HappinessSlider.sliderValue = (float)pup2CurExperience/(float)pup2ExperienceToNextLevel;
			pup2_levelLabel.text = pup2CurrentLevel.ToString();
		}
		
	}
	
	/// <summary>
	/// Each of the four stats runs either a drain or a refill per step. Empty hunger or thirst
	/// costs 1 hit point per step instead of draining further.
	/// </summary>
	void FixedUpdate()
	{
		if(loseHealth)
		{
			if(healthAmount > 0)
			{
				healthAmount -= loseSpeed;
			}
			healthSlider.sliderValue = healthAmount;
		}
		else if(gainHealth)
		{
			if(healthAmount < 1)
			{
				healthAmount += gainSpeed;
				// Health is rebuilt from the fraction while it refills: with maxHealth 140 and
				// 0.5015, curHealth becomes ceil(70.21) = 71.
				curHealth = Mathf.CeilToInt(maxHealth * healthAmount);
			}
			else
			{
				healthAmount = 1;
				curHealth = maxHealth;
				gainHealth = false;
			}
			healthSlider.sliderValue = healthAmount;
		}
		
		if(loseHunger)
		{
			if(hungerAmount > 0)
			{
				hungerAmount -= loseSpeed;
			}
			else
			{
				//player takes damage from lack of hunger
				DamagePlayer(1);
			}
			hungerSlider.sliderValue = hungerAmount;
		}
		else if(gainHunger)
		{
			if(hungerAmount < 1)
			{
				hungerAmount += gainSpeed;
			}
			else
			{
				gainHunger = false;
			}
			hungerSlider.sliderValue = hungerAmount;
		}
		
		if(loseThirst)
		{
			if(thirstAmount > 0)
			{
				thirstAmount -= loseSpeed;
			}
			else
			{
				//player takes damage from lack of thirst
				DamagePlayer(1);
			}
			thirstSlider.sliderValue = thirstAmount;
		}
		else if(gainThirst)
		{
			if(thirstAmount < 1)
			{
				thirstAmount += gainSpeed * 2;
			}
			else
			{
				gainThirst = false;
			}
			thirstSlider.sliderValue = thirstAmount;
		}
		
		if(loseEnergy)
		{
			if(energyAmount > 0)
			{
				// At 0.0014 per step a full bar empties in about 715 steps; the next step then
				// stops the drain and calls PlayerOutOfEnergy.
				energyAmount -= loseSpeed* 35;
			}
			else
			{
				loseEnergy = false;
				PlayerOutOfEnergy();
			}
			energySlider.sliderValue = energyAmount;
		}
		else if(gainEnergy)
		{
			if(energyAmount < 1)
			{
				energyAmount += gainSpeed * 2;
			}
			else
			{
				gainEnergy = false;
			}
			energySlider.sliderValue = energyAmount;
		}
	}
	
	/// <summary>
	/// Every value is 1 here, so writing energyAmount into all four sliders shows full bars.
	/// </summary>
	void MaxOutStats()
	{
		healthAmount = 1;
		energyAmount = 1;
		hungerAmount = 1;
		thirstAmount = 1;
		healthSlider.sliderValue = energyAmount;
		energySlider.sliderValue = energyAmount;
		hungerSlider.sliderValue = energyAmount;
		thirstSlider.sliderValue = energyAmount;
	}
	/// <summary>
	/// Cancelling the pending StartLosingHunger keeps a queued drain from overriding the refill.
	/// </summary>
	void GainHunger()
	{
		CancelInvoke("StartLosingHunger");
		gainHunger = true;
		loseHunger = false;
	}
	void GainThirst()
	{
		CancelInvoke("StartLosingThirst");
		gainThirst = true;
		loseThirst = false;
	}
	void GainHealth()
	{
		CancelInvoke("StartLosingHealth");
		gainHealth = true;
		loseHealth = false;
	}
	/// <summary>
	/// Cancels both pending steps of the refill chain so an earlier action cannot stop this drain
	/// or start a refill early.
	/// </summary>
	void LoseEnergy()
	{
		CancelInvoke("StopLosingEnergy");
		CancelInvoke("StartGainingEnergy");
		gainEnergy = false;
		loseEnergy = true;
	}
	
	void StopGainingHealth()
	{
		gainHealth = false;
		CancelInvoke("StartLosingHealth");
		Invoke("StartLosingHealth", loseDelay);
	}
	void StopLosingEnergy()
	{
		// While running, the call is ignored and no refill is scheduled; otherwise energy refills
		// after loseDelay / 3 seconds.
		if(!isRunning)
		{
		loseEnergy = false;
		Invoke("StartGainingEnergy", loseDelay/3);
		}
	}
	void StopGainingHunger()
	{
		gainHunger = false;
		Invoke("StartLosingHunger", loseDelay);
	}
	void StopGainingThirst()
	{
		gainThirst = false;
		Invoke("StartLosingThirst", loseDelay);
	}
	
	
	
	void StartLosingHealth()
	{
		loseHealth = true;
	}
	void StartLosingHunger()
	{
		loseHunger = true;
	}
	void StartLosingThirst()
	{
		loseThirst = true;
	}
	
	void StartGainingEnergy()
	{
		gainEnergy = true;
	}
	
	
	IEnumerator SoftStopAudio(AudioSource audioToFade)
	{
		// Lowers volume by 0.01 per wait, so a full volume of 1 fades in about 100 steps before
		// the audio stops.
		while(audioToFade.volume > 0.01f)
		{
			audioToFade.volume -=0.01f;
			yield return new WaitForSeconds(0.001f);
		}
		rainAudio.Stop();
	}
	IEnumerator SoftStartAudio(AudioSource audioToFade)
	{
		while(audioToFade.volume < 1)
		{
			audioToFade.volume +=0.01f;
			yield return new WaitForSeconds(0.001f);
		}
	}
	
	//Misc Methods
	string GetCommaString(int intAmount)
	{
		// Inserts commas every three digits from the right: "1234567" has length 7, so it becomes
		// "1" + "," + "234" + "," + "567".
		string strAmount = intAmount.ToString();
		string newString = string.Empty;
		if(strAmount.Length < 4)
		newString = strAmount;
		else if(strAmount.Length < 7)
		newString = strAmount.Substring(0,strAmount.Length-3) + "," + strAmount.Substring(strAmount.Length-3,3);
		else if(strAmount.Length < 10)
		newString = strAmount.Substring(0,strAmount.Length-6) + "," + strAmount.Substring(strAmount.Length-6,3) + "," + strAmount.Substring(strAmount.Length-3,3);
		else if(strAmount.Length < 13)
		newString = strAmount.Substring(0,strAmount.Length-9) + "," + strAmount.Substring(strAmount.Length-9,3) + "," + strAmount.Substring(strAmount.Length-6,3) + "," + strAmount.Substring(strAmount.Length-3,3);
		else if(strAmount.Length < 16)
		newString = strAmount.Substring(0,strAmount.Length-12) + "," + strAmount.Substring(strAmount.Length-12,3) + "," + strAmount.Substring(strAmount.Length-9,3) + "," + strAmount.Substring(strAmount.Length-6,3) + "," + strAmount.Substring(strAmount.Length-3,3);
		
		return newString;
	}
	
	string GetTimeString(float seconds)
	{
		double wholeSeconds = Mathf.FloorToInt(seconds);
		double fraction = seconds - wholeSeconds;
		
		int totalSeconds = (int)wholeSeconds;
		int numberOfMins = totalSeconds / 60;
		int numberOfSecs = totalSeconds % 60;
		
		// Example: 125.37 s gives 2 min, 5 s and about 37 hundredths, so "02:05:37".
		int numberOfHundredths = (int)(fraction*100);
   
		string prefixMins = string.Empty;
		string prefixSecs = string.Empty;
		string prefixHundredths = string.Empty;
		
		// Minutes, seconds and hundredths are each padded to two digits; minutes above 99 print in
		// full.
		if(numberOfMins < 10)
		{
			prefixMins = "0" + numberOfMins.ToString();
		}
		else
		{
			prefixMins = numberOfMins.ToString();
		}
		
		if(numberOfSecs < 10)
		{
			prefixSecs = "0" + numberOfSecs.ToString();
		}
		else
		{
			prefixSecs = numberOfSecs.ToString();
		}
		
		if(numberOfHundredths < 10)
		{
			prefixHundredths = "0" + numberOfHundredths.ToString();
		}
		else
		{
			prefixHundredths = numberOfHundredths.ToString();
		}
       
		string timerText = prefixMins + ":" + prefixSecs + ":" + prefixHundredths;
    	return timerText;
	}
	
	void FlashScreen()
	{
		// The flash fades in and is played backward 1.5 seconds later.
		flashSpriteTween.Play(true);
		Invoke("UnflashScreen",1.5f);
	}
	void UnflashScreen()
	{
		flashSpriteTween.Play(false);
	}
	void FlashHurt()
	{
		// Reset after Play restarts the tween from its start, so repeated hits replay the red
		// flash from the beginning.
		damageSpriteTween.Play(true);
		damageSpriteTween.Reset();
		Invoke("UnflashHurt",0.2f);
	}
	void UnflashHurt()
	{
		damageSpriteTween.Play(false);
	}
	
	public void ShowDrinkButton(bool doShow)
	{
		NGUITools.SetActive(drinkButton, doShow);
	}
	
	void ShowStatsPanel()
	{
		DeactivateAllPanels();
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		NGUITools.SetActive(statsPanel, true);
		
		// Lifetime counters come straight from PlayerPrefs, which EatEnemy and KilledEnemy
		// increment.
		stats_dinosDefeatedLabel.text = PlayerPrefs.GetInt("DinosDefeated").ToString();
		stats_dinosEatenLabel.text = PlayerPrefs.GetInt("DinosEaten").ToString();
		
		// Counts from 1, adds one per bonded mate, then 2 if both foals exist or 1 if only the
		// first does.
		int familyCount = 1;
		foreach(GameObject g in mateAnimals)
		{
			MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
			if(mbc.isBonded)
			{
				familyCount ++;
			}
		}
		if(hasPup2)
		{
			familyCount += 2;
		}
		else if(hasPup1)
		{
			familyCount ++;
		}
		// The family count is shown in the label field named for eggs eaten.
		stats_eggsEatenLabel.text = familyCount.ToString();
		stats_bonesFoundLabel.text = PlayerPrefs.GetInt("BonesFound").ToString()+"/8";
		
		// Chest icons follow chestsFound, which covers chests from earlier sessions as well.
		for(int i = 0; i < treasureChestSprites.Length; ++i)
		{
			treasureChestSprites[i].enabled = chestsFound[i];
		}
		
		bool atLeast1Bond = false;
		for(int i = 0; i < mateAnimals.Length; ++i)
		{
			if(mateIsBonded[i])
			{
				NGUITools.SetActive(mateLockedPanel[i],false);
				mate_attackLabel[i].text = mateAnimals[i].GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
				atLeast1Bond = true;
			}
		}
		// Foal panels unlock only when at least one mate is bonded, and the second foal's panels
		// only inside the first foal's branches.
		if(atLeast1Bond)
		{
			if(curLevel >= pup1UnlockLevel || hasPup1)
			{
				NGUITools.SetActive(pup1LockedPanel, false);
				if(curLevel >= pup2UnlockLevel || hasPup2)
				{
					NGUITools.SetActive(pup2LockedPanel, false);
				}
			}
			
			if(hasPup1)
			{
				NGUITools.SetActive(pup1AvailablePanel, false);
				pup1_attackLabel.text = pup1Animal.GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
				if(hasPup2)
				{
					NGUITools.SetActive(pup2AvailablePanel, false);
					pup2_attackLabel.text = pup2Animal.GetComponent<MateAggressiveScript>().GetAttackPower().ToString();
				}
			}
		}
	}
	
	void OpenChest0()
	{
		// Parameterless wrappers that each fix one chest index for OpenChest.
		OpenChest(0);
	}
	void OpenChest1()
	{
		OpenChest(1);
	}
	void OpenChest2()
	{
		OpenChest(2);
	}
	void OpenChest3()
	{
		OpenChest(3);
	}
	void OpenChest4()
	{
		OpenChest(4);
	}
	void OpenChest5()
	{
		OpenChest(5);
	}
	void OpenChest6()
	{
		OpenChest(6);
	}
	void OpenChest7()
	{
		OpenChest(7);
	}
	
	void OpenChest(int chestIndex)
	{
		// A chest shows its fact only once it has been found; chest i shows animalFacts[i].
		if(chestsFound[chestIndex])
		{
			ShowAnimalFact(chestIndex);
		}
	}
	
	void ShowAnimalFact(int factIndex)
	{
		AudioSource.PlayClipAtPoint(showFactSoundClip,Vector3.zero);
		NGUITools.SetActive(animalFactPanel,true);
		animalFactPanelTweenScale.Play(true);
		animalFactPanelTweenScale.Reset();
		
		// The title numbers facts from 1, so index 0 reads "Fact #1".
		animalFactPanelTitle.text = "Fact #"+(factIndex+1).ToString();
		animalFactLabel.text = animalFacts[factIndex];
	}
	void CloseFactPanel()
	{
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
		NGUITools.SetActive(animalFactPanel,false);
	}
	
	
	void ShowMapPanel()
	{
		DeactivateAllPanels();
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		NGUITools.SetActive(mapPanel, true);
		StartCoroutine("UpdatePlayerMapPosition");
	}
	IEnumerator UpdatePlayerMapPosition()
	{
		// Refreshes every half second while the map is open; DeactivateAllPanels also stops it by
		// name.
		while(mapPanel.activeSelf)
		{
			Vector3 playPos = curPlayer.transform.position;
			float mapBounds = 175;
			// World x and z are scaled by 175 / 600: a player at x = 300, z = -120 lands at (87.5,
			// -35). The icon turns by the negated yaw, and only the first mate has an icon.
			map_PlayerIconTransform.localPosition = new Vector3(mapBounds * (playPos.x/600), mapBounds * (playPos.z/600), 0);
			map_PlayerIconTransform.eulerAngles = new Vector3(0,0,-curPlayer.transform.eulerAngles.y);
			
			Vector3 matePos = mateAnimals[0].transform.position;
			map_MateIconTransform.localPosition = new Vector3(mapBounds * (matePos.x/600), mapBounds * (matePos.z/600), 0);
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	
	void ShowInfoPanel()
	{
		DeactivateAllPanels();
		NGUITools.SetActive(infoPanel, true);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
	}
	void ShowSurvivalPanel()
	{
		NGUITools.SetActive(info_survivalPanel, true);
		NGUITools.SetActive(info_dinoInfoPanel, false);
		NGUITools.SetActive(info_controlsPanel, false);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
	}
	void ShowControlsPanel()
	{
		NGUITools.SetActive(info_survivalPanel, false);
		NGUITools.SetActive(info_dinoInfoPanel, false);
		NGUITools.SetActive(info_controlsPanel, true);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
	}
	void ShowDinoInfoPanel()
	{
		NGUITools.SetActive(info_survivalPanel, false);
		NGUITools.SetActive(info_dinoInfoPanel, true);
		NGUITools.SetActive(info_controlsPanel, false);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		infoDinoIndex = 0;
		ShowDinoInfo();
	}
	void NextDinosaurInfo()
	{
		// The index wraps past the last entry back to 0; LastDinosaurInfo wraps the other way.
		infoDinoIndex++;
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		if(infoDinoIndex >= dinosaurInformationArray.Length)
		{
			infoDinoIndex = 0;
		}
		
		ShowDinoInfo();
	}
	void LastDinosaurInfo()
	{
		infoDinoIndex--;
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		if(infoDinoIndex < 0)
		{
			infoDinoIndex = dinosaurInformationArray.Length - 1;
		}
		
		ShowDinoInfo();
	}
	void ShowDinoInfo()
	{
		DinoInfo newDinoInfo = dinosaurInformationArray[infoDinoIndex];
		
		info_DinoNameLabel.text = newDinoInfo.dinoName.ToUpper();
		info_DinoPictureSprite.spriteName = newDinoInfo.dinoPicName;
		info_AggressionSlider.sliderValue = newDinoInfo.aggressionAmount;
		info_healthSlider.sliderValue = newDinoInfo.healthAmount;
		info_attackSlider.sliderValue = newDinoInfo.attackAmount;
		info_speedSlider.sliderValue = newDinoInfo.speedAmount;
	}
	
	
	void ShowColorsPanel()
	{
		DeactivateAllPanels();
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		NGUITools.SetActive(altAnimalColorsPanel,true);
		
		// Each color and mane option is unlocked when curLevel reaches its lockedUntilLevel.
		for(int i = 0; i < colorUnlockables.Length; ++i)
		{
			UnlockableItem colorItem = colorUnlockables[i];
			if(curLevel >= colorItem.lockedUntilLevel)
			{
				NGUITools.SetActive(colorItem.lockPanel, false);
				colorItem.itemLabel.text = colorItem.name;
			}
			else
			{
				NGUITools.SetActive(colorItem.lockPanel, true);
				colorItem.itemLabel.text = "LVL "+colorItem.lockedUntilLevel.ToString();
			}
		}
		
		for(int i = 0; i < maneColorUnlockables.Length; ++i)
		{
			UnlockableItem colorItem = maneColorUnlockables[i];
			if(curLevel >= colorItem.lockedUntilLevel)
			{
				NGUITools.SetActive(colorItem.lockPanel, false);
				colorItem.itemLabel.text = colorItem.name;
			}
			else
			{
				NGUITools.SetActive(colorItem.lockPanel, true);
				colorItem.itemLabel.text = "LVL "+colorItem.lockedUntilLevel.ToString();
			}
		}
		
		// Lock 0, the player, is never touched; locks 1 to 3 follow the bonded mates and 4 and 5
		// the foals.
		for(int i = 0; i < mateIsBonded.Length; ++i)
		{
			if(mateIsBonded[i])
			{
				NGUITools.SetActive(animalSelectLocks[i+1], false);
			}
			else
			{
				NGUITools.SetActive(animalSelectLocks[i+1], true);
			}
		}
		
		if(hasPup1)
		{
			NGUITools.SetActive(animalSelectLocks[4], false);
		}
		else
		{
			NGUITools.SetActive(animalSelectLocks[4], true);
		}
		
		if(hasPup2)
		{
			NGUITools.SetActive(animalSelectLocks[5], false);
		}
		else
		{
			NGUITools.SetActive(animalSelectLocks[5], true);
		}
		
		// Opening the panel always selects the player's slot and moves the highlight there.
		SelectHorse1();
	}
	
	void SelectHorse1()
	{
		// Each SelectHorse method fixes one slot and moves the highlight onto that slot's lock
		// object.
		curHorseMatIndex = 0;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	void SelectHorse2()
	{
		curHorseMatIndex = 1;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	void SelectHorse3()
	{
		curHorseMatIndex = 2;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	void SelectHorse4()
	{
		curHorseMatIndex = 3;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	void SelectHorse5()
	{
		curHorseMatIndex = 4;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	void SelectHorse6()
	{
		curHorseMatIndex = 5;
		highlightTransform.position = animalSelectLocks[curHorseMatIndex].transform.position;
	}
	
	void SetColor1()
	{
		// Each SetColor method applies one coat texture to the selected slot, saves it under
		// colorIndex plus the slot, and shows the matching 1-based preview sprite.
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[0];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),0);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview1";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor2()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[1];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),1);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview2";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor3()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[2];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),2);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview3";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor4()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[3];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),3);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview4";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor5()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[4];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),4);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview5";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor6()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[5];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),5);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview6";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor7()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[6];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),6);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview7";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetColor8()
	{
		horseMaterials[curHorseMatIndex].mainTexture = altAnimalColors[7];
		PlayerPrefs.SetInt("colorIndex"+curHorseMatIndex.ToString(),7);
		animalPreviewSprites[curHorseMatIndex].spriteName = "animalPreview8";
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	
	void SetManeColor1()
	{
		// Mane choices are saved under maneColorIndex plus the slot and have no preview sprite.
		horseManeMaterials[curHorseMatIndex].mainTexture = altAnimalManeColors[0];
		PlayerPrefs.SetInt("maneColorIndex"+curHorseMatIndex.ToString(),0);
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetManeColor2()
	{
		horseManeMaterials[curHorseMatIndex].mainTexture = altAnimalManeColors[1];
		PlayerPrefs.SetInt("maneColorIndex"+curHorseMatIndex.ToString(),1);
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetManeColor3()
	{
		horseManeMaterials[curHorseMatIndex].mainTexture = altAnimalManeColors[2];
		PlayerPrefs.SetInt("maneColorIndex"+curHorseMatIndex.ToString(),2);
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	void SetManeColor4()
	{
		horseManeMaterials[curHorseMatIndex].mainTexture = altAnimalManeColors[3];
		PlayerPrefs.SetInt("maneColorIndex"+curHorseMatIndex.ToString(),3);
		AudioSource.PlayClipAtPoint(uiClickSound2,Vector3.zero);
	}
	
	
	void DeactivateAllPanels()
	{
		// Hides every menu panel, stops map tracking and leaves the HUD as it is.
		NGUITools.SetActive(mapPanel, false);
		NGUITools.SetActive(statsPanel, false);
		NGUITools.SetActive(infoPanel, false);
		NGUITools.SetActive(denPanel, false);
		NGUITools.SetActive(settingsPanel, false);
		NGUITools.SetActive(altAnimalColorsPanel,false);
		
		StopCoroutine("UpdatePlayerMapPosition");
	}

	void ToggleHUDPanel()
	{
		// Hiding the HUD closes its panels as well; showing it always opens on the stats panel and
		// clears any reset prompt.
		if(hudPanel.activeSelf)
		{
			DeactivateAllPanels();
			NGUITools.SetActive(hudPanel, false);
		}
		else
		{
			NGUITools.SetActive(hudPanel, true);
			NGUITools.SetActive(resetPromptPanel,false);
			ShowStatsPanel();
		}
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
	}
	
	void PromptForReset()
	{
		// Toggling the HUD clears the prompt before it is shown again here.
		ToggleHUDPanel();
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		NGUITools.SetActive(resetPromptPanel,true);
	}
	void ResetData()
	{
		NGUITools.SetActive(resetPromptPanel,false);
		// Deletes every saved key, settings included, so the next Start uses a single joystick, no
		// shadows, no blood and the tutorial again.
		PlayerPrefs.DeleteAll();
		curLevel = 1;
		maxHealth = 100;
		curExperience = 0;
		experienceToNextLevel = 1000;
		curHorseMatIndex = 0;
		UpdateExperienceDisplay();
		curPlayer.SetAttackDamage(curLevel);
		curPlayer.SetSize(curLevel);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
		
		// Starts the death sequence: ResetGame runs 4.5 seconds later, after denIsDiscovered has
		// been cleared below, so the player respawns at playerSpawnPoint.
		PlayerKilled();
		
		//Bonded States
		for(int i = 0; i < mateAnimals.Length; ++i)
		{
			mateAnimals[i].GetComponent<MateBehaviorController>().ResetMate();
			mateAnimals[i].transform.position = enemySpawnPoints[Random.Range(0,enemySpawnPoints.Length)].position;
			mateIsBonded[i] = false;
			mateIsFollowing[i] = false;
			mateCurrentLevel[i] = 1;
			mateCurExperience[i] = 1;
			mateExperienceToNextLevel[i] = 1000;
			mateAnimals[i].GetComponent<MateAggressiveScript>().UpdateStatsForLevel(1);
		}
		
		denIsDiscovered = false;
		denMapIcon.spriteName = "hiddenObject";
		
		//Treats and Chests
		for(int i = 0; i < treatCounts.Length; ++i)
		{
			treatCounts[i] = 0;
			treatCountLabels[i].text = treatCounts[i].ToString()+"x";
		}
		// A fresh array of the same length marks all chests unfound.
		chestsFound = new bool[chestsFound.Length];
		
		//Colors
		SetColor1();
		SetManeColor1();
		// Every other slot gets a random coat and mane, as unbonded mates do in Start.
		for(int i = 1; i < horseMaterials.Length; ++i)
		{
			horseMaterials[i].mainTexture = altAnimalColors[Random.Range(0,altAnimalColors.Length)];
			horseManeMaterials[i].mainTexture = altAnimalManeColors[Random.Range(0,altAnimalManeColors.Length)];
		}
		
		foreach(GameObject go in mateLockedPanel)
		{
			NGUITools.SetActive(go, true);
		}
		
		if(hasPup1)
		{
			Destroy(pup1Animal);
			hasPup1 = false;
			pup1CurExperience = 1;
			pup1ExperienceToNextLevel = 1000;
			NGUITools.SetActive(pup1LockedPanel, true);
			NGUITools.SetActive(pup1AvailablePanel, true);
		}
		if(hasPup2)
		{
			Destroy(pup2Animal);
			hasPup2 = false;
			pup2CurExperience = 1;
			pup2ExperienceToNextLevel = 1000;
			NGUITools.SetActive(pup2LockedPanel, true);
			NGUITools.SetActive(pup2AvailablePanel, true);
		}
		NGUITools.SetActive(lockedAttack2Button, true);
	}
	void CancelReset()
	{
		NGUITools.SetActive(resetPromptPanel,false);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);
	}
		
	public void MakeAnnouncement(string announceText)
	{
		// Play followed by Reset restarts both tweens, so a new message replays the rise and fade
		// from the start.
		announcementLabel.text = announceText;
		
		announcementLabelAlphaTween.Play(true);
		announcementLabelAlphaTween.Reset();
		announcementLabelPositionTween.Play(true);
		announcementLabelPositionTween.Reset();
	}
	void ShowExperienceGain(string announceText)
	{
		experienceGainLabel.text = "+"+announceText+" EXP";
		
		experienceGainLabelAlphaTween.Play(true);
		experienceGainLabelAlphaTween.Reset();
		experienceGainLabelPositionTween.Play(true);
		experienceGainLabelPositionTween.Reset();
	}
	
	
	
	
	
	public void FoundMate(GameObject foundMate)
	{
		MateBehaviorController mbc = foundMate.GetComponent<MateBehaviorController>();
		// Offers the bond button only for an unbonded mate and remembers which mate it was.
		if(!mbc.isBonded)
		{
			currentBondIndex = mbc.mateIndex;
			NGUITools.SetActive(bondButton,true);
		}
	}
	public void LeftMate()
	{
		currentBondIndex = 0;
		NGUITools.SetActive(bondButton,false);
	}
	
	
	void MakeBond()
	{
		NGUITools.SetActive(bondButton,false);
		
		// Saves HasMate and a level of 1 under the mate's index; Start reads these back to restore
		// the bond next session.
		MateBehaviorController mbc = mateAnimals[currentBondIndex].GetComponent<MateBehaviorController>();
		int mateIndex = mbc.mateIndex;
		mbc.FollowPlayer();
		PlayerPrefs.SetInt("HasMate"+mateIndex.ToString(), 1);
		PlayerPrefs.SetInt("mateCurrentLevel"+mateIndex.ToString(), 1);
		PlayerPrefs.SetInt("Mate"+mateIndex.ToString(), 1);
		mateIsFollowing[mateIndex] = true;
		mateCurrentLevel[mateIndex] = 1;
		mateIsBonded[mateIndex] = true;
		mbc.isBonded = true;
		mbc.isFollowing = true;
		mbc.GetLoved();
		
		MakeAnnouncement("You have been bonded!");
	}
	
		
	//Family Stuff
	void BreedPup1()
	{
		// Breeding happens once per foal. The saved HasPup1 and level let Start recreate it next
		// session.
		if(!hasPup1)
		{
			PlayerPrefs.SetInt("HasPup1", 1);
			PlayerPrefs.SetInt("pup1CurrentLevel", 1);
			pup1Animal = (GameObject)Instantiate(pup1Prefab, denCenterTransform.position, Quaternion.identity);
			pup1Animal.GetComponent<MateFollowBehavior>().SetBornVariables(denCenterTransform.position);
			Instantiate(breedParticles, denCenterTransform.position, Quaternion.identity);
			AudioSource.PlayClipAtPoint(breedSound, Vector3.zero);
			hasPup1 = true;
			pup1CurrentLevel = 1;
			NGUITools.SetActive(pup1AvailablePanel, false);
			MakeAnnouncement("You had a foal!");
		}
	}
	void BreedPup2()
	{
		if(!hasPup2)
		{
			PlayerPrefs.SetInt("HasPup2", 1);
			PlayerPrefs.SetInt("pup2CurrentLevel", 1);
			pup2Animal = (GameObject)Instantiate(pup2Prefab, denCenterTransform.position, Quaternion.identity);
			pup2Animal.GetComponent<MateFollowBehavior>().SetBornVariables(denCenterTransform.position);
			Instantiate(breedParticles, denCenterTransform.position, Quaternion.identity);
			AudioSource.PlayClipAtPoint(breedSound, Vector3.zero);
			hasPup2 = true;
			pup2CurrentLevel = 1;
			NGUITools.SetActive(pup2AvailablePanel, false);
			MakeAnnouncement("You had a foal!");
		}
	}
	
	
	//Treats
	void FeedTreat1()
	{
		// Parameterless wrappers that each fix one treat index for SpawnTreat.
		SpawnTreat(0);
	}
	void FeedTreat2()
	{
		SpawnTreat(1);
	}
	void FeedTreat3()
	{
		SpawnTreat(2);
	}
	
	
	public void GainTreat(int treatIndex)
	{
		// Adds one treat and saves the new count straight away.
		treatCounts[treatIndex] ++;
		treatCountLabels[treatIndex].text = treatCounts[treatIndex].ToString()+"x";
		PlayerPrefs.SetInt("TreatCount"+treatIndex.ToString(), treatCounts[treatIndex]);
	}
	void SpawnTreat(int treatIndex)
	{
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		
		// Needs a treat of that type, at least one bonded mate and the shared five-second cooldown
		// to be over.
		if(treatCounts[treatIndex] > 0 && haveBond && canSpawnTreat)
		{
			canSpawnTreat = false;
			Invoke("AllowTreatSpawn", 5f);
			
			treatCounts[treatIndex] --;
			treatCountLabels[treatIndex].text = treatCounts[treatIndex].ToString()+"x";
			PlayerPrefs.SetInt("TreatCount"+treatIndex.ToString(), treatCounts[treatIndex]);
			// The treat appears 2 units in front of the player.
			GameObject go = (GameObject) Instantiate(treatPrefabs[treatIndex], curPlayer.transform.position + curPlayer.transform.forward*2, Quaternion.identity);
			AudioSource.PlayClipAtPoint(treatSpawnSound, Vector3.zero);
			
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.EatTreat(go);
				}
			}
			// The second foal is sent to the treat only inside the first foal's check, a nesting
			// the other family actions share.
			if(hasPup1)
			{
				pup1Animal.GetComponent<MateBehaviorController>().EatTreat(go);
				if(hasPup2)
				{
					pup2Animal.GetComponent<MateBehaviorController>().EatTreat(go);
				}
			}
			
			GainExperience(100);
		}
	}
	
	void AllowTreatSpawn()
	{
		canSpawnTreat = true;
	}
	
	
	void PackHowl()
	{
		// The 10-second cooldown, energy cost and reward apply only with a bonded mate.
		if(canPackHowl)
		{
			bool haveBond = false;
			foreach(bool b in mateIsBonded)
			{
				if(b)
				{
					haveBond = true;
				}
			}
			
			if(haveBond)
			{
				canPackHowl = false;
				Invoke("CanPackHowlAgain",10);
				familyHowlCooldownSprite.Fire(10);
				LoseEnergy();
				Invoke("StopLosingEnergy", 0.5f);
				foreach(GameObject g in mateAnimals)
				{
					MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
					if(mbc.isBonded)
					{
						mbc.Howl();
					}
				}
				if(hasPup1)
				{
					pup1Animal.GetComponent<MateBehaviorController>().Howl();
					if(hasPup2)
					{
						pup2Animal.GetComponent<MateBehaviorController>().Howl();
					}
				}
				GainExperience(100);
			}
			// The player's family roar plays whenever the cooldown allows, bonded or not.
			curPlayer.PlayFamilyRoar();
		}
	}
	void CanPackHowlAgain()
	{
		canPackHowl = true;
	}
	void PackLove()
	{
		// Same gating as PackHowl, but the family members get loved and no roar plays.
		if(canPackLove)
		{
			bool haveBond = false;
			foreach(bool b in mateIsBonded)
			{
				if(b)
				{
					haveBond = true;
				}
			}
			
			if(haveBond)
			{
				canPackLove = false;
				Invoke("CanPackLoveAgain",10);
				familyTreatCooldownSprite.Fire(10);
				LoseEnergy();
				Invoke("StopLosingEnergy", 0.5f);
				foreach(GameObject g in mateAnimals)
				{
					MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
					if(mbc.isBonded)
					{
						mbc.GetLoved();
					}
				}
				if(hasPup1)
				{
					pup1Animal.GetComponent<MateBehaviorController>().GetLoved();
					if(hasPup2)
					{
						pup2Animal.GetComponent<MateBehaviorController>().GetLoved();
					}
				}
				GainExperience(100);
			}
		}
	}
	void CanPackLoveAgain()
	{
		canPackLove = true;
	}
	
	void PackSleep()
	{
		// Fires a timed sequence: the GUI hides now, the flash starts at 1 second, time of day
		// flips at 1.75 seconds while the screen is covered, and everyone wakes at 4 seconds. The
		// cooldown is 5 seconds.
		if(canPackSleep)
		{
			NGUITools.SetActive(allGUIObjects, false);
			Invoke("FlashScreen",1);
			Invoke("ChangeTimeOfDay",1.75f);
			Invoke("PackWakeUp",4f);
			curPlayer.Sleep();
			canPackSleep = false;
			familySleepCooldownSprite.Fire(5);
			Invoke("CanPackSleepAgain",5);
			bool haveBond = false;
			foreach(bool b in mateIsBonded)
			{
				if(b)
				{
					haveBond = true;
				}
			}
			
			if(haveBond)
			{
				foreach(GameObject g in mateAnimals)
				{
					MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
					if(mbc.isBonded)
					{
						mbc.GoToSleep();
					}
				}
				if(hasPup1)
				{
					pup1Animal.GetComponent<MateBehaviorController>().GoToSleep();
					if(hasPup2)
					{
						pup2Animal.GetComponent<MateBehaviorController>().GoToSleep();
					}
				}
			}
		}
	}
	
	
	void CanPackSleepAgain()
	{
		canPackSleep = true;
	}
	
	void PackWakeUp()
	{
		// Mirrors PackSleep, waking the player and every bonded or existing family member.
		curPlayer.WakeUp();
		
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		if(haveBond)
		{
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.WakeUp();
				}
			}
			if(hasPup1)
			{
				pup1Animal.GetComponent<MateBehaviorController>().WakeUp();
				if(hasPup2)
				{
					pup2Animal.GetComponent<MateBehaviorController>().WakeUp();
				}
			}
		}
	}
	
	void ChangeTimeOfDay()
	{
		// Brings the GUI back, stops any gradual transition and pending toggle, then flips day and
		// night at once.
		NGUITools.SetActive(allGUIObjects, true);
		StopCoroutine("SetNighttime");
		StopCoroutine("SetDaytime");
		CancelInvoke("ToggleTimeOfDay");
		
		if(isDaytime)
		{
			InstantNighttime();
		}
		else
		{
			InstantDaytime();
		}
	}
	
	//Fossils
	void ShowFossilPanel()
	{
		// Opens the den panel through the same path as the other menu panels.
		DeactivateAllPanels();
		NGUITools.SetActive(denPanel,true);
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);	
	}
	
	//Den Stuff
	void ShowInsideMenus()
	{
		NGUITools.SetActive(outsideActions, false);
		NGUITools.SetActive(denActions, true);
	}
	/// <summary>
	/// The menu swap is delayed by a 0.01-second Invoke. The first entry saves DenFound, so later
	/// sessions start in the den.
	/// </summary>
	public void EnteredDen()
	{
		isInDen = true;
		Invoke("ShowInsideMenus", 0.01f);
		
		if(!denIsDiscovered)
		{
			MakeAnnouncement("Home Discovered!");
			denIsDiscovered = true;
			PlayerPrefs.SetInt("DenFound",1);
			denMapIcon.spriteName = "houseIcon";
		}
		
		
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		
		if(haveBond)
		{
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.EnteredDen();
					NGUITools.SetActive(mateLockedPanel[mbc.mateIndex],false);
				}
			}
		
			// Same unlock rules as on the stats panel, but applied only while a mate is bonded.
			if(curLevel >= pup1UnlockLevel || hasPup1)
			{
				NGUITools.SetActive(pup1LockedPanel, false);
				if(curLevel >= pup2UnlockLevel || hasPup2)
				{
					NGUITools.SetActive(pup2LockedPanel, false);
				}
			}
			
			if(hasPup1)
			{
				pup1Animal.GetComponent<MateBehaviorController>().EnteredDen();
				NGUITools.SetActive(pup1AvailablePanel, false);
				if(hasPup2)
				{
					pup2Animal.GetComponent<MateBehaviorController>().EnteredDen();
					NGUITools.SetActive(pup2AvailablePanel, false);
				}
			}
		}
	}
	void ShowOutsideMenus()
	{
		NGUITools.SetActive(outsideActions, true);
		NGUITools.SetActive(denActions, false);
	}
	public void ExitDen()
	{
		isInDen = false;
		Invoke("ShowOutsideMenus", 0.01f);
		
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		
		if(haveBond)
		{
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.ExitDen();
				}
			}
		
			// The extra null checks cover foal objects destroyed after hasPup was set.
			if(hasPup1 && pup1Animal != null)
			{
				pup1Animal.GetComponent<MateBehaviorController>().ExitDen();
				if(hasPup2 && pup2Animal != null)
				{
					pup2Animal.GetComponent<MateBehaviorController>().ExitDen();
				}
			}
		}
	}
	
	public void EnteredCave()
	{
		
	}
	public void ExitCave()
	{
		
	}
	
	/// <summary>
	/// Moves a grass object onto a random point of the circle whose radius is the spawn collider's,
	/// centered on the player.
	/// </summary>
	public void RepositionGrass(GameObject grassObj)
	{
		Transform playerTrans = curPlayer.transform;
		
		float radius = enemySpawnCollider.radius;
		
		float randomAngle = Random.Range(0f,360f) * Mathf.Deg2Rad;
	 	float xPosition = Mathf.Cos(randomAngle) * radius;
	 	xPosition = xPosition + playerTrans.position.x;
	 	float zPosition = Mathf.Sin(randomAngle) * radius; 
	 	zPosition = zPosition + playerTrans.position.z; 
		
		// Ten units below the terrain height at that point: with height 12, y becomes 2.
		float yPosition = Terrain.activeTerrain.SampleHeight(new Vector3(xPosition,0,zPosition))-10;
		
	 	RaycastHit hit;
		float distance = 100;
		// The ray starts 50 above that y and reaches 100 units down, covering from height + 40 to
		// height − 60.
		Ray ray = new Ray(new Vector3(xPosition,yPosition+50,zPosition), -Vector3.up );
		
		if (Physics.Raycast (ray, out hit, distance))
		{
			// On water or a fauna blocker the grass is parked under the player at y = -50.
			if(hit.collider.tag == "Water" || hit.collider.tag == "FaunaBlocker")
			{
				xPosition = playerTrans.position.x;
				zPosition = playerTrans.position.z;
				yPosition = -50;
			}
		}
		grassObj.transform.position = new Vector3(xPosition,yPosition,zPosition);
	}
	
	public void InitialRepositionGrass(GameObject grassObj)
	{
		Transform playerTrans = curPlayer.transform;
		
		float radius = enemySpawnCollider.radius;
		
		float randomAngle = Random.Range(0f,360f) * Mathf.Deg2Rad;
	 	// x and z get separate random factors from 0 to the radius, yet cos²·r1² + sin²·r2² never
	 	// exceeds radius², so points stay within the circle while filling its inside.
	 	float xPosition = (Mathf.Cos(randomAngle) * Random.Range(0,radius));
	 	xPosition = xPosition + playerTrans.position.x;
	 	float zPosition = (Mathf.Sin(randomAngle) * Random.Range(0,radius)); 
	 	zPosition = zPosition + playerTrans.position.z; 
		
		float yPosition = Terrain.activeTerrain.SampleHeight(new Vector3(xPosition,0,zPosition))-10;
		
		RaycastHit hit;
		float distance = 100;
		Ray ray = new Ray(new Vector3(xPosition,yPosition+50,zPosition), -Vector3.up );
		
		if (Physics.Raycast (ray, out hit, distance))
		{
			if(hit.collider.tag == "Water" || hit.collider.tag == "FaunaBlocker")
			{
				xPosition = playerTrans.position.x;
				zPosition = playerTrans.position.z;
				yPosition = -50;
			}
		}
		grassObj.transform.position = new Vector3(xPosition,yPosition,zPosition);
	}
	
	public Transform GetDenCenter()
	{
		return denCenterTransform;
	}
	
	public HUDText GetFreeDamageText()
	{
		// A damage text counts as free while its UIFollowTarget has no target. Null comes back
		// when all are busy, so callers must check.
		foreach(HUDText hudText in damageTexts)
		{
			if(hudText.GetComponent<UIFollowTarget>().target == null)
			{
				return hudText;
			}
		}
		
		return null;
	}
	
	
	
	
	//Settings Panel
	void ShowSettingsPanel()
	{
		// Redraws the volume slots on every opening so they match volumeLevel.
		DeactivateAllPanels();
		NGUITools.SetActive(settingsPanel,true);
		HandleVolumeSprites();
		AudioSource.PlayClipAtPoint(uiClickSound,Vector3.zero);	
	}
	void HandleVolumeSprites()
	{
		// Slots below volumeLevel show filled: level 4 fills slots 0 to 3.
		for(int i = 0; i < volumeSprites.Length; ++i)
		{
			if(i < volumeLevel)
			{
				volumeSprites[i].spriteName = "Slot2Filled";
			}
			else
			{
				volumeSprites[i].spriteName = "Slot 2";
			}
		}
	}
	void VolumeUp()
	{
		// Volume steps run from 0 to the slot count, and the listener gets a tenth per step, so
		// level 7 gives 0.7.
		if(volumeLevel < volumeSprites.Length)
		{
			volumeLevel++;
			HandleVolumeSprites();
			AudioListener.volume = (float)volumeLevel/10;
			AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
		}
		
	}
	void VolumeDown()
	{
		if(volumeLevel > 0)
		{
			volumeLevel--;
			HandleVolumeSprites();
			AudioListener.volume = (float)volumeLevel/10;
			AudioSource.PlayClipAtPoint(volumeDownSoundClip,Vector3.zero);
		}
	}
	
	void TurnShadowsOn()
	{
		// Shadow and blood toggles apply at once and save their flag for Start to read next
		// session.
		gameDirLight.shadows = LightShadows.Soft;
		PlayerPrefs.SetInt("ActivateShadows", 1);
		AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
	}
	void TurnShadowsOff()
	{
		gameDirLight.shadows = LightShadows.None;
		PlayerPrefs.SetInt("ActivateShadows", 0);
		AudioSource.PlayClipAtPoint(volumeDownSoundClip,Vector3.zero);
	}
	
	void TurnBloodOn()
	{
		isBloodOn = true;
		PlayerPrefs.SetInt("ActivateBlood", 1);
		AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
	}
	void TurnBloodOff()
	{
		isBloodOn = false;
		PlayerPrefs.SetInt("ActivateBlood", 0);
		AudioSource.PlayClipAtPoint(volumeDownSoundClip,Vector3.zero);
	}
	
	public bool IsBloodOn()
	{
		return isBloodOn;
	}
	
	public void SetFamilyFollow()
	{
		// Unlike the pack actions, the two foals are checked separately here, so the second foal
		// follows even without the first.
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		if(haveBond)
		{
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.FollowPlayer();
				}
			}
			if(hasPup1)
			{
				pup1Animal.GetComponent<MateBehaviorController>().FollowPlayer();
			}
			if(hasPup2)
			{
				pup2Animal.GetComponent<MateBehaviorController>().FollowPlayer();
			}
		}
	}
	public void SetFamilyHome()
	{
		// Same checks as SetFamilyFollow, sending each family member home instead.
		bool haveBond = false;
		foreach(bool b in mateIsBonded)
		{
			if(b)
			{
				haveBond = true;
			}
		}
		if(haveBond)
		{
			foreach(GameObject g in mateAnimals)
			{
				MateBehaviorController mbc = g.GetComponent<MateBehaviorController>();
				if(mbc.isBonded)
				{
					mbc.ReturnHome();
				}
			}
			if(hasPup1)
			{
				pup1Animal.GetComponent<MateBehaviorController>().ReturnHome();
			}
			if(hasPup2)
			{
				pup2Animal.GetComponent<MateBehaviorController>().ReturnHome();
			}
		}
	}
	
	
	void StartInstructions()
	{
		// Opens the first panel only; NextInstruction hides all but the current one as it
		// advances.
		instructionMode = true;
		instructionIndex = 0;	
		NGUITools.SetActive(instructionsPanels[instructionIndex],true);
	}
	void NextInstruction()
	{
		// Past the last panel, the next press ends the tutorial.
		if(instructionIndex < instructionsPanels.Length-1)
		{
			instructionIndex++;
			for(int i = 0; i < instructionsPanels.Length; ++i)
			{
				if(i == instructionIndex)
				{
					NGUITools.SetActive(instructionsPanels[i],true);
				}
				else
				{
					NGUITools.SetActive(instructionsPanels[i],false);
				}
			}
		}
		else
		{
			EndInstructions();
		}
	}
	void EndInstructions()
	{
		NGUITools.SetActive(instructionsPanels[instructionIndex],false);
		instructionMode = false;
		instructionIndex = 0;
	}
	
	void SetQualityLow()
	{
		// Low sets fog and far clip but leaves the grass radius unchanged; it picks quality level
		// 0.
		RenderSettings.fogEndDistance = 70;
		Camera.main.farClipPlane = 80;
		
		string[] names = QualitySettings.names;
		
		if (names.Length > 0)
		{     
			QualitySettings.SetQualityLevel(0, false);
		}
		PlayerPrefs.SetInt("GameQuality", -1);
		if(spawningComplete)
		{
			AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
		}
	}
	void SetQualityMedium()
	{
		RenderSettings.fogEndDistance = 70;
		Camera.main.farClipPlane = 70;
		// Medium uses the middle quality level: with six names, index 3.
		enemySpawnCollider.radius = 90;
		
		string[] names = QualitySettings.names;
		
		if (names.Length > 0)
		{     
			QualitySettings.SetQualityLevel(names.Length/2, false);
		}
		PlayerPrefs.SetInt("GameQuality", 0);
		if(spawningComplete)
		{
			AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
		}
	}
	void SetQualityHigh()
	{
		RenderSettings.fogEndDistance = 190;
		Camera.main.farClipPlane = 200;
		// High uses the second-highest quality level: with six names, index 4.
		enemySpawnCollider.radius = 180;
		
		string[] names = QualitySettings.names;
		
		if (names.Length > 0)
		{     
			QualitySettings.SetQualityLevel(names.Length-2, false);
		}
		PlayerPrefs.SetInt("GameQuality", 1);
		if(spawningComplete)
		{
			AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
		}
	}
	
	
	void SetDualJoysticks()
	{
		// Saves ControlSettings so Start restores the layout; the first call, from Start, plays no
		// sound.
		dualJoysticks[0].SetActive(true);
		dualJoysticks[1].SetActive(true);
		singleJoystick.SetActive(false);
		curPlayer.SetDualJoysticks(true);
		PlayerPrefs.SetInt("ControlSettings", 1);
		if(!initSet)
		AudioSource.PlayClipAtPoint(volumeDownSoundClip,Vector3.zero);
		else
		initSet = false;
	}
	void SetSingleJoysticks()
	{
		dualJoysticks[0].SetActive(false);
		dualJoysticks[1].SetActive(false);
		singleJoystick.SetActive(true);
		curPlayer.SetDualJoysticks(false);
		PlayerPrefs.SetInt("ControlSettings", 0);
		if(!initSet)
		AudioSource.PlayClipAtPoint(volumeUpSoundClip,Vector3.zero);
		else
		initSet = false;
	}
	
	public Transform[] GetTrack()
	{
		return riverPathPoints;
	}
	
	
	void ShowLockedAttack2()
	{
		// Replays the locked-attack hint from the start each time it is pressed.
		lockedAttack2Panel.Play(true);
		lockedAttack2Panel.Reset();
	}
	void ShowLockedAttack3()
	{
		lockedAttack3Panel.Play(true);
		lockedAttack3Panel.Reset();
	}
	void UnlockAttack2()
	{
		// Hiding the lock button is all that unlocking does here; ResetData shows it again.
		NGUITools.SetActive(lockedAttack2Button, false);
	}
	void UnlockAttack3()
	{
		NGUITools.SetActive(lockedAttack3Button, false);
	}
	
	
	void VisitFacebook()
	{
		Application.OpenURL("http://www.facebook.com/garsaria");
	}
	void VisitTwitter()
	{
		Application.OpenURL("http://www.twitter.com/garsaria");
	}
	
	void MoreGames()
	{
		Application.OpenURL("market://search?q=Gluten Free Games");
	}
	void RateThisGame()
	{
		myUnirateHandler.UniRateUserWantToRate();
	}
	void VisitGame1()
	{
		Application.OpenURL("market://details?q=pname:com.garsaria.eaglesimulator");
	}
	void VisitGame2()
	{
		Application.OpenURL("market://details?q=pname:com.garsaria.cheetahsimulator");
	}
}
