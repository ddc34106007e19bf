using System;
using UnityEngine;
using Xunit;

public class HorseTests {
	[Fact]
	public void WalkTurnAndLieDown(){
		string screen = Play.Start("hold W 2\nshow");
		Assert.Contains("player: (0.0, 0.0, 4.0) heading 0 clip walk", screen);
		Assert.Contains("walkSoundClip", screen);
		screen = Play.Run("hold D 1\nwait 0.1\nshow\nwait 5\nshow");
		Assert.Contains("heading 95 clip idle", screen);
		Assert.Contains("clip rest", screen);
	}
}
