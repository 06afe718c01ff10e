/*
 * Tracks mission progress each frame. Update recounts guard sightings from every object tagged
 * "Guard". It also sets the one-way goalOK and exitOK flags, recording the Time.time at which each
 * first became true. Start caches the player and goal objects and the start time, and the GUI
 * reads these back through the getters to show durations. The class also holds a GameState value.
 * SetDialogGameState and SetPlayGameState switch that value while turning the player's move, jump
 * and act switches off or on.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	// Members
	public enum GameState {
		Play,
		Dialog,
		CutScene,
		Menu
	};

	private GameObject player;
	private GameObject camera;
	private GameObject[] goals;
	private GameState gameState;

	private bool goalOK;
	private bool exitOK;

	private int totalSeen;
	private int nbSeeing;

	private float timeStart;
	private float timeGoal;
	private float timeEnd;

	private void UpdateMissionStats() {
		// Guards are looked up again on every call, and both totals are rebuilt from zero rather
		// than accumulated.
		GameObject[] guards = GameObject.FindGameObjectsWithTag("Guard");
		nbSeeing = 0;
		totalSeen = 0;
		foreach (GameObject guard in guards) {
			if (guard.GetComponent<ia>().Seen()) {
				nbSeeing++;
			}
			// totalSeen is the sum of each guard's own count, not sightings tallied by this class.
			totalSeen += guard.GetComponent<ia>().NbTimesSeen();
		}

		int nbGoalTaken = 0;
		foreach (GameObject goal in goals) {
			if (goal.GetComponent<Goal>().GetReachedStatus()) {
				nbGoalTaken++;
			}
		}
		// Reaching any single goal is enough. goalOK never returns to false, and timeGoal keeps
		// the time of the first frame it was set.
		if (nbGoalTaken > 0) {
			if (!goalOK) {
				timeGoal = Time.time;
			}
			goalOK = true;
		}

		// Standing on the exit counts only after the goal is taken; before that it does nothing.
		if (player.GetComponent<MainCharacterControl>().GetIsOnExit() && goalOK) {
			Debug.Log("Finish!");
			if (!exitOK) {
				timeEnd = Time.time;
			}
			exitOK = true;
		}
	}

	public void SetDialogGameState() {
		gameState = GameState.Dialog;
		
		MainCharacterControl pc = player.GetComponent<MainCharacterControl>();
		pc.enableMove = false;
		pc.enableJump = false;
		pc.enableAct = false;
	}

	public void SetPlayGameState() {
		gameState = GameState.Play;
		
		MainCharacterControl pc = player.GetComponent<MainCharacterControl>();
		pc.enableMove = true;
		pc.enableJump = true;
		pc.enableAct = true;
	}

	public bool GetGoalOK() {
		return goalOK;
	}

	public bool GetExitOK() {
		return exitOK;
	}

	public GameState GetGameState() {
		return gameState;
	}

	public int GetTotalSeen() {
		return totalSeen;
	}

	public int GetNbSeeing() {
		return nbSeeing;
	}

	public float GetTimeStart()
	{
		return timeStart;
	}

	public float GetTimeEnd()
	{
		return timeEnd;
	}

	public float GetTimeGoal()
	{
		return timeGoal;
	}

	// Main methods
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		camera = GameObject.FindGameObjectWithTag("MainCamera");
		// Goals are captured once here, so goal objects created later are never checked.
		goals = GameObject.FindGameObjectsWithTag("Goal");
		timeStart = Time.time;
	}
	
	void Update () {
		UpdateMissionStats();
	}
}
