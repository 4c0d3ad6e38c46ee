/*
 * Controls one player's cannon. Awake reads its 1–5 stats from Registry.tuningDB, using the
 * object's name as the key, and Start converts them into bullet damage, bullet life and a
 * cooldown. Start also tints the cannon with the owning player's color. Fire spawns a pooled shot
 * when canFire is set and the cooldown has run out, passes the shot its owner and stats, and
 * resets the cooldown, which Update counts down each frame. isFiring is set by Fire and cleared in
 * LateUpdate, so it is true only during the frame of a shot. playerInputCtrl must be set before
 * Start, because Start and Fire both read it.
 */
using UnityEngine;
using PathologicalGames;

public class CannonCtrl : MonoBehaviour {
	public GameObject shotGO;
	public bool isFiring;
	public bool canFire = true;

	[HideInInspector] public GameObject barrelGO;
	[HideInInspector] public float currentCoolDown;
	[HideInInspector] public PlayerInputCtrl playerInputCtrl;
	private SpriteRenderer[] sprites;
	[HideInInspector] public float damage;
	[HideInInspector] public float life;
	[HideInInspector] public float fireCoolDown;
	public float specialEnergyCost = 20.0f;

	[Range(1, 5)]
	public float normalizedDamage = 3;
	[Range(1, 5)]
	public float normalizedLife = 3;
	[Range(1, 5)]
	public float normalizedCoolDown = 3;
	private GameObject aimArrow;
	
	void Awake () {
		// Keeps the text before the first "(Clone)", so both "Cannon(Clone)" and "Cannon" look up
		// the tuning entry "Cannon".
		string type = this.name.Split(new string[] {"(Clone)"}, System.StringSplitOptions.None)[0];
		normalizedDamage = Registry.tuningDB[type]["normalizedDamage"];
		normalizedCoolDown = Registry.tuningDB[type]["normalizedCoolDown"];
		normalizedLife = Registry.tuningDB[type]["normalizedLife"];
		specialEnergyCost = Registry.tuningDB[type]["specialEnergyCost"];

	}
	
	// Use this for initialization
	void Start () {
		barrelGO = gameObject.FindTaggedChild("CannonBarrel");
		damage = normalizedDamage * Registry.tuningDB["CannonConversion"]["bulletDamageConversion"];
		life = normalizedLife * Registry.tuningDB["CannonConversion"]["bulletLifeConversion"];
		// A higher normalizedCoolDown gives a shorter cooldown. For example, with a conversion
		// factor of 0.1, a value of 3 gives 1 - 0.3 = 0.7 seconds.
		fireCoolDown = 1 - normalizedCoolDown * Registry.tuningDB["CannonConversion"]["bulletCoolDownConversion"];

		gameObject.ColorizeSprite(playerInputCtrl.color, true, "Colorizable");
		sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
		Transform pointer = transform.FindChild("pointer_2");
		aimArrow = pointer != null ? pointer.gameObject : null;
		if (aimArrow != null) {
			aimArrow.SetActive(Registry.aimArrow);
		} 
		
	}
	
	// Update is called once per frame
	void Update () {
		if (currentCoolDown > 0)
			currentCoolDown -= Time.deltaTime;
	}

	// Check if the cannon has been fired
	void LateUpdate () {
		if (isFiring)
			isFiring = false;
	}

	public void Fire() {
		
		if (canFire == true) {
			if (currentCoolDown <= 0) {
				isFiring = true;
				GameObject shot = PoolManager.Pools[shotGO.name].Spawn (shotGO.name, this.transform.position, this.transform.rotation).gameObject;
			  
				///Set the layer and the color receiving the updated data
				shot.layer = LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString());
				shot.GetComponent<SpriteRenderer>().color = playerInputCtrl.color;
		
				shot.GetComponent<BulletCtrl>().owner = playerInputCtrl;
		
				shot.GetComponent<BulletCtrl>().damage = damage;
		
				shot.GetComponent<BulletCtrl>().life = life;
				currentCoolDown = fireCoolDown;
				barrelGO.PlaySound("colpoBase/colpoBase1.1", true,  0.3f);
		
				foreach(SpriteRenderer spr in sprites) {
					if (spr.gameObject.activeSelf && spr.isVisible) {
						// The punch lasts 0.1 seconds less than the cooldown, so it ends before
						// the next shot can start another one.
						iTween.PunchPosition(spr.gameObject, (Vector2.up*0.3f), fireCoolDown-0.1f);
					}
				}
				
				// Adds the shot to this player's stats for the current match, indexed by the
				// player's integer number.
				Registry.lastMatchPlayersStats[this.playerInputCtrl.playerIntNum].baseShotsFired++;
				if(!playerInputCtrl.isBot && Application.platform == RuntimePlatform.XboxOne) {
					Registry.controllerCtrl.PulseTrigger_XB1(this.playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.RightTrigger, ControllerCtrl.RumbleIntensity.Medium, 0.05f);
				}
			}
		}
	}
}
