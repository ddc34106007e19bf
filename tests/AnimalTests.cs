/*
 * Each test starts a run with Play.Start, given a seed and sometimes saved preferences, then
 * places or turns the player. It feeds Play.Run lines of input such as press, click, hold and
 * wait, and checks the text dump that show returns for labels, sprites, positions, health and
 * clips. Play.Last picks out the final dump when a script shows more than once, so a check can
 * tell an earlier state from the last one.
 */
using UnityEngine;
using Xunit;

/// <summary>The jobs with the world's animals and objects. Seed 9 puts a boar at the north spawn point,
/// pigs in the barn, rabbits at the south-east spawn point and a tortoise in the river.</summary>
public class AnimalTests {
	[Fact]
	public void BiteHurtsTheAnimalInTheMouthAndFillsTheStackFromLevelTen(){
		// The saved text is the preferences file's key=value form, so the run starts with curLevel
		// at 10.
		Play.Start("wait 1", Play.Saved("curLevel=10\n"), 9);
		Play.Face(Play.Animal("Boar"));
		string screen = Play.Run("press H\nwait 0.1\nshow");
		Assert.Contains("Boar(Clone) [Enemy] (0.9, 0.0, 26.3) health 94%", screen);
		Assert.Contains("targetNameLabel: Boar", screen);
		Assert.Contains("targetPicSprite: boarTarget", screen);
		Assert.Contains("damageTexts[0]: -7", screen);
		Assert.Contains("biteStackSprite: biteStack fill 0.10", screen);
		Assert.Contains("attack2CooldownSprite: cooldown fill 0.75", screen);
		Assert.Contains("energySlider: 0.99", screen);
		// By 3.6 s after the bite the stack shown has gone back to empty.
		Assert.Contains("biteStackSprite: biteStack fill 0.00", Play.Run("wait 3.5\nshow"));
	}

	[Fact]
	public void KickHurtsAnAnimalAndKicksACritterAway(){
		Play.Start("wait 1", null, 9);
		Play.Face(Play.Animal("Boar"));
		string screen = Play.Run("press J\nwait 0.2\nshow");
		// The boar stands at z 26.3 before any hit (see the spawn test), so the kick has moved it
		// 3 units along z.
		Assert.Contains("Boar(Clone) [Enemy] (0.9, 0.0, 29.3) health 90%", screen);
		Assert.Contains("clip attack2", screen);
		Assert.Contains("attackSoundClip", screen);
		GameObject rabbit = Play.Animal("Rabbit");
		Play.Face(rabbit);
		screen = Play.Run("press J\nwait 0.2\nshow");
		// The physics stub moves a body by its velocity each step and pulls it back to the terrain
		// under gravity, so being above 1 shows that the kick gave the rabbit an upward velocity;
		// two seconds later it has also travelled more than 5 units along z.
		Assert.True(rabbit.transform.position.y > 1f);
		Assert.Contains("experienceLabel: 100/1,000", screen);
		Assert.Contains("experienceGainLabel: +100 EXP", screen);
		Vector3 kicked = rabbit.transform.position;
		Play.Run("wait 2");
		Assert.True(rabbit.transform.position.z > kicked.z + 5f);
	}

	[Fact]
	public void RoarStunsWhatIsInRangeTurnsTheAggressiveAndScaresTheEvasive(){
		Play.Start("wait 1", null, 9);
		Play.PlaceAt(-4, 25);
		GameObject boar = Play.Animal("Boar");
		GameObject pig = Play.Animal("Pig");
		Vector3 pigAt = pig.transform.position;
		string screen = Play.Run("press K\nwait 0.1\nshow");
		Vector3 boarAt = boar.transform.position;
		screen += Play.Run("wait 1.4\npress K\nshow");
		Assert.Contains("clip roar", screen);
		Assert.Contains("roarCooldownSprite: cooldown fill 0.2", screen);
		// The second K comes 1.5 s after the first, and the last dump has no roar sound, so the
		// roar is still cooling down; the boar has not moved over that second and a half.
		Assert.DoesNotContain("roarSoundClip", Play.Last(screen));
		Assert.Equal(boarAt, boar.transform.position);
		Assert.True(Vector3.Distance(pig.transform.position, Play.Player.transform.position) > Vector3.Distance(pigAt, Play.Player.transform.position) + 5f);
		Play.Run("wait 1");
		// After another second the boar has closed to within 2.6 units of the player.
		Assert.True(Vector3.Distance(boar.transform.position, Play.Player.transform.position) < 2.6f);
	}

	[Fact]
	public void Attack3DoesTripleDamageWithAnEightSecondCooldown(){
		Play.Start("wait 1", null, 9);
		Play.Face(Play.Animal("Boar"));
		string screen = Play.Run("click Attack3\nwait 0.1\nshow\nwait 2\nclick Attack3\nwait 0.1\nshow");
		Assert.Contains("health 85%", screen);
		Assert.Contains("attack3SoundClip", screen);
		Assert.DoesNotContain("attack3SoundClip", Play.Last(screen));
		// Contains matches a prefix, so "0.7" accepts 0.72 or 0.73: 2.2 s into an 8 s cooldown
		// leaves 5.8 / 8 = 0.725. The click 6 s later, 8.2 s after the first, plays the sound
		// again.
		Assert.Contains("attack3CooldownSprite: cooldown fill 0.7", Play.Last(screen));
		Assert.Contains("attack3SoundClip", Play.Run("wait 6\nclick Attack3\nshow"));
	}

	[Fact]
	public void EatingEggCropGrassAndABodyGivesTheirRewards(){
		string screen = Play.Start("hold W 1\nshow\nhold S 1\nshow", null, 9);
		Assert.Contains("eatButton: Eat", screen);
		Assert.DoesNotContain("eatButton", Play.Last(screen));
		screen = Play.Run("hold W 1\nclick StartEating\nwait 1\nshow\nwait 1.1\nshow");
		Assert.Contains("eatSlider: 0.5", screen);
		// Experience goes from 0 to 150 for the egg; the crop then adds 100 (250) and the grass 50
		// (300).
		Assert.Contains("experienceLabel: 150/1,000", Play.Last(screen));
		Assert.DoesNotContain("egg [Egg]", Play.Last(screen));
		Assert.Contains("treatCountLabels[0]: 1x", Play.Run("click EnteredDen\nwait 0.1\nshow"));
		Play.PlaceAt(3, 3);
		screen = Play.Run("click StartEating\nwait 2.1\nshow");
		Assert.Contains("experienceLabel: 250/1,000", screen);
		Assert.DoesNotContain("crop [Crop]", screen);
		GameObject grass = Host.objects.Find(go => go.tag == "Grass");
		Vector3 grassAt = grass.transform.position;
		Play.Face(grass);
		Assert.Contains("experienceLabel: 300/1,000", Play.Run("click StartEating\nwait 2.1\nshow"));
		Assert.NotEqual(grassAt, grass.transform.position);
		// Both pigs of the barn die of one attack3 (100 EXP each); the body in front is eaten.
		Play.PlaceAt(-9.7f, 26.4f);
		screen = Play.Run("click Attack3\nwait 0.2\nshow\nclick StartEating\nwait 2.1\nshow");
		Assert.Contains("Pig(Clone) [Enemy] (-9.7, 0.0, 29.4) dead", screen);
		// The two pigs add 100 each (500), so the body eaten afterwards gives the remaining 150 to
		// reach 650.
		Assert.Contains("experienceLabel: 650/1,000", Play.Last(screen));
		Assert.DoesNotContain("(-9.7, 0.0, 29.4)", Play.Last(screen));
	}

	[Fact]
	public void BitingAFishHoldsItInTheMouthThenLetsItGo(){
		Play.Start("wait 1", null, 1);
		GameObject fish = Play.Animal("Fish");
		Play.Face(fish);
		string screen = Play.Run("press H\nwait 0.1\nshow");
		Assert.Equal("mouthTreatPosition", fish.transform.parent.name);
		Assert.Contains("experienceGainLabel: +150 EXP", screen);
		Assert.Contains("chewSoundClip", screen);
		Play.Run("wait 1");
		// One second after the bite the fish is no longer parented to the mouth, yet it is still
		// listed in the world.
		Assert.Null(fish.transform.parent);
		Assert.Contains("Fish(Clone) [Fish]", Play.Run("show"));
	}

	[Fact]
	public void DeepWaterSwitchesToSwimming(){
		Play.Start();
		Play.PlaceAt(17, 0, 90);
		string screen = Play.Run("wait 0.1\nshow");
		Assert.Contains("clip swim alive True swimming True", screen);
		Assert.Contains("splashSoundClip", screen);
		// With gravity off the physics stub no longer clamps the body to the terrain height; back
		// on land at the origin, gravity comes back on.
		Assert.False(Play.Player.GetComponent<Rigidbody>().useGravity);
		Play.PlaceAt(0, 0);
		Assert.Contains("swimming False", Play.Run("wait 0.1\nshow"));
		Assert.True(Play.Player.GetComponent<Rigidbody>().useGravity);
	}

	[Fact]
	public void AnAggressiveAnimalHurtsThePlayerWhoDiesAndComesBack(){
		Play.Start("wait 1", null, 9);
		Play.Face(Play.Animal("Boar"));
		string screen = Play.Run("press H\nwait 0.2\nshow");
		Assert.Contains("healthSlider: 0.98", screen);
		Assert.Contains("myHudText: -2", screen);
		Assert.Contains("damageSpriteTween: ", screen);
		Play.PlaceAt(-20, -18);
		// The player dies at this spot within 4.2 s; half a second later the last dump shows a
		// respawn at the origin with full health.
		screen = Play.Run("wait 4.2\nshow\nwait 0.5\nshow");
		Assert.Contains("clip death alive False", screen);
		Assert.Contains("deathSoundClip", screen);
		Assert.Contains("flashSpriteTween: ", screen);
		Assert.Contains("player: (0.0, 0.0, 0.0) heading 0 clip idle", Play.Last(screen));
		Assert.Contains("healthSlider: 1.00", Play.Last(screen));
		Assert.Contains("alive True", Play.Last(screen));
	}

	[Fact]
	public void AChestFoundIsSavedAndItsFactOpens(){
		string prefs = Play.NewPrefs();
		Play.Start("", prefs);
		Play.PlaceAt(-8, -7);
		string screen = Play.Run("wait 0.1\nshow\nclick OpenChest0\nshow");
		Assert.Contains("announcementLabel: You found a chest!", screen);
		Assert.DoesNotContain("chest1(Clone)", screen);
		Assert.Contains("animalFactPanelTitle: Fact #1", Play.Last(screen));
		// The second start reads the same preferences file, which the PlayerPrefs stub rewrites on
		// every SetInt, so the chest found earlier stays gone and counts toward the bones found.
		screen = Play.Start("wait 1\nclick ToggleHUDPanel\nclick OpenChest1\nshow", prefs);
		Assert.DoesNotContain("chest1(Clone)", screen);
		Assert.Contains("chest2(Clone)", screen);
		Assert.Contains("treasureChestSprites[0]: chest", screen);
		Assert.Contains("stats_bonesFoundLabel: 1/8", screen);
		Assert.DoesNotContain("animalFactPanel", screen);
		Assert.DoesNotContain("animalFactLabel", Play.Run("click OpenChest0\nclick CloseFactPanel\nshow"));
	}

	[Fact]
	public void SpawnPointsTakeAnimalsFromThePoolsAndGiveThemBack(){
		string screen = Play.Start("wait 1\nshow", null, 9);
		Assert.Contains("Boar(Clone) [Enemy] (0.9, 0.0, 26.3)", screen);
		Assert.Contains("Pig(Clone) [Enemy]", screen);
		Assert.Contains("Tortoise(Clone) [Enemy]", screen);
		Assert.Contains("Fish(Clone) [Fish]", screen);
		GameObject boar = Play.Animal("Boar");
		GameObject grass = Host.objects.Find(go => go.tag == "Grass" && go.transform.position.z > -5f);
		Play.PlaceAt(0, -100);
		Play.Run("wait 0.1");
		Assert.False(boar.activeSelf);
		Assert.Null(Play.Animal("Pig"));
		// The grass chosen has z above -5; with the player at z -100 it ends up 90 units away, to
		// one decimal place.
		Assert.Equal(90f, Vector3.Distance(grass.transform.position, Play.Player.transform.position), 1);
		Play.PlaceAt(0, 0);
		Play.Run("wait 0.1");
		Assert.NotNull(Play.Animal("Pig"));
	}

	[Fact]
	public void TheTargetPanelShowsTheAnimalHitAndHidesTenSecondsLater(){
		Play.Start("wait 1", null, 1);
		Play.Face(Play.Animal("Deer"));
		string screen = Play.Run("press H\nwait 0.1\nshow");
		Assert.Contains("targetNameLabel: Deer", screen);
		Assert.Contains("targetPicSprite: deerTarget", screen);
		Assert.Contains("targetHealthSlider: 0.87", screen);
		// The panel is still shown 9.6 s after the bite and gone by 10.1 s.
		Assert.Contains("targetNameLabel", Play.Run("wait 9.5\nshow"));
		Assert.DoesNotContain("targetNameLabel", Play.Run("wait 0.5\nshow"));
	}
}
