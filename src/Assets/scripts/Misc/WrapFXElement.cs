/*
 * A single edge effect that stays on its screen edge, aligned with its target. WrapFX sets target,
 * orientation, activationDistance and targetSize after spawning, then calls Init. Each frame,
 * Reposition moves it and checks whether the target has left the activation band. If so,
 * targetSize collapses to zero width and the scale lerps toward it. When close enough, OnFinish
 * disables the element, which is the signal WrapFX polls, and despawns it to the pool.
 */
using UnityEngine;
using PathologicalGames;

public class WrapFXElement : MonoBehaviour
{
	public Transform target;
	public WrapFXPosition orientation;
	public Vector3 targetSize;
	public float activationDistance = 0.5f;

	public enum WrapFXPosition {
		Top,
		Right,
		Bottom,
		Left
	}

	void Awake () {
		this.targetSize = Vector3.zero;
	}

	void Start () {
		Reposition();
	}

	public void Init() {
		transform.localScale = new Vector3(0, 1, 1);
	}

	bool Reposition () {
		// Unity's bool conversion also treats a destroyed Transform as missing.
		if((target != null) && target) {
			switch(this.orientation) {
			case WrapFXPosition.Bottom:
				this.transform.localPosition = new Vector2(target.localPosition.x , Registry.screenRect.yMin);
				if((target.localPosition.y - Registry.screenRect.yMin) > activationDistance) {
					// Zero width starts the shrink-out. Height and depth stay 1.
					targetSize = new Vector3(0,1,1);
				}
				break;
			case WrapFXPosition.Top:
				this.transform.localPosition = new Vector2(target.localPosition.x , Registry.screenRect.yMax);
				if((Registry.screenRect.yMax - target.localPosition.y) > activationDistance) {
					targetSize = new Vector3(0,1,1);
				}
				break;
			case WrapFXPosition.Right:
				this.transform.localPosition = new Vector2(Registry.screenRect.xMax , target.localPosition.y);
				if((Registry.screenRect.xMax - target.localPosition.x) > activationDistance) {
					targetSize = new Vector3(0,1,1);
				}
				break;
			case WrapFXPosition.Left:
				this.transform.localPosition = new Vector2(Registry.screenRect.xMin , target.localPosition.y);
				if((target.localPosition.x - Registry.screenRect.xMin) > activationDistance) {
					targetSize = new Vector3(0,1,1);
				}
				break;
			}
			return true;
		} else {
			// A lost target ends the effect at once, and Update then skips scaling.
			this.OnFinish();
		}
		return false;
	}

	void Update () {
		if(Reposition() == false)
			return;
		
		// deforming
		transform.localScale = Vector3.Lerp(transform.localScale , this.targetSize , GameUtils.LerpValueBySpeed(2));
		// Only a collapsing target size can finish the element. The growing phase toward the full
		// size never triggers it.
		if(targetSize.x == 0 || targetSize.y == 0) {
			// A tolerance of 0.05 is used because the lerp only approaches zero and never reaches
			// it exactly.
			if(Vector3.Distance(transform.localScale , this.targetSize) < 0.05f) {
				OnFinish();
			}
		}
	}

	public void OnFinish() {
		this.enabled = false;
		this.target = null;
		PoolManager.Pools["WrapFX"].Despawn(this.transform);
	}
}
