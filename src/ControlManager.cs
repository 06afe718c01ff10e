/*
 * Samples Unity's input axes and buttons once per frame in Update and caches them in private
 * fields that other scripts read through the getters. Each input group is gated by a flag in
 * ControlManagerFlags. A disabled group reads as zero or false instead of keeping its last value.
 * Awake clears the cache and turns every flag on, so input is live from the first Update. Flag
 * changes from DisableAll, EnableAll or direct writes take effect at the next Update, and until
 * then the getters return the values already stored.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour {
	// Flags
	public ControlManagerFlags flags;

	public struct ControlManagerFlags {
		public bool enableHorizontal;
		public bool enableVertical;
		public bool enableDirection2;
		public bool enableJump;
		public bool enableAction1;
		public bool enableAction2;
		public bool enableAction3;
		public bool enableMenu;
	}

	// Member
	private float horizontal;
	private float vertical;
	/// <summary>
	/// The Raw values come from GetAxisRaw, which bypasses the axis smoothing applied to horizontal
	/// and vertical.
	/// </summary>
	private float horizontalRaw;
	private float verticalRaw;
	private float horizontal2;
	private float vertical2;
	/// <summary>
	/// Each button has three states: held, true only in the frame of the press, and true only in
	/// the frame of the release.
	/// </summary>
	private bool jump, jumpDown, jumpUp;
	private bool action1, action1Down, action1Up;
	private bool action2, action2Down, action2Up;
	private bool action3, action3Down, action3Up;
	private bool menu, menuDown, menuUp;

	// Accessors
	public void DisableAll() {
		// With all flags off, the next Update zeroes every axis and clears every button state.
		flags.enableHorizontal = false;
		flags.enableVertical = false;
		flags.enableDirection2 = false;
		flags.enableJump = false;
		flags.enableAction1 = false;
		flags.enableAction2 = false;
		flags.enableAction3 = false;
		flags.enableMenu = false;
	}

	public void EnableAll() {
		flags.enableHorizontal = true;
		flags.enableVertical = true;
		flags.enableDirection2 = true;
		flags.enableJump = true;
		flags.enableAction1 = true;
		flags.enableAction2 = true;
		flags.enableAction3 = true;
		flags.enableMenu = true;
	}

	void Awake ()
	{
		// Neutral values here cover getters called before the first Update has run.
		horizontal = vertical = horizontalRaw = verticalRaw = horizontal2 = vertical2 = 0.0f;
		jump = jumpDown = jumpUp = false;
		action1 = action1Down = action1Up = false;
		action2 = action2Down = action2Up = false;
		action3 = action3Down = action3Up = false;
		menu = menuDown = menuUp = false;

		EnableAll ();
	}
	
	/// <summary>
	/// Each else branch forces neutral values, so disabling a group in the middle of a press drops
	/// that press at once instead of leaving it stuck on.
	/// </summary>
	void Update () {
		// if enabled, read in axes and buttons

		if (flags.enableHorizontal) {
			horizontal = Input.GetAxis("Horizontal");
			horizontalRaw = Input.GetAxisRaw("Horizontal");
		} else {
			horizontal = horizontalRaw = 0.0f;
		}
		
		if (flags.enableVertical) {
			vertical = Input.GetAxis("Vertical");
			verticalRaw = Input.GetAxisRaw("Vertical");
		} else {
			vertical = verticalRaw = 0.0f;
		}
		
		if (flags.enableDirection2) {
			// The second direction pair comes from mouse movement rather than from the keyboard
			// axes.
			horizontal2 = Input.GetAxis("Mouse X");
			vertical2 = Input.GetAxis("Mouse Y");
		} else {
			horizontal2 = vertical2 = 0.0f;
		}
		
		if (flags.enableJump) {
			jump = Input.GetButton("Jump");
			jumpDown = Input.GetButtonDown("Jump");
			jumpUp = Input.GetButtonUp("Jump");
		} else {
			jump = jumpDown = jumpUp = false;
		}

		if (flags.enableAction1) {
			action1 = Input.GetButton("Fire1");
			action1Down = Input.GetButtonDown("Fire1");
			action1Up = Input.GetButtonUp("Fire1");
		} else {
			action1 = action1Down = action1Up = false;
		}
		
		if (flags.enableAction2) {
			action2 = Input.GetButton("Fire2");
			action2Down = Input.GetButtonDown("Fire2");
			action2Up = Input.GetButtonUp("Fire2");
		} else {
			action2 = action2Down = action2Up = false;
		}

		if (flags.enableAction3) {
			action3 = Input.GetButton("Fire3");
			action3Down = Input.GetButtonDown("Fire3");
			action3Up = Input.GetButtonUp("Fire3");
		} else {
			action3 = action3Down = action3Up = false;
		}

	}

	/// <summary>
	/// Getters return what the latest Update stored. A script whose Update runs earlier in the same
	/// frame still sees the previous frame's input.
	/// </summary>
	public float GetHorizontal() {
		return horizontal;
	}

	public float GetHorizontalRaw() {
		return horizontalRaw;
	}

	public float GetVertical() {
		return vertical;
	}

	public float GetVerticalRaw() {
		return verticalRaw;
	}
	
	public float GetHorizontal2() {
		return horizontal2;
	}

	public float GetVertical2() {
		return vertical2;
	}

	public bool GetJumpButton() {
		return jump;
	}

	public bool GetJumpButtonDown() {
		return jumpDown;
	}
	
	public bool GetJumpButtonUp() {
		return jumpUp;
	}

	public bool GetAction1Button() {
		return action1;
	}
	
	public bool GetAction1ButtonDown() {
		return action1Down;
	}
	
	public bool GetAction1ButtonUp() {
		return action1Up;
	}

	public bool GetAction2Button() {
		return action2;
	}
	
	public bool GetAction2ButtonDown() {
		return action2Down;
	}
	
	public bool GetAction2ButtonUp() {
		return action2Up;
	}

	public bool GetAction3Button() {
		return action3;
	}
	
	public bool GetAction3ButtonDown() {
		return action3Down;
	}
	
	public bool GetAction3ButtonUp() {
		return action3Up;
	}
}
