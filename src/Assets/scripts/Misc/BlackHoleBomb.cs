/*
 * Drives the BlackHoleCtrl on the same object through four timed phases, then destroys the object.
 * Each phase lasts stateTime seconds: intensity ramps from 0 up to maxIntesity, back down to 0,
 * down to -maxIntesity, and back to 0. Awake must find the controller before Start calls Init on
 * it. Update then advances one phase per elapsed stateTime.
 */
using UnityEngine;

public class BlackHoleBomb : MonoBehaviour {
	public enum BlackHoleBombState {
		OpenNegative,
		CloseNegative,
		OpenPositive,
		ClosePositive
	}
	
	private BlackHoleCtrl blackHole;
	private float currentStateTime;
	/// <summary>
	/// Current phase. Each phase resets currentStateTime to stateTime when it hands over to the
	/// next.
	/// </summary>
	private BlackHoleBombState state;
	
	private float stateTime = 2.0f;
	private float maxIntesity = 6.0f;

	void Awake () {
		this.blackHole = GetComponent<BlackHoleCtrl>();
	}

	void Start () {
		this.currentStateTime = this.stateTime;
		this.state = BlackHoleBombState.OpenNegative;
		this.blackHole.Init();
	}

	void Update () {
		switch (this.state) {
		case BlackHoleBombState.OpenNegative:
			
			if(this.currentStateTime > 0) {
				this.currentStateTime -= Time.deltaTime;
				// Elapsed fraction times the peak. For example, 0.5 s into the phase leaves 1.5,
				// so intensity is (2 - 1.5) / 2 * 6 = 1.5.
				this.blackHole.intensity = (this.stateTime - this.currentStateTime) / this.stateTime * this.maxIntesity;
			} else {
				// Intensity is not written on the frame of a switch, so it keeps its last value
				// for that frame.
				this.currentStateTime = this.stateTime;
				state = BlackHoleBombState.CloseNegative;
			}
			break;
			
		case BlackHoleBombState.CloseNegative:
			if(this.currentStateTime > 0) {
				this.currentStateTime -= Time.deltaTime;
				this.blackHole.intensity = this.currentStateTime / this.stateTime * this.maxIntesity;
			} else {
				this.currentStateTime = this.stateTime;
				state = BlackHoleBombState.OpenPositive;
			}
			break;
			
		case BlackHoleBombState.OpenPositive:
			if(this.currentStateTime > 0) {
				this.currentStateTime -= Time.deltaTime;
				// Mirrors OpenNegative with the sign flipped, going from 0 toward -6.
				this.blackHole.intensity = -((this.stateTime - this.currentStateTime) / this.stateTime) * this.maxIntesity;
			} else {
				this.currentStateTime = this.stateTime;
				this.state = BlackHoleBombState.ClosePositive;
			}
			break;
			
		case BlackHoleBombState.ClosePositive:
			if(this.currentStateTime > 0) {
				this.currentStateTime -= Time.deltaTime;
				this.blackHole.intensity = -((this.currentStateTime) / this.stateTime) * this.maxIntesity;
			} else {
				// After the fourth phase the bomb removes itself. The object is gone roughly 8 s
				// after Start.
				GameObject.Destroy(this.gameObject);
			}
			break;
		}
	}
}
