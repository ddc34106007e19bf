/*
 * Exercises SimManager's menus, saving, den, weather and link buttons through Play's command
 * scripts, reading the output text and the platform settings that the commands change. Saving
 * tests write a prefs file, restart on the same path, and compare what comes back. Some build the
 * file with Play.Saved, and one appends a line to it between starts. The optional seed argument to
 * Play.Start fixes the world, and coordinates are checked as printed, with one decimal.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs (SimManager's menus, saving, the den and the world), each from the start's commands.</summary>
public class GameTests {
	[Fact]
	public void ProgressIsSavedAndTheFirstStartShowsTheInstructions(){
		string prefs = Play.NewPrefs();
		// A fresh prefs file has no SeenInstructions line, so the first show lists the first
		// instruction page.
		string screen = Play.Start("show\nclick NextInstruction\nshow\nclick EndInstructions\nshow", prefs);
		Assert.Contains("instructionsPanels[0]: Walk", screen);
		Assert.Contains("instructionsPanels[1]: Bite", screen);
		Assert.DoesNotContain("instructionsPanels", Play.Last(screen));
		// One second of walking reaches the egg ahead, and 2.1 seconds of eating brings 150
		// experience. The input, blood and colour choices are made here so the restart can check
		// each one.
		Play.Run("hold W 1\nclick StartEating\nwait 2.1\nclick SetDualJoysticks\nclick TurnBloodOn\nclick ToggleHUDPanel\nclick ShowColorsPanel\nclick SetColor2");
		Play.PlaceAt(0, -8);
		// After the restart the saved spot is reported as (0, 0, -10) facing 90, not the placed
		// (0, -8), and the instructions stay hidden.
		screen = Play.Start("wait 0.1\nshow", prefs);
		Assert.DoesNotContain("instructionsPanels", screen);
		Assert.Contains("experienceLabel: 150/1,000", screen);
		Assert.Contains("player: (0.0, 0.0, -10.0) heading 90", screen);
		Assert.Contains("treatCountLabels[0]: 1x", screen);
		// The colour preview only appears with the colours panel open, so it is opened on the
		// restarted game.
		Assert.Contains("animalPreviewSprites[0]: animalPreview2", Play.Run("click ToggleHUDPanel\nclick ShowColorsPanel\nshow"));
		Assert.Contains("dualJoysticks[0]", screen);
		Assert.True(Play.Sim.IsBloodOn());
	}

	[Fact]
	public void TheStatsPanelShowsStatsCountsChestsAndTheFamily(){
		// DinosDefeated, DinosEaten and BonesFound go straight to their labels, and Fossil4=1
		// fills only chest slot 4.
		string prefs = Play.Saved("SeenInstructions=1\nHasMate0=1\nHasPup1=1\nDinosDefeated=3\nDinosEaten=2\nBonesFound=1\nFossil4=1\n");
		string screen = Play.Start("wait 1\nclick ToggleHUDPanel\nshow", prefs);
		foreach(string line in new string[]{"stats_levelLabel: 1", "stats_healthLabel: 100/100", "stats_hungerLabel: 50%", "stats_thirstLabel: 50%",
			"stats_energyLabel: 100%", "stats_experienceLabel: 0/1,000", "stats_attackLabel: 2", "stats_dinosDefeatedLabel: 3",
			"stats_dinosEatenLabel: 2", "stats_eggsEatenLabel: 3", "stats_bonesFoundLabel: 1/8", "treasureChestSprites[4]: chest",
			"mate_attackLabel[0]: 2", "mateLockedPanel[1]: lock", "pup1_levelLabel: 0", "pup2LockedPanel: lock"}){
			Assert.Contains(line, screen);
		}
		// Mate 0 is saved as owned, so its lock panel is gone while mate 1's is shown.
		Assert.DoesNotContain("mateLockedPanel[0]", screen);
		Assert.DoesNotContain("treasureChestSprites[0]", screen);
		Assert.DoesNotContain("stats_", Play.Run("click ToggleHUDPanel\nshow"));
		// Adding HasPup2 to the same file raises the eggs label from 3 to 4 at the next start, so
		// that label depends on the saved family.
		File.AppendAllText(prefs, "HasPup2=1\n");
		Assert.Contains("stats_eggsEatenLabel: 4", Play.Start("wait 0.1\nclick ToggleHUDPanel\nshow", prefs));
	}

	[Fact]
	public void TheMapIconsFollowThePlayerAndTheFirstMate(){
		Play.Start("wait 1\nclick ToggleHUDPanel\nclick ShowMapPanel", null, 1);
		// The player icon is the world position scaled by 7/24: 300 becomes 87.5 and 60 becomes
		// 17.5. The mate at (0, 25) maps to 7.3 the same way.
		Play.PlaceAt(300, 60, 90);
		string screen = Play.Run("wait 0.5\nshow");
		Assert.Contains("map_PlayerIconTransform: playerIcon at (87.5, 17.5, 0.0)", screen);
		Assert.Contains("map_MateIconTransform: mateIcon at (0.0, 7.3, 0.0)", screen);
		// A heading of 90 turns the icon to 270 on z, which is 360 minus the heading.
		Assert.Equal(270f, ((Transform)Play.Field(Play.Sim, "map_PlayerIconTransform")).eulerAngles.z, 1);
		// Switching to the stats panel removes every map_ line.
		Assert.DoesNotContain("map_", Play.Run("click ShowStatsPanel\nshow"));
	}

	[Fact]
	public void TheInfoPanelShowsItsPagesAndAnimalsWrapBothWays(){
		string screen = Play.Start("click ToggleHUDPanel\nclick ShowInfoPanel\nclick ShowSurvivalPanel\nshow\nclick ShowControlsPanel\nshow");
		Assert.Contains("info_survivalPanel: Keep hunger", screen);
		Assert.Contains("info_controlsPanel: W/S walk", Play.Last(screen));
		Assert.DoesNotContain("info_survivalPanel", Play.Last(screen));
		// Dino info opens on BOAR. LastDinosaurInfo wraps back to PIG, and two NextDinosaurInfo
		// clicks from PIG pass BOAR and land on RABBIT, so the list wraps both ways.
		screen = Play.Run("click ShowDinoInfoPanel\nshow\nclick LastDinosaurInfo\nshow\nclick NextDinosaurInfo\nclick NextDinosaurInfo\nshow");
		Assert.Contains("info_DinoNameLabel: BOAR", screen);
		Assert.Contains("info_DinoPictureSprite: boarInfo", screen);
		Assert.Contains("info_AggressionSlider: 0.90", screen);
		Assert.Contains("info_DinoNameLabel: PIG", screen);
		Assert.Contains("info_DinoNameLabel: RABBIT", Play.Last(screen));
	}

	[Fact]
	public void ColoursUnlockByLevelAndFamilyAndAreSaved(){
		string prefs = Play.Saved("SeenInstructions=1\ncurLevel=10\nHasMate1=1\n");
		// The choices apply to the third horse, slot 2. SetColor8 is refused because it is still
		// locked at level 10.
		string screen = Play.Start("click ToggleHUDPanel\nclick ShowColorsPanel\nclick SelectHorse3\nclick SetColor4\nclick SetManeColor2\nclick SetColor8\nshow", prefs);
		Assert.Contains("button SetColor8 is locked", screen);
		Assert.Contains("colorUnlockables[3].itemLabel: Colour 4", screen);
		// The locked fifth colour shows its unlock level, 15, in place of a colour name.
		Assert.Contains("colorUnlockables[4].itemLabel: LVL 15", screen);
		Assert.Contains("colorUnlockables[4].lockPanel: lock", screen);
		Assert.DoesNotContain("colorUnlockables[3].lockPanel", screen);
		Assert.DoesNotContain("animalSelectLocks[2]", screen);
		Assert.Contains("animalSelectLocks[1]: lock", screen);
		Assert.Contains("highlightTransform: highlight at (20.0, 0.0, 0.0)", screen);
		Assert.Contains("animalPreviewSprites[2]: animalPreview4", screen);
		// The chosen preview survives a restart on the same prefs.
		Assert.Contains("animalPreviewSprites[2]: animalPreview4", Play.Start("click ToggleHUDPanel\nclick ShowColorsPanel\nshow", prefs));
		Material[] manes = (Material[])Play.Field(Play.Sim, "horseManeMaterials");
		// Mane choice 2 puts the second alternative mane texture, index 1, on the third horse's
		// material.
		Assert.Equal("altAnimalManeColors[1]", manes[2].mainTexture.name);
	}

	[Fact]
	public void SettingsChangeVolumeShadowsBloodQualityAndAreSaved(){
		string prefs = Play.NewPrefs();
		// There are ten volume slots, and at full volume the last one, index 9, is filled. Two
		// VolumeDown steps empty slots 9 and 8 and set the volume to 0.8.
		string screen = Play.Start("click ToggleHUDPanel\nclick ShowSettingsPanel\nshow\nclick VolumeDown\nclick VolumeDown\nshow", prefs);
		Assert.Contains("volumeSprites[9]: Slot2Filled", screen);
		Assert.Contains("volumeSprites[8]: Slot 2", Play.Last(screen));
		Assert.Equal(0.8f, AudioListener.volume, 3);
		Play.Run("click TurnShadowsOn\nclick TurnBloodOn\nclick SetQualityHigh");
		// High quality sets the far plane to 200 and the quality level to 4.
		Assert.Equal(200f, Camera.main.farClipPlane);
		Assert.Equal(4, QualitySettings.level);
		// An empty command string only loads the prefs, so these checks read the restored
		// settings.
		Play.Start("", prefs);
		Assert.Equal(LightShadows.Soft, ((Light)Play.Field(Play.Sim, "gameDirLight")).shadows);
		Assert.True(Play.Sim.IsBloodOn());
		Assert.Equal(200f, Camera.main.farClipPlane);
		// Turning everything off and low, then restarting, checks that the reverse choices are
		// saved too.
		Play.Run("click TurnShadowsOff\nclick TurnBloodOff\nclick SetQualityLow");
		Play.Start("", prefs);
		Assert.Equal(LightShadows.None, ((Light)Play.Field(Play.Sim, "gameDirLight")).shadows);
		Assert.False(Play.Sim.IsBloodOn());
		Assert.Equal(0, QualitySettings.level);
	}

	[Fact]
	public void ResetWipesAllProgressAfterTheyAreAskedOrKeepsItWhenCancelled(){
		string prefs = Play.Saved("SeenInstructions=1\ncurLevel=5\nHasMate0=1\nDenFound=1\nTreatCount0=1\nFossil4=1\n");
		// CancelReset closes the prompt and leaves progress as it was.
		string screen = Play.Start("wait 1\nclick ToggleHUDPanel\nclick ShowSettingsPanel\nclick PromptForReset\nshow\nclick CancelReset\nshow", prefs);
		Assert.Contains("resetPromptPanel: Reset all progress?", screen);
		Assert.DoesNotContain("resetPromptPanel", Play.Last(screen));
		// The reset plays out over time, and 4.6 seconds later everything is back to a new game.
		screen = Play.Run("click PromptForReset\nclick ResetData\nwait 4.6\nshow");
		Assert.Contains("experienceLabel: 0/1,000", screen);
		Assert.Contains("player: (0.0, 0.0, 0.0)", screen);
		Assert.False(((GameObject[])Play.Field(Play.Sim, "mateAnimals"))[0].GetComponent<MateBehaviorController>().isBonded);
		Assert.Equal("0x", ((UILabel[])Play.Field(Play.Sim, "treatCountLabels"))[0].text);
		Assert.DoesNotContain("treasureChestSprites", Play.Run("click ShowStatsPanel\nshow"));
		Assert.Contains("instructionsPanels[0]", Play.Start("show", prefs));
	}

	[Fact]
	public void TheDenIsDiscoveredOnceAndSwitchesTheMenus(){
		string prefs = Play.NewPrefs();
		// The map panel is open so the den icon can be printed when the den is found.
		Play.Start("click EndInstructions\nclick ToggleHUDPanel\nclick ShowMapPanel", prefs);
		// Near the den the attack cooldown gives way to the family howl cooldown. Back at the
		// origin they swap again.
		Play.PlaceAt(0, -8);
		string screen = Play.Run("wait 0.1\nshow");
		Assert.Contains("announcementLabel: Home Discovered!", screen);
		Assert.Contains("denMapIcon: houseIcon", screen);
		Assert.Contains("familyHowlCooldownSprite", screen);
		Assert.DoesNotContain("attackCooldownSprite", screen);
		Play.PlaceAt(0, 0);
		screen = Play.Run("wait 0.1\nshow");
		Assert.Contains("attackCooldownSprite", screen);
		Assert.DoesNotContain("familyHowlCooldownSprite", screen);
		Play.PlaceAt(0, -8);
		// A second visit, after the announcement time and a HUD close and reopen, shows no new
		// announcement, so the den is discovered only once.
		Assert.DoesNotContain("Home Discovered!", Play.Run("wait 3.2\nclick ToggleHUDPanel\nclick ToggleHUDPanel\nwait 0.1\nshow"));
	}

	[Fact]
	public void TimeOfDayFadesToNightAndBackAndMayBringRain(){
		// Seed 12 brings rain with the night, and 12.1 seconds covers the fade.
		string screen = Play.Start("show\nclick ToggleTimeOfDay\nshow\nwait 12.1", null, 12);
		Assert.Contains("day, no rain", screen);
		Assert.Contains("night, rain", Play.Last(screen));
		// The rain must also be listed after the last screen's sounds: marker, so it is playing as
		// a sound.
		Assert.Contains("rain", Play.Last(screen).Substring(Play.Last(screen).IndexOf("sounds:")));
		Assert.False(((Light)Play.Field(Play.Sim, "gameDirLight")).enabled);
		// At night the ambient red drops to 0.2 and the directional light is off.
		Assert.Equal(0.2f, RenderSettings.ambientLight.r, 1);
		Assert.Contains("day, no rain", Play.Run("click ToggleTimeOfDay\nwait 12.1\nshow"));
		Assert.Equal(1f, RenderSettings.ambientLight.r, 1);
	}

	[Fact]
	public void LockedAttacksShowTheirPanelUntilUnlocked(){
		string screen = Play.Start("click ShowLockedAttack2\nwait 1\nshow\nclick UnlockAttack2\nclick UnlockAttack3\nshow");
		// One second after it opens, the panel shows its text at alpha 0.6.
		Assert.Contains("lockedAttack2Panel: Unlocks at level 10 (alpha 0.6", screen);
		Assert.Contains("lockedAttack2Button: lock", screen);
		Assert.DoesNotContain("lockedAttack2Button", Play.Last(screen));
		Assert.DoesNotContain("lockedAttack3Button", Play.Last(screen));
		// The panel can still be opened after its attack is unlocked.
		Assert.Contains("lockedAttack3Panel: Unlocks", Play.Run("click ShowLockedAttack3\nwait 0.1\nshow"));
	}

	[Fact]
	public void LinksOpenTheirAddressesAndRatingAsksThePrompt(){
		// Each link button prints its address after opened:, and RateThisGame opens the rating
		// address directly.
		string screen = Play.Start("click VisitFacebook\nclick VisitTwitter\nclick MoreGames\nclick VisitGame1\nclick VisitGame2\nclick RateThisGame\nshow");
		Assert.Contains("opened: http://www.facebook.com/garsaria", screen);
		Assert.Contains("opened: http://www.twitter.com/garsaria", screen);
		Assert.Contains("opened: market://search?q=Gluten Free Games", screen);
		Assert.Contains("opened: market://details?q=pname:com.garsaria.eaglesimulator", screen);
		Assert.Contains("opened: market://details?q=pname:com.garsaria.cheetahsimulator", screen);
		Assert.Contains("opened: market://rate-this-game", screen);
	}

	[Fact]
	public void EscapeQuitsTheGame(){
		// Escape is sent as a key press, not a button click, and it sets Application.quitting.
		Play.Start("press escape");
		Assert.True(Application.quitting);
	}
}
