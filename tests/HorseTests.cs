/*
 * Checks PlayerController's movement, joysticks, camera styles, running, jumping, drinking,
 * levelling and survival meters. Each test runs command scripts and reads the printed player line,
 * slider values and sounds. The player starts at the origin facing +z, so distances and headings
 * can be read straight off the printed position. Saved choices are checked by restarting on the
 * same prefs path.
 */
using UnityEngine;
using Xunit;

/// <summary>The horse's own jobs (PlayerController), each from the start's commands.</summary>
public class HorseTests {
	[Fact]
	public void WalkTurnAndLieDown(){
		string screen = Play.Start("hold W 2\nshow");
		// Holding W for two seconds moves 4 units, a walk of 2 units a second.
		Assert.Contains("player: (0.0, 0.0, 4.0) heading 0 clip walk", screen);
		Assert.Contains("walkSoundClip", screen);
		screen = Play.Run("hold S 1\nhold D 1\nwait 0.1\nshow\nwait 5\nshow");
		// Holding S backs up one unit to z 3, and a second of D turns the heading from 0 to 95.
		// Five idle seconds later the rest clip plays.
		Assert.Contains("(0.0, 0.0, 3.0) heading 95 clip idle", screen);
		Assert.Contains("clip rest", screen);
	}

	[Fact]
	public void SingleAndDualJoysticksAreSaved(){
		string prefs = Play.NewPrefs();
		string screen = Play.Start("stick full 0 40\nwait 1\nstick full 0 0\nshow", prefs);
		// A full single stick forward for one second covers 2 units, the same as the W key.
		Assert.Contains("(0.0, 0.0, 2.0)", screen);
		Assert.Contains("singleJoystick: joystick", screen);
		// The dual layout splits speed and turning across two sticks, and the single stick
		// disappears.
		screen = Play.Run("click SetDualJoysticks\nstick full 0 40\nstick speed 0 40\nstick turn 38 0\nwait 1\nstick speed 0 0\nstick turn 0 0\nshow");
		Assert.Contains("player: (1.3, 0.0, 3.2) heading 93", screen);
		Assert.DoesNotContain("singleJoystick", screen);
		// A restart on the same file brings back the dual sticks.
		screen = Play.Start("show", prefs);
		Assert.Contains("dualJoysticks[1]: joystick", screen);
		screen = Play.Run("click SetSingleJoysticks\nshow");
		Assert.Contains("singleJoystick: joystick", screen);
	}

	[Fact]
	public void FreeCameraMovesRelativeToTheCameraUntilLocked(){
		string prefs = Play.Saved("CameraStyle=1\n");
		string screen = Play.Start("stick full 40 0\nwait 1\nshow", prefs);
		// With the free camera, a stick pushed right moves the horse along +x and turns it to face
		// 90.
		Assert.Contains("player: (3.9, 0.0, 0.0) heading 90", screen);
		screen = Play.Run("click LockCamera\nstick full 0 40\nwait 1\nshow");
		// Once the camera is locked, forward moves along the horse's heading, and x grows from 3.9
		// to 5.9.
		Assert.Contains("player: (5.9, 0.0, -0.1) heading 94", screen);
		// With no prefs this time, FreeCamera has to be chosen with its button. Pulling the stick
		// back then walks toward -z and faces 180.
		screen = Play.Start("click FreeCamera\nstick full 0 -40\nwait 1\nshow");
		Assert.Contains("player: (-0.0, 0.0, -3.9) heading 180", screen);
	}

	[Fact]
	public void RunIsEightTimesFasterWidensTheViewAndDrainsEnergy(){
		string screen = Play.Start("press L\nhold W 1\nshow");
		// Eight times the walk of 2 units a second would be 16. After one second of running the
		// player is at 15.7, and the view has widened from 50 to 70.
		Assert.Contains("(0.0, 0.0, 15.7) heading 0 clip run alive True swimming False fov 70", screen);
		Assert.Contains("runCooldownSprite: running", screen);
		Assert.Contains("energySlider: 0.93", screen);
		screen = Play.Run("press L\nwait 1\nshow");
		Assert.Contains("fov 50", screen);
		// Stopping returns the view to 50, and one second of standing still adds no energy.
		Assert.Contains("energySlider: 0.93", screen);
	}

	[Fact]
	public void JumpRisesAndLandsOnTheGround(){
		string screen = Play.Start("click Jump\nwait 0.4\nshow");
		// 0.4 seconds after the jump the horse is 1.6 units up.
		Assert.Contains("player: (0.0, 1.6, 0.0) heading 0 clip jumpingLoop", screen);
		Assert.Contains("jumpSoundClip", screen);
		screen = Play.Run("wait 1\nshow");
		Assert.Contains("player: (0.0, 0.0, 0.0)", screen);
		// Killed in the air, the horse comes back able to jump.
		Play.Run("click Jump\nwait 0.1\nclick ToggleHUDPanel\nclick ShowSettingsPanel\nclick PromptForReset\nclick ResetData\nwait 5");
		// Jumping works again after a reset that caught the horse in mid-air.
		Assert.Contains("player: (0.0, 1.6, 0.0) heading 0 clip jumpingLoop", Play.Run("click Jump\nwait 0.4\nshow"));
	}

	[Fact]
	public void DrinkInWaterRefillsThirstForEnergy(){
		Play.Start();
		// At (10, 0) facing east the drink button shows.
		Play.PlaceAt(10, 0, 90);
		string screen = Play.Run("show\nclick Drink\nwait 2.5\nshow");
		Assert.Contains("drinkButton: Drink", screen);
		// After 2.5 seconds of drinking, thirst reads 0.80 and energy 0.97.
		Assert.Contains("thirstSlider: 0.80", screen);
		Assert.Contains("energySlider: 0.97", screen);
		Assert.Contains("drinkSoundClip", screen);
		// Backing away for two seconds leaves the water and hides the button.
		Assert.DoesNotContain("drinkButton", Play.Run("hold S 2\nshow"));
	}

	[Fact]
	public void LevelUpRaisesStatsAndUnlocksTheKickAtTen(){
		string prefs = Play.Saved("curLevel=9\ncurExperience=4900\n");
		// Eating the egg in front gives 150 EXP: over the 5,000 that level 9 needs.
		string screen = Play.Start("show\nhold W 1\nclick StartEating\nwait 2.1\nshow", prefs);
		// Only the part of the first screen before its player line, printed before eating, must
		// still show the kick as locked.
		Assert.Contains("lockedAttack2Button", screen.Substring(0, screen.IndexOf("player:")));
		screen = screen.Substring(screen.LastIndexOf("=="));
		// 4,900 + 150 = 5,050, and level 9 needs 5,000, so 50 carries into level 10, which needs
		// 5,500.
		Assert.Contains("experienceLabel: 50/5,500", screen);
		Assert.Contains("announcementLabel: Unlocked Kick!", screen);
		Assert.Contains("roarSoundClip", screen);
		Assert.Contains("levelUPSound", screen);
		Assert.DoesNotContain("lockedAttack2Button", screen);
		// Level 10 gives attack 7, scale 1.045 and 280 health.
		Assert.Equal(7, Play.Player.attackDamage);
		Assert.Equal(1.045f, Play.Player.transform.localScale.x, 3);
		Assert.Contains("stats_healthLabel: 280/280", Play.Run("click ToggleHUDPanel\nshow"));
	}

	[Fact]
	public void OutOfEnergyRefusesActionsAndStopsRunning(){
		// Fifteen seconds of running empties the energy. Running stops, and H is refused without
		// its attack sound.
		string screen = Play.Start("press L\nwait 15\nshow\npress H\nshow");
		Assert.Contains("fov 50", screen);
		Assert.Contains("outOfEnergySound", screen);
		Assert.DoesNotContain("attack2SoundClips", screen);
		// Four idle seconds bring the energy back to 0.2.
		Assert.Contains("energySlider: 0.2", Play.Run("wait 4\nshow"));
	}

	[Fact]
	public void HungerAndThirstDrainThenHurtAndHealthRegrowsAfterAHit(){
		string screen = Play.Start("wait 10\nshow\nwait 6\nshow");
		// Hunger holds at 0.50 for ten seconds and reads 0.49 by sixteen, and thirst does the
		// same.
		Assert.Contains("hungerSlider: 0.50", screen.Substring(0, screen.LastIndexOf("==")));
		Assert.Contains("hungerSlider: 0.49", screen.Substring(screen.LastIndexOf("==")));
		Assert.Contains("thirstSlider: 0.49", screen.Substring(screen.LastIndexOf("==")));
		screen = Play.Run("wait 245\nshow");
		// At 261 seconds hunger is empty and has cut health to 0.04.
		Assert.Contains("hungerSlider: -0.00", screen);
		Assert.Contains("healthSlider: 0.04", screen);
		Play.Start();
		Play.Player.HurtPlayer(40);
		// After a 40-point hit, health stays at 0.60 for 9.9 seconds and reads 0.67 one second
		// later.
		Assert.Contains("healthSlider: 0.60", Play.Run("wait 9.9\nshow"));
		Assert.Contains("healthSlider: 0.67", Play.Run("wait 1\nshow"));
	}
}
