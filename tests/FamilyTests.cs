/*
 * Drives the family features end to end through Play. Each test starts the game on a prefs file,
 * runs command scripts, and checks the printed screen text along with fields read from the live
 * objects. Saving is checked by restarting on the same prefs path, since Play.Start reloads from
 * that file. Mates are read from the private mateAnimals array, and following is judged by the
 * distance to the player, compared to one decimal place.
 */
using UnityEngine;
using Xunit;

/// <summary>The mates' and foals' jobs. Seed 1 puts the first mate at the north spawn point (0, 25).</summary>
public class FamilyTests {
	/// <summary>
	/// Reads the private mateAnimals array of the live SimManager by name, so it reflects whichever
	/// game the last Play.Start loaded.
	/// </summary>
	private static GameObject Mate(int i){
		return ((GameObject[])Play.Field(Play.Sim, "mateAnimals"))[i];
	}

	private static float FromPlayer(GameObject go){
		return Vector3.Distance(go.transform.position, Play.Player.transform.position);
	}

	[Fact]
	public void MeetingAMateOffersABondThatMakesItFollowAndIsSaved(){
		string prefs = Play.NewPrefs();
		Play.Start("wait 1", prefs);
		// This puts the player three units south of the mate at (0, 25), and the first show at
		// this distance offers the bond button.
		Play.PlaceAt(0, 22);
		string screen = Play.Run("wait 0.1\nshow\nhold S 2\nshow\nhold W 2\nclick MakeBond\nshow");
		Assert.Contains("bondButton: Bond", screen);
		// Each show prints a header, so everything from the third screen on comes after MakeBond
		// and must no longer list the button.
		Assert.DoesNotContain("bondButton", screen.Substring(screen.IndexOf("== 3")));
		Assert.Contains("announcementLabel: You have been bonded!", screen);
		Play.Run("hold S 3\nwait 2");
		// The last argument is decimal places, so any distance from 2.95 to 3.05 passes for a mate
		// that follows at about 3 units.
		Assert.Equal(3f, FromPlayer(Mate(0)), 1);
		// Reloading the same prefs path proves the bond was written to the file.
		Play.Start("wait 0.1", prefs);
		Assert.True(Mate(0).GetComponent<MateBehaviorController>().isBonded);
		Assert.True(FromPlayer(Mate(0)) < 6f);
		// Moving the player 10 units away checks that the mate closes the gap again within three
		// seconds.
		Play.PlaceAt(10, 0);
		Play.Run("wait 3");
		Assert.Equal(3f, FromPlayer(Mate(0)), 1);
	}

	[Fact]
	public void TheFamilyGoesHomeFollowsHowlsIsLovedAndSleeps(){
		// The saved lines skip the instructions and give a first mate, so the family buttons work
		// from the start.
		Play.Start("wait 1\nclick SetFamilyHome\nwait 5", Play.Saved("SeenInstructions=1\nHasMate0=1\n"));
		Assert.True(Vector3.Distance(Mate(0).transform.position, new Vector3(0, 0, -10)) <= 2.1f);
		Play.Run("click SetFamilyFollow\nwait 5");
		Assert.Equal(3f, FromPlayer(Mate(0)), 1);
		// PackHowl is pressed twice before PackLove, and the screens together must show both howl
		// sounds and the love sound.
		string screen = Play.Run("click PackHowl\nshow\nclick PackHowl\nclick PackLove\nshow");
		Assert.Contains("howlSoundClip", screen);
		Assert.Contains("roarFamilySoundClip", screen);
		Assert.Contains("loveSoundClip", screen);
		Assert.Contains("experienceLabel: 200/1,000", screen);
		screen = Play.Run("click PackSleep\nshow\nwait 1.2\nshow\nwait 0.6\nshow\nwait 2.3\nshow");
		// The part of the first screen before its player line, printed right after PackSleep,
		// holds no experience label, so the HUD is hidden while the family sleeps.
		Assert.DoesNotContain("experienceLabel", screen.Substring(0, screen.IndexOf("player:")));
		Assert.Contains("clip sleep alive False", screen);
		Assert.Contains("flashSpriteTween", screen);
		Assert.Contains("night, ", screen);
		Assert.Contains("sleepSoundClip", screen);
		// Only the last screen, 4.1 seconds after sleep began, has to show the wake sound and the
		// idle clip.
		Assert.Contains("wakeSoundClip", Play.Last(screen));
		Assert.Contains("clip idle", Play.Last(screen));
		Assert.Equal("idle", Mate(0).GetComponent<Animation>().clip);
	}

	[Fact]
	public void FoalsAreBornInTheDenAndComeBackAfterARestart(){
		// With curLevel=20 and a found den, both foals can be bred in one run.
		string prefs = Play.Saved("SeenInstructions=1\nHasMate0=1\nDenFound=1\ncurLevel=20\n");
		string screen = Play.Start("wait 1\nclick ToggleHUDPanel\nclick BreedPup1\nclick BreedPup2\nshow", prefs);
		Assert.Contains("announcementLabel: You had a foal!", screen);
		Assert.Contains("pup1Prefab(Clone) [Untagged] (0.0, 0.0, -10.0)", screen);
		Assert.Contains("pup2Prefab(Clone) [Untagged] (0.0, 0.0, -10.0)", screen);
		Assert.Contains("breedSound", screen);
		// This restart on the same file checks that both foals are rebuilt from the saved data.
		screen = Play.Start("wait 0.1\nclick ToggleHUDPanel\nshow", prefs);
		Assert.Contains("pup1Prefab(Clone)", screen);
		Assert.Contains("pup2_levelLabel: 1", screen);
		Assert.Contains("pup2_attackLabel: 2", screen);
		Assert.DoesNotContain("pup2LockedPanel", screen);
		GameObject pup = Host.objects.Find(go => go.name == "pup1Prefab(Clone)");
		Assert.True(pup.GetComponent<MateBehaviorController>().isFollowing);
	}

	[Fact]
	public void ATreatIsEatenByTheMatesAndRefusedWithoutOne(){
		// With one saved treat, the first FeedTreat1 drops it 2 units ahead of the player at the
		// origin.
		string screen = Play.Start("wait 1\nclick FeedTreat1\nshow", Play.Saved("SeenInstructions=1\nHasMate0=1\nTreatCount0=1\n"));
		Assert.Contains("treat1(Clone) [Treat] (0.0, 0.0, 2.0)", screen);
		Assert.Contains("treatSpawnSound", screen);
		Assert.Contains("experienceLabel: 100/1,000", screen);
		screen = Play.Run("wait 3\nshow\nwait 3\nclick FeedTreat1\nclick FeedTreat2\nshow");
		Assert.DoesNotContain("treat1(Clone)", screen);
		Assert.Contains("eatSoundClip", screen);
		// By the second round no treat is left, so the last screen still shows 100 experience.
		Assert.Contains("experienceLabel: 100/1,000", screen.Substring(screen.LastIndexOf("==")));
		Assert.Contains("treatCountLabels[0]: 0x", Play.Run("click EnteredDen\nwait 0.1\nshow"));
	}

	[Fact]
	public void FollowingMatesFightTheAnimalThePlayerHitsUntilItDies(){
		// Seed 9 spawns the pig used in this test.
		Play.Start("wait 1", Play.Saved("SeenInstructions=1\nHasMate0=1\n"), 9);
		GameObject pig = Play.Animal("Pig");
		Play.Face(pig);
		Play.Run("press H\nwait 0.1");
		Assert.True(Mate(0).GetComponent<MateBehaviorController>().isFollowing);
		// One press of H takes 40 percent of the pig's health, checked to two decimals.
		Assert.Equal(0.6f, pig.GetComponent<EnemyAggressiveScript>().GetCurHealthPercentage(), 2);
		string screen = Play.Run("wait 4.5\nshow");
		Assert.True(pig.GetComponent<EnemyAggressiveScript>().dead);
		// The kill gives its 100 experience once.
		Assert.Contains("experienceLabel: 100/1,000", screen);
		Play.Run("wait 5");
		Assert.Equal(3f, FromPlayer(Mate(0)), 1);
	}
}
