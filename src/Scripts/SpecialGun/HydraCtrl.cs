/*
 * Fires bursts that alternate between a front barrel set and a side barrel set while special-fire
 * is held. Update counts down the cooldown, exposes it through specialCurrentCoolDown, blocks the
 * normal cannon and sweeps the two side cannons while the button is down, then calls Fire once
 * energy and cooldown allow. Fire charges energy, spawns one bullet per barrel of the current set,
 * flips isFrontFire for the next shot, and plays sound, rumble and one shell per emitter. Start
 * reads the cooldown from tuning and publishes bullet mass and speed for the base class.
 */
using UnityEngine;

public class HydraCtrl : SpecialBase {

	public GameObject bulletGO;
	public GameObject[] sideBarrels;
	public GameObject[] frontBarrels;
	public GameObject sideCannonLeft;
	public GameObject sideCannonRight;
	public float coolDown = 0.1f;
	float currentCoolDown;
	private float currentSideRotation;

	GameObject shotSound;
	
	bool isFrontFire;

	
	public ParticleSystem[] shellEmitters;

    public override void Fire()
    {
		currentCoolDown = coolDown;
        
        Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
        playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;

	    if (isFrontFire)
	    {
	        for (int i = 0; i < frontBarrels.Length; i++)
	        {
	            GameObject bullet = GameUtils.InstantiateGO(bulletGO, frontBarrels[i].transform.position, transform.rotation, playerInputCtrl.color, LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString()));
	            bullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;
	        }
	    }
	    else
	    {
	        for (int i = 0; i < sideBarrels.Length; i++)
	        {
	            // Each side bullet takes its barrel parent's Euler angles with z turned by 37.7
	            // degrees: barrel 0 gets +37.7 (subtracting a negative), every other index gets
	            // -37.7, so the two side shots leave in opposite directions.
	            GameObject bullet = GameUtils.InstantiateGO(bulletGO, sideBarrels[i].transform.position, Quaternion.Euler((sideBarrels[i].transform.parent.eulerAngles -
	                                                                  Vector3.forward * 37.7F * (i == 0 ? -1 : 1))), playerInputCtrl.color, LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString()));
	            bullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;
	        }
	    }

		if (!playerInputCtrl.isBot)
		{
			if(Application.platform == RuntimePlatform.XboxOne)
			{
				Registry.controllerCtrl.PulseTrigger_XB1(playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.Medium, 0.05f);
			} else 
			{
				GameUtils.RumbleController(playerInputCtrl.playerNumber, ControllerCtrl.RumbleIntensity.Medium, 0.1f, false);
			}	
		}

		// Toggling after spawning means the first shot uses the side barrels, since isFrontFire
		// starts false.
		isFrontFire = !isFrontFire;
        cannonCtrl.barrelGO.PlaySound("vulcan/shot2_loop", true, 0.3f);

	    foreach (var t in shellEmitters)
	    {
	        t.Emit(1);
	    }
	}
	
	void Start () {
		coolDown = Registry.tuningDB["Hydra"]["coolDown"];
		specialCoolDown = coolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D>().mass;
		specialBulletSpeed = bulletGO.GetComponent<BulletCtrl>().speed;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable)
            return;

		if(currentCoolDown > 0)
			currentCoolDown -= Time.deltaTime;
	    specialCurrentCoolDown = currentCoolDown;
		
		
		cannonCtrl.canFire = !playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire);

		if(!cannonCtrl.canFire)
		{
			// currentSideRotation only advances while the button is held, so the sweep picks up
			// from where it stopped.
			currentSideRotation += Time.deltaTime;
			// The left cannon's z angle comes from the triangle wave scaled by 20 and shifted by
			// -20; the right cannon uses the opposite signs, so the two mirror each other.
			sideCannonLeft.transform.localRotation = Quaternion.Euler(0, 0, sideCannonLeft.transform.rotation.z + MathUtils.TriangleWave(currentSideRotation) * 20 - 20);
			sideCannonRight.transform.localRotation = Quaternion.Euler(0, 0, sideCannonRight.transform.rotation.z + MathUtils.TriangleWave(currentSideRotation) * -20 + 20);
		}

		if(playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && currentCoolDown <= 0)
		{
			Fire();
		}
	}

}
