/*
 * Runs the tutorial exercise selected by tutorialState. Each frame it checks a condition on the
 * player and plays DialogPlayer entries in response. Awake and Start look up the game manager,
 * camera, player and the "instructorRoot" object, then start the attached DialogPlayer. While
 * GameManager reports the Play state, each exercise method switches off some of the player's
 * abilities and plays "WellDone" when its goal is met. The run-and-see exercise also plays
 * "Failed" when the target leaves view. The dialog callback, which moves the instructor with a
 * puff of smoke, is registered only for the See exercise.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public enum TutorialState {
		SimpleTalk,
		See,
		RunStraight,
		RunAndSee,
		Jump,
		Climb,
	};

	public Transform target;

	private GameObject mainCamera;
	private GameObject player;
	private GameObject master;

	private ControlManager controlManager;
	private MainCharacterControl playerControl;
	private GameManager gameManager;
	private DialogPlayer dialogPlayer;
	
	public TutorialState tutorialState = TutorialState.See;
	
	/// <summary>
	/// 3*256 sets bits 8 and 9, so ~playerMask makes the visibility raycast ignore layers 8 and 9.
	/// </summary>
	private LayerMask playerMask = 3*256;

	/// <summary>
	/// seenTime counts the seconds the target has stayed visible without a break.
	/// </summary>
	private float seenTime;

	private bool isGoalReached;

	private bool IsVisibleFromCamera(GameObject camera, Transform target) {
		// Viewport x and y run from 0 to 1 across the view, so both Abs tests mean strictly on
		// screen, and z>0 means in front of the camera.
		Vector3 viewPoint = mainCamera.camera.WorldToViewportPoint(target.position);
		if (viewPoint.z>0 && Mathf.Abs(viewPoint.x-0.5f)<0.5f && Mathf.Abs(viewPoint.y-0.5f)<0.5f) {
			// Raycast to check if not blocked
			Vector3 rayDir = target.position + 1.5f*Vector3.up - mainCamera.transform.position;
			RaycastHit hit;
			if (Physics.Raycast(mainCamera.transform.position, rayDir, out hit, rayDir.magnitude+0.5f, ~playerMask)) {
				if (hit.collider.gameObject == target.gameObject) {
					return true;
				} else {
					return false;
				}
			} else {
				// No hit, check fail
				return false;
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// References are found in Awake so they are ready before Start uses player.
	/// </summary>
	void Awake() {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		controlManager = GameObject.FindGameObjectWithTag("ControlManager").GetComponent<ControlManager>();
		
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		player = GameObject.FindGameObjectWithTag("Player");

		master = GameObject.Find("instructorRoot");
	}

	void Start () {
		dialogPlayer = GetComponent <DialogPlayer>();
		dialogPlayer.Play();
		playerControl = player.GetComponent<MainCharacterControl>();

		// The callback is registered only when the scene starts in the See state.
		if (tutorialState == TutorialState.See) {
			dialogPlayer.SetCallback(Callback);
		}
	}

	private void Callback(Dialog dialog) {
		if (dialog.GetAction() == "Move") {
			// Disparition/Apparition!
			for (int i=0; i<5; i++) {
				Instantiate(Resources.Load ("Prefabs/Utils/Particles/zenSmoke"), master.transform.position + 0.36f*i*Vector3.up, Quaternion.identity);
			}
			master.transform.position = new Vector3(-15.0f, 0.0f, 22.5f);
			master.transform.rotation = Quaternion.Euler(0,150,0);
		}
	}

	private void TutorialSee() {
		if (gameManager.GetGameState() == GameManager.GameState.Play) {
			// The switches are cleared again on every Play-state frame, which overrides
			// SetPlayGameState turning them back on.
			playerControl.enableMove = false;
			playerControl.enableJump = false;
			playerControl.enableAct = false;
			
			if (IsVisibleFromCamera(mainCamera, target)){
				seenTime += Time.deltaTime;
				if (seenTime > 3.0f) {
					dialogPlayer.Play("WellDone");
				}
			} else {
				// Any frame out of view resets the count, so the 3 seconds must be continuous.
				seenTime = 0.0f;
			}
		}
	}

	private void TutorialRunStraight() {
		if (gameManager.GetGameState() == GameManager.GameState.Play) {
			// Only horizontal movement, jump and act are switched off here. Success means getting
			// within 1 unit of the target.
			playerControl.enableHorizontalMove = false;
			playerControl.enableJump = false;
			playerControl.enableAct = false;
			
			if (Vector3.Distance(player.transform.position, target.position)<1.0f) {
				dialogPlayer.Play("WellDone");
			}
		}
	}
	
	private void TutorialRunAndSee() {
		if (gameManager.GetGameState() == GameManager.GameState.Play) {
			playerControl.enableJump = false;
			playerControl.enableAct = false;
			
			// Both checks run on the same frame, so when the target is out of view and the player
			// is close, "Failed" is played first and "WellDone" after it.
			if (!IsVisibleFromCamera(mainCamera, target)) {
				dialogPlayer.Play("Failed");
			}
			if (Vector3.Distance(player.transform.position, target.position)<1.0f) {
				dialogPlayer.Play("WellDone");
			}
		}
	}
	
	private void TutorialJump() {
		if (gameManager.GetGameState() == GameManager.GameState.Play) {
			playerControl.enableAct = false;
			
			if (Vector3.Distance(player.transform.position, target.position)<1.0f) {
				dialogPlayer.Play("WellDone");
			}
		}
	}
	
	private void TutorialClimb() {
		if (gameManager.GetGameState() == GameManager.GameState.Play) {
			playerControl.enableAct = false;
			
			if (Vector3.Distance(player.transform.position, target.position)<1.0f) {
				dialogPlayer.Play("WellDone");
			}
		}
	}
	
	/// <summary>
	/// SimpleTalk has no branch here, so that state only runs the dialog started in Start.
	/// </summary>
	void Update () {
		if (tutorialState == TutorialState.See) {
			TutorialSee();
		} else if (tutorialState == TutorialState.RunStraight) {
			TutorialRunStraight();
		} else if (tutorialState == TutorialState.RunAndSee) {
			TutorialRunAndSee();
		} else if (tutorialState == TutorialState.Jump) {
			TutorialJump();
		} else if (tutorialState == TutorialState.Climb) {
			TutorialClimb();
		}
	}
}
