/*
 * Runs a two-press missile special: one special-fire press launches a single pooled missile, and
 * pressing again while it is still active bursts it into sub-bullets at random angles. Update
 * drops the missile reference once its object is inactive and lets the normal cannon fire only
 * while no missile is live. Launch and burst both wait on the cannon's shared currentCoolDown and
 * each resets it to fireCoolDown. Energy is charged in Update before Fire is called.
 */
using UnityEngine;
using System;
using PathologicalGames;

public class JavelinCtrl : SpecialBase {

	public GameObject explosionFX;
	public GameObject bulletGO;
	public GameObject subBulletGO;
	public GameObject currentBullet;
	public Transform launchPoint;

	
	float javelinDamage;
	float deltaDamage;
	int deltaNumber;

	public GameObject missile;
	
    public override void Fire()
    {
	    base.Fire();
        
		currentBullet = PoolManager.Pools[bulletGO.name].Spawn(bulletGO.name, launchPoint.position, transform.rotation).gameObject;
		currentBullet.layer = LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString());
		currentBullet.GetComponent<SpriteRenderer>().color = playerInputCtrl.color.CloneColor(0.5F);
		currentBullet.ColorizeParticles(playerInputCtrl.color);
		currentBullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;
		// Missile damage comes from the Javelin tuning entry read in Start, replacing whatever the
		// pooled object carried before.
		currentBullet.GetComponent<BulletCtrl>().damage = javelinDamage;
        cannonCtrl.barrelGO.PlaySound("missile/missile1.1", true, 0.2f);

		currentBullet.PlaySound("missile/missileLlOOP1.1", true, 0.2f, true);
		
		// Scales the launcher's missile object up from zero over 0.7 seconds with a bouncing ease.
		iTween.ScaleFrom(missile, iTween.Hash("time", 0.7F, "x", 0.0F, "y", 0.0F, "easetype", iTween.EaseType.easeOutBounce));

		if(Application.platform == RuntimePlatform.XboxOne)
		{
			Registry.controllerCtrl.PulseTrigger_XB1(playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.VeryHigh, 0.05f);
		}
	}
	
	void Start () {
		javelinDamage = Registry.tuningDB["Javelin"]["javelinDamage"];
		deltaDamage = Registry.tuningDB["Javelin"]["deltaDamage"];
		deltaNumber = (int)Registry.tuningDB["Javelin"]["deltaNumber"];
		InitSpecialParticle();

	}


	
	public void DestroyCurrentBullet()
	{
		if(currentBullet != null)
		{
			// Resetting the shared cooldown here keeps the held button from launching a new
			// missile right after the burst.
			cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
			currentBullet.GetComponent<BulletCtrl>().isDestroying = true;			
			CustomExtensions.PlaySoundOnlyPosition(currentBullet, "misc/missileLaunch", true, 0.3f, false, true);
			// deltaNumber sub-bullets are created with Instantiate, each at a random whole-degree
			// heading from 0 to 359 (the int overload of Random.Range excludes its maximum) and
			// carrying deltaDamage.
			for(int i = 0; i < deltaNumber; i++)
			{
				GameObject bullet = (GameObject)Instantiate(subBulletGO, currentBullet.transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0,360), Vector3.forward));
				bullet.layer = LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString());
				bullet.ColorizeSprite( playerInputCtrl.color, tagFilter:"Bullet");
				bullet.ColorizeParticles(playerInputCtrl.color.CloneColor(0.5F));
				bullet.GetComponent<BulletCtrl>().damage = deltaDamage;
				bullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;
			}
			Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].shotsToScore --;
		}
	}

	// Update is called once per frame
	void Update () {
        if (!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return;

		// An inactive missile object counts as gone, so the reference is cleared and a new launch
		// becomes possible.
		if(currentBullet != null && !currentBullet.activeSelf)
			currentBullet = null;
		
		cannonCtrl.canFire = currentBullet == null || !currentBullet.activeSelf;
		
			
		if(playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && cannonCtrl.currentCoolDown <= 0)
		{
		    if (currentBullet == null || !currentBullet.activeSelf)
		    {
			    // Cost and cooldown are applied here rather than in Fire; the return ends the
			    // frame so the new missile cannot also be burst in it.
			    cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
			    Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
			    playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
				Fire();	
				return;
			}
		}
        // A burst needs no energy, only an expired cooldown and a live missile.
        if (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && cannonCtrl.currentCoolDown <= 0 && currentBullet != null && currentBullet.activeSelf)
		{
			DestroyCurrentBullet();
		}
	}
}
