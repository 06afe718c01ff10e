/*
 * The guard AI in the mission scene: the guard stands at (10, 0, 10) and looks along -x.
 */
using UnityEngine;
using Xunit;

public class GuardTests {
	public GuardTests () {
		Scenes.Start (2);
		Program.Run ("2");
	}

	/// <summary>
	/// The guard at (10, 0, 10) looks along -x, so a thief at (4, 0, 10) stands 6 units straight
	/// ahead of it, and the count goes up once per span of sight, not once per frame.
	/// </summary>
	[Fact]
	public void SeeingCountsOnceEachTimeItBegins () {
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("20");
		Assert.True (Scene.GuardAI.Seen ());
		Assert.Equal (1, Scene.GuardAI.NbTimesSeen ());
		// Far behind and aside, at (-15, 0, -15), the thief leaves the guard's sight, so coming
		// back to (4, 0, 10) starts a second span and brings the count to 2, which the game
		// manager's total also shows.
		Scene.Put (Scene.Thief, -15, 0, -15);
		Program.Run ("2");
		Assert.False (Scene.GuardAI.Seen ());
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("2");
		Assert.Equal (2, Scene.GuardAI.NbTimesSeen ());
		Assert.Equal (2, Scene.Manager.GetTotalSeen ());
	}

	[Fact]
	public void AWallTheBackOrTheDistanceHidesTheThief () {
		// The wall spans x 6.75..7.25 and z 8.5..11.5 and stands 3 high, so it lies across the
		// line from the guard to (4, 0, 10); once it is gone, (13, 0, 10) is behind the guard and
		// (-3, 0, 10) is 13 units ahead, and none of the three is seen.
		GameObject wall = Scene.Wall (7, 10, 0.5f, 3);
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("2");
		Object.Destroy (wall);
		Scene.Put (Scene.Thief, 13, 0, 10);
		Program.Run ("2");
		Scene.Put (Scene.Thief, -3, 0, 10);
		Program.Run ("2");
		Assert.Equal (0, Scene.GuardAI.NbTimesSeen ());
	}

	[Fact]
	public void ASleepingGuardSeesNothingUntilItWakes () {
		Scene.GuardAI.SetSleepingState ();
		Scene.Put (Scene.Thief, 4, 0, 10);
		// The thief is straight ahead, yet is still unseen after 495 frames; 10 more are enough
		// for the guard to wake and see him.
		Program.Run ("495");
		Assert.False (Scene.GuardAI.Seen ());
		Program.Run ("10");
		Assert.True (Scene.GuardAI.Seen ());
	}

	[Fact]
	public void ItsArrowCostsTheThiefOneLife () {
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("20");
		Assert.Equal (9, Scene.Control.GetLife ());
	}

	[Fact]
	public void AfterLosingSightItWalksAroundAnObstacleToTheLastSeenCell () {
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("2");
		// The new wall covers z 7.5..12.5 at x 6.75..7.25, and the check in the loop tests exactly
		// that footprint, so the guard must go round it to reach (4, 0, 10), the last place it saw
		// the thief.
		Scene.Wall (7, 10, 0.5f, 5);
		Scene.Put (Scene.Thief, -15, 0, -15);
		for (int i = 0; i < 400; i++) {
			Program.Run ("1");
			Vector3 p = Scene.Guard.transform.position;
			Assert.False (Mathf.Abs (p.x - 7) < 0.25f && Mathf.Abs (p.z - 10) < 2.5f, "through the wall at " + p);
		}
		Assert.Equal (new Vector3 (4, 0, 10), Scene.Guard.transform.position);
	}
}
