/*
 * Runs the two-step map selection screen for one menu input. First the player picks a location,
 * which shows that location's single hazard panel. Then the player picks a sector in it, whose map
 * size and difficulty come from SectorDataLoader. Each frame, Update reads the system player's
 * stick and buttons and, by phase, moves the location highlight through a fixed neighbour table or
 * steps sectors with Next and Prev. Confirming a sector, or finishing the Random coroutine, writes
 * location, sector and map size into Registry.tournament and loads the Rules scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class MapCtrl : MonoBehaviour
{
	public GameObject 		sectorWin;
	public GameObject 		selectLocation;
	public GameObject 		selectSector;
	public GameObject 		sectorDetails;
	public GameObject 		hazardAlien;
	public GameObject 		hazardAsteroid;
	public GameObject 		hazardBlackHole;
	public GameObject 		hazardExplodingAsteroid;
	public GameObject 		hazardIndestructableAsteroid;
	public GameObject 		hazardNest;
	public GameObject 		hazardSolarWind;
	public GameObject 		hazardShipWreck;

	public TextMeshWrap 	locationName;
	public TextMeshWrap		hazardDetails;
	public TextMesh			sectorName;
	public TextMesh			mapSize;
	public TextMesh			difficulty;
	public TextMesh 		hazardName;

	public Structures.LocationEnum currentLocation;
	/// <summary>
	/// The last values name the button to deselect before the next one is highlighted. Both select
	/// methods keep the last and current values equal after every call.
	/// </summary>
	Structures.LocationEnum lastLocation;
	public Structures.SectorEnum currentSector;
	Structures.SectorEnum lastSector;

	/// <summary>
	/// One flag per player slot, though only index 0 is read here. A stick move clears the flag,
	/// and it is set again only when both axes return inside the dead zone, so a held stick moves
	/// one step per push.
	/// </summary>
	bool[]	playerCanInput = {true, true, true, true};

	public PhaseEnum		phase;
	public enum PhaseEnum{
		Location,
		Sector,
		Ready,
		/// <summary>
		/// No switch in Update has a Randomize case, so stick, Confirm, Back and Random do nothing
		/// while the coroutine runs.
		/// </summary>
		Randomize
	}

	Structures.DifficultyEnum currentDifficulty;
	Structures.MapSizeEnum currentMapSize;
	Structures.HazardEnum currentHazard;

	void Start()
	{
		SoundUtils.PlayMusic("selezione");

		phase = PhaseEnum.Location;

		// This must name an existing button before the first SelectLocation, because that call
		// looks it up by name to deselect it.
		lastLocation 	= Structures.LocationEnum.UrukBelt;
		lastSector 		= default(Structures.SectorEnum);

		// A tournament that already holds a non-default sector restores its location; otherwise
		// the screen opens on UrukBelt.
		if (Registry.tournament != null && Registry.tournament.sector != default(Structures.SectorEnum))
		{
			SelectLocation(Registry.tournament.location);
			// Only recorded so that the first SelectSector knows which button to deselect. The
			// sector itself is chosen when the sector window opens.
			lastSector = Registry.tournament.sector;
		}
		else
		{
			SelectLocation(Structures.LocationEnum.UrukBelt);
			lastSector = Structures.SectorEnum.Beta;
		}

		sectorDetails.SetActive(false);

		SoundUtils.PlayVoice("SelectLocation");
		HideSectorWin();
	}

	void LoadSectorData()
	{
		// Reads currentLocation and currentSector, so callers must assign both before calling
		// this.
		SectorSettings sector = SectorDataLoader.LoadSetting(currentLocation, currentSector);

		currentMapSize = sector.mapSize;
		currentDifficulty = sector.difficulty;
	}
	public void SelectSector(Structures.SectorEnum selection)
	{
		// Sector buttons are named "Sector" plus the enum's integer value, so a value of 2 finds
		// "Sector2". Deselecting comes first, so picking the same sector again leaves its button
		// selected.
		GameObject.Find("Sector" + ((int)lastSector).ToString()).GetComponent<MenuButtonCtrl>().Deselect();
		GameObject.Find("Sector" + ((int)selection).ToString()).GetComponent<MenuButtonCtrl>().Select();

		lastSector 		= selection;
		currentSector 	= selection;

		LoadSectorData();

		// The labels are set after LoadSectorData so they show the size and difficulty just
		// loaded.
		sectorName.text       = currentSector.Name();
		mapSize.text          = currentMapSize.Name();
		difficulty.text       = currentDifficulty.Name();
	}


	public void SelectLocation(Structures.LocationEnum selection)
	{
		// Location buttons are found by the enum member name itself.
		GameObject.Find(lastLocation.ToString()).GetComponent<MenuButtonCtrl>().Deselect();
		GameObject.Find(selection.ToString()).GetComponent<MenuButtonCtrl>().Select();

		lastLocation 	= selection;
		currentLocation = selection;

		// Each listed location maps to exactly one hazard. A value with no case leaves the
		// previous name and hazard panel showing.
		switch (currentLocation)
		{
		case Structures.LocationEnum.GalaxyCore:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.SolarWind);
			break;

		case Structures.LocationEnum.LeonisPrime:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.Aliens);
			break;

		case Structures.LocationEnum.LuthienVII:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.IndestructableAsteroids);
			break;

		case Structures.LocationEnum.NebulaChimerea:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.ShipWreck);
			break;

		case Structures.LocationEnum.StectorG62:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.BlackHole);
			break;

		case Structures.LocationEnum.UrobosSerpentis:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.Nest);
			break;

		case Structures.LocationEnum.UrukBelt:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.Asteroids);
			break;

		case Structures.LocationEnum.VishakaSystem:
			locationName.text = currentLocation.Name();
			ShowHazardDetail(Structures.HazardEnum.ExplodingAsteroids);
			break;
		}
	}

	void ShowHazardDetail(Structures.HazardEnum hazard)
	{
		// All eight panels are hidden first, so at most one is active afterwards.
		hazardAlien.SetActive(false);
		hazardAsteroid.SetActive(false);
		hazardBlackHole.SetActive(false);
		hazardExplodingAsteroid.SetActive(false);
		hazardIndestructableAsteroid.SetActive(false);
		hazardNest.SetActive(false);
		hazardShipWreck.SetActive(false);
		hazardSolarWind.SetActive(false);


		switch (hazard)
		{
		case Structures.HazardEnum.Aliens:
			hazardAlien.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.Asteroids:
			hazardAsteroid.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.BlackHole:
			hazardBlackHole.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.ExplodingAsteroids:
			hazardExplodingAsteroid.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.IndestructableAsteroids:
			hazardIndestructableAsteroid.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.Nest:
			hazardNest.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.ShipWreck:
			hazardShipWreck.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;

		case Structures.HazardEnum.SolarWind:
			hazardSolarWind.SetActive(true);

			hazardName.text = hazard.Name();
			hazardDetails.text = hazard.Description();

			break;
		}
	}

	void ShowSectorWin()
	{
		sectorWin.SetActive(true);
		selectSector.SetActive(true);
		selectLocation.SetActive(false);
		// Opening the window always resets to Beta. Through SelectSector, this also loads Beta's
		// data and refreshes the labels.
		SelectSector(Structures.SectorEnum.Beta);

	}

	void HideSectorWin()
	{
		sectorWin.SetActive(false);
		selectSector.SetActive(false);
		selectLocation.SetActive(true);
	}

	Structures.LocationEnum GetRandomLocation()
	{
		List<Structures.LocationEnum> locations = new List<Structures.LocationEnum>();

		locations.Add(Structures.LocationEnum.GalaxyCore);
		locations.Add(Structures.LocationEnum.LeonisPrime);
		locations.Add(Structures.LocationEnum.LuthienVII);
		locations.Add(Structures.LocationEnum.NebulaChimerea);
		locations.Add(Structures.LocationEnum.StectorG62);
		locations.Add(Structures.LocationEnum.UrobosSerpentis);
		locations.Add(Structures.LocationEnum.UrukBelt);
		locations.Add(Structures.LocationEnum.VishakaSystem);

		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to 7
		// over the eight entries. The same location can come up twice in a row.
		return locations[UnityEngine.Random.Range(0, locations.Count)];
	}

	IEnumerator RandomLocation()
	{
		// Ten rolls at 0.1 seconds each, so each stage lasts about one second.
		int rollCount = 10;
		float time = 0.1f;
		int currentRoll = 0;

		while (currentRoll < rollCount){
			yield return new WaitForSeconds(time);

			SoundUtils.PlaySound("gui/click1", false);
			// Each roll goes through SelectLocation, so the highlight and hazard panel follow
			// every step.
			SelectLocation(GetRandomLocation());

			currentRoll++;
		}

		// Once the location stage ends, the screen opens the sector window just as Confirm does in
		// the Location phase.
		SoundUtils.PlayVoice(currentLocation.ToString());
		sectorDetails.SetActive(true);
		ShowSectorWin();

		currentRoll = 0;
		
		while (currentRoll < rollCount)
		{
			yield return new WaitForSeconds(time);
			
			SoundUtils.PlaySound("gui/click1", false);
			// Each roll passes through SelectSector, so the sector data and labels update every
			// step.
			SelectSector(currentSector.RandomElement());
			
			currentRoll++;
		}
		
		// The same handoff as Confirm in the Sector phase.
		phase = PhaseEnum.Ready;

		Registry.tournament.location = this.currentLocation;
		Registry.tournament.sector 	= this.currentSector;
		Registry.tournament.mapSize = (int)currentMapSize;

		GameUtils.ChangeScene("Rules", true, true);
		// Disabling the component stops Update from reading input while the scene changes.
		this.enabled = false;
		yield return null;
	}

	void Update()
	{
		// All input is ignored while Registry.isPause is set.
		if (Registry.isPause == false)
		{
			int p = 0;
			#region PLAYER1
				// This menu reads the system player rather than a numbered player, and p stays 0.
				Player player = ReInput.players.SystemPlayer;
			
			// In the Location phase, the highlight moves by a hand-written neighbour table, and a
			// location with no case stays where it is. In the Sector phase nothing moves, but the
			// input lock is still taken below.
			if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) < -Registry.stickDeadZone && playerCanInput[p])
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					SoundUtils.PlaySound("gui/click1", false);
					
					switch (currentLocation)
					{
					case Structures.LocationEnum.UrukBelt:
						SelectLocation(Structures.LocationEnum.UrobosSerpentis);
						break;
						
					case Structures.LocationEnum.NebulaChimerea:
						SelectLocation(Structures.LocationEnum.LeonisPrime);
						break;
						
					case Structures.LocationEnum.LeonisPrime:
						SelectLocation(Structures.LocationEnum.VishakaSystem);
						break;
						
					case Structures.LocationEnum.VishakaSystem:
						SelectLocation(Structures.LocationEnum.LuthienVII);
						break;
						
					case Structures.LocationEnum.LuthienVII:
						SelectLocation(Structures.LocationEnum.UrobosSerpentis);
						break;
						
					case Structures.LocationEnum.StectorG62:
						SelectLocation(Structures.LocationEnum.GalaxyCore);
						break;
						
					case Structures.LocationEnum.GalaxyCore:
						SelectLocation(Structures.LocationEnum.UrukBelt);
						break;
					}
					
					break;
					
				case PhaseEnum.Sector:
					break;
				}
				
				playerCanInput[p] = false;
			}
			
			if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) > Registry.stickDeadZone  && playerCanInput[p])
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					SoundUtils.PlaySound("gui/click1", false);

					switch (currentLocation)
					{
					case Structures.LocationEnum.UrukBelt:
						SelectLocation(Structures.LocationEnum.GalaxyCore);
						break;
						
					case Structures.LocationEnum.GalaxyCore:
						SelectLocation(Structures.LocationEnum.StectorG62);
						break;
						
					case Structures.LocationEnum.StectorG62:
						SelectLocation(Structures.LocationEnum.NebulaChimerea);
						break;
						
					case Structures.LocationEnum.UrobosSerpentis:
						SelectLocation(Structures.LocationEnum.LuthienVII);
						break;
						
					case Structures.LocationEnum.LuthienVII:
						SelectLocation(Structures.LocationEnum.VishakaSystem);
						break;
						
					case Structures.LocationEnum.VishakaSystem:
						SelectLocation(Structures.LocationEnum.LeonisPrime);
						break;
						
					case Structures.LocationEnum.LeonisPrime:
						SelectLocation(Structures.LocationEnum.NebulaChimerea);
						break;
					}
					
					break;
					
				case PhaseEnum.Sector:
					break;
				}
				
				playerCanInput[p] = false;
			}
			
			// A negative vertical value steps through locations by its own table in the Location
			// phase, and moves to the next sector in the Sector phase.
			if ((player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) < -Registry.stickDeadZone)  && playerCanInput[p])
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					SoundUtils.PlaySound("gui/click1", false);
					
					switch (currentLocation)
					{
					case Structures.LocationEnum.UrukBelt:
						SelectLocation(Structures.LocationEnum.UrobosSerpentis);
						break;
						
					case Structures.LocationEnum.LeonisPrime:
						SelectLocation(Structures.LocationEnum.VishakaSystem);
						break;
						
					case Structures.LocationEnum.UrobosSerpentis:
						SelectLocation(Structures.LocationEnum.LuthienVII);
						break;
						
					case Structures.LocationEnum.GalaxyCore:
						SelectLocation(Structures.LocationEnum.LuthienVII);
						break;
						
					case Structures.LocationEnum.StectorG62:
						SelectLocation(Structures.LocationEnum.LeonisPrime);
						break;
					}
					
					break;
					
				case PhaseEnum.Sector:
					SoundUtils.PlaySound("gui/click1", false);
					
					SelectSector(currentSector.Next ());
					break;
				}
				
				playerCanInput[p] = false;
			}
			
			// A positive vertical value moves to the previous sector in the Sector phase.
			if ((player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) > Registry.stickDeadZone) && playerCanInput[p])
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					SoundUtils.PlaySound("gui/click1", false);
					
					switch (currentLocation)
					{
					case Structures.LocationEnum.UrobosSerpentis:
						SelectLocation(Structures.LocationEnum.UrukBelt);
						break;
						
					case Structures.LocationEnum.GalaxyCore:
						SelectLocation(Structures.LocationEnum.StectorG62);
						break;
						
					case Structures.LocationEnum.VishakaSystem:
						SelectLocation(Structures.LocationEnum.LeonisPrime);
						break;
						
					case Structures.LocationEnum.NebulaChimerea:
						SelectLocation(Structures.LocationEnum.StectorG62);
						break;
						
					case Structures.LocationEnum.LeonisPrime:
						SelectLocation(Structures.LocationEnum.StectorG62);
						break;
						
					case Structures.LocationEnum.LuthienVII:
						SelectLocation(Structures.LocationEnum.GalaxyCore);
						break;
					}
					
					break;
					
				case PhaseEnum.Sector:
					SoundUtils.PlaySound("gui/click1", false);
					
					SelectSector(currentSector.Prev());
					break;
				}
				
				playerCanInput[p] = false;
			}
			
			// Random works from both the Location and Sector phases. Either way the coroutine
			// starts from the location stage, and the Randomize phase then blocks further input.
			if (player.GetButtonUp(GamePadAction.Menu.Button.Random))
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					phase = PhaseEnum.Randomize;
					StartCoroutine("RandomLocation");
					break;
					
				case PhaseEnum.Sector:
					phase = PhaseEnum.Randomize;
					StartCoroutine("RandomLocation");
					break;
				}
			}
			
			// Confirm moves Location to Sector, then Sector to Ready.
			if (player.GetButtonUp(GamePadAction.Menu.Button.Confirm))
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					SoundUtils.PlayVoice(currentLocation.ToString());
					sectorDetails.SetActive(true);
					phase = PhaseEnum.Sector;
					ShowSectorWin();
					break;
					
				case PhaseEnum.Sector:
					phase = PhaseEnum.Ready;
					// These three values are what the Rules scene receives. Map size is stored as
					// the enum's integer value.
					Registry.tournament.location = this.currentLocation;
					Registry.tournament.sector 	= this.currentSector;
					Registry.tournament.mapSize = (int)currentMapSize;
					
					GameUtils.ChangeScene("Rules", true, true);
					this.enabled = false;
					break;
				}
			}
			
			// Back only acts in the Sector phase. It returns to the location list and keeps
			// currentLocation.
			if (player.GetButtonUp(GamePadAction.Menu.Button.Back))
			{
				switch (phase)
				{
				case PhaseEnum.Location:
					break;
					
				case PhaseEnum.Sector:
					sectorDetails.SetActive(false);
					phase = PhaseEnum.Location;
					HideSectorWin();
					break;
				}
			}
			
			// Input rearms only when both axes are back inside the dead zone, so a release that
			// leaves one axis tilted keeps it locked.
			if (Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal)) < Registry.stickDeadZone && Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveVertical)) < Registry.stickDeadZone)
			{
				playerCanInput[p] = true;
			}
			#endregion PLAYER1
		}
	}
}
