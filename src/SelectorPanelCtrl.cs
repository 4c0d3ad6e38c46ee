/*
 * Drives one player's slot on a ship-selection screen: it opens and closes the slot with iTween
 * animations, then steps the player through choosing a hull, a cannon, a team or a bounty target,
 * and finally a ready pose. SwitchOn animates the slot open and, half a second later, SwitchedOn
 * enters the Ship state. SwitchOff animates it closed and SwitchedOff later resets it to Off. The
 * Switch* methods set `state`, toggle the matching widgets and hint buttons, and call ChangeShip,
 * ChangeCannon or ChangeTeam. Those methods swap the spawned preview objects and fill the stat
 * panels. Update reads `state` and, only while choosing a cannon, lets this player's controller
 * toggle the weapon hint.
 */
using UnityEngine;
using Rewired;

public class SelectorPanelCtrl : MonoBehaviour
{	
	/// <summary>
	/// Text and widget references that the state methods show, hide and animate. Each transition
	/// sets its own subset, so adding a widget means handling it in SwitchOff, SwitchedOff,
	/// SwitchOn, SwitchedOn and the relevant Switch* method.
	/// </summary>
	public TextMesh  txt_playerName;
	public TextMesh  txt_title;
	public TextMesh  txt_TitleShip;
	public TextMesh  txt_TitleWeapon;
	public TextMesh  txt_TitleTeam;
	public TextMeshWrap txt_detail;
	public GameObject   txt_ready;
	public ISWBPlayer playerNumber;
	public Structures.ShipHulls shipType;
	public Structures.ShipCannons cannonType;
	public Structures.TeamEnum teamID;
	/// <summary>
	/// Current selection step. It is written by the transition methods and read by Update, which
	/// acts only in Cannon.
	/// </summary>
	public SelectionState state;
	public GUI_ShipStats shipStat;
	public GUI_CannonStats cannonStat;
	public GameObject  maskUpSx;
	public GameObject  maskUpDx;
	public GameObject  maskDwSx;
	public GameObject  maskDwDx;
	public GameObject  backCircle;
	public GameObject glyphCircle;
	public GameObject readySx;
	public GameObject readyDx;
	public GameObject readyUp;
	public GameObject shipShadow;
	public GameObject upperBar;
	public GameObject arrowSx;
	public GameObject arrowDx;
	public GameObject spawnPoint;
	public GameObject bountyCircle;
	public GameObject bountyGO;
	public GameObject bountyReadyGO;
	public GameObject B1;
	public GameObject B2;
	public GameObject B3;
	public GameObject B4;
	public GameObject underTitle;
	public GameObject centerSlot;
	public GameObject underShipName;
	public GameObject underCannon;
	public GameObject emptyBG;
	public GameObject hint;
	public GameObject hintButton1;
	public GameObject hintButton1b;
	public GameObject hintButton2;
	public GameObject hintButton3;
	public GameObject hintButton4;
	public GameObject joinButton;
	public GameObject textGroup_ShipStat;
	public GameObject textGroup_WeaponStat;
	public GameObject team1GO;
	public GameObject team2GO;
	public GameObject teamSelectionPanel;
	public GameObject teamDW1;
	public GameObject teamDW2;
	public GameObject teamDWNO;
	public GameObject arrowDWDX;
	public GameObject arrowDWSX;
	public GameObject statLocked;
	public GameObject shipLocked;
	public GameObject newBadge;
	/// <summary>
	/// Slot number recorded by placeBounty.
	/// </summary>
	public int        bountedPlayer;
	public bool		  randomizeThis;
	public bool		  takeOff;
	/// <summary>
	/// When true, the name label uses the bot key, bot icons are shown, and the unlock hint button
	/// (hintButton4) is never shown.
	/// </summary>
	public bool		  isBot;
	public GameObject botIcon1;
	public GameObject botIcon2;
	/// <summary>
	/// Slot colors filled once in Start from Registry by reflection; every later ColorizeSprite
	/// call reuses them.
	/// </summary>
	private Color color;
	private Color color2;
	/// <summary>
	/// Digit taken from the end of playerNumber's name in Start; it is used for color lookup and
	/// the displayed "Player N" label.
	/// </summary>
	private int playerIndex;

	/// <summary>
	/// Spawned preview ship. Only one exists at a time: ChangeShip and SwitchOff destroy the old
	/// one, and because the cannon is parented under it, destroying the ship also destroys the
	/// cannon.
	/// </summary>
	public GameObject currentShip;
	/// <summary>
	/// Spawned preview cannon, parented to the ship's "CannonPlace" child by ChangeCannon.
	/// </summary>
	public GameObject currentCannon;

	/// <summary>
	/// Steps of the selection flow. Off, Opening and Closing come from the open and close methods.
	/// Ship, Cannon, Team, TeamConfirmed, TeamReady, Bounty, BountyReady and Ready come from the
	/// Switch*, ConfirmTeam and placeBounty methods.
	/// </summary>
	public enum SelectionState
	{
		Off,
		Opening,
		Closing,		
		Ship,
		Cannon,
		Ready,
		Team,
		TeamConfirmed,
		TeamReady,
		Bounty,
		BountyReady,
		Randomize
	}
	
	// Use this for initialization
	void Start()
	{				
		// Takes the last character of the enum name and parses it; a name ending in "3" gives
		// playerIndex 3. A name that does not end in a digit makes int.Parse throw.
		playerIndex = int.Parse(playerNumber.ToString()[playerNumber.ToString().Length-1].ToString());
		// Reads a static field by name, so index 3 reads Registry.color03 and Registry.color03_2.
		// If no such field exists, GetField returns null and the GetValue call throws.
		color  = (Color)typeof(Registry).GetField("color0"+playerIndex).GetValue(null);
		color2 = (Color)typeof(Registry).GetField("color0"+playerIndex+"_2").GetValue(null);
		// Children tagged "Colorizable" take the primary color, and "Colorizable2" children take
		// the secondary one. Both sprites and text meshes are tinted.
		foreach(GameObject childgo in this.gameObject.FindTaggedChilds("Colorizable"))
		{
			if (childgo.GetComponent<SpriteRenderer>() != null)
				childgo.GetComponent<SpriteRenderer>().color=color;

			if (childgo.GetComponent<TextMesh>() != null)
				childgo.GetComponent<TextMesh>().color=color;
		}

		foreach(GameObject childgo in this.gameObject.FindTaggedChilds("Colorizable2"))
		{
			if (childgo.GetComponent<SpriteRenderer>() != null)
				childgo.GetComponent<SpriteRenderer>().color=color2;
			
			if (childgo.GetComponent<TextMesh>() != null)
				childgo.GetComponent<TextMesh>().color=color2;			
		}

		// Trails under the spawn point get the slot color through the material's _TintColor
		// property.
		foreach(var t in spawnPoint.GetComponentsInChildren<TrailRenderer>())
		{
			t.material.SetColor("_TintColor",color);
		}

		this.txt_playerName.text = (isBot ? LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_BOT") : LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_PLAYER"))+ " "+playerIndex;
		
		// The ready label starts at zero scale; SwitchReady grows it to full size and SwitchCannon
		// shrinks it back.
		txt_ready.gameObject.transform.localScale = Vector3.zero;
		// The slot begins closed, in the Off state, with only the empty background and, on match
		// 1, the join button visible.
		SwitchedOff();
		UpdateHintButton();
	}//end start

	public void TakeOffShip()
	{
		// Stops the idle ping-pong bob first so the upward move is not fighting it, then lifts the
		// spawn point by 5 units.
		takeOff=true;
		iTween.Stop(spawnPoint);
		SoundUtils.PlaySound("motori/takeoffSpaceship2",0f,true,0.2f);
		iTween.MoveBy(spawnPoint, iTween.Hash("time",0.3f,"y",5f,"EaseType", iTween.EaseType.easeInExpo));		
		// Thrust particles are stopped and cleared here; SwitchReady plays them again.
		foreach( var go in currentShip.FindTaggedChilds("Thrust"))
		{
			
			foreach(var ps in go.GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
				ps.Clear();
			}
		}
	}

	public void UpdateHintButton()
	{
	}
	

	public void SwitchOff()
	{
		// Closing lasts until the Invoke below fires SwitchedOff after the 0.5 s animation.
		state=SelectionState.Closing;
		
		if (currentShip!=null)
		{
			// Destroying the ship also destroys the cannon parented under it.
			DestroyImmediate(currentShip);
		}

		GameUtils.ColorizeSprite(this.gameObject, this.color, true, "Colorizable");
		GameUtils.ColorizeSprite(this.gameObject, this.color2, true, "Colorizable2");
		
		joinButton.SetActive(false);

		emptyBG.SetActive(false);
		
		readyDx.SetActive(false);
		readySx.SetActive(false);
		readyUp.SetActive(false);
		shipStat.gameObject.SetActive(false);
		shipShadow.SetActive(false);
		cannonStat.gameObject.SetActive(false);

		underTitle.SetActive(false);
		underCannon.SetActive(false);
		underShipName.SetActive(false);
		centerSlot.SetActive(false);
		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);

		shipLocked.SetActive(false);
		statLocked.SetActive(false);
		newBadge.SetActive(false);
		
		botIcon1.SetActive(false);
		botIcon2.SetActive(false);


		txt_playerName.gameObject.SetActive(true);
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);

		maskDwDx.SetActive(true);
		maskDwSx.SetActive(true);
		maskUpDx.SetActive(true);
		maskUpSx.SetActive(true);
		backCircle.SetActive(true);
		glyphCircle.SetActive(true);
		
		arrowSx.SetActive(true);
		arrowDx.SetActive(true);
		
		team1GO.SetActive(false);
		team2GO.SetActive(false);
		
		// The masks slide back to local x = 0 while the circles shrink and the glyph spins to
		// 180°; SwitchOn plays these same tweens in reverse.
		float animtime = 0.5f;
		iTween.MoveTo(maskDwSx,iTween.Hash("x",0f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		iTween.MoveTo(maskDwDx,iTween.Hash("x",0f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		iTween.MoveTo(maskUpSx,iTween.Hash("x",0f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		iTween.MoveTo(maskUpDx,iTween.Hash("x",0f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		iTween.ScaleTo(backCircle,iTween.Hash("scale",Vector3.zero,"time",animtime,"easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo(glyphCircle,iTween.Hash("scale",Vector3.zero,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
		iTween.RotateTo(glyphCircle,iTween.Hash("z",180f,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));

		txt_title.text="";
		txt_detail.text="";
		
		// Invoke uses the method name as a string, so renaming SwitchedOff breaks this call
		// silently.
		Invoke("SwitchedOff",animtime);
	}//end switchOff

	public void SwitchedOff()
	{
		this.state = SelectionState.Off;
		GameUtils.ColorizeSprite(this.gameObject, this.color, true, "Colorizable");
		GameUtils.ColorizeSprite(this.gameObject, this.color2, true, "Colorizable2");
		
		// The join button appears only on match 1 of the tournament.
		joinButton.SetActive(Registry.tournament.currentMatch==1);
		
		emptyBG.SetActive(true);
		
		txt_playerName.gameObject.SetActive(false);
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);
		
		readyDx.SetActive(false);
		readySx.SetActive(false);
		readyUp.SetActive(false);
		shipStat.gameObject.SetActive(false);
		cannonStat.gameObject.SetActive(false);
		shipShadow.SetActive(false);
		cannonStat.gameObject.SetActive(false);
		arrowSx.SetActive(false);
		arrowDx.SetActive(false);
		backCircle.SetActive(false);
		glyphCircle.SetActive(false);
		maskDwDx.SetActive(false);
		maskDwSx.SetActive(false);
		maskUpDx.SetActive(false);
		maskUpSx.SetActive(false);
		upperBar.SetActive(false);
		bountyGO.SetActive(false);
		bountyReadyGO.SetActive(false);
		bountyCircle.SetActive(false);
		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);
		
		shipLocked.SetActive(false);
		statLocked.SetActive(false);
		newBadge.SetActive(false);
		
		botIcon1.SetActive(false);
		botIcon2.SetActive(false);
		
		underTitle.SetActive(false);
		underCannon.SetActive(false);
		underShipName.SetActive(false);
		centerSlot.SetActive(false);
		team1GO.SetActive(false);
		team2GO.SetActive(false);
		
		txt_detail.text="";
		txt_title.text="";

		// Stops the ping-pong bob that SwitchedOn started on the spawn point.
		iTween.Stop(spawnPoint);
	}
	
	public void SwitchOn()
	{
		// The label is rebuilt on every open because isBot may have changed since Start.
		txt_playerName.text = (isBot ? LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_BOT") : LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_PLAYER"))+ " "+playerIndex;
		this.state = SelectionState.Opening;
		
		joinButton.SetActive(false);
		
		emptyBG.SetActive(false);
			
		readyDx.SetActive(false);
		readySx.SetActive(false);
		readyUp.SetActive(false);
		shipStat.gameObject.SetActive(false);
		shipShadow.SetActive(false);
		cannonStat.gameObject.SetActive(false);
		
		bountyGO.SetActive(false);
		bountyReadyGO.SetActive(false);
		bountyCircle.SetActive(false);
		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);
		
		if(isBot)
		{
			// Loads the icon matching the current bot skill from Resources, for example
			// "botIcon/botIcon_" followed by the skill's enum name.
			botIcon1.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_"+Registry.botSkill.ToString(),typeof(Sprite));
		}

		botIcon1.SetActive(isBot);
		botIcon2.SetActive(isBot);

		txt_playerName.gameObject.SetActive(true);
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);

		maskDwDx.SetActive(true);
		maskDwSx.SetActive(true);
		maskUpDx.SetActive(true);
		maskUpSx.SetActive(true);
		backCircle.SetActive(true);
		glyphCircle.SetActive(true);
		
		arrowSx.SetActive(true);
		arrowDx.SetActive(true);
		
		centerSlot.SetActive(true);
		underShipName.SetActive(true);
		underCannon.SetActive(true);
		underTitle.SetActive(true);
		
		float animtime = 0.5f;

		// Each mask is snapped to x = 0 before tweening, so the opening slide always starts from
		// the closed position wherever a previous tween left it.
		maskDwSx.transform.localPosition = new Vector3(0f,maskDwSx.transform.localPosition.y,maskDwSx.transform.localPosition.z);
		iTween.MoveTo(maskDwSx,iTween.Hash("x",-1.042558f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		
		maskDwDx.transform.localPosition = new Vector3(0f,maskDwDx.transform.localPosition.y,maskDwDx.transform.localPosition.z);
		iTween.MoveTo(maskDwDx,iTween.Hash("x",0.8047838f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		
		maskUpSx.transform.localPosition = new Vector3(0f,maskUpSx.transform.localPosition.y,maskUpSx.transform.localPosition.z);
		iTween.MoveTo(maskUpSx,iTween.Hash("x",-1.103395f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		
		maskUpDx.transform.localPosition = new Vector3(0f,maskUpDx.transform.localPosition.y,maskUpDx.transform.localPosition.z);
		iTween.MoveTo(maskUpDx,iTween.Hash("x",1.010568f,"time",animtime,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
		
		backCircle.transform.localScale = Vector3.zero;
		iTween.ScaleTo(backCircle,iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeOutBack));
		
		glyphCircle.transform.localScale = Vector3.zero;
		iTween.ScaleTo(glyphCircle,iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
		
		glyphCircle.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,180f));
		iTween.RotateTo(glyphCircle,iTween.Hash("z",0f,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
		
		// Starts with zero y and z scale so the bar unfolds vertically to full size.
		centerSlot.transform.localScale = new Vector3(1f,0f,0f);
		iTween.ScaleTo(centerSlot,iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeOutBack));
		
		underShipName.transform.localScale = new Vector3(1f,0f,0f);
		// The delays stagger the bars: this one runs from 0.4 s to 0.7 s and underCannon from 0.8
		// s to 1.1 s. Both finish after SwitchedOn has already fired at 0.5 s.
		iTween.ScaleTo(underShipName,iTween.Hash("scale",Vector3.one,"time",animtime-0.2f,"easetype",iTween.EaseType.easeOutBack,"delay",0.4f));
		
		underCannon.transform.localScale = new Vector3(1f,0f,0f);
		iTween.ScaleTo(underCannon,iTween.Hash("scale",Vector3.one,"time",animtime-0.2f,"easetype",iTween.EaseType.easeOutBack,"delay",0.8f));

		txt_title.text="";
		txt_detail.text="";
		
		// Opening lasts until SwitchedOn runs after the 0.5 s animation.
		Invoke("SwitchedOn",animtime);
		textGroup_ShipStat.SetActive(true);
	}
	
	public void SwitchedOn()
	{	
		txt_playerName.text = (isBot ? LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_BOT") : LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_PLAYER"))+ " "+playerIndex;
		
		joinButton.SetActive(false);

		emptyBG.SetActive(false);
		
		readyDx.SetActive(false);
		readySx.SetActive(false);
		readyUp.SetActive(false);
		shipStat.gameObject.SetActive(false);
		shipShadow.SetActive(false);
		cannonStat.gameObject.SetActive(false);
		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(true);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);


		txt_playerName.gameObject.SetActive(true);
		txt_TitleShip.gameObject.SetActive(true);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);


		maskDwDx.SetActive(true);
		maskDwSx.SetActive(true);
		maskUpDx.SetActive(true);
		maskUpSx.SetActive(true);
		backCircle.SetActive(true);
		glyphCircle.SetActive(true);
		
		arrowSx.SetActive(true);
		arrowDx.SetActive(true);
		
		if(isBot)
		{
			botIcon1.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_"+Registry.botSkill.ToString(),typeof(Sprite));
		}
		
		botIcon1.SetActive(isBot);
		botIcon2.SetActive(isBot);
		
		centerSlot.SetActive(true);
		underShipName.SetActive(true);
		underCannon.SetActive(true);
		underTitle.SetActive(true);

		// Shows the team badge for a team chosen earlier. Blue maps to team2GO and Orange to
		// team1GO; any other teamID shows neither.
		switch(teamID){
			case Structures.TeamEnum.Blue:
				team2GO.SetActive(true);
				break;
			case Structures.TeamEnum.Orange:
				team1GO.SetActive(true);
				break;
		}
		
		state = SelectionState.Ship;
		
		float animtime = 0.5f;
		shipStat.gameObject.SetActive(true);
		shipShadow.SetActive(true);
		shipShadow.transform.localScale = Vector3.zero;
		iTween.ScaleTo(shipShadow,iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeOutCirc));
		iTween.PunchScale(shipStat.gameObject,iTween.Hash("amount",Vector3.one*0.3f,"time",animtime,"islocal",true));
		
		// Every opening starts on the Thief hull, whatever shipType held before.
		ChangeShip(Structures.ShipHulls.Thief);
		
		// Starts an endless 0.05-unit ping-pong bob on the spawn point, so the ship parented there
		// floats. SwitchedOff and TakeOffShip stop it.
		iTween.MoveBy(spawnPoint, iTween.Hash("y",0.05f,"isLocal",true,"loopType",iTween.LoopType.pingPong,"time",2f, "easeType", iTween.EaseType.easeInOutSine));
	}
	
	/// <summary>
	/// Steps shipType with Next or Prev and skips None. Forward punches arrowSx and backward
	/// punches arrowDx. Locked hulls are not skipped; ChangeShip shows them with their unlock text.
	/// </summary>
	public void NextShip(bool isForward=true)
	{		
		if (isForward)
		{
			shipType = shipType.Next();
			
			// Keeps stepping until a real hull is reached, so None is never previewed.
			while(shipType == Structures.ShipHulls.None)
				shipType = shipType.Next();
			
			ChangeShip(shipType);
			
			iTween.PunchScale(arrowSx,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
		}else{
			shipType = shipType.Prev();
			
			while(shipType == Structures.ShipHulls.None)
				shipType = shipType.Prev();
			
			ChangeShip(shipType);
			
			iTween.PunchScale(arrowDx,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
		}
	}//end nextShip
		
	public void NextCannon(bool isForward=true)
	{		
		// The unlock check runs once before the loop; while PeaGun is locked it is skipped like
		// None.
		bool peaGunUnlocked = false;
		peaGunUnlocked = GameProgression.IsUnlocked(Structures.ShipCannons.PeaGun);
		
		// Here isForward = false steps with Next and punches arrowDx, and isForward = true steps
		// with Prev and punches arrowSx.
		if (!isForward)
		{
			cannonType = cannonType.Next();
			
			while(cannonType == Structures.ShipCannons.None || ( cannonType == Structures.ShipCannons.PeaGun && !peaGunUnlocked))
				cannonType = cannonType.Next();
			
			ChangeCannon(cannonType);
			
			iTween.PunchScale(arrowDx,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
		
		}else{
			cannonType = cannonType.Prev();
			while(cannonType == Structures.ShipCannons.None ||( cannonType == Structures.ShipCannons.PeaGun && !peaGunUnlocked))
				cannonType = cannonType.Prev();
			
			ChangeCannon(cannonType);
			
			iTween.PunchScale(arrowSx,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
		}
	}//end nextCannon
	
	/// <summary>
	/// Returns to hull choice from the cannon step. Passing null keeps the current shipType;
	/// passing a value jumps to that hull.
	/// </summary>
	public void SwitchShip(Structures.ShipHulls? ship = null)
	{
		state = SelectionState.Ship;

		txt_TitleShip.gameObject.SetActive(true);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);

		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(true);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);

		if (currentCannon != null)
		{
			// The cannon is dropped here, so ChangeShip below rebuilds the hull without one.
			DestroyImmediate(currentCannon);
		}
		
		float animtime = 0.5f;
		// Clears running tweens on the stat panel so the move and scale below start cleanly.
		shipStat.gameObject.RemoveITween();
		// Moves the ship stat panel back to its full-size centre position; SwitchCannon shrinks it
		// to 0.217 at x = -1.313.
		iTween.MoveTo(shipStat.gameObject, iTween.Hash("x",-0.032f,"y",-2.839777947235107f,"islocal",true, "time",animtime));
		iTween.ScaleTo(shipStat.gameObject, iTween.Hash("scale", Vector3.one, "islocal",true,"time",animtime));
		
		cannonStat.gameObject.RemoveITween();
		iTween.ScaleTo(cannonStat.gameObject, iTween.Hash("scale",Vector3.zero,"time",animtime,"easetype",iTween.EaseType.easeOutCubic));	
		iTween.RotateTo(cannonStat.gameObject, iTween.Hash("z",180f,"time",animtime,"easetype",iTween.EaseType.easeOutCubic));
		
		ChangeShip(ship.HasValue ? ship.Value : shipType);	
		textGroup_ShipStat.SetActive(true);
	}//end switchShip
	
	/// <summary>
	/// Enters the Cannon state, which Update polls for the hint toggle. currentShip must already
	/// exist, because ChangeCannon parents the cannon under it.
	/// </summary>
	public void SwitchCannon(Structures.ShipCannons? cannon = null)
	{
		state = SelectionState.Cannon;
		
		arrowDx.SetActive(true);
		arrowSx.SetActive(true);
		readyDx.SetActive(false);
		readySx.SetActive(false);
		readyUp.SetActive(false);
		
		hint.SetActive(true);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(true);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);
		UpdateHintButton();
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(true);
		txt_TitleTeam.gameObject.SetActive(false);

		float animtime = 0.5f;
		shipStat.gameObject.RemoveITween();
		textGroup_ShipStat.SetActive(false);
		iTween.MoveTo(shipStat.gameObject, iTween.Hash("x",-1.313f,"y",-1.571741f,"islocal",true, "time",animtime));
		iTween.ScaleTo(shipStat.gameObject, iTween.Hash("scale",Vector3.one * 0.217f,"islocal",true,"time",animtime));
		
		
		cannonStat.gameObject.SetActive(true);
		// The cannon panel starts at zero scale and rotated 180°, then grows and spins into the
		// centre slot.
		cannonStat.gameObject.transform.localScale = Vector3.zero;
		iTween.MoveTo(cannonStat.gameObject, iTween.Hash("x",-0.032f,"y",-2.814899444580078f,"islocal",true, "time",animtime));
		
		iTween.ScaleTo(cannonStat.gameObject, iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
	
		cannonStat.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,180f));
		iTween.RotateTo(cannonStat.gameObject, iTween.Hash("z",0f,"time",animtime,"easetype",iTween.EaseType.easeOutBack));
		
		// Hides the ready label when stepping back from Ready.
		iTween.ScaleTo(txt_ready.gameObject, iTween.Hash("scale",Vector3.zero,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
		ChangeCannon(cannon.HasValue ? cannon.Value : cannonType);
		textGroup_WeaponStat.SetActive(true);
	}//end switchCannon
	
	/// <summary>
	/// Replaces the cannon preview and fills the cannon UI, choosing between an unlocked prefab
	/// with stats and a locked prefab with unlock text. It needs currentShip to have a child tagged
	/// "CannonPlace", which is reached after both branches.
	/// </summary>
	public void ChangeCannon(Structures.ShipCannons cannon)
	{
		SoundUtils.PlaySound("gui/click1");
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		
		hintButton2.SetActive(false);
		hintButton3.SetActive(true);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);
		
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(true);
		txt_TitleTeam.gameObject.SetActive(false);
		
		// Stored before instantiation so UpdateCannonHint and Update read the new cannon type.
		cannonType = cannon;
		
		if (currentCannon!=null)
		{
			DestroyImmediate(currentCannon);
		}
		
		if(GameProgression.IsUnlocked(cannon))
		{
			// Unlocked cannons load from "CannonForSelection/" plus the enum name. Their
			// GUI_CannonParamHolder supplies the normalized damage, life and cooldown bars.
			currentCannon = Instantiate(CacheUtils.GetGameObject("CannonForSelection/"+cannon.ToString()));
			
			cannonStat.gameObject.SetActive(true);
			
			GUI_CannonParamHolder holder = currentCannon.GetComponent<GUI_CannonParamHolder>();
			
			cannonStat.damageValue = holder.normalizedDamage;
			cannonStat.distanceValue =  holder.normalizedLife;
			cannonStat.fireRateValue = holder.normalizedCoolDown;
			
			GameUtils.ColorizeSprite(currentCannon, this.color, true, "Colorizable");
			
			hint.SetActive(true);
			// Runs after hint is activated, so the hint's scale-in and sprite load happen.
			UpdateCannonHint();
			
			txt_title.text=cannon.Name().Replace("P.","P .");
			txt_detail.text=cannon.Description();
			
			statLocked.SetActive(false);
			shipLocked.SetActive(false);
			newBadge.SetActive(GameProgression.IsNew(cannon));
			
			hintButton1.SetActive(false);
			hintButton1b.SetActive(false);
			hintButton2.SetActive(false);
			hintButton3.SetActive(true);
			hintButton4.SetActive(false);
		}else
		{
			// Locked cannons use "CannonLocked/" prefabs, hide the stat panel and show the unlock
			// text instead of a description.
			currentCannon = Instantiate(CacheUtils.GetGameObject("CannonLocked/"+cannon.ToString()));
			
			cannonStat.gameObject.SetActive(false);
			
			txt_title.text=cannon.Name();
			txt_detail.text=cannon.UnlockText();
			
			statLocked.SetActive(true);
			shipLocked.SetActive(true);
			hint.SetActive(false);
			newBadge.SetActive(false);
			
			hintButton1.SetActive(false);
			hintButton1b.SetActive(false);
			hintButton2.SetActive(false);
			hintButton3.SetActive(false);
			if(!isBot)
				hintButton4.SetActive(true);
		}	

	
		currentCannon.transform.parent = currentShip.FindTaggedChild("CannonPlace").transform;
		currentCannon.transform.localPosition = Vector3.zero;
	
		iTween.PunchScale(currentCannon,Vector3.one * 1f, 0.2f);
		
		float animtime = 0.2f;
		iTween.PunchPosition( maskUpSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskUpDx, iTween.Hash("x", 0.3f,"time", animtime));
		iTween.PunchPosition( maskDwSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskDwDx, iTween.Hash("x", 0.3f,"time", animtime));
		
		// Thrust particles are stopped without clearing, so they stay idle until SwitchReady plays
		// them.
		foreach( var go in currentShip.FindTaggedChilds("Thrust"))
		{
			foreach(var ps in go.GetComponentsInChildren<ParticleSystem>())
			{
				ps.Stop();
			}
		}
	}//end changeCannon
	
	/// <summary>
	/// Rebuilds the hull preview for `ship` and fills the hull UI. The unlocked branch reads stats
	/// from GUI_ParamHolder; the locked branch shows unlock text. Either way the new ship is tinted
	/// and parented to the bobbing spawn point.
	/// </summary>
	public void ChangeShip(Structures.ShipHulls ship)
	{		
		SoundUtils.PlaySound("gui/click1");
		shipType = ship;
		
		if (currentShip!=null)
		{
			DestroyImmediate(currentShip);
		}

		txt_TitleShip.gameObject.SetActive(true);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(false);

		if(GameProgression.IsUnlocked(ship))
		{
			// Unlocked hulls load from "ShipHullForSelection/" plus the enum name; locked ones
			// load from "ShipHullLocked/".
			currentShip = Instantiate(CacheUtils.GetGameObject("ShipHullForSelection/"+ship.ToString()));
			
			GUI_ParamHolder holder = currentShip.GetComponent<GUI_ParamHolder>();
			
			shipStat.gameObject.SetActive(true);
			
			shipStat.accelerationValue = holder.normalizedAcceleration;
			shipStat.energyValue = holder.normalizedMaxEnergy;
			shipStat.lifeValue = holder.normalizedMaxLife;
			shipStat.massValue = holder.normalizedMass;
			shipStat.speedValue = holder.normalizedMaxVelocity;
			shipStat.turboValue = holder.normalizedTurboMultiplier;
			
			txt_title.text=shipType.Name();
			txt_detail.text=shipType.Description();
			
			statLocked.SetActive(false);
			shipLocked.SetActive(false);
			newBadge.SetActive(GameProgression.IsNew(shipType));
			
			hintButton1.SetActive(false);
			// Hint choice depends on the tournament match: match 1 shows hintButton2 and later
			// matches show hintButton1b. For example, currentMatch = 2 gives hintButton1b.
			hintButton1b.SetActive(Registry.tournament.currentMatch>1);
			hintButton2.SetActive(Registry.tournament.currentMatch==1);
			hintButton3.SetActive(false);
			hintButton4.SetActive(false);
		}else
		{
			currentShip = Instantiate(CacheUtils.GetGameObject("ShipHullLocked/"+ship.ToString()));
			
			shipStat.gameObject.SetActive(false);
			
			
			txt_title.text=shipType.Name();
			txt_detail.text=shipType.UnlockText();
			
			statLocked.SetActive(true);
			shipLocked.SetActive(true);
			
			newBadge.SetActive(false);
			
			
			
			hintButton1.SetActive(false);
			hintButton1b.SetActive(false);
			hintButton2.SetActive(false);
			hintButton3.SetActive(false);
			// The unlock hint appears only on match 1 and only for human players.
			hintButton4.SetActive(Registry.tournament.currentMatch==1 && !isBot);
		}
		
		iTween.PunchScale(currentShip,Vector3.one * 0.3f,0.2f);
		GameUtils.ColorizeSprite(currentShip, color, true, "Colorizable");
		GameUtils.ColorizeSprite(currentShip, color2, true, "Colorizable2");
		
		// Parenting to spawnPoint at local zero makes the ship follow the spawn point's bob and
		// take-off moves.
		currentShip.transform.parent = spawnPoint.transform;
		currentShip.transform.localPosition = Vector3.zero;
		
		float animtime = 0.2f;
		iTween.PunchPosition( maskUpSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskUpDx, iTween.Hash("x", 0.3f,"time", animtime));
		iTween.PunchPosition( maskDwSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskDwDx, iTween.Hash("x", 0.3f,"time", animtime));
	}//end change ship
	
	public void SwitchTeam()
	{
		state = SelectionState.Team;
		
		// Team choice always restarts at RandomTeam, which also shows both arrows.
		ChangeTeam(Structures.TeamEnum.RandomTeam);
		
		txt_ready.gameObject.SetActive(false);
		
		hint.SetActive(false);
		hintButton1.SetActive(true);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(true);
		
		shipStat.gameObject.SetActive(false);
		cannonStat.gameObject.SetActive(false);
		
		txt_ready.SetActive(false);
	}
	
	/// <summary>
	/// Teams form a line: Blue, RandomTeam, Orange. Forward moves toward Orange and backward toward
	/// Blue. At either end the switch has no matching case, so teamID stays the same and only the
	/// arrow punch plays.
	/// </summary>
	public void NextTeam(bool isForward=true)
	{		
		if (!isForward)
		{
			iTween.PunchScale(arrowDWDX,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
			
			switch(teamID){
			case Structures.TeamEnum.Orange:
				ChangeTeam(Structures.TeamEnum.RandomTeam);
				break;
			case Structures.TeamEnum.RandomTeam:
				ChangeTeam(Structures.TeamEnum.Blue);
				break;
			}
		}else{
			iTween.PunchScale(arrowDWSX,iTween.Hash("amount",Vector3.one*1.3f,"time",0.4f,"islocal",true));
			
			switch(teamID){
			case Structures.TeamEnum.Blue:
				ChangeTeam(Structures.TeamEnum.RandomTeam);
				break;
			case Structures.TeamEnum.RandomTeam:
				ChangeTeam(Structures.TeamEnum.Orange);
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows exactly one team badge and hides the arrow with no move left: at Blue arrowDWDX is
	/// hidden, and at Orange arrowDWSX is hidden.
	/// </summary>
	private void ShowTeamDown(Structures.TeamEnum _teamID)
	{
		teamDW1.SetActive(false);
		teamDW2.SetActive(false);
		teamDWNO.SetActive(false);
		
		switch(_teamID){
			
			case Structures.TeamEnum.Blue:
			teamDW2.SetActive(true);
			iTween.PunchScale(teamDW2,iTween.Hash("amount",Vector3.one*1.2f,"time",0.4f,"islocal",true));
			
			arrowDWDX.SetActive(false);
			arrowDWSX.SetActive(true);
			break;
			
		case Structures.TeamEnum.Orange:
			teamDW1.SetActive(true);
			iTween.PunchScale(teamDW1,iTween.Hash("amount",Vector3.one*1.2f,"time",0.4f,"islocal",true));
			
			arrowDWDX.SetActive(true);
			arrowDWSX.SetActive(false);
			break;
			
		case Structures.TeamEnum.RandomTeam:
			teamDWNO.SetActive(true);
			iTween.PunchScale(teamDWNO,iTween.Hash("amount",Vector3.one*1.2f,"time",0.4f,"islocal",true));
			
			arrowDWDX.SetActive(true);
			arrowDWSX.SetActive(true);
			break;
		}
	}
	
	public void ConfirmTeam()
	{		
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		// Bots never get hintButton4.
		if(!isBot)
			hintButton4.SetActive(true);
		arrowDWDX.SetActive(false);
		arrowDWSX.SetActive(false);
		
		state = SelectionState.TeamConfirmed;
	}
	
	public void SwitchTeamReady()
	{		
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		arrowDWDX.SetActive(false);
		arrowDWSX.SetActive(false);
		
		// Same badge mapping as SwitchedOn: Blue shows team2GO, Orange shows team1GO, and
		// RandomTeam shows neither.
		switch(teamID){
			case Structures.TeamEnum.Blue:
				team2GO.SetActive(true);
				break;
			case Structures.TeamEnum.Orange:
				team1GO.SetActive(true);
				break;
		}
		
		state = SelectionState.TeamReady;
	}
	
	/// <summary>
	/// Sets teamID first, because ShowTeamDown and the text switch below both read it.
	/// </summary>
	public void ChangeTeam(Structures.TeamEnum _teamID)
	{
		SoundUtils.PlaySound("gui/click1");
		
		teamID=_teamID;
		
		ShowTeamDown(teamID);
		
		txt_TitleShip.gameObject.SetActive(false);
		txt_TitleWeapon.gameObject.SetActive(false);
		txt_TitleTeam.gameObject.SetActive(true);
		
		float animtime = 0.2f;
		iTween.PunchPosition( maskUpSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskUpDx, iTween.Hash("x", 0.3f,"time", animtime));
		iTween.PunchPosition( maskDwSx, iTween.Hash("x", -0.3f,"time", animtime));
		iTween.PunchPosition( maskDwDx, iTween.Hash("x", 0.3f,"time", animtime));
		
		switch(teamID){
			case Structures.TeamEnum.Blue:
				txt_title.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_HIDDENCOMETS");
				txt_detail.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_HIDDENCOMETS_DESCRIPTION");
				break;
			case Structures.TeamEnum.Orange:
				txt_title.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_ULTRANOVASQUADRON");
				txt_detail.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_ULTRANOVASQUADRON_DESCRIPTION");
				break;
			case Structures.TeamEnum.RandomTeam:
				txt_title.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_RANDOMTEAM");
				txt_detail.text=LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_HIGHESTBIDDER");
				break;
		}
	}
	
	public void SwitchBounty()
	{
		state = SelectionState.Bounty;
		bountyGO.SetActive(true);
		txt_ready.gameObject.SetActive(false);
		bountyCircle.SetActive(true);
		hint.SetActive(false);
		
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		hintButton4.SetActive(false);
		teamSelectionPanel.SetActive(false);
		// Each bounty button takes the fixed color of player slots 1 to 4, the same Registry
		// fields Start reads by name.
		B1.GetComponent<SpriteRenderer>().color = Registry.color01;
		B2.GetComponent<SpriteRenderer>().color = Registry.color02;
		B3.GetComponent<SpriteRenderer>().color = Registry.color03;
		B4.GetComponent<SpriteRenderer>().color = Registry.color04;
	}
	
	public void placeBounty(int playerSlot)
	{
		// Stores the chosen slot and moves to BountyReady; the ready graphic pops in from zero
		// scale.
		bountedPlayer = playerSlot;
		state = SelectionState.BountyReady;
		bountyGO.SetActive(false);
		bountyReadyGO.SetActive(true);
		iTween.ScaleFrom(bountyReadyGO.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.2f,"easetype",iTween.EaseType.easeInOutBack));
		SoundUtils.PlaySound("gui/cash2");
	}
	
	public void SwitchReady()
	{		
		state = SelectionState.Ready;	
		
		txt_playerName.text = (isBot ? LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_BOT") : LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_PLAYER"))+ " "+playerIndex;
	
		if(isBot)
		{
			botIcon1.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_"+Registry.botSkill.ToString(),typeof(Sprite));
		}
		
		botIcon1.SetActive(isBot);
		botIcon2.SetActive(isBot);
		
		hint.SetActive(false);
		hintButton1.SetActive(false);
		hintButton1b.SetActive(false);
		hintButton2.SetActive(false);
		hintButton3.SetActive(false);
		if(!isBot)
			hintButton4.SetActive(true);
		teamSelectionPanel.SetActive(false);
		
		newBadge.SetActive(false);
		
		float animtime = 0.5f;
		// Moves the cannon panel to x = 1.313, the mirror of the ship panel's x = -1.313 from
		// SwitchCannon, at the same 0.217 scale.
		iTween.MoveTo(cannonStat.gameObject, iTween.Hash("x",1.313f,"y",-1.571741f,"islocal",true, "time",animtime));
		iTween.ScaleTo(cannonStat.gameObject, iTween.Hash("scale",Vector3.one * 0.217f,"islocal",true,"time",animtime));
		
		iTween.ScaleTo(txt_ready.gameObject, iTween.Hash("scale",Vector3.one,"time",animtime,"easetype",iTween.EaseType.easeInOutBack));
		
		arrowDx.SetActive(false);
		arrowSx.SetActive(false);
		readyDx.SetActive(true);
		readySx.SetActive(true);
		readyUp.SetActive(true);	
		textGroup_WeaponStat.SetActive(false);
		// currentShip must exist here. Its thrust particles, stopped by ChangeCannon, start
		// playing to show the ship as ready.
		foreach( var go in currentShip.FindTaggedChilds("Thrust"))
		{
			foreach(var ps in go.GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}
		}
	}//end switchReady
	
	/// <summary>
	/// Does nothing while the hint is hidden. When shown, the hint unfolds from zero x scale to 0.9
	/// and loads "weaponsHint/" plus the cannon name, with "_color" for the hint and "_base" for
	/// its "hint_base" child.
	/// </summary>
	private void UpdateCannonHint()
	{
		if (hint.activeSelf)
		{
			hint.transform.localScale = new Vector3(0f,0.9f,0.9f);
			iTween.ScaleTo(hint,iTween.Hash("time",0.2f,"x",0.9f,"easetype",iTween.EaseType.easeOutBack,"islocal",true));
			
			hint.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("weaponsHint/"+cannonType.ToString()+"_color",typeof(Sprite));
			hint.transform.FindChild("hint_base").GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("weaponsHint/"+cannonType.ToString()+"_base",typeof(Sprite));
		}
	}
	
	void Update()
	{
		// Input is ignored entirely while the game is paused.
		if (!Registry.isPause)
		{
			Player player;
			
			switch(state)
			{
				case SelectionState.Cannon:
					
					// Rewired players are zero-based, so the enum's integer value minus one picks
					// the controller; a playerNumber of 1 reads Rewired player 0.
					player = ReInput.players.GetPlayer((int)playerNumber-1);
					// The Info button works only for unlocked cannons, matching ChangeCannon,
					// which hides the hint for locked ones.
					if (player.GetButtonDown(GamePadAction.Menu.Button.Info) 
					    && GameProgression.IsUnlocked(cannonType))
					{
						SoundUtils.PlaySound("gui/beep2");
						hint.SetActive(!hint.activeSelf);
						// After toggling, this replays the unfold animation only when the hint has
						// just become visible.
						UpdateCannonHint();
					}
					break;
			}
		}else
		{
			
		}
	}//end update
}//end class
