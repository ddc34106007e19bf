// The start's scene, built in code as Unity would load it from the scene file: every serialized
// field of SimManager and PlayerController is set the way the Inspector would, each object named
// after its field ("name[i]" for array items), the GUI widgets under the panels that show and hide
// them. README has a map of the world.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Creates the objects, components and field values that the game scripts expect, as a loaded scene
/// would supply them, and holds the button and lock tables that Commands checks. Build relies on
/// Host.Reset having just emptied the world, because Find and the widget passes scan Host.objects
/// by name. Named fields are assigned by reflection through Set. Fill then gives each serialized
/// field that is still null a placeholder named after it; GameObjects, Transforms and
/// non-UnityEngine components go under the GUI root. The layout, caption, lock, hidden and fade
/// passes look those placeholders up by name, so they must run after Fill. The static constructor
/// adds the numbered colour and horse buttons to both tables.
/// </summary>
public static class Scene {
	/// <summary>
	/// Covers instance fields of any access. Static fields are never matched.
	/// </summary>
	private const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// Root of every widget. Show treats whatever sits beneath it as on screen.
	/// </summary>
	private static Transform gui;
	/// <summary>
	/// Kept inactive, so the prefabs made under it stay out of the live world.
	/// </summary>
	private static Transform prefabs;

	// Which GUI objects sit under which panel: a panel, then the names (or name beginnings) of its children.
	private static readonly string[] layout = {
		"healthPanel: healthSlider", "energyPanel: energySlider", "eatButton: eatSlider",
		"targetPanel: targetPicSprite targetNameLabel targetHealthSlider",
		"outsideActions: attackCooldownSprite attack2CooldownSprite attack3CooldownSprite roarCooldownSprite drinkCooldownSprite lockedAttack outsideActionButtonsPanel",
		"denActions: family treatCountLabels treatCooldownSprite",
		"hudPanel: statsPanel mapPanel infoPanel denPanel settingsPanel altAnimalColorsPanel",
		"statsPanel: stats_ treasureChestSprites mate pup",
		"mapPanel: map_ denMapIcon",
		"infoPanel: info_survivalPanel info_dinoInfoPanel info_controlsPanel",
		"info_dinoInfoPanel: info_",
		"settingsPanel: volumeSprites",
		"altAnimalColorsPanel: colorUnlockables maneColorUnlockables animalSelectLocks animalPreviewSprites highlightTransform",
		"animalFactPanel: animalFactLabel animalFactPanelTitle",
	};
	// The widget that holds the button sending a method, for buttons that the game hides: a hidden one cannot be pressed.
	public static readonly Dictionary<string, string> buttons = new Dictionary<string, string>{
		{"StartEating", "eatButton"}, {"StopEating", "eatButton"}, {"Drink", "drinkButton"}, {"MakeBond", "bondButton"},
		{"BreedPup1", "pup1AvailablePanel"}, {"BreedPup2", "pup2AvailablePanel"}, {"ResetData", "resetPromptPanel"}, {"CancelReset", "resetPromptPanel"},
	};
	// The lock drawn over a button: while it shows, it catches the press.
	public static readonly Dictionary<string, string> locks = new Dictionary<string, string>{
		{"BreedPup1", "pup1LockedPanel"}, {"BreedPup2", "pup2LockedPanel"}, {"Attack", "lockedAttack2Button"},
	};
	// The numbered buttons of the colours panel: method, count, widget, lock ("#" is the index).
	private static readonly string[] numberedButtons = {
		"SetColor 8 colorUnlockables[#].itemLabel colorUnlockables[#].lockPanel",
		"SetManeColor 4 maneColorUnlockables[#].itemLabel maneColorUnlockables[#].lockPanel",
		"SelectHorse 6 animalPreviewSprites[#] animalSelectLocks[#]",
	};
	/// <summary>
	/// Each name is deactivated at the end of Build. Every name has to match an object Build has
	/// made, because Find returns null for an unknown name.
	/// </summary>
	private static readonly string hidden = "hudPanel statsPanel mapPanel infoPanel denPanel settingsPanel altAnimalColorsPanel resetPromptPanel "
		+ "info_survivalPanel info_dinoInfoPanel info_controlsPanel targetPanel drinkButton bondButton denActions eatButton animalFactPanel "
		+ "instructionsPanels[0] instructionsPanels[1] instructionsPanels[2] animalSelectLocks[0]";
	// What the screen shows on a button or panel that has no widget of its own.
	private static readonly string[] captions = {
		"drinkButton=Drink", "bondButton=Bond", "eatButton=Eat", "resetPromptPanel=Reset all progress?", "denPanel=Family",
		"instructionsPanels[0]=Walk with W/S, turn with A/D", "instructionsPanels[1]=Bite H, kick J, roar K, run L",
		"instructionsPanels[2]=Eat, drink and find your family", "info_survivalPanel=Keep hunger and thirst up",
		"info_controlsPanel=W/S walk, A/D turn, H bite, J kick, K roar, L run", "pup1AvailablePanel=Breed",
		"pup2AvailablePanel=Breed", "lockedAttack2Panel=Unlocks at level 10", "lockedAttack3Panel=Unlocks at level 10",
	};
	/// <summary>
	/// Array lengths that Fill uses, looked up by field name. Any array field not listed here gets
	/// 3 items.
	/// </summary>
	private static readonly Dictionary<string, int> lengths = new Dictionary<string, int>{
		{"volumeSprites", 10}, {"treasureChestSprites", 8}, {"animalSelectLocks", 6}, {"animalPreviewSprites", 6},
		{"horseMaterials", 6}, {"horseManeMaterials", 6}, {"altAnimalColors", 8}, {"altAnimalManeColors", 4},
		{"attack2SoundClips", 2},
	};

	/// <summary>
	/// For example, the row "SetColor 8 ..." maps SetColor1 through SetColor8 to
	/// colorUnlockables[0].itemLabel through colorUnlockables[7].itemLabel, and likewise for the
	/// lock panels. Method numbers start at 1 while object indices start at 0.
	/// </summary>
	static Scene(){
		foreach(string row in numberedButtons){
			string[] words = row.Split(' ');
			// The count is parsed again on each pass. It is the same value every time.
			for(int i = 0; i < int.Parse(words[1]); ++i){
				buttons[words[0] + (i + 1)] = words[2].Replace("#", i.ToString());
				locks[words[0] + (i + 1)] = words[3].Replace("#", i.ToString());
			}
		}
	}

	public static SimManager Build(){
		// The GUI root is a plain object with no components, made before Fill and Create place
		// anything under it.
		SimManager sim = new GameObject("SimManager").AddComponent<SimManager>();
		gui = new GameObject("allGUIObjects").transform;
		prefabs = Make("prefabs", null, 0, 0).transform;
		// Deactivated before any prefab is created beneath it.
		prefabs.gameObject.SetActive(false);
		// The terrain sits 10 below the ground, as SimManager's grass placing expects.
		GameObject terrain = Make("Terrain", null, 0, 0, -10f);
		terrain.AddComponent<Terrain>().flatHeight = 10f;
		terrain.AddComponent<Collider>();

		// The player and the camera.
		GameObject playerGo = Make("Player", null, 0, 0);
		playerGo.tag = "Player";
		// Freezing rotation keeps the physics from tipping the player over.
		playerGo.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		// Wide enough that the ground ray starts inside it, as it does in the horse's capsule.
		playerGo.AddComponent<CapsuleCollider>().radius = 1.2f;
		playerGo.AddComponent<AudioSource>();
		playerGo.AddComponent<ConstantForce>();
		PlayerController player = playerGo.AddComponent<PlayerController>();
		sim.curPlayer = player;
		GameObject body = Make("body", playerGo.transform, 0, 0);
		Set(player, "animationBody", body.AddComponent<Animation>());
		Set(player, "upperBodyTransform", Make("upperBody", body.transform, 0, 0).transform);
		// Make takes x and z before y, so this places the ray origin 1 unit up at the player's
		// centre.
		Set(player, "rayPosition", Make("rayPosition", playerGo.transform, 0, 0, 1).transform);
		player.camTarget = Make("camTarget", playerGo.transform, 0, 0, 1.5f).transform;
		// Sits 1.5 ahead of the player and 1 up, following Make's x, z, y order.
		Set(player, "mouthTreatPosition", Make("mouthTreatPosition", playerGo.transform, 0, 1.5f, 1).transform);
		// PlayerTrigger returns every attack trigger disabled.
		Set(player, "mouthCollider", PlayerTrigger<CapsuleCollider>(playerGo, "mouthCollider", 1.5f, 1f, PlayerTriggerScript.TriggerType.Mouth));
		Set(player, "swipeCollider", PlayerTrigger<SphereCollider>(playerGo, "swipeCollider", 1.5f, 1.2f, PlayerTriggerScript.TriggerType.Swipe));
		Set(player, "roarCollider", PlayerTrigger<SphereCollider>(playerGo, "roarCollider", 0f, 8f, PlayerTriggerScript.TriggerType.Roar));
		Set(player, "attack3Collider", PlayerTrigger<SphereCollider>(playerGo, "attack3Collider", 0f, 3f, PlayerTriggerScript.TriggerType.Attack3));
		SphereCollider eatCollider = PlayerTrigger<SphereCollider>(playerGo, "eatCollider", 1.5f, 1.2f, PlayerTriggerScript.TriggerType.Eat);
		// Only the eat trigger is switched on at the start.
		eatCollider.enabled = true;
		Set(player, "eatCollider", eatCollider);
		// A 90-unit trigger tagged SpawnArea. As a child of the player, it moves with the player.
		SphereCollider activeArea = Trigger(Make("enemySpawnCollider", playerGo.transform, 0, 0), "SpawnArea", 90f);
		Set(sim, "enemySpawnCollider", activeArea);
		// The camera starts 6 units behind the origin and 3 units up.
		GameObject cam = Make("MainCamera", null, 0, -6, 3);
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.fieldOfView = 50f;
		MobileSimpleRpgCamera rpgCamera = cam.AddComponent<MobileSimpleRpgCamera>();
		rpgCamera.target = playerGo.transform;
		// SmoothFollow is present but disabled, leaving the camera to MobileSimpleRpgCamera.
		cam.AddComponent<SmoothFollow>().enabled = false;
		Set(player, "myCamController", rpgCamera);
		Set(player, "playerCamera", camera);
		Set(player, "camTransform", cam.transform);

		// Places of the world, and the river.
		Set(sim, "playerSpawnPoint", Make("playerSpawnPoint", null, 0, 0).transform);
		Set(sim, "denCenterTransform", Make("denCenterTransform", null, 0, -10).transform);
		// The den trigger sits at the den centre, 10 units south, with radius 3.
		Trigger(Make("den", null, 0, -10), "Den", 3f);
		Trigger(Make("water", null, 16, 0), "Water", 6f);
		// The deep water at x 18 lies inside the 6-unit water zone at x 16. It is tagged Untagged,
		// so only DeepWaterScript's own handlers react to it.
		Trigger(Make("deepWater", null, 18, 0), "Untagged", 3f).gameObject.AddComponent<DeepWaterScript>();
		Trigger(Make("deathDrop", null, -20, -20), "DeathCollider", 2f);
		Trigger(Make("cave", null, 20, -20), "CaveZone", 4f);
		Trigger(Make("crop", null, 3, 5), "Crop", 0.5f).gameObject.AddComponent<CropScript>();
		Trigger(Make("egg", null, 0, 5), "Egg", 0.5f);
		for(int i = 0; i < 10; ++i){
			// All ten grass patches start at the origin.
			Trigger(Make("grass", null, 0, 0), "Grass", 0.5f).gameObject.AddComponent<GrassScript>();
		}
		// The river runs from z -2.5 to 2.5 along x 18, through the deep water.
		sim.riverPathPoints = new Transform[]{ Make("riverPathPoints[0]", null, 18, -2.5f).transform, Make("riverPathPoints[1]", null, 18, 2.5f).transform };
		GameObject fishHolder = Make("fishSpawnPointHolder", null, 0, 0);
		SpawnPoint(fishHolder.transform, "fishSpawnPoint[0]", 18, -1, SpawnPointScript.SpawnType.Fish);
		SpawnPoint(fishHolder.transform, "fishSpawnPoint[1]", 18, 1, SpawnPointScript.SpawnType.Fish);
		// Deactivated only after its two fish spawn points have been made beneath it.
		fishHolder.SetActive(false);
		Set(sim, "fishSpawnPointHolder", fishHolder);
		GameObject spawnHolder = Make("enemySpawnPointHolder", null, 0, 0);
		Set(sim, "enemySpawnPointHolder", spawnHolder);
		// SpawnPoint leaves these three inactive, because they are not fish points.
		Set(sim, "enemySpawnPoints", new Transform[]{
			SpawnPoint(spawnHolder.transform, "enemySpawnPoints[0]", 0, 25, SpawnPointScript.SpawnType.Animals),
			SpawnPoint(spawnHolder.transform, "enemySpawnPoints[1]", 12, -20, SpawnPointScript.SpawnType.Animals),
			SpawnPoint(spawnHolder.transform, "enemySpawnPoints[2]", -12, 25, SpawnPointScript.SpawnType.Barn)});
		Transform[] chestPoints = new Transform[8];
		GameObject[] chests = new GameObject[8];
		for(int i = 0; i < 8; ++i){
			// Chest i spawns at (-10, -7+2i): i 0 gives z -7 and i 7 gives z 7. The prefab names
			// run from chest1 to chest8, while their indices run from 0 to 7.
			chestPoints[i] = Make("fossilSpawnPoints[" + i + "]", null, -10, -7 + 2 * i).transform;
			chests[i] = Make("chest" + (i + 1), prefabs, 0, 0);
			Trigger(chests[i], "Fossil", 1f);
			chests[i].AddComponent<CollectableFossil>().index = i;
		}
		Set(sim, "fossilSpawnPoints", chestPoints);
		Set(sim, "fossilPrefabs", chests);

		// The animals: prefabs under the inactive holder, pooled by SimManager.
		GameObject poolHolder = Make("dinoPoolHolder", null, 0, 0);
		// Holds pooled animals inactive until SimManager takes them out.
		poolHolder.SetActive(false);
		Set(sim, "dinoPoolHolder", poolHolder.transform);
		// Pool's numbers are the pool size, then the minimum and maximum to spawn. For example,
		// Boar pools 4 and spawns 1 to 2.
		Set(sim, "enemyDinosaurList", new SimManager.Dinosaurs[]{
			Pool(Animal("Boar", "Enemy", EnemyBehaviorController.EnemyType.Aggressive, 0, 40, 200), 4, 1, 2),
			Pool(Animal("Rabbit", "Snack", EnemyBehaviorController.EnemyType.Evasive, 1, 5, 100), 4, 1, 3),
			Pool(Animal("Deer", "Enemy", EnemyBehaviorController.EnemyType.Evasive, 2, 15, 150), 3, 1, 2)});
		GameObject fish = Make("Fish", prefabs, 0, 0);
		fish.tag = "Fish";
		fish.AddComponent<SphereCollider>().radius = 0.4f;
		Rigidbody fishBody = fish.AddComponent<Rigidbody>();
		fishBody.isKinematic = true;
		fishBody.useGravity = false;
		fish.AddComponent<FishScript>();
		// The fish gets a behaviour controller but no EnemyAggressiveScript, so Show prints no
		// health for it.
		fish.AddComponent<EnemyBehaviorController>().enemyIndex = 0;
		Set(sim, "snackFishList", new SimManager.Dinosaurs[]{
			Pool(fish, 4, 1, 1),
			Pool(Animal("Tortoise", "Enemy", EnemyBehaviorController.EnemyType.Lethargic, 1, 30, 150), 2, 1, 1)});
		GameObject pig = Animal("Pig", "Enemy", EnemyBehaviorController.EnemyType.Evasive, 0, 5, 100);
		pig.GetComponent<EnemyBehaviorController>().isBarnAnimal = true;
		Set(sim, "barnAnimal", Pool(pig, 3, 1, 2));
		// One entry for each animal name made above. Info derives the picture name, so "Boar"
		// becomes "boarInfo".
		Set(sim, "dinosaurInformationArray", new SimManager.DinoInfo[]{
			Info("Boar", 0.9f, 0.6f, 0.6f, 0.5f), Info("Rabbit", 0f, 0.1f, 0f, 0.8f), Info("Deer", 0.1f, 0.4f, 0.2f, 0.9f),
			Info("Tortoise", 0f, 0.8f, 0.1f, 0.1f), Info("Pig", 0.1f, 0.5f, 0.1f, 0.3f)});

		// The family: three mates in the world, the foal, treat and particle prefabs.
		Set(sim, "mateAnimals", new GameObject[]{ Horse("mateAnimals[0]", null, 0), Horse("mateAnimals[1]", null, 1), Horse("mateAnimals[2]", null, 2) });
		Set(sim, "pup1Prefab", Horse("pup1Prefab", prefabs, 0));
		Set(sim, "pup2Prefab", Horse("pup2Prefab", prefabs, 0));
		GameObject[] treats = new GameObject[3];
		for(int i = 0; i < 3; ++i){
			// Three treat prefabs, treat1 to treat3, each a 0.3 trigger tagged Treat.
			treats[i] = Trigger(Make("treat" + (i + 1), prefabs, 0, 0), "Treat", 0.3f).gameObject;
		}
		Set(sim, "treatPrefabs", treats);
		GameObject breedParticles = Make("breedParticles", prefabs, 0, 0);
		breedParticles.AddComponent<ParticleSystem>();
		Set(sim, "breedParticles", breedParticles);

		// The GUI and settings.
		Set(sim, "allGUIObjects", gui.gameObject);
		Set(sim, "dualJoysticks", new GameObject[]{ Make("dualJoysticks[0]", gui, 0, 0), Make("dualJoysticks[1]", gui, 0, 0) });
		// Reads back the array that was just stored, so each stick is added to the same objects
		// the field holds.
		player.speedJoystick = ((GameObject[])Get(sim, "dualJoysticks"))[0].AddComponent<UIJoystick>();
		player.turnJoystick = ((GameObject[])Get(sim, "dualJoysticks"))[1].AddComponent<UIJoystick>();
		GameObject singleJoystick = Make("singleJoystick", gui, 0, 0);
		player.fullJoystick = singleJoystick.AddComponent<UIJoystick>();
		Set(sim, "singleJoystick", singleJoystick);
		// Gives each stick a sprite so that Show lists it.
		foreach(UIJoystick joystick in new UIJoystick[]{ player.speedJoystick, player.turnJoystick, player.fullJoystick }){
			joystick.gameObject.AddComponent<UISprite>().spriteName = "joystick";
		}
		// The level that unlocks each colour, in item order. The first two are open from level 1.
		Set(sim, "colorUnlockables", Unlockables("colorUnlockables", new int[]{1, 1, 5, 10, 15, 20, 30, 40}));
		Set(sim, "maneColorUnlockables", Unlockables("maneColorUnlockables", new int[]{1, 5, 10, 20}));
		GameObject factPanel = Make("animalFactPanel", gui, 0, 0);
		Set(sim, "animalFactPanel", factPanel);
		Set(sim, "animalFactPanelTweenScale", factPanel.AddComponent<TweenScale>());
		Set(sim, "daytime_AmbientLightColor", new Color(1f, 1f, 0.9f));
		Set(sim, "daytime_fogColor", new Color(0.8f, 0.9f, 1f));
		Set(sim, "daytime_BackgroundColor", new Color(0.5f, 0.7f, 1f));
		Set(sim, "nighttime_AmbientLightColor", new Color(0.2f, 0.2f, 0.4f));
		Set(sim, "nighttime_fogColor", new Color(0.1f, 0.1f, 0.2f));
		Set(sim, "nighttime_BackgroundColor", new Color(0f, 0f, 0.1f));
		// These are set before Fill runs, so Fill leaves them alone.
		Set(player, "idleClipNames", new string[]{"idle1", "idle2"});
		Set(player, "attackClipNames", new string[]{"bite1", "bite2"});
		Set(player, "runAtackClipNames", new string[]{"runBite1", "runBite2"});
		Set(player, "runClipSpeed", 1.5f);
		// Runs after every explicit Set, so only fields that are still null receive named
		// placeholders.
		Fill(player);
		Fill(sim);

		// How the widgets look and where they sit.
		foreach(string line in layout){
			string[] names = line.Split(':');
			// The panel has to exist already, either from Fill or made above.
			Transform panel = Find(names[0]).transform;
			foreach(string child in names[1].Trim().Split(' ')){
				// Loops backwards because moving a child out of the GUI root shifts the indices
				// after it. Only objects still directly under the root can match. For example,
				// after the infoPanel row has moved the three info_ panels, "info_dinoInfoPanel:
				// info_" picks up only the remaining info_ objects. It also skips the panel
				// itself.
				for(int i = gui.childCount - 1; i >= 0; --i){
					if(gui.GetChild(i).name.StartsWith(child) && gui.GetChild(i) != panel){
						gui.GetChild(i).parent = panel;
					}
				}
			}
		}
		foreach(string caption in captions){
			// The text after '=' becomes a new label on the named object.
			Find(caption.Split('=')[0]).AddComponent<UILabel>().text = caption.Split('=')[1];
		}
		foreach(GameObject go in Host.objects){
			// Any object whose name contains "lock" in any case, and has no label or sprite, gets
			// a lock sprite.
			if(go.name.ToLower().Contains("lock") && go.GetComponent<UILabel>() == null && go.GetComponent<UISprite>() == null){
				go.AddComponent<UISprite>().spriteName = "lock";
			}
		}
		// Deactivation comes after the captions and lock sprites, so hidden objects already carry
		// their widgets.
		foreach(string name in hidden.Split(' ')){
			Find(name).SetActive(false);
		}
		// The announcement fades from 1 to 0 over 3. Fade reuses an existing TweenAlpha if there
		// is one.
		Fade(Find("announcementLabel"), 1f, 0f, 3f).gameObject.AddComponent<TweenPosition>();
		Fade(Find("experienceGainLabel"), 1f, 0f, 2f).gameObject.AddComponent<TweenPosition>();
		Fade(Find("flashSpriteTween"), 0f, 1f, 0.5f);
		Fade(Find("damageSpriteTween"), 0f, 1f, 0.1f);
		Fade(Find("lockedAttack2Panel"), 1f, 0f, 3f);
		Fade(Find("lockedAttack3Panel"), 1f, 0f, 3f);
		// The fact panel scales up to full size over 0.3.
		TweenScale factScale = factPanel.GetComponent<TweenScale>();
		factScale.to = new Vector3(1, 1, 1);
		factScale.duration = 0.3f;
		((UISprite)Get(sim, "runCooldownSprite")).spriteName = "running";
		((UISprite)Get(sim, "runCooldownSprite")).enabled = false;
		((UISprite)Get(sim, "denMapIcon")).spriteName = "hiddenObject";
		((UISprite)Get(player, "biteStackSprite")).spriteName = "biteStack";
		((UISprite)Get(player, "biteStackSprite")).fillAmount = 0f;
		// Chest sprites start disabled, and Show skips a sprite that is disabled.
		foreach(UISprite chestSprite in (UISprite[])Get(sim, "treasureChestSprites")){
			chestSprite.spriteName = "chest";
			chestSprite.enabled = false;
		}
		// Each pair is an object name and the sprite name given to it.
		foreach(string icon in new string[]{"map_PlayerIconTransform=playerIcon", "map_MateIconTransform=mateIcon", "highlightTransform=highlight"}){
			Find(icon.Split('=')[0]).AddComponent<UISprite>().spriteName = icon.Split('=')[1];
		}
		GameObject[] selectLocks = (GameObject[])Get(sim, "animalSelectLocks");
		for(int i = 0; i < selectLocks.Length; ++i){
			// Spaces the locks 10 apart on x so their sprites print distinct positions. Lock 0
			// stays at the origin, so it prints no position.
			selectLocks[i].transform.localPosition = new Vector3(10 * i, 0, 0);
		}
		((HUDText)Get(player, "myHudText")).GetComponent<UIFollowTarget>().target = playerGo.transform;
		((AudioSource)Get(sim, "rainAudio")).clip = new AudioClip("rain");
		((UniRate)Get(sim, "myUnirateHandler")).rateURL = "market://rate-this-game";
		return sim;
	}

	/// <summary>
	/// Returns the first object with exactly this name, or null if there is none.
	/// </summary>
	public static GameObject Find(string name){
		return Host.objects.Find(go => go.name == name);
	}

	private static TweenAlpha Fade(GameObject go, float from, float to, float duration){
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		return tween;
	}

	/// <summary>
	/// Coordinates come as x, then z, with an optional y last. The position is local to the parent,
	/// or world when the parent is null.
	/// </summary>
	private static GameObject Make(string name, Transform parent, float x, float z, float y = 0f){
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Tags the object and adds a sphere trigger of the given radius.
	/// </summary>
	private static SphereCollider Trigger(GameObject go, string tag, float radius){
		go.tag = tag;
		SphereCollider trigger = go.AddComponent<SphereCollider>();
		trigger.radius = radius;
		trigger.isTrigger = true;
		return trigger;
	}

	/// <summary>
	/// The radius is set by reflection because it is declared separately on each collider type. The
	/// child sits 0.5 up and the given distance ahead, and its trigger starts disabled.
	/// </summary>
	private static T PlayerTrigger<T>(GameObject player, string name, float ahead, float radius, PlayerTriggerScript.TriggerType type) where T : Collider {
		GameObject go = Make(name, player.transform, 0, ahead, 0.5f);
		T trigger = go.AddComponent<T>();
		Set(trigger, "radius", radius);
		trigger.isTrigger = true;
		trigger.enabled = false;
		Set(go.AddComponent<PlayerTriggerScript>(), "triggerType", type);
		return trigger;
	}

	/// <summary>
	/// Fish points stay active and spawn one fish within radius 1. All other kinds are deactivated.
	/// </summary>
	private static Transform SpawnPoint(Transform holder, string name, float x, float z, SpawnPointScript.SpawnType type){
		GameObject go = Make(name, holder, x, z);
		Trigger(go, "Untagged", 1f);
		SpawnPointScript script = go.AddComponent<SpawnPointScript>();
		Set(script, "spawnType", type);
		if(type == SpawnPointScript.SpawnType.Fish){
			Set(script, "spawnRadius", 1f);
			Set(script, "fishToSpawn", 1);
		}else{
			go.SetActive(false);
		}
		return go.transform;
	}

	/// <summary>
	/// The prefab is created under the inactive holder. Fill runs after the name, health and
	/// experience are set, so it only adds placeholders for the remaining serialized fields. Any
	/// type other than Aggressive also gets an evasive behaviour, which Bitten calls Spooked on.
	/// </summary>
	private static GameObject Animal(string name, string tag, EnemyBehaviorController.EnemyType type, int index, int health, int experience){
		GameObject go = Make(name, prefabs, 0, 0);
		go.tag = tag;
		go.AddComponent<SphereCollider>().radius = 0.8f;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<Animation>();
		EnemyBehaviorController behavior = go.AddComponent<EnemyBehaviorController>();
		behavior.myEnemyType = type;
		behavior.enemyIndex = index;
		EnemyAggressiveScript aggressive = go.AddComponent<EnemyAggressiveScript>();
		aggressive.enemyName = name;
		Set(aggressive, "baseHealth", health);
		Set(aggressive, "experienceValue", experience);
		Fill(aggressive);
		Fill(go.AddComponent<EnemyIdleBehavior>());
		if(type != EnemyBehaviorController.EnemyType.Aggressive){
			Fill(go.AddComponent<EnemyEvasiveBehavior>());
		}
		return go;
	}

	private static SimManager.Dinosaurs Pool(GameObject prefab, int amountToPool, int minToSpawn, int maxToSpawn){
		return new SimManager.Dinosaurs{ dinoPrefab = prefab, amountToPool = amountToPool, minToSpawn = minToSpawn, maxToSpawn = maxToSpawn };
	}

	private static SimManager.DinoInfo Info(string name, float aggression, float health, float attack, float speed){
		// The picture name is the lowercased name followed by "Info".
		return new SimManager.DinoInfo{ dinoName = name, dinoPicName = name.ToLower() + "Info", aggressionAmount = aggression, healthAmount = health, attackAmount = attack, speedAmount = speed };
	}

	private static GameObject Horse(string name, Transform parent, int mateIndex){
		// A horse gets a 3-unit child trigger tagged Mate, besides its own 0.6 collider.
		GameObject go = Make(name, parent, 0, 0);
		go.AddComponent<SphereCollider>().radius = 0.6f;
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		MateBehaviorController behavior = go.AddComponent<MateBehaviorController>();
		behavior.mateIndex = mateIndex;
		Fill(behavior);
		go.AddComponent<MateAggressiveScript>();
		Fill(go.AddComponent<MateFollowBehavior>());
		Trigger(Make("mateTrigger", go.transform, 0, 0), "Mate", 3f);
		return go;
	}

	private static SimManager.UnlockableItem[] Unlockables(string name, int[] levels){
		SimManager.UnlockableItem[] items = new SimManager.UnlockableItem[levels.Length];
		for(int i = 0; i < levels.Length; ++i){
			// The names follow the pattern "colorUnlockables[0].lockPanel", which is what the
			// numbered button rows refer to.
			string itemName = name + "[" + i + "]";
			// Items are named "Colour 1", "Colour 2" and so on, starting at 1.
			items[i] = new SimManager.UnlockableItem{ name = "Colour " + (i + 1), lockedUntilLevel = levels[i],
				lockPanel = Make(itemName + ".lockPanel", gui, 0, 0), itemLabel = Make(itemName + ".itemLabel", gui, 0, 0).AddComponent<UILabel>() };
		}
		return items;
	}

	/// <summary>Gives each serialized field of a script that is still empty an object named after it.</summary>
	private static void Fill(MonoBehaviour script){
		// Looks only at instance fields on the script's own type, including non-public ones.
		foreach(FieldInfo f in script.GetType().GetFields(AnyField)){
			// Only fields marked SerializeField that are currently null get filled, so value
			// fields such as baseHealth keep their values.
			if(f.IsDefined(typeof(SerializeField)) && f.GetValue(script) == null){
				if(f.FieldType.IsArray){
					int length;
					// For example, volumeSprites becomes 10 items named volumeSprites[0] to
					// volumeSprites[9], and each item is created separately.
					Array array = Array.CreateInstance(f.FieldType.GetElementType(), lengths.TryGetValue(f.Name, out length) ? length : 3);
					for(int i = 0; i < array.Length; ++i){
						array.SetValue(Create(f.FieldType.GetElementType(), f.Name + "[" + i + "]", script), i);
					}
					f.SetValue(script, array);
				}else{
					f.SetValue(script, Create(f.FieldType, f.Name, script));
				}
			}
		}
	}

	private static object Create(Type type, string name, MonoBehaviour owner){
		if(type == typeof(string)){
			// A clip name: "walkClipName" plays "walk".
			return name.Substring(0, name.IndexOf("Clip"));
		}
		if(type == typeof(AudioClip)){
			return new AudioClip(name);
		}
		if(type == typeof(Material)){
			return new Material(name);
		}
		if(type == typeof(Texture)){
			return new Texture(name);
		}
		// GameObjects, Transforms and types outside the UnityEngine namespace are placed under the
		// GUI root. UnityEngine components are placed as children of the script that owns them.
		bool onScreen = type == typeof(GameObject) || type == typeof(Transform) || type.Namespace != "UnityEngine";
		GameObject go = Make(name, onScreen ? gui : owner.transform, 0, 0);
		if(type == typeof(GameObject)){
			return go;
		}
		if(type == typeof(Transform)){
			return go.transform;
		}
		if(type == typeof(SkillButton)){
			// A skill button gets an empty cooldown sprite with fill 0.
			UISprite cooldown = go.AddComponent<UISprite>();
			cooldown.spriteName = "cooldown";
			cooldown.fillAmount = 0f;
		}
		if(type == typeof(HUDText)){
			// Build and the damage text both read this UIFollowTarget from the HUD text.
			go.AddComponent<UIFollowTarget>();
		}
		return go.AddComponent(type);
	}

	private static void Set(object target, string field, object value){
		for(Type t = target.GetType(); t != null; t = t.BaseType){
			// Walks up the base types, one level at a time, so private fields declared on a base
			// class are found too. Throws if no type declares the field.
			FieldInfo f = t.GetField(field, AnyField | BindingFlags.DeclaredOnly);
			if(f != null){
				f.SetValue(target, value);
				return;
			}
		}
		throw new ArgumentException("no field " + field);
	}

	public static object Get(object target, string field){
		// Looks only at the runtime type's own lookup, unlike Set, which walks up the base types.
		return target.GetType().GetField(field, AnyField).GetValue(target);
	}
}
