/*
 * Pushes the bullet's Rigidbody2D each frame toward the owner's mouse pointer or along the owner's
 * aim stick, turns the bullet to face where it is going, and caps its speed at maxVelocity. The
 * owner comes from the BulletCtrl on the same object, fetched in Start, so Update depends on Start
 * having run first.
 */
using UnityEngine;

public class GuidedBulletCtrl : MonoBehaviour
{
	private BulletCtrl bulletCtrl;
	
	private Vector3 lastPosition;
	private float bulletAngle;
	
	public float maxVelocity = 4f;
	public float acceleration = 500f;
	
	private Rigidbody2D rigidBody2D;
	
	// Use this for initialization
	void Awake () {
		
		rigidBody2D = GetComponent<Rigidbody2D>();
	}
	
	void Start() {
		
		bulletCtrl = GetComponent<BulletCtrl>();
	}
	
	// Update is called once per frame
	void Update () {

		// steer bullet
		// if is first player and ruing on keyboard, follow mouse
		if (bulletCtrl.owner.player.controllers.joystickCount == 0 && bulletCtrl.owner.playerNumber == ISWBPlayer.P01 && !bulletCtrl.owner.isBot) {
			
			// The mouse is used only for player one on keyboard who is not a bot; every other
			// owner steers with the aim axes.
			float angle = MathUtils.GetAngleRad(transform.position, bulletCtrl.owner.mousePointer.transform.position);
			rigidBody2D.AddForce(new Vector2(Mathf.Cos(angle) * Time.deltaTime, Mathf.Sin(angle) * Time.deltaTime) * acceleration);
		}
		// follow joystick
		else {			
			rigidBody2D.AddForce(new Vector2(bulletCtrl.owner.player.GetAxis(GamePadAction.Gameplay.Axis.AimHorizontal) * Time.deltaTime, bulletCtrl.owner.player.GetAxis(GamePadAction.Gameplay.Axis.AimVertical) * Time.deltaTime) * acceleration);
		}

		// lastPosition minus the current position points backwards along the path, and adding 90
		// degrees orients the sprite. Moves shorter than the dead zone keep the old rotation.
		Vector3 displacement = lastPosition - transform.position;
		if (displacement.magnitude > Registry.gameStickDeadZone) {
			bulletAngle = (Mathf.Atan2(displacement.y, displacement.x) + Mathf.PI / 2f) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(0, 0, bulletAngle);
		}
		
		Vector2 v = rigidBody2D.velocity;
		float m = v.magnitude;
		// Scaling by max over speed keeps the direction; a speed of 8 with a max of 4 is halved.
		if (m > maxVelocity)
		{
			v *= maxVelocity / m;
			rigidBody2D.velocity = v;
		}

		lastPosition = transform.position;
	}
}
