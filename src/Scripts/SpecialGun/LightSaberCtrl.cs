/*
 * A melee blade that grows while SpecialFire is held and drains energy each frame, then shrinks
 * when released. Start loads tuning and collapses the blade to zero height. Update decides
 * isExtracting, eases the blade's y-scale, plays start and end sounds on each change, flickers
 * between the player's two colors, leaves fading copies as a trail and plays a swing sound when
 * the cannon turns fast. lastIsExtracting and lastBladeRotation carry state from one frame to the
 * next.
 */
using UnityEngine;

public class LightSaberCtrl : SpecialBase {

	public GameObject saber;
	public float damage = 4;
	public float saberLength = 0.85f;
	public float saberDamageEnergyCostMultiplier = 10;
	bool lastIsExtracting;
	
	bool isExtracting;
	Vector3 saberCurrentScale;
	private float lastBladeRotation;
	GameObject swomSnd;
	SpriteRenderer saberRenderer;
	bool saberPrimaryColor;
	float saberColorCooldown;

	float saberColorMinTime = 0.01f;
	float saberColorMaxTime = 0.1f;

    // Use this for initialization
	void Start () 
	{
		damage = Registry.tuningDB["LightSaber"]["damage"];
		saberLength = Registry.tuningDB["LightSaber"]["saberLength"];
		saberDamageEnergyCostMultiplier = Registry.tuningDB["LightSaber"]["saberDamageEnergyCostMultiplier"];

		lastIsExtracting = false;
		isExtracting = false;
		saber.GetComponent<SpriteRenderer>().color = playerInputCtrl.color;
		// The blade shares the player's layer.
		saber.layer = playerInputCtrl.gameObject.layer;
		// The blade starts at zero height. Update edits this cached scale and writes it back each
		// frame.
		saber.transform.localScale = new Vector3(saber.transform.localScale.x, 0, saber.transform.localScale.z);
		this.saberCurrentScale = saber.transform.localScale;
		saberRenderer = saber.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable)
            return;

		cannonCtrl.canFire = !isExtracting;
	    // Starting needs energy above the threshold fraction of the maximum, while staying out
	    // needs only this frame's cost.
	    if (((playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) &&
	          playerInputCtrl.energy > playerInputCtrl.maxEnergy*playerInputCtrl.energyTreshold && !isExtracting) ||
	         (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) &&
	          playerInputCtrl.energy > cannonCtrl.specialEnergyCost*Time.deltaTime && isExtracting)))
	    {
			Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost * Time.deltaTime;
			playerInputCtrl.energy -= cannonCtrl.specialEnergyCost * Time.deltaTime;
	        isExtracting = true;
	    } else
	    {
	        isExtracting = false;
	    }
		// Each frame closes a tenth of the gap: with length 0.85, the scale goes 0 → 0.085 →
		// 0.1615. Retracting loses 10% per frame, so the scale approaches each limit without
		// reaching it exactly.
		if(isExtracting && saberCurrentScale.y <= saberLength)
		{
			saberCurrentScale.y 	+= (saberLength - saberCurrentScale.y) / 10;
		} else if(!isExtracting && saberCurrentScale.y > 0.0F)
		{
			saberCurrentScale.y 	-= (saberCurrentScale.y) / 10;
		}
		saber.transform.localScale = saberCurrentScale;
		
		// Start and end sounds play only on the frame where isExtracting changes. The swing
		// baseline is reset at the same moment.
		if(lastIsExtracting != isExtracting)
		{
			cannonCtrl.barrelGO.PlaySound(isExtracting ? "spadaLaser/inizioSpadaLaser": "spadaLaser/fineSpadaLaser", true, 0.2f, false, true);
			
			lastBladeRotation = cannonCtrl.transform.rotation.w + 1; // is one but rotation .w can be from -1 to 1
		}
		if(isExtracting)
		{
			saberColorCooldown -= Time.deltaTime;
			if(saberColorCooldown <= 0f)
			{
				saberPrimaryColor = !saberPrimaryColor;
				saberRenderer.color = saberPrimaryColor ? playerInputCtrl.color : playerInputCtrl.color2;
				// Colors alternate at random intervals of 0.01 to 0.1 s.
				saberColorCooldown = Random.Range(saberColorMinTime, saberColorMaxTime);
			}
			// Each extracting frame clones the blade as an unparented copy with a CloneColor(0.2F)
			// color. lossyScale keeps its world size, its collider is removed so it cannot
			// collide, and it is destroyed after 0.2 s.
			GameObject trail = (GameObject) Instantiate(saber, saber.transform.position, saber.transform.rotation);
			trail.GetComponent<SpriteRenderer>().color = trail.GetComponent<SpriteRenderer>().color.CloneColor(0.2F);
			trail.transform.localScale = saber.transform.lossyScale;
			Destroy(trail.GetComponent<Collider2D>());
			Destroy(trail, 0.2F);
		}
		if(isExtracting)
		{
			// A swing sound needs w to move more than 0.2 since the last frame and no swing sound
			// object still alive, so swing sounds don't overlap.
			if(Mathf.Abs(cannonCtrl.transform.rotation.w + 1 - lastBladeRotation) > 0.2F && swomSnd == null)
			{
				// The int overload excludes the upper bound, so the result is 1, 2 or 3.
				int randomSwom = Random.Range(1, 4);				
				if(randomSwom == 1)
				{
					swomSnd = cannonCtrl.barrelGO.PlaySound("spadaLaser/movimentoSpadaLaser1", true, 0.2f, false, true);
				} else if(randomSwom == 2)
				{
					swomSnd = cannonCtrl.barrelGO.PlaySound("spadaLaser/movimentoSpadaLaser2", true, 0.2f, false, true);
				} else if(randomSwom == 3)
				{
					swomSnd = cannonCtrl.barrelGO.PlaySound("spadaLaser/movimentoSpadaLaser3", true, 0.2f, false, true);
				}				
			}
			
		}
		// The baseline is refreshed every extracting frame, so the check above measures change
		// from one frame to the next.
		if(isExtracting)
			lastBladeRotation = cannonCtrl.transform.rotation.w + 1; // is one but rotation .w can be from -1 to 1
		lastIsExtracting = isExtracting;
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		Debug.Log("Sword collide with: " + other.gameObject.name);
	}
}
