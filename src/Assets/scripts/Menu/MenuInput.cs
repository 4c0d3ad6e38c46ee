/*
 * Turns menu input from four controllers into events each frame and plays whatever sound the
 * handler asks for. Update polls the move axes and menu buttons of each Rewired player. For each
 * input it records that player in Registry.lastInputPlayer, calls the matching event with the
 * player number, and passes the returned object to PlaySound. Disable and Enable nest, so input
 * stays off until every Disable call is matched by an Enable.
 */
using Rewired;
using UnityEngine;

public class MenuInput : MonoBehaviour {
	public enum Sound {
		Click,
		Beep,
		Beep2,
		Error,
	}
	/// <summary>
	/// A handler returns null for silence, a clip path string to play directly, or a Sound value
	/// that picks an entry of clipNames.
	/// </summary>
	public delegate object Handler(ISWBPlayer player);
	public event Handler OnInputUp;
	public event Handler OnInputDown;
	public event Handler OnInputLeft;
	public event Handler OnInputRight;
	public event Handler OnInputStart;
	public event Handler OnInputSelect;
	public event Handler OnInputBack;
	public event Handler OnInputInfo1;
	public event Handler OnInputInfo2;
	public event Handler OnInputLeftTrigger;
	public event Handler OnInputRightTrigger;

	public bool playSoundOnController;
	public float autoRepeatDelay = 0.35f;

	/// <summary>
	/// Time of the last axis event per controller slot; 0 means the stick was released, so the next
	/// push fires at once.
	/// </summary>
	float[] playerLastInput = new float[4];

	private string[] clipNames = new string[] {
		"gui/click1",
		"gui/beep",
		"gui/beep2",
		"gui/error"
	};

	private void PlaySound(object sound , ISWBPlayer player) {
		if(sound != null) {
			// Anything not a string is unboxed to int, so it must be a Sound or an int from 0 to
			// 3.
			var clipName = (sound as string) ?? clipNames[(int)sound];
			if(playSoundOnController) {
				SoundUtils.PlaySoundOnController(clipName , (int)player);
			} else {
				SoundUtils.PlaySound(clipName , loop: false);
			}
		}
	}

	void Update() {
		var deadZone = Registry.stickDeadZone;

		// all controllers
		for(int i=0; i<4; i++) {
			var player = ReInput.players.GetPlayer(i);
			// Rewired player 0 maps to ISWBPlayer 1, so slots 0 to 3 become players 1 to 4.
			var p = (ISWBPlayer)(i + 1);
			var moveX  = player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal);
			var moveY  = player.GetAxis(GamePadAction.Menu.Axis.MoveVertical);

			// axis
			if(playerLastInput[i] + autoRepeatDelay < Time.time) {
				// Held axes repeat: a push at t=1.0 with the 0.35 delay blocks further moves until
				// Time.time passes 1.35, and a diagonal can fire two directions in one frame.
				if(OnInputLeft != null && moveX < -deadZone) {
					Registry.lastInputPlayer = player;
					PlaySound(OnInputLeft(p) , p);
					playerLastInput[i] = Time.time;
				}
				if(OnInputRight != null && moveX > deadZone) {
					Registry.lastInputPlayer = player;
					PlaySound(OnInputRight(p) , p);
					playerLastInput[i] = Time.time;
				}
				if(OnInputUp != null && moveY > deadZone) {
					Registry.lastInputPlayer = player;
					PlaySound(OnInputUp(p) , p);
					playerLastInput[i] = Time.time;
				}
				if(OnInputDown != null && moveY < -deadZone) {
					Registry.lastInputPlayer = player;
					PlaySound(OnInputDown(p) , p);
					playerLastInput[i] = Time.time;
				}
			} else if(Mathf.Abs(moveX) < deadZone && Mathf.Abs(moveY) < deadZone) {
				// Letting the stick go back inside the dead zone during the delay clears the
				// timer, so a quick re-tap is not swallowed.
				playerLastInput[i] = 0;
			}

			// actions
			if(OnInputStart != null && player.GetButtonDown(GamePadAction.Menu.Button.Start)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputStart(p) , p);
			}
			if(OnInputSelect != null && player.GetButtonDown(GamePadAction.Menu.Button.Confirm)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputSelect(p) , p);
			}
			if(OnInputBack != null && player.GetButtonDown(GamePadAction.Menu.Button.Back)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputBack(p) , p);
			}
			if(OnInputInfo1 != null && player.GetButtonDown(GamePadAction.Menu.Button.Info)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputInfo1(p) , p);
			}
			if(OnInputInfo2 != null && player.GetButtonDown(GamePadAction.Menu.Button.Random)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputInfo2(p) , p);
			}
			if(OnInputLeftTrigger != null && player.GetButtonDown(GamePadAction.Menu.Button.Previous)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputLeftTrigger(p) , p);
			}
			if(OnInputRightTrigger != null && player.GetButtonDown(GamePadAction.Menu.Button.Next)) {
				Registry.lastInputPlayer = player;
				PlaySound(OnInputRightTrigger(p) , p);
			}
		}
	}

	/// <summary>
	/// Number of Disable calls not yet matched by Enable; the component stays disabled while this
	/// is above zero.
	/// </summary>
	private int disabledCount;
	public void Enable() {
		if(disabledCount == 0) {
			Debug.LogWarning("MenuInput.Enable called while input is already enabled");
			return;
		}
		if(--disabledCount == 0)
			enabled = true;
	}
	public void Disable() {
		if(++disabledCount > 0) {
			enabled = false;
		}
	}
}
