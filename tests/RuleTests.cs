/*
 * Pins the rules under the features: experience carry-over and level caps, volume limits, quality
 * levels and the energy margin. It also covers how bites and kicks end a fight, where pooled
 * animals go back, and the command reader's refusal to press hidden buttons. Several tests call
 * SimManager and PlayerController methods directly or set private fields with Play.SetField, then
 * read the results from the screen text or fields.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, where a fault would show.</summary>
public class RuleTests {
	[Fact]
	public void ExperienceCarriesOverOneLevelAtATimeUpToTheCaps(){
		Play.Start("", Play.Saved("SeenInstructions=1\nHasMate0=1\nmateCurrentLevel0=50\n"));
		// From level 1 the gain raises only one level: 1,234,567 − 1,000 = 1,233,567 is carried,
		// and level 2 needs 1,500.
		Play.Sim.GainExperience(1234567);
		string screen = Play.Run("click ToggleHUDPanel\nshow");
		Assert.Contains("experienceLabel: 1,233,567/1,500", screen);
		Assert.Contains("stats_levelLabel: 2", screen);
		// Mate 0 is already at level 50 and stays there with full happiness, while mate 1 stays at
		// level 1.
		Assert.Contains("mateHappinessSlider[0]: 1.00", screen);
		Assert.Contains("mate_levelLabel[0]: 50", screen);
		Assert.Contains("mate_levelLabel[1]: 1", screen);
		Play.Start("", Play.Saved("SeenInstructions=1\ncurLevel=100\n"));
		// At level 100, experience is held at 50,500 of 50,500 rather than the 60,000 given.
		Play.Sim.GainExperience(60000);
		Assert.Contains("experienceLabel: 50,500/50,500", Play.Run("show"));
		Play.Start("", Play.Saved("SeenInstructions=1\nHasMate2=1\n"));
		Play.Sim.GainExperience(999);
		Assert.Contains("experienceLabel: 999/1,000", Play.Run("show"));
		// Reaching 1,000 in two steps still raises mate 2 to level 2.
		Play.Sim.GainExperience(1);
		Assert.Contains("mate_levelLabel[2]: 2", Play.Run("click ToggleHUDPanel\nshow"));
	}

	[Fact]
	public void VolumeStaysBetweenNothingAndTheNumberOfSlots(){
		string screen = Play.Start("click VolumeUp\nshow");
		// At full volume, VolumeUp does nothing and plays no sound.
		Assert.DoesNotContain("volumeUpSoundClip", screen);
		Assert.Equal(1f, AudioListener.volume);
		// Twelve steps is more than the ten slots, so the volume stops at 0.
		for(int i = 0; i < 12; ++i){
			Play.Run("click VolumeDown");
		}
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("volumeSprites[0]: Slot 2", Play.Run("click ToggleHUDPanel\nclick ShowSettingsPanel\nshow"));
		// One step up from silence gives 0.1.
		Play.Run("click VolumeUp");
		Assert.Equal(0.1f, AudioListener.volume, 3);
	}

	[Fact]
	public void QualityLevelsSetTheViewTheActiveAreaAndTheSavedChoice(){
		string prefs = Play.NewPrefs();
		Play.Start("click SetQualityLow", prefs);
		Assert.Equal(0, QualitySettings.level);
		// Low quality sets level 0 and a far plane of 80.
		Assert.Equal(80f, Camera.main.farClipPlane);
		Play.Run("click SetQualityMedium");
		Assert.Equal(3, QualitySettings.level);
		Assert.Equal(70f, Camera.main.farClipPlane);
		// Medium sets quality 3, a far plane of 70 and a 90-unit spawn sphere. High doubles the
		// sphere to 180.
		Assert.Equal(90f, ((SphereCollider)Play.Field(Play.Sim, "enemySpawnCollider")).radius);
		Play.Run("click SetQualityHigh");
		Assert.Equal(4, QualitySettings.level);
		Assert.Equal(180f, ((SphereCollider)Play.Field(Play.Sim, "enemySpawnCollider")).radius);
		Play.Run("click SetQualityMedium");
		// The medium choice is saved as 0, which leaves the quality as it is at the next start.
		Play.Start("", prefs);
		// On the restart the far plane is back to 1000.
		Assert.Equal(1000f, Camera.main.farClipPlane);
	}

	[Fact]
	public void EnergyAtOrBelowTheMarginCountsAsEmpty(){
		Play.Start();
		// energyAmount is private, so it is set by reflection. A value of 0.01 counts as empty and
		// plays the out-of-energy sound.
		Play.SetField(Play.Sim, "energyAmount", 0.01f);
		Assert.False(Play.Sim.HasEnergy());
		Assert.Contains("outOfEnergySound", Play.Run("show"));
		Play.SetField(Play.Sim, "energyAmount", 0.011f);
		// Just over the margin, 0.011 counts as having energy.
		Assert.True(Play.Sim.HasEnergy());
	}

	[Fact]
	public void ABiteThatKillsReturnsFalseGivesExperienceOnceAndOffersTheBody(){
		Play.Start("wait 1", null, 9);
		GameObject pig = Play.Animal("Pig");
		// At 2.5 units in front of the live pig, no eat button shows.
		Play.PlaceAt(pig.transform.position.x, pig.transform.position.z - 2.5f);
		Assert.DoesNotContain("eatButton", Play.Run("wait 0.1\nshow"));
		EnemyAggressiveScript script = pig.GetComponent<EnemyAggressiveScript>();
		// Bitten returns true while the animal lives, and the next bite of 3 kills it and returns
		// false.
		Assert.True(script.Bitten(2, false, false));
		Assert.False(script.Bitten(3, false, false));
		Assert.True(script.dead);
		// The dead pig's collider becomes a trigger.
		Assert.True(pig.collider.isTrigger);
		// A bite on the body still returns false and adds no experience, so the total stays at
		// 100.
		Assert.False(script.Bitten(3, false, false));
		string screen = Play.Run("wait 0.1\nshow");
		Assert.Contains("experienceLabel: 100/1,000", screen);
		Assert.Contains("eatButton: Eat", screen);
		Assert.Contains("stats_dinosDefeatedLabel: 1", Play.Run("click ToggleHUDPanel\nshow"));
	}

	[Fact]
	public void AKickKillsAtOnceOnlyWithAFullStackAndAnAnimalThatAllowsIt(){
		Play.Start("wait 1", Play.Saved("SeenInstructions=1\ncurLevel=10\n"), 9);
		GameObject boar = Play.Animal("Boar");
		EnemyAggressiveScript script = boar.GetComponent<EnemyAggressiveScript>();
		// stackCount is set directly, and 9 is one short of a full stack.
		Play.SetField(Play.Player, "stackCount", 9);
		Play.Player.SwipeEnemy(boar);
		// The boar's health is taken as 112, and the first swipe removes 21.
		Assert.Equal(1f - 21f / 112f, script.GetCurHealthPercentage(), 3);
		script.canInstaKill = false;
		Play.SetField(Play.Player, "stackCount", 10);
		// A full stack of 10 with canInstaKill off does not kill. The second swipe removes 28
		// more, 49 in all.
		Play.Player.SwipeEnemy(boar);
		Assert.Equal(1f - 49f / 112f, script.GetCurHealthPercentage(), 3);
		script.canInstaKill = true;
		// With canInstaKill back on, one more swipe kills.
		Play.Player.SwipeEnemy(boar);
		Assert.True(script.dead);
	}

	[Fact]
	public void AnimalsGoBackToThePoolTheyCameFrom(){
		Play.Start("wait 1", null, 9);
		GameObject tortoise = Play.Animal("Tortoise");
		GameObject pig = Play.Animal("Pig");
		// The tortoise goes back into the second snack pool, and the pig into the barn pool,
		// deactivated.
		Play.Sim.ReturnDinosaur(tortoise);
		Play.Sim.ReturnDinosaur(pig);
		SimManager.Dinosaurs[] snacks = (SimManager.Dinosaurs[])Play.Field(Play.Sim, "snackFishList");
		SimManager.Dinosaurs barn = (SimManager.Dinosaurs)Play.Field(Play.Sim, "barnAnimal");
		Assert.Contains(tortoise, snacks[1].pooledDinos);
		// After the return, amountInPool must match the pooled list's count.
		Assert.Equal(snacks[1].pooledDinos.Count, snacks[1].amountInPool);
		Assert.Contains(pig, barn.pooledDinos);
		Assert.False(pig.activeInHierarchy);
		// The barn hands out all or nothing.
		barn.minToSpawn = barn.maxToSpawn = barn.amountInPool + 1;
		Assert.Empty(Play.Sim.GetBarnAnimals());
	}

	[Fact]
	public void TheStartPressesOnlyAButtonTheScreenShows(){
		string screen = Play.Start("click StartEating\nwait 3", Play.Saved("SeenInstructions=1\n"));
		// A click on a hidden button prints only this line and presses nothing, and the wait
		// prints nothing.
		Assert.Equal("button StartEating is hidden", screen.Trim());
		screen = Play.Run("hold W 1\nclick StartEating\nwait 2.1\nshow");
		// After walking up to the egg the button shows, and eating gives 150.
		Assert.Contains("experienceLabel: 150/1,000", screen);
	}
}
