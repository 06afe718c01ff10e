/*
 * Drives a player character through four movement states (run, slide, jump and climb) each physics
 * step, and also handles aiming, shooting arrows and a sword-swing animation flag. FixedUpdate
 * feeds input from ControlManager into Move, which runs the branch for the current state, moves
 * the CharacterController, then tests transitions and calls one of the Set…State methods.
 * OnControllerColliderHit runs during each controller.Move and fills the contact lists and
 * lastContactFrame. The transition tests then read those contacts, so the contact data always
 * describes the latest move. Climbing is a grid of short timed steps whose target points are found
 * by raycasts in CheckFinalClimbPosition. Update only latches button edges, which Act consumes at
 * the next physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainCharacterControl : MonoBehaviour {
	public float speed = 3.0f;
	public float speedStrafe = 4.0f;
	public float jumpSpeed = 5.0f;
	public float climbSpeed = 3.0f;

	/// <summary>
	/// Both slope angles are in degrees and are turned into tangents in Start; tan(30°) ≈ 0.577
	/// scales how far the climb probes reach for a given height difference.
	/// </summary>
	float climbBackSlopeAngle = 30.0f;
	float climbFrontSlopeAngle = 30.0f;
	/// <summary>
	/// These limits are compared against surface normal y, which is the cosine of the slope angle.
	/// A value of 0.5 marks 60° of slope, so flatter surfaces count as walkable. A value of -0.5
	/// marks a 120° overhang, so anything past that is treated as ceiling.
	/// </summary>
	float climbStartLimit = 0.5f;
	float climbEndLimit = -0.5f;
	float climbJump = 0.5f;
	/// <summary>
	/// Each climb step interpolates over this many seconds; see the percentTime computation in
	/// Climb.
	/// </summary>
	float timeClimbStep = 0.15f;
	float stepValue = 0.45f;
	float marginValue = 0.1f;
	float maxDepthValue = 0.33f;
	float distanceToWall = 0.09f;
	float timeInAir;
	float timeInAirBeforeClimb = 0.2f;
	float climbDownJumpToEarth = 0.5f;
	float timeBeforeJump = 0.2f;
	float timeBeforeForceRefill = 1.0f;
	Vector3 moveDirection;
	Vector3 runNormal;
	float runSpeed = 4.0f;
	float smoothOrientSpeed = 0.2f;
	float slidePower = 7.0f;
	float timeInAirBeforeJump = 0.2f;
	/// <summary>
	/// These lists are cleared in CharacterMove before every controller.Move and refilled by
	/// OnControllerColliderHit, so they only hold hits from the most recent move.
	/// </summary>
	List<ControllerColliderHit> contactHits = new List<ControllerColliderHit> ();
	List<Frame> contactFrames = new List<Frame> ();
	float runStartTime;
	float slideStartTime;
	float jumpTimeStart;
	/// <summary>
	/// Every raycast uses the inverse of this mask, so colliders on these two layers are ignored by
	/// all probes.
	/// </summary>
	LayerMask playerMask = (1 << 8) | (1 << 9);
	ControllerColliderHit lastContactHit;
	Frame lastContactFrame;
	int nbContacts;
	CollisionFlags contactFlags;
	float targetHeightCoeff = 0.4f;
	float weaponRange = 50.0f;
	int arrowNumber = 200;
	float lifeMax = 10.0f;
	/// <summary>
	/// Climb force drains one unit per second while climbing and refills at climbForceReloadSpeed
	/// while running on ground. From empty, a full refill takes 20 / 0.5 = 40 seconds.
	/// </summary>
	float climbForceMax = 20.0f;
	float climbForceReloadSpeed = 0.5f;

	public enum State {
		Run, Climb, Slide, Jump
	}

	State state;
	private enum ClimbState
	{
		Wait, Move, GetUp
	}
	ClimbState climbState;
	Vector3 climbObjectivePoint;
	Vector3 climbObjectiveNormal;
	Vector3 climbStartPoint;
	Vector3 climbStartNormal;
	Vector3 climbLastPosition;
	float climbStartTime;

	float backSlopeCoeff;
	float frontSlopeCoeff;

	/// <summary>
	/// A local basis at a contact point. forward points into the surface (the negated normal), so
	/// -forward.y equals the surface normal's y. contact stays false until ComputeContactFrame
	/// fills the frame.
	/// </summary>
	struct Frame
	{
		public Vector3 forward;
		public Vector3 up;
		public Vector3 right;
		public Vector3 point;
		public bool contact;
	}

	LineRenderer lineRenderer;
	Animator animator;
	CharacterController controller;
	GameObject mainCamera;
	Transform meshTransform;
	ControlManager controlManager;
	GameManager gameManager;
	bool mouseLeftDown;
	bool mouseRightDown;
	bool mouseLeftUp;
	bool isOnExit;
	float weaponDistance;
	float life;
	float climbForce;

	/// <summary>
	/// When cleared, FixedUpdate still calls Move with zero input, so gravity and state transitions
	/// keep running.
	/// </summary>
	[HideInInspector]
	public bool enableMove = true;

	[HideInInspector]
	public bool enableHorizontalMove = true;

	[HideInInspector]
	public bool enableAct = true;

	[HideInInspector]
	public bool enableJump = true;

	public float GetLife() {
		return life;
	}

	public float GetLifeMax() {
		return lifeMax;
	}

	public int GetArrowNumber() {
		return arrowNumber;
	}

	public float GetClimbForce() {
		return climbForce;
	}

	public float GetClimbForceMax() {
		return climbForceMax;
	}

	public bool GetIsOnExit() {
		return isOnExit;
	}

	public State GetState() {
		return state;
	}

	/// <summary>
	/// Life is clamped at zero and never goes negative. Nothing here handles reaching zero.
	/// </summary>
	public void Damage(float damage) {
		life -= damage;
		if (life <= 0.0f) {
			life = 0.0f;
		}
	}

	// Use this for initialization
	void Start () {
		// Looks up the scene objects by tag and the child named perso, which must all exist or the
		// later GetComponent and Find results are null. It turns the slope angles into tangents
		// (30° → 0.577) and starts life and climb force at their maxima. It adds a hidden
		// LineRenderer for debugging contact frames and attaches a collider prefab to the
		// right-hand bone so it follows the arm animation.
		controller = GetComponent<CharacterController>();
		animator = GetComponentInChildren<Animator> ();
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ();
		controlManager = GameObject.FindGameObjectWithTag ("ControlManager").GetComponent<ControlManager> ();
		meshTransform = transform.Find ("perso");
		backSlopeCoeff = Mathf.Tan(climbBackSlopeAngle / 180.0f * Mathf.PI);
		frontSlopeCoeff = Mathf.Tan(climbFrontSlopeAngle / 180.0f * Mathf.PI);
		climbForce = climbForceMax;
		life = lifeMax;

		lineRenderer = gameObject.AddComponent<LineRenderer> ();
		lineRenderer.material = new Material (Shader.Find ("Particles/Additive"));
		lineRenderer.enabled = false;

		moveDirection = Vector3.zero;
		runNormal = Vector3.up;

		Transform trans = transform.Find ("perso/Armature/root/spine1/spine2/shoulder_r/upperArm_r/lowerArm_r/hand_r");
		GameObject col = Instantiate (Resources.Load ("Prefabs/Sets/cubeCollider"), trans.position, Quaternion.identity) as GameObject;
		col.transform.parent = trans;
	}

	/// <summary>
	/// Each Set…State method returns early when already in that state, so calling it every frame
	/// does not reset its start timer. Each one also zeroes or replaces moveDirection.
	/// </summary>
	void SetRunState() {
		if (state == State.Run) {
			return;
		}
		state = State.Run;
		animator.SetBool ("IsClimbing", false);
		timeInAir = 0.0f;
		// runStartTime gates both jumping (timeBeforeJump) and climb-force refill
		// (timeBeforeForceRefill) in Move.
		runStartTime = Time.time;
		Debug.Log ("Set Run");
		moveDirection = Vector3.zero;
	}

	void SetClimbingState(Vector3 point, Vector3 normal) {
		if (state == State.Climb) {
			return;
		}
		state = State.Climb;
		climbState = ClimbState.Move;
		// The first climb step interpolates from the current position and facing toward the point
		// found by ClimbTransition.
		climbStartPoint = transform.position;
		climbStartNormal = -transform.forward;
		climbObjectivePoint = point;
		climbObjectiveNormal = normal;
		climbStartTime = Time.time;
		animator.SetBool ("IsClimbing", true);
		timeInAir = 0.0f;
		Debug.Log ("Set Climb");
		moveDirection = Vector3.zero;
	}

	void SetSlideState() {
		if (state == State.Slide) {
			return;
		}
		state = State.Slide;
		timeInAir = 0.0f;
		slideStartTime = Time.time;
		animator.SetBool ("IsClimbing", false);
		animator.SetFloat ("Speed", 0.0f);
		Debug.Log ("Set Slide");
		moveDirection = Vector3.zero;
	}

	void SetJumpState(Vector3 direction, bool impulse=true) {
		if (state == State.Jump) {
			return;
		}
		state = State.Jump;
		timeInAir = 0.0f;
		jumpTimeStart = Time.time;
		animator.SetBool ("IsClimbing", false);
		Debug.Log ("Set Jump");
		// With impulse, vertical speed becomes jumpSpeed (5). Without it, the passed direction's
		// own y is kept, which is how walking off an edge or pushing off a wall starts a fall
		// rather than a leap.
		moveDirection = new Vector3 (direction.x, impulse ? jumpSpeed : direction.y, direction.z);
	}

	/// <summary>
	/// Reports a slide only when ground below is not walkable, the character is not moving upward,
	/// and the last contact this move was steeper than 60° (normal y below 0.5).
	/// </summary>
	bool SlideTransition(Vector3 position) {
		if (RunTransition (position)) {
			return false;
		}
		if (moveDirection.y > 0.0f) {
			return false;
		}
		if (nbContacts > 0 && -lastContactFrame.forward.y < climbStartLimit)
		{
			Debug.Log ("contact frames suggests slide " + lastContactHit.normal.y.ToString ("F4") + " " + -lastContactFrame.forward.y);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts five downward rays of three radii in length, each starting one radius above the feet.
	/// One ray is at the centre and the other four are offset one radius along ±forward and ±right.
	/// Any hit on a surface with normal y ≥ 0.5 counts as ground to run on, so standing on a narrow
	/// edge still counts as grounded.
	/// </summary>
	bool RunTransition(Vector3 position) {
		RaycastHit hit;
		RaycastHit fHit;
		RaycastHit bHit;
		RaycastHit rHit;
		RaycastHit lHit;
		float raycastSlopeDistance = controller.radius * 3;
		// While rising (for example during the first part of a jump), no run transition is
		// allowed, so the jump is not cancelled at take-off.
		if (moveDirection.y > 0.0f) {
			return false;
		}
		bool verticalHit = Physics.Raycast (position + transform.up * controller.radius, - transform.up, out hit, raycastSlopeDistance, ~playerMask);
		if (verticalHit && hit.normal.y >= climbStartLimit) {
			return true;
		}
		bool frontHit = Physics.Raycast (position + (transform.up - transform.forward) * controller.radius, - transform.up, out fHit, raycastSlopeDistance, ~playerMask);
		if (frontHit && fHit.normal.y >= climbStartLimit) {
			return true;
		}
		bool backHit = Physics.Raycast (position + (transform.up + transform.forward) * controller.radius, - transform.up, out bHit, raycastSlopeDistance, ~playerMask);
		if (backHit && bHit.normal.y >= climbStartLimit) {
			return true;
		}
		bool rHitTr = Physics.Raycast (position + (transform.up - transform.right) * controller.radius, - transform.up, out rHit, raycastSlopeDistance, ~playerMask);
		if (rHitTr && rHit.normal.y >= climbStartLimit) {
			return true;
		}
		bool lHitTr = Physics.Raycast (position + (transform.up + transform.right) * controller.radius, - transform.up, out lHit, raycastSlopeDistance, ~playerMask);
		if (lHitTr && lHit.normal.y >= climbStartLimit) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses a shorter ray than RunTransition (radius + 0.1 from one radius up), so a slide only
	/// ends when walkable ground is right under the centre.
	/// </summary>
	bool SlideToRunTransition(Vector3 position) {
		RaycastHit hit;
		bool hitTrue;
		float distance = controller.radius + 0.1f;
		hitTrue = Physics.Raycast (position + transform.up * controller.radius, - transform.up, out hit, distance, ~playerMask);
		if (hitTrue) {
			if (hit.normal.y >= climbStartLimit) {
				Debug.Log ("vertical raycast suggests run");
				return true;
			}
		}
		return false;
	}

	bool ClimbTransition(Vector3 point, Vector3 direction, out Vector3 climbObjectivePoint, out Vector3 climbObjectiveNormal) { 
		climbObjectivePoint = Vector3.zero;
		climbObjectiveNormal = Vector3.zero;
		// The && chain short-circuits, so the five raycasts in CheckFinalClimbPosition only run
		// once the cheap checks pass. Those checks need a contact with a Climbable-tagged object,
		// remaining climb force, more than 0.2 s airborne, and a contact slope between 60° and
		// 120°.
		bool result = nbContacts > 0
			 	&& lastContactHit.gameObject.tag == "Climbable"
			 	&& climbForce > 0.0f
				&& timeInAir > timeInAirBeforeClimb
				&& -lastContactFrame.forward.y < climbStartLimit
				&& -lastContactFrame.forward.y > climbEndLimit
				&& CheckFinalClimbPosition(point, direction, out climbObjectivePoint, out climbObjectiveNormal);
		return result;
	}

	void ComputeContactFrame(Vector3 point, Vector3 normal, out Frame frame) {
		// Walls and steep slopes use world up to build the basis. Walkable surfaces use the
		// character's forward instead, since world up would be nearly parallel to frame.forward
		// there and the cross product would degenerate.
		if (normal.y < climbStartLimit)
		{
			frame.up = Vector3.up;
		} else {
			frame.up = transform.forward;
		}
		frame.forward = - normal;
		// Re-orthonormalises. For a wall with normal (0,0,-1): forward = (0,0,1), right =
		// up×forward = (1,0,0), and up = forward×right = (0,1,0).
		frame.right = Vector3.Cross (frame.up, frame.forward);
		frame.right.Normalize ();
		frame.up = Vector3.Cross (frame.forward, frame.right);
		frame.up.Normalize ();
		frame.point = point;
		frame.contact = true;
	}

	/// <summary>
	/// Draws the basis as one polyline: the right tip, the point, a step out of the surface along
	/// -forward, the point again, then the up tip.
	/// </summary>
	void DisplayContactFrame(Vector3 position, Vector3 right, Vector3 forward, Vector3 up) {
		lineRenderer.enabled = true;
		lineRenderer.SetVertexCount (5);
		lineRenderer.SetColors (Color.red, Color.green);
		lineRenderer.SetWidth (0.2f, 0.2f);
		lineRenderer.SetPosition (0, position + right);
		lineRenderer.SetPosition (1, position);
		lineRenderer.SetPosition (2, position - forward);
		lineRenderer.SetPosition (3, position);
		lineRenderer.SetPosition (4, position + up);
	}

	void DisplayContactFrame(Frame frame) {
		DisplayContactFrame (frame.point, frame.right, frame.forward, frame.up);
	}

	/// <summary>
	/// Flattens the camera's forward and right onto the ground plane so the camera's pitch does not
	/// change speed. The sum is capped to length 1. Inputs (1,1) give length √2 and are normalised
	/// to 1, while (0.5,0.5) gives 0.707 and is kept.
	/// </summary>
	Vector3 GetDirectionFromCamera(float vertical, float horizontal) {
		Vector3 camFlatForward = new Vector3 (mainCamera.transform.forward.x, 0.0f, mainCamera.transform.forward.z);
		camFlatForward.Normalize ();
		Vector3 camFlatRight = new Vector3 (mainCamera.transform.right.x, 0.0f, mainCamera.transform.right.z);
		camFlatRight.Normalize ();
		Vector3 direction = vertical * camFlatForward + horizontal * camFlatRight;
		if (direction.sqrMagnitude > 1.0f) {
			direction.Normalize ();
		}
		return direction;
	}


	/// <summary>
	/// Accumulates airborne time and clears the contact data before moving, because
	/// OnControllerColliderHit fires inside controller.Move. While the controller is disabled
	/// during a climb step, no move happens and the previous contactFlags are returned.
	/// </summary>
	CollisionFlags CharacterMove(Vector3 direction) {
		if (controller.enabled && !controller.isGrounded) {
			timeInAir += Time.deltaTime;
		} else {
			timeInAir = 0.0f;
		}
		nbContacts = 0;
		lastContactFrame.contact = false;
		contactHits.Clear ();
		contactFrames.Clear ();
		if (controller.enabled) {
			contactFlags = controller.Move (direction);
		}
		return contactFlags;
	}

	/// <summary>
	/// Turns 20% of the way toward the horizontal part of direction on each call. It then strips
	/// pitch and roll so the root always stays upright, leaving any wall lean to meshTransform.
	/// </summary>
	void CharacterSmoothOrient(Vector3 direction) {
		direction.Normalize ();
		if (direction.x != 0.0f || direction.z != 0.0f) {
			Quaternion lookRotation = new Quaternion ();
			lookRotation.SetLookRotation (direction);
			transform.rotation = Quaternion.Slerp (transform.rotation, lookRotation, smoothOrientSpeed);
		}
		Vector3 flatEulers = transform.rotation.eulerAngles;
		Quaternion flatRotation = Quaternion.Euler (0.0f, flatEulers.y, 0.0f);
		transform.rotation = flatRotation;
	}

	/// <summary>
	/// Returns how far to pull a probe origin back against the climb direction, and gives the ray
	/// length through distanceMax. The pull-back grows with the probe's height difference so
	/// slanted walls are still reached. For a difference of 0: 0.45·cos30° + 0.1 ≈ 0.49. With
	/// radius 0.5 and height 2, distanceMax ≈ 0.49 + 0.49 + 0.5 + 0.09 + 2·0.577 ≈ 2.72.
	/// </summary>
	float GetRaycastOffsetAndDistance(Vector3 refPos, Vector3 newPos, out float distanceMax) {
		float yOffset = (newPos - refPos).y;
		float backOffset = stepValue * Mathf.Cos (climbBackSlopeAngle/180.0f * Mathf.PI) + Mathf.Abs (yOffset) * backSlopeCoeff + marginValue;
		float frontOffset = stepValue * Mathf.Cos (climbFrontSlopeAngle/180.0f * Mathf.PI) + Mathf.Abs (yOffset) * frontSlopeCoeff + marginValue ;
		distanceMax = backOffset + frontOffset  + controller.radius + distanceToWall + controller.height * backSlopeCoeff;  
		if (yOffset > 0.0f) {
			return backOffset;
		}
		return frontOffset;
	}

	/// <summary>
	/// Decides whether the character can hang at a spot. All five probes cast along direction must
	/// hit. The surface through three of the hits must not be overhanging, must be coplanar within
	/// maxDepthValue, and must not be too flat. The final body sphere must be free, and when facing
	/// the same wall the depth change must stay under stepValue. The out parameters are zero on
	/// every failed path, so callers overwrite their objective on each attempt.
	/// </summary>
	bool CheckFinalClimbPosition(Vector3 position, Vector3 direction, out Vector3 correctedPosition, out Vector3 correctedNormal) {
		float characterHeight = controller.height;
		float characterRadius = controller.radius;
		Vector3 unitY = Vector3.Cross(Vector3.up, direction);
		//Up vector is reversed gravity vector
		Vector3 upVector = Vector3.up;
		// unitY is horizontal and perpendicular to direction, so A is near head height on one
		// side, B and C are near foot height on either side, D is at mid-height centre and H is at
		// the feet.
		correctedPosition = Vector3.zero;
		correctedNormal = Vector3.zero;
		//define point from where rays are fired
		Vector3 memberA = position + (characterHeight-characterRadius)*upVector - characterRadius * unitY;
		Vector3 memberB = position + characterRadius*upVector - characterRadius* unitY;
		Vector3 memberC = position + characterRadius*upVector + characterRadius* unitY;
		Vector3 memberD = position + characterHeight/2 * upVector;
		Vector3 memberH = position;
		float distanceMaxA;
		memberA -= direction * GetRaycastOffsetAndDistance (transform.position, memberA, out distanceMaxA);
		float distanceMaxB;
		memberB -= direction * GetRaycastOffsetAndDistance (transform.position, memberB, out distanceMaxB);
		float distanceMaxC;
		memberC -= direction * GetRaycastOffsetAndDistance (transform.position, memberC, out distanceMaxC);
		float distanceMaxD;
		memberD -= direction * GetRaycastOffsetAndDistance (transform.position, memberD, out distanceMaxD);
		float distanceMaxH;
		memberH -= direction * GetRaycastOffsetAndDistance (transform.position, memberH, out distanceMaxH);
		bool a, b, c, d, H;
		RaycastHit hitA, hitB, hitC, hitD;
		//Raycast in the direction of climb
		a = Physics.Raycast (memberA, direction, out hitA, distanceMaxA, ~playerMask);
		// H only needs to hit, so no hit info is kept for it.
		b = Physics.Raycast(memberB, direction, out hitB, distanceMaxB, ~playerMask);
		c = Physics.Raycast (memberC, direction, out hitC, distanceMaxC, ~playerMask);
		d = Physics.Raycast (memberD, direction, out hitD, distanceMaxD, ~playerMask);
		H = Physics.Raycast(memberH, direction, distanceMaxH, ~playerMask);
		if (!a || !b || !c || !d || !H) {
			Debug.Log ("Member Ray pb " + a + b + c + d + H);
			return false;
		}
		// contactDirection averages the three inward normals; the depth tests below measure
		// offsets of the hit points along it.
		Vector3 contactDirection = -(hitB.normal + hitC.normal + hitA.normal)/3;
		Vector3 planeNormal = Vector3.Cross (hitC.point - hitB.point, hitA.point- hitB.point);
		planeNormal.Normalize ();
		//Contact frame
		unitY = Vector3.Cross(upVector, planeNormal);
		// The basis built here is not read below.
		upVector = Vector3.Cross(planeNormal, unitY);
		if (hitC.normal.y < climbEndLimit || hitB.normal.y < climbEndLimit || hitA.normal.y < climbEndLimit) {
			Debug.Log ("Pente trop negative (plafond!)");
			return false;
		}
		float distA, distB;
		distA = Mathf.Abs (Vector3.Dot (contactDirection, hitB.point - hitC.point));
		distB = Mathf.Abs (Vector3.Dot (contactDirection, hitA.point - hitB.point));
		if (distA > maxDepthValue || distB > maxDepthValue) {
			Debug.Log ("Appuis non coplanaires: " + distA + " " + distB);
			return false;
		}
		if (hitA.normal.y >= climbStartLimit || hitC.normal.y >= climbStartLimit || hitB.normal.y >= climbStartLimit) {
			Debug.Log ("normal too horizontal");
			return false;
		}
		//Check endClimb Position validity
		correctedNormal = -planeNormal;
		//Remove vertical part of normal
		Vector3 horizontalNormal = new Vector3 (correctedNormal.x, 0.0f, correctedNormal.z);
		// Only the horizontal part of the normal is used, so on a leaning wall the character is
		// pushed straight out rather than up or down.
		horizontalNormal.Normalize ();
		// The hang point is the midpoint of the two foot hits, lowered one radius and moved radius
		// + distanceToWall out from the wall. The overlap test uses the same spot without the
		// lowering.
		correctedPosition = 0.5f*(hitC.point + hitB.point) - characterRadius * this.transform.up + (characterRadius + this.distanceToWall) * horizontalNormal;
		Vector3 evalPos = 0.5f*(hitC.point + hitB.point) + (characterRadius + this.distanceToWall) * horizontalNormal; 
		if (Physics.CheckSphere (evalPos, characterRadius, ~playerMask)) {
			Debug.Log("Final pos in contact!");
			return false;
		}
		//Check depth variation
		{
			// Only when the plane normal is within about 25° of forward, meaning the same wall, is
			// a depth jump larger than one step (0.45) rejected.
			float orientAngle;
			orientAngle = Vector3.Dot(planeNormal, this.transform.forward);
			if (orientAngle > 0.9f) {
				float depthVar = Vector3.Dot (planeNormal, correctedPosition - this.transform.position);
				if (System.Math.Abs (depthVar) > this.stepValue) {
					Debug.Log ("Depth diff pb" + System.Math.Abs(depthVar));
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Walkable ground within 0.5 below lets a downward input end the climb.
	/// </summary>
	bool GroundBelow(Vector3 position) {
		float distance = climbDownJumpToEarth;
		RaycastHit hit;
		bool raycastHit = Physics.Raycast (position, -transform.up, out hit, distance, ~playerMask);
		return raycastHit && hit.normal.y >= climbStartLimit;
	}

	/// <summary>
	/// A ceiling-like surface (normal y below -0.5) within one climb step plus the body height
	/// blocks an upward step.
	/// </summary>
	bool GroundAboveHead(Vector3 position) {
		float distance = climbJump + controller.height;
		RaycastHit hit;
		bool raycastHit = Physics.Raycast (position, transform.up, out hit, distance, ~playerMask);
		return raycastHit && hit.normal.y < climbEndLimit;
	}

	/// <summary>
	/// Finds a ledge top to climb onto. A forward ray at mid-height measures the wall's slope, and
	/// wallDirection becomes the wall's tangent in the forward/up plane. If nothing is hit, it
	/// stays straight up. The probe start is then moved up along that tangent by correctionDistance
	/// of height plus one unit, and out past the wall, and a ray is cast down from there. With
	/// height 2 and radius 0.5, correctionDistance is 2 - 0.5 + 0.25 = 1.75 and the downward ray is
	/// 3.75 long.
	/// </summary>
	bool GroundAbove(Vector3 position, out Vector3 getUpPosition) {
		Vector3 wallDirection = Vector3.up;
		//First calculate wall orientation
		float raycastWallDistance = controller.radius + marginValue + controller.height/2;
		RaycastHit wallHit;
		bool wallDetected = Physics.Raycast (position + transform.up * controller.height/2, transform.forward, out wallHit, raycastWallDistance, ~playerMask);
		if (wallDetected) {
			wallDirection = Vector3.Cross (transform.right, wallHit.normal);
			// Removes any sideways part so only the wall's lean toward or away from the character
			// remains.
			wallDirection = wallDirection - Vector3.Dot (wallDirection, transform.right) * transform.right;
		}
		Debug.Log ("wallDirection" + wallDirection);

		float correctionDistance = controller.height - controller.radius + climbJump/2;
		Vector3 advanceVector = wallDirection * correctionDistance / wallDirection.y + this.transform.up;
		Debug.Log ("avancee" + advanceVector);
		Vector3 hitStart = position + this.transform.forward * (controller.radius + distanceToWall) + advanceVector;
		hitStart += controller.radius * (2*transform.up + transform.forward);
		getUpPosition = Vector3.zero;
		float hitDist = correctionDistance + 2.0f;
		bool boxHit = Physics.Raycast (hitStart, -transform.up, out wallHit, hitDist, ~playerMask);
		Debug.Log ("RayA " + boxHit + "Normal " + wallHit.normal);
		if (boxHit && wallHit.normal.y >= climbStartLimit)
		{
			// The landing is 0.2 above the hit. It is refused when anything lies within one body
			// height straight above the hit point.
			getUpPosition = wallHit.point + 0.2f * transform.up;
			if (Physics.Raycast(wallHit.point, Vector3.up, controller.height))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drains climb force each step and drops to Run at zero. In Wait it reads the raw inputs, with
	/// a 0.5 dead zone, and tries the options in a fixed order; the first one that succeeds wins.
	/// In Move and GetUp it plays the timed interpolation toward the chosen point with the
	/// controller disabled.
	/// </summary>
	void Climb(float vertical, float horizontal)
	{
		Vector3 climbDirection = new Vector3(0.0f, 0.0f, 0.0f);
		float characterRadius = controller.radius;
		climbForce -= Time.deltaTime;
		if (climbForce <= 0.0f) {
			climbForce = 0.0f;
			controller.enabled = true;
			SetRunState ();
			return;
		}
		if (climbState == ClimbState.Wait) {
			if (Mathf.Abs (horizontal) < 0.5f && Mathf.Abs (vertical) < 0.5f && !controlManager.GetJumpButton ()) {
				return;
			}
			// Horizontal input takes priority over vertical, so a diagonal input steps sideways.
			// With only the jump button pressed, climbDirection stays zero.
			if (horizontal > 0.0f) {
				climbDirection = climbJump * transform.right;
			} else if (horizontal < 0.0f) {
				climbDirection = -climbJump * transform.right;
			} else if (vertical > 0.0f) {
				climbDirection = climbJump * transform.up;
			} else if (vertical < 0.0f) {
				climbDirection = -climbJump * transform.up;
			}
			climbStartPoint = transform.position;
			climbStartNormal = transform.Find ("perso").forward;
			climbStartTime = Time.time;
			// These are how far the wall may lean back or forward over the body height. They widen
			// the outer-corner probes.
			float distBack = (controller.height - controller.radius) * backSlopeCoeff;
			float distFront = (controller.height - controller.radius) * frontSlopeCoeff;
			if (enableJump && controlManager.GetJumpButton()) {
				lastContactFrame = new Frame();
				ComputeContactFrame(climbStartPoint, climbStartNormal, out lastContactFrame);
				Vector3 oldEulers = meshTransform.rotation.eulerAngles;
				Quaternion flatRotation = Quaternion.Euler (0.0f, oldEulers.y, 0.0f);
				meshTransform.rotation = flatRotation;
				// The start normal comes from the mesh's forward. If it points level or upward,
				// the character drops into a slide. Otherwise it pushes off along that normal,
				// keeping the normal's own y.
				if (climbStartNormal.y >= 0.0f) {
					SetSlideState();
				} else {
					Vector3 posDir = -lastContactFrame.forward;
					SetJumpState(posDir, false);
				}
			}
			else if (vertical < 0.0f && GroundBelow (transform.position))
			{
				// Reaching the ground ends the climb instantly, with no interpolation.
				SetRunState ();
			}
			else if (vertical > 0.0f && GroundAboveHead (transform.position))
			{
				// Stays in Wait; the later options, including the ledge get-up, are not tried.
				return;
			}
			else if (horizontal > 0.0f && CheckFinalClimbPosition(transform.position, transform.right, out climbObjectivePoint, out climbObjectiveNormal)
				|| horizontal < 0.0f && CheckFinalClimbPosition(transform.position, -transform.right, out climbObjectivePoint, out climbObjectiveNormal))//Corner climb
			{
				// Inner corner: a climbable wall directly to the side is taken before any step on
				// the current wall.
				climbState = ClimbState.Move;
				controller.enabled = false;
				Debug.Log("Move Int Corner from " + transform.position + " to " + climbObjectivePoint);
			}
			else if (CheckFinalClimbPosition (transform.position + climbDirection, transform.forward, out climbObjectivePoint, out climbObjectiveNormal)
				|| CheckFinalClimbPosition (transform.position + climbDirection/2, transform.forward, out climbObjectivePoint, out climbObjectiveNormal))//Slide climb
			{
				// A full step is tried first, then a half step, both against the current wall.
				climbState = ClimbState.Move;
				controller.enabled = false;
				Debug.Log("Move Slide from " + transform.position.ToString("F4") + " to " + climbObjectivePoint.ToString("F4"));
			}
			else if (horizontal > 0.0f && CheckFinalClimbPosition(transform.position + (transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue - distBack)),
										-transform.right, out climbObjectivePoint, out climbObjectiveNormal)
				   || horizontal > 0.0f && CheckFinalClimbPosition(transform.position + (transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue)),
				                                                   -transform.right, out climbObjectivePoint, out climbObjectiveNormal)
			       || horizontal > 0.0f && CheckFinalClimbPosition(transform.position + (transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue + distFront)),
				                                                   -transform.right, out climbObjectivePoint, out climbObjectiveNormal)
			             ||
				   horizontal < 0.0f && CheckFinalClimbPosition(transform.position + (-transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue - distBack)),
										transform.right, out climbObjectivePoint, out climbObjectiveNormal)
				   || horizontal < 0.0f && CheckFinalClimbPosition(transform.position + (-transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue)),
				                                                   transform.right, out climbObjectivePoint, out climbObjectiveNormal)
			       || horizontal < 0.0f && CheckFinalClimbPosition(transform.position + (-transform.right * (climbJump + characterRadius) + transform.forward * (characterRadius*2.0f + marginValue + distFront)),
				                                                   transform.right, out climbObjectivePoint, out climbObjectiveNormal))//Ext corner climb
			{
				// Outer corner: probes one step plus a radius to the side and about two radii
				// forward, at three depths adjusted by distBack and distFront for leaning walls,
				// and casts back toward the character.
				climbState = ClimbState.Move;
				controller.enabled = false;
				Debug.Log("Move Ext Corner from " + transform.position + " to " + climbObjectivePoint);
			}
			else if (vertical > 0.0f && GroundAbove (transform.position, out climbObjectivePoint))//Ground above
			{
				// A get-up keeps the current facing as its target normal and ends in Run instead
				// of Wait.
				climbObjectiveNormal = - transform.forward;
				climbState = ClimbState.GetUp;
				controller.enabled = false;
				Debug.Log("Remonte! :D");
			}
			else
			{
				// No move was possible, so the character stays in Wait and nothing changes.
				Debug.Log ("Noooo");
			}
		}
		else
		{
			// Each step takes timeClimbStep seconds: after 0.075 s, percentTime is 0.5. Lerp and
			// Slerp clamp t to 1, so a last frame that overshoots lands exactly on the target.
			float percentTime = (Time.time - climbStartTime) / timeClimbStep;
			Vector3 posObjGround = new Vector3(climbObjectiveNormal.x, 0.0f, climbObjectiveNormal.z);
			posObjGround.Normalize();
			Vector3 posStartGround = new Vector3(climbStartNormal.x, 0.0f, climbStartNormal.z);
			posStartGround.Normalize();
			// The root only yaws between the horizontal normals, while the mesh turns to the full
			// normals so the body can lean with a slanted wall.
			Quaternion start = Quaternion.LookRotation(-posStartGround, Vector3.up);
			Quaternion obj = Quaternion.LookRotation(-posObjGround, Vector3.up);
			transform.rotation = Quaternion.Slerp(start, obj, percentTime);
			Quaternion normalStart = Quaternion.LookRotation(climbStartNormal, Vector3.up);
			Quaternion normalObj = Quaternion.LookRotation(climbObjectiveNormal, Vector3.up);
			meshTransform.rotation = Quaternion.Slerp(normalStart, normalObj, percentTime);
			transform.position = Vector3.Lerp(climbStartPoint, climbObjectivePoint, percentTime);
			if (percentTime >= 1.0f)
			{
				// The controller is re-enabled only at the end, so the interpolated path never
				// collides.
				controller.enabled = true;
				if (climbState == ClimbState.Move) {
					climbState = ClimbState.Wait;
				} else {
					SetRunState ();
				}
				Debug.Log ("Move done");
			}
		}
		moveDirection = Vector3.zero;
		animator.SetFloat ("InputVertical", vertical);
		animator.SetFloat ("InputHorizontal", horizontal);
		animator.SetFloat ("Speed", 0.0f);
	}

	void Jump(float vertical, float horizontal) {
		//move
		Vector3 direction = GetDirectionFromCamera (vertical, horizontal);
		Vector3 flatMove = new Vector3 (moveDirection.x, 0.0f, moveDirection.z);
		if (direction.magnitude == 0.0f) {
			direction = flatMove / runSpeed;
		}
		// The value is seconds since the jump, so the horizontal velocity blends toward the input
		// over the first second and follows it fully after that.
		float percentTime = Time.time - jumpTimeStart;
		if (percentTime <= 1.0f) {
			flatMove = Vector3.Lerp(flatMove, runSpeed * direction, percentTime);
		} else {
			flatMove = runSpeed * direction;
		}
		// Vertical speed carries over between frames and gathers gravity. Horizontal speed is
		// rebuilt each frame from flatMove.
		moveDirection = new Vector3 (0.0f, moveDirection.y, 0.0f);
		moveDirection += Physics.gravity * Time.deltaTime;
		moveDirection += flatMove;
		CharacterSmoothOrient (moveDirection);
		CharacterMove (moveDirection * Time.deltaTime);
		// Climbing is tested first, so touching a climbable wall in the air grabs it before
		// landing is checked.
		if (ClimbTransition (transform.position, transform.forward, out climbObjectivePoint, out climbObjectiveNormal)) {
			SetClimbingState(climbObjectivePoint, climbObjectiveNormal);
		} else if (controller.isGrounded && RunTransition (transform.position)) {
			SetRunState();
		} else if (controller.isGrounded && SlideTransition (transform.position)) {
			SetSlideState();
		}
	}

	/// <summary>
	/// Dispatches on the state. Run and Slide are handled inline, while Jump and Climb have their
	/// own methods. Climb gets the raw axes so its 0.5 dead zone sees unsmoothed input.
	/// </summary>
	void Move(float vertical, float horizontal, float verticalRaw, float horizontalRaw) {
		if (state == State.Slide) {
			//-------------------------------------------------Movement slide--------------------------------------
			Vector3 camFlatRight = new Vector3 (mainCamera.transform.right.x, 0.0f, mainCamera.transform.right.z);
			float camDirection = horizontal * Mathf.Sign(Vector3.Dot(camFlatRight, lastContactFrame.right));
			Vector3 pos = transform.position + controller.radius * (transform.up - transform.forward);
			float distance = controller.radius + marginValue + 0.5f;
			Frame contactFrame = new Frame ();
			{
				// Probes down from one radius behind the character, then from one radius to each
				// world side, taking the first steep hit as the slope. If none is steep,
				// contactFrame keeps contact false and the previous moveDirection is reused.
				RaycastHit hit;
				RaycastHit rHit;
				RaycastHit lHit;
				bool hitTrue = Physics.Raycast (pos + Vector3.up * marginValue, -Vector3.up, out hit, distance, ~playerMask);
				if (hitTrue && hit.normal.y < climbStartLimit) {
					ComputeContactFrame(hit.point, hit.normal, out contactFrame);
				} else {
					bool rHitTrue = Physics.Raycast (pos + Vector3.up * marginValue + Vector3.right * controller.radius, -Vector3.up, out rHit, distance, ~playerMask);
					bool lHitTrue = Physics.Raycast (pos + Vector3.up * marginValue - Vector3.right * controller.radius, -Vector3.up, out lHit, distance, ~playerMask);
					if (rHitTrue && rHit.normal.y < climbStartLimit) {
						ComputeContactFrame(rHit.point, rHit.normal, out contactFrame);
					} else if (lHitTrue && lHit.normal.y < climbStartLimit) {
						ComputeContactFrame(lHit.point, lHit.normal, out contactFrame);
					}
				}
			}
			// The character is pushed down the slope at slidePower and across it at runSpeed.
			Vector3 movement = -slidePower * contactFrame.up + camDirection * runSpeed * contactFrame.right;
			if (controller.isGrounded && contactFrame.contact) {
				moveDirection = movement;
			} else {
				Debug.Log("No slope contact");
			}
			moveDirection += Physics.gravity * Time.deltaTime;
			CharacterSmoothOrient (moveDirection);
			CharacterMove (moveDirection * Time.deltaTime);
			if (controller.isGrounded) {
				// The jump is blocked for timeBeforeJump after the slide starts, so a held button
				// does not fire at once.
				if (enableJump && controlManager.GetJumpButton() && Time.time - slideStartTime > timeBeforeJump) {
					SetJumpState(moveDirection);
				} else if (SlideToRunTransition (transform.position)) {
					SetRunState();
				}
			} else if (timeInAir > timeInAirBeforeJump) {
				SetJumpState(moveDirection, false);
			}
		} else if (state == State.Run) {
			//-------------------------------------------------Movement normal--------------------------------------
			animator.SetFloat ("InputVertical", vertical);
			animator.SetFloat ("InputHorizontal", horizontal);
			if (controller.isGrounded) {
				moveDirection = Vector3.zero;
				// Refill starts one second after entering Run and is capped at climbForceMax.
				if (Time.time - runStartTime > timeBeforeForceRefill) {
					climbForce += climbForceReloadSpeed * Time.deltaTime;
					if (climbForce > climbForceMax) {
						climbForce = climbForceMax;
					}
				}
			} else {
				moveDirection.Set(0.0f, moveDirection.y, 0.0f);
			}
			Vector3 direction = GetDirectionFromCamera (vertical, horizontal);
			animator.SetFloat ("Speed", runSpeed * direction.magnitude);
			Vector3 normal = Vector3.up;
			RaycastHit hit;
			bool hitTrue = Physics.Raycast (transform.position + Vector3.up * 0.1f, -Vector3.up, out hit, 0.5f, ~playerMask);
			if (hitTrue) {
				normal = hit.normal;
			}
			// The ground normal is smoothed 20% per step so small bumps do not jerk the direction.
			runNormal = Vector3.Lerp (runNormal, normal, 0.2f);
			runNormal.Normalize ();
			Vector3 finalDirection = direction;
			// Moving downhill, the direction is projected onto the slope and scaled to keep its
			// horizontal speed. With normal (0.6,0.8,0) and direction (1,0,0), the projection
			// (0.64,-0.48,0) becomes (1,-0.75,0), so the character follows the slope down instead
			// of stepping off into the air.
			if (hitTrue && Vector3.Dot (normal, direction) > 0.1f && normal.y >= climbStartLimit) {
				finalDirection -= runNormal * Vector3.Dot (direction, runNormal);
				float initMag = direction.magnitude;
				float horMag = new Vector3 (finalDirection.x, 0.0f, finalDirection.z).magnitude;
				finalDirection *= (initMag / horMag);
			} else if (hitTrue && Vector3.Dot (normal, direction) < -0.1f && normal.y >= climbStartLimit) {
				finalDirection -= runNormal * Vector3.Dot (direction, runNormal);
				float initMag = direction.magnitude;
				float horMag = new Vector3 (finalDirection.x, 0.0f, finalDirection.z).magnitude;
				finalDirection = direction * (horMag / initMag);
			}
			moveDirection += runSpeed * finalDirection;
			moveDirection += Physics.gravity * Time.deltaTime;
			// The character faces the input direction, not the slope-adjusted one.
			CharacterSmoothOrient (direction);
			CharacterMove (moveDirection * Time.deltaTime);
			if (controller.isGrounded) {
				if (enableJump && controlManager.GetJumpButton() && Time.time - runStartTime > timeBeforeJump) {
					SetJumpState(moveDirection);
				} else if (SlideTransition (transform.position)) {
					SetSlideState();
				} else {
					// Ground contact clears the velocity after the move, so gravity does not build
					// up while standing.
					moveDirection = Vector3.zero;
				}
			} else if (timeInAir > timeInAirBeforeJump) {
				SetJumpState(moveDirection, false);
			}
		}
		else if (state == State.Jump)
		{
			Jump(vertical, horizontal);
		}
		else if (state == State.Climb)
		{
			Climb(verticalRaw, horizontalRaw);
		}
	}

	/// <summary>
	/// A held right button sets IsSlaying. It is cleared only once the sword clip is seen playing
	/// on layer 0, so a short click still starts a full swing. While the left button is held, it
	/// aims each step and fires an arrow on release.
	/// </summary>
	void Act() {
		if (mouseRightDown) {
			animator.SetBool("IsSlaying", true);
		} else {
			bool swordClipPlaying = false;
			foreach(AnimationInfo clipInfo in animator.GetCurrentAnimationClipState(0))
			{
				if (clipInfo.clip.name == "009_sword1")
				{
					swordClipPlaying = true;
				}
			}
			if (swordClipPlaying) {
				animator.SetBool("IsSlaying", false);
			}
		}
		if (mouseLeftDown) {
			Vector3 aimPoint;
			// Aims through the screen point at half the width and 60% of the height from the
			// bottom, since screen coordinates start at the bottom left.
			Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Screen.width / 2, Screen.height * (1.0f - targetHeightCoeff), 0.0f));
			Vector3 rayStartPoint = transform.position + new Vector3(0.0f, controller.height - controller.radius * 0.5f, 0.0f);
			Vector3 weaponDirection = Vector3.zero;
			lineRenderer.enabled = false;
			weaponDistance = -1.0f;
			RaycastHit hit;
			// The reach is extended by the camera-to-target distance so the camera's offset does
			// not shorten the weapon's range.
			if (Physics.Raycast(ray, out hit, weaponRange + mainCamera.GetComponent<MouseCameraControl>().DistanceToTarget() + 1.0f, ~playerMask))
			{
				weaponDirection = hit.point - rayStartPoint;
				weaponDirection.Normalize();
				aimPoint = hit.point;
				// A second ray from near head height checks the line of fire. If it hits something
				// more than 0.05 from the aimed point, weaponDistance is -1 to mark the shot as
				// blocked.
				if (Physics.Raycast(rayStartPoint, weaponDirection, out hit, weaponRange, ~playerMask)) {
					weaponDistance = hit.distance;
					if ((aimPoint - hit.point).magnitude > 0.05f) {
						weaponDistance = -1.0f;
					}
				}
				else {
					// Nothing blocks the line of fire, so the full range is reported.
					weaponDistance = weaponRange;
				}
			}
			else {
				// When the camera ray hits nothing, the character aims at the point weaponRange
				// along the camera ray.
				weaponDirection = ray.origin + ray.direction * weaponRange - rayStartPoint;
				weaponDirection.Normalize();
				weaponDistance = weaponRange;
			}
			// Both latches are cleared here, so one release fires at most one arrow. It needs
			// arrows left and a valid direction, and the arrow is launched at speed 30 along the
			// aim.
			if (mouseLeftUp) {
				mouseLeftDown = false;
				mouseLeftUp = false;
				if (arrowNumber > 0 && weaponDirection != Vector3.zero) {
					GameObject arrow = Instantiate (Resources.Load ("Prefabs/Sets/arrowRoot"), rayStartPoint, Quaternion.identity) as GameObject;
					arrow.transform.LookAt (rayStartPoint + weaponDirection);
					Debug.Log ("w2t " + weaponDirection);
					arrow.GetComponent<Arrow> ().v0 = weaponDirection * 30.0f;
					arrow.GetComponent<Arrow> ().origin = this.gameObject;
					arrowNumber--;
				}
			}
		}
		if (life <= 0.0f) {
			life = 0.0f;
		}
	}

	// Update is called once per frame
	void Update () {
		// Button edges arrive per frame while Act runs per physics step, so presses and releases
		// are latched in flags here; a click between two physics steps is still seen. Input is
		// ignored unless the game is in its Play state.
		if (gameManager.GetGameState() != GameManager.GameState.Play) {
			return;
		}
		if (controlManager.GetAction1ButtonDown()) {
			mouseLeftDown = true;
		}
		if (controlManager.GetAction1ButtonUp ()) {
			mouseLeftUp = true;
		}
		if (controlManager.GetAction2ButtonDown()) {
			mouseRightDown = true;
		}
		if (controlManager.GetAction2ButtonUp()) {
			mouseRightDown = false;
		}
	}
	void FixedUpdate () {
		if (enableMove && enableHorizontalMove) {
			// Horizontal input is zeroed when enableHorizontalMove is false; the raw horizontal
			// used by Climb is zeroed too.
			Move (controlManager.GetVertical(),controlManager.GetHorizontal(), controlManager.GetVerticalRaw(),controlManager.GetHorizontalRaw());
		} else if (enableMove) {
			Move (controlManager.GetVertical(),0.0f, controlManager.GetVerticalRaw(),0.0f);
		} else {
			Move(0.0f, 0.0f, 0.0f, 0.0f);
		}
		if (enableAct) {
			Act();
		}
	}
	//Called whenever a hit is encountered
	void OnControllerColliderHit(ControllerColliderHit hit) {
		// Called once per collision during controller.Move. It records the hit and builds a
		// contact frame. lastContactHit and lastContactFrame end up holding the final hit of the
		// move, which the transition tests read.
		contactHits.Add (hit);
		lastContactHit = hit;
		Frame contactFrame = new Frame();
		Vector3 normal = hit.normal;

		RaycastHit raycastHit;
		// Re-samples the surface with a short ray along the inverse contact normal, starting 0.1
		// off the surface, to get the collider's own surface normal at that point. If the ray
		// misses, the controller's contact normal is kept.
		bool hitTrue = Physics.Raycast(hit.point + 0.1f*hit.normal, -hit.normal, out raycastHit, 0.2f, ~playerMask);
		Debug.DrawRay(raycastHit.point, raycastHit.normal, Color.white, 1.0f, false);
		Debug.DrawRay(raycastHit.point, raycastHit.normal/2, Color.red, 1.0f, false);
		if (hitTrue) {
			normal = raycastHit.normal;
		}

		ComputeContactFrame(raycastHit.point, normal, out contactFrame);
		contactFrames.Add (contactFrame);
		lastContactFrame = contactFrame;
		nbContacts++;
		
		// Touching a Goal-tagged object reports it as reached through its Goal component.
		if (hit.gameObject.tag == "Guard") {
			Debug.Log("contact guard!");
		}
		if (hit.gameObject.tag == "Goal") {
			hit.gameObject.GetComponent<Goal> ().SetReached ();
		}
		// This is overwritten on each hit, so it reflects whether the latest hit was on an
		// Exit-tagged object.
		isOnExit = hit.gameObject.tag == "Exit";
	}

	/// <summary>
	/// Guard contact through triggers is only logged.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Guard") {
			Debug.Log ("contact guard!");
		}
	}
}
