/*
 * Builds and runs one match scene from the shared Registry configuration. On Awake it sets up the
 * camera zoom and colours, the physics layer matrix, PoolManager pools and the spawn lists, then
 * instantiates every configured ship with its cannon, shield and thrusters and plays their arrival
 * animation. A chain of Invoke calls to StartStep runs the countdown and sets isGameStarted.
 * Update then either watches the Gladiator timer or counts down to an alien rush that adds random
 * enemy spawns. CheckWinState and CheckMatchTime decide when the match ends, show a popup and load
 * the stats scene six seconds later. Ships and spawn points are found by the names "PlayerShip0N"
 * and "SpawnPoint_PlayerN", where N is the 1-based slot.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class GameSetup : MonoBehaviour
{
    public TextMesh systemMessage;
    /// <summary>
    /// Set false in Awake and true by StartStep when the countdown reaches Go; it is written
    /// through Registry.gameSetup.
    /// </summary>
    public bool isGameStarted;
    /// <summary>
    /// Only each prefab's name is used, to load "Enemy/&lt;name&gt;" through CacheUtils for the
    /// initial enemies and for the alien rush.
    /// </summary>
    public List<GameObject> placeableEnemies;
    /// <summary>
    /// One controller per occupied slot, in slot order. ActivatePlayerShip overwrites an entry once
    /// that ship's arrival tween ends.
    /// </summary>
    public List<PlayerInputCtrl> inGamePlayers;
    /// <summary>
    /// Runs parallel to inGamePlayers, holding each ship's playerIntNum at the same position, so
    /// ActivatePlayerShip can find which entry to replace.
    /// </summary>
    public List<int> inGamePlayersIndex;
    public WinnerPopupCtrl winnerPopup;
    public MatchOverPopupCtrl matchOverPopup;
    public GameCameraCtrl gameCameraCtrl;
    public AlienRushAlert alienRushAlert;
    /// <summary>
    /// The alien rush has two phases: alienRushArrivalTime counts down first, then this flag lets
    /// alienRushTime count down, and finally alienRushActivated latches so AlienRush runs once.
    /// </summary>
    bool alienRushCountActive;
    bool alienRushActivated;
    /// <summary>
    /// Seconds left before the rush warning phase starts. A value of -1 (non-competitive) keeps the
    /// Update countdown from ever starting, because that countdown needs a value above zero.
    /// </summary>
    float alienRushArrivalTime;
    /// <summary>
    /// Length in seconds of the second phase, between the arrival time running out and AlienRush
    /// firing.
    /// </summary>
    public float alienRushTime = 15;
    /// <summary>
    /// StartStep decrements this before using it: 4 becomes 3, 2 and 1 (shown as numbers), then 0
    /// (Go), then -1 (hide).
    /// </summary>
    private int startStep = 4;
    public CountdownCtrl countdown;
    /// <summary>
    /// Latch set by every end-of-match path, so CheckWinState and CheckMatchTime act only once.
    /// </summary>
    public bool gameOver;
    /// <summary>
    /// Counts the non-null entries among the first four of Registry.playerShips. It is recomputed
    /// on every read, so the camera zoom, spawn layout and AlienSpawn all see the current count.
    /// </summary>
    public int playerJoined
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (Registry.playerShips[i] != null)
                {
                    count++;
                }
            }
            return count;
        }
    }
    /// <summary>
    /// Receives the initial enemies from PlaceEnemies and the sector's background and initial spawn
    /// lists.
    /// </summary>
    SpawnCtrl spawnCtrl;
    public RandomSpawnCtrl randomSpawnCtrl;

    SectorSettings sectorSettings;
    /// <summary>
    /// Exists only for Gladiator matches with a positive custom duration. CheckMatchTime reads its
    /// value.
    /// </summary>
    TimerTool timerTool;
    /// <summary>
    /// Makes the switch to the low-life music happen only once, at the first tick under ten
    /// seconds.
    /// </summary>
    bool lowLifeState;
    void Awake()
    {
        // Resets the time scale to normal and turns off 2D gravity, so objects move only under
        // forces the game applies.
        Time.timeScale = 1;
        Physics2D.gravity = Vector2.zero;
        // Registers this instance globally. StartStep and other components reach it through
        // Registry.gameSetup.
        Registry.gameSetup = this;
        spawnCtrl = GetComponent<SpawnCtrl>();
        randomSpawnCtrl = GetComponent<RandomSpawnCtrl>();
        // Without ship preferences the rest of Awake cannot run, so SimulateConfigure fills
        // Registry first. That setup uses the Challenge win type, so Awake then stops at the
        // Challenge check below.
        if (Registry.playerShips == null)
        {
            SimulateConfigure();
        }
        if (Registry.tournament.winType == Structures.WinType.Gladiator && Registry.tournament.customMatchDuration > 0)
        {
            // Loads the timer prefab from Resources and starts it counting down from the custom
            // duration in seconds. CheckMatchTime ends the match when it reaches 0.
            timerTool = ((GameObject)Instantiate(Resources.Load("Challenge/TimerTool"))).GetComponent<TimerTool>();
            timerTool.mode = TimerTool.Mode.inGame;
            timerTool.Set(Registry.tournament.customMatchDuration);
            timerTool.Play();
        }
        // Trophies start being deferred here, before the Challenge return, so every win type
        // defers them.
        Trophies.Instance.StartDeferringTrophies();

        // Challenge matches stop here. Disabling the component also stops Update, and this
        // component sets up no camera, ships, spawns or countdown for them.
        if (Registry.tournament.winType == Structures.WinType.Challenge)
        {
            enabled = false;
            return;
        }

        if (Registry.isCompetitiveMatch)
        {
            // Sector settings supply the ambient and background light colours. Each colour is set
            // on the light and also stored on the camera controller.
            sectorSettings = SectorDataLoader.LoadSetting(Registry.tournament.location, Registry.tournament.sector);
            gameCameraCtrl.SetBackground(Registry.tournament.location);
            // The zoom grows by 0.5 per player around the map size. For example, mapSize 6 with 2
            // players gives 6 + (1 - 1.5) = 5.5, and with 4 players gives 6.5.
            gameCameraCtrl.SetZoom(Registry.tournament.mapSize + ((0.5f * playerJoined) - 1.5f), true);
            gameCameraCtrl.ambientLight.color = sectorSettings.ambientColor;
            gameCameraCtrl.ambientColor = sectorSettings.ambientColor;

            gameCameraCtrl.backgroundLight.color = sectorSettings.backColor;
            gameCameraCtrl.backColor = sectorSettings.backColor;

            if (Registry.tournament.winType == Structures.WinType.Gladiator)
            {
                // In Gladiator, Update never runs the rush countdown, so this value only mirrors
                // the duration. A duration of 0 maps to float.MaxValue.
                alienRushArrivalTime = Registry.tournament.customMatchDuration == 0 ? float.MaxValue : Registry.tournament.customMatchDuration;
            }
            else
            {
                // Other competitive modes start the rush warning phase after the global maximum
                // match time.
                alienRushArrivalTime = Registry.matchMaxTime;
            }
        }
        else
        {
            // Non-competitive matches use a fixed zoom and no timed alien rush.
            gameCameraCtrl.SetZoom(5, true);
            alienRushArrivalTime = -1;
        }

        // The order matters. Spawn points must be moved before PlaceShips copies their positions.
        // Pools must exist before anything spawns. Ships must exist before ShipsArrivalFX finds
        // them by name.
        SetupPlayerSpawnPoint();
        SetupPhysic();
        CreatePools();
        PlaceEnemies();

        PlaceShips();
        ShipsArrivalFX();

        if (Registry.isCompetitiveMatch)
        {
            // The sector lists are appended after PlaceEnemies' random enemies, in the order
            // background, initial, then periodic.
            LoadBackgroundSpawn();
            LoadInitialSpawn();
            LoadPeriodicSpawn();
        }

        isGameStarted = false;
        gameOver = false;
        // The first countdown tick comes 0.2 s after Awake. StartStep then reschedules itself.
        Invoke("StartStep", 0.2f);
        winnerPopup.gameObject.SetActive(false);

        // The music starts and the game-start counter increments for every non-Challenge match.
        SoundUtils.PlayMusic("inGame1");
        GameProgression.AddToCount(GameProgression.Stat.GameStart, 1);
    }



    /// <summary>
    /// Registers one named pool per prefab with PoolManager. The lock marker pool preloads 24
    /// instances and is capped at 24. With limitFIFO, once the cap is reached the oldest spawned
    /// instance is reused instead of creating another one.
    /// </summary>
    public static void CreatePools()
    {
        //preloading e interdizione per il lock marker
        PathologicalGames.PoolManager.Pools.Create("lockMarker");
        PathologicalGames.PrefabPool lockMarkerPrefabPool = new PathologicalGames.PrefabPool(((GameObject)Resources.Load("UI/lockMarker")).transform);
        lockMarkerPrefabPool.preloadAmount = 24;
        lockMarkerPrefabPool.cullDespawned = true;
        lockMarkerPrefabPool.limitInstances = true;
        lockMarkerPrefabPool.limitAmount = 24;
        lockMarkerPrefabPool.limitFIFO = true;
        PathologicalGames.PoolManager.Pools["lockMarker"].CreatePrefabPool(lockMarkerPrefabPool);

        //preloading e interdizione per gli sparkle
        PathologicalGames.PoolManager.Pools.Create("Sparkle_White");
        // The two sparkle pools have the same 24 cap and FIFO reuse as the lock markers, but
        // nothing is preloaded.
        PathologicalGames.PrefabPool sparkle_WhitePrefabPool = new PathologicalGames.PrefabPool(((GameObject)Resources.Load("FX/Sparkle_White")).transform);
        sparkle_WhitePrefabPool.cullDespawned = true;
        sparkle_WhitePrefabPool.limitInstances = true;
        sparkle_WhitePrefabPool.limitAmount = 24;
        sparkle_WhitePrefabPool.limitFIFO = true;
        PathologicalGames.PoolManager.Pools["Sparkle_White"].CreatePrefabPool(sparkle_WhitePrefabPool);

        PathologicalGames.PoolManager.Pools.Create("Sparkle_Red");
        PathologicalGames.PrefabPool sparkle_RedPrefabPool = new PathologicalGames.PrefabPool(((GameObject)Resources.Load("FX/Sparkle_Red")).transform);
        sparkle_RedPrefabPool.cullDespawned = true;
        sparkle_RedPrefabPool.limitInstances = true;
        sparkle_RedPrefabPool.limitAmount = 24;
        sparkle_RedPrefabPool.limitFIFO = true;
        PathologicalGames.PoolManager.Pools["Sparkle_Red"].CreatePrefabPool(sparkle_RedPrefabPool);

        // The remaining effects and bullets get uncapped pools through the helper. Each pool's
        // name is the last path segment, such as "laserhit".
        CreatePoolOfPrefab("FX/laserhit");
        CreatePoolOfPrefab("FX/MedRedExplosion_Force");
        CreatePoolOfPrefab("FX/MedRedExplosion");
        CreatePoolOfPrefab("FX/cosmeticExpl");
        CreatePoolOfPrefab("FX/smallCosmeticExpl");
        CreatePoolOfPrefab("FX/bigCosmeticExpl");
        CreatePoolOfPrefab("Bullets/BaseBullet");
        CreatePoolOfPrefab("Bullets/BaseBulletGiga");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow1");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow2");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow3");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow4");
        CreatePoolOfPrefab("Bullets/BaseBulletGlow5");
        CreatePoolOfPrefab("Bullets/CosmicRay");
        CreatePoolOfPrefab("Bullets/MissileBullet");
        CreatePoolOfPrefab("Bullets/PowerBulletGlow");
        CreatePoolOfPrefab("Bullets/ShotGunBullet");
        CreatePoolOfPrefab("Bullets/VulcanBullet");
        CreatePoolOfPrefab("Bullets/VulcanBulletGlow");
        CreatePoolOfPrefab("Bullets/MineBullet");
        CreatePoolOfPrefab("Bullets/SonicWave");
        CreatePoolOfPrefab("Bullets/GaiserBullet");
        CreatePoolOfPrefab("Bullets/JavelinBullet");
    }

    /// <summary>
    /// The pool name is the text after the last slash: "Bullets/MineBullet" becomes "MineBullet".
    /// With no slash, LastIndexOf returns -1, so the whole path is used. The prefab comes from
    /// Resources at that path, and the pool only culls despawned instances, with no cap.
    /// </summary>
    static void CreatePoolOfPrefab(string path)
    {
        PathologicalGames.PoolManager.Pools.Create(path.Substring(path.LastIndexOf("/") + 1));
        PathologicalGames.PrefabPool fxPrefabPool = new PathologicalGames.PrefabPool(((GameObject)Resources.Load(path)).transform);
        fxPrefabPool.cullDespawned = true;
        PathologicalGames.PoolManager.Pools[path.Substring(path.LastIndexOf("/") + 1)].CreatePrefabPool(fxPrefabPool);
    }

    void LoadBackgroundSpawn()
    {
        // Appends the sector's background spawns to spawnCtrl. Adding to the list keeps the
        // enemies PlaceEnemies queued earlier.
        spawnCtrl.objects.AddRange(SectorDataLoader.LoadBackgroundSpawn(Registry.tournament.location, Registry.tournament.sector));
    }

    void LoadInitialSpawn()
    {
        spawnCtrl.objects.AddRange(SectorDataLoader.LoadInitialSpawn(Registry.tournament.location, Registry.tournament.sector));
    }

    void LoadPeriodicSpawn()
    {
        // Periodic spawns go to the RandomSpawnCtrl on this object, the same component held in
        // randomSpawnCtrl, which AlienSpawn also feeds later.
        GetComponent<RandomSpawnCtrl>().objects.AddRange(SectorDataLoader.LoadPeriodicSpawn(Registry.tournament.location, Registry.tournament.sector));
    }

    void SimulateConfigure() //used for editor debug
    {
        // All four stat slots are created because later code indexes them by slot. Only slots 0
        // and 1 receive ships, both Madness-level bots.
        Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
        Registry.lastMatchPlayersStats[0] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[1] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[2] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[3] = new Structures.PlayerStats();
        Registry.useBounty = false;
        Registry.lastMatchPlayersStats[0].bountedPlayer = 1;
        Registry.lastMatchPlayersStats[1].bountedPlayer = 1;
        Registry.lastMatchPlayersStats[2].bountedPlayer = 1;
        Registry.lastMatchPlayersStats[3].bountedPlayer = 1;
        Registry.botSkill = BotsSkill.Madness;

        Registry.playerShips = new Structures.ShipPref[4];
        Registry.playerShips[0] = new Structures.ShipPref(Structures.ShipHulls.Proto, Structures.ShipCannons.Sniper, true);
        Registry.playerShips[1] = new Structures.ShipPref(Structures.ShipHulls.Proto, Structures.ShipCannons.Sniper, true);
        Registry.friendlyFire = true;

        Registry.tournament = new Structures.TournamentStats();
        Registry.tournament.currentMatch = 1;
        Registry.tournament.enemies = 0;
        Registry.tournament.matchs = 30;
        Registry.tournament.customMatchDuration = 160;
        Registry.tournament.winType = Structures.WinType.Challenge;
        Registry.tournament.challenge = Resources.Load<SoloModeChallengeData>("SoloModeChallengeData").challenges[4];
        Registry.tournament.gameMode = Structures.GameMode.FreeForAll;
        Registry.tournament.randomRespawn = false;
        Registry.tournament.finalMatch = false;
        // The team lists hold 1-based player numbers, matching the "P0N" layers and "PlayerShip0N"
        // names.
        Registry.tournament.team1 = new List<int>();
        Registry.tournament.team1.Add(1);
        Registry.tournament.team2 = new List<int>();
        Registry.tournament.team2.Add(3);
        Registry.tournament.team2.Add(4);
        Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
        Registry.tournament.playerMatchStats[0] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[1] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[2] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[3] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[0].achievements = new List<AchivementPopupCtrl.achivementType>();
        Registry.tournament.playerMatchStats[1].achievements = new List<AchivementPopupCtrl.achivementType>();
        // A fixed location, sector and map size stand in for the menu's selection.
        Registry.tournament.location = Structures.LocationEnum.UrukBelt;
        Registry.tournament.sector = Structures.SectorEnum.Gamma;
        Registry.tournament.mapSize = 6.0f;
    }
    #region Initialization
    /// <summary>
    /// Moves each occupied slot's spawn point according to how many players joined, giving
    /// positions in slot order. For example, with two players in slots 0 and 2, slot 0 gets (-w/4,
    /// h/4) and slot 2 gets (w/4, -h/4), where w and h are the screen rect's size. With no players
    /// the switch matches nothing and the points stay where they are.
    /// </summary>
    void SetupPlayerSpawnPoint()
    {
        int numPlayers = 0;
        switch (playerJoined)
        {
            case 1:
                for (int i = 0; i < 4; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
                        // A single player always starts at the centre.
                        GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = Vector3.zero;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < 4; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
						// numPlayers is a 1-based ordinal among occupied slots, not the slot
						// number, so gaps between slots do not leave a position unused.
						switch (++numPlayers) {                         
					        case 1: //player sinistra alto
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(-Registry.screenRect.width / 4, Registry.screenRect.height / 4); //-22.5 , 15
								break;
					        case 2: //player destra basso
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(Registry.screenRect.width / 4, -Registry.screenRect.height / 4); //22.5 , -15					        
								break;
						}
                    }
                }
                break;
            case 3:
                for (int i = 0; i < 4; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
                        switch (++numPlayers) {                         
					        case 1: //player sinistra alto
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(-Registry.screenRect.width / 4, Registry.screenRect.height / 4); //-22.5 , 15
								break;
					        case 2: //player destra alto
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(Registry.screenRect.width / 4, Registry.screenRect.height / 4);
						        break;
					        case 3: //player mezzo basso
						        GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(0, -Registry.screenRect.height / 4);
						        break;
						}
                    }
                }
                break;

            case 4:
                for (int i = 0; i < 4; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
                        // With four players every slot is occupied, so slot order is the same as
                        // the clockwise order from top-left.
                        switch (++numPlayers) {                         
					        case 1: //player sinistra alto
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(-Registry.screenRect.width / 4, Registry.screenRect.height / 4); //-22.5 , 15
								break;
					        case 2: //player destra alto
								GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(Registry.screenRect.width / 4, Registry.screenRect.height / 4);
						        break;
					        case 3: //player destra basso
						        GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(Registry.screenRect.width / 4, -Registry.screenRect.height / 4); //22.5 , -15
						        break;
					        case 4: //player sinistra basso
						        GameObject.Find("SpawnPoint_Player" + (i + 1)).transform.position = new Vector2(-Registry.screenRect.width / 4, -Registry.screenRect.height / 4);
						        break;
						}
                    }
                }
                break;
        }
    }

    void ShipsArrivalFX()
    {
        // Runs for all four slots. ShipArrivalFX skips the empty ones.
        for (int i = 0; i < 4; i++)
        {
            ShipArrivalFX(i);
        }
    }

    /// <summary>
    /// Hides the ship and tweens its spawn point up into place, from 15 units below, over 0.3 s.
    /// The trails tinted in PlaceShip sit on that spawn point, so they show the flight path. Delays
    /// are staggered by slot: slot 0 starts at 0.5 s and slot 3 at 1.1 s.
    /// </summary>
    public void ShipArrivalFX(int playerIndex)
    {
        if (Registry.playerShips[playerIndex] != null)
        {
            // The ship must be found before SetActive(false), because GameObject.Find does not
            // return inactive objects.
            GameObject player = GameObject.Find("PlayerShip0" + (playerIndex + 1));
            PlayerInputCtrl playerCtrl = player.GetComponent<PlayerInputCtrl>();
            playerCtrl.playerStat.LockPosition();
            player.SetActive(false);

            float delay = 0.5f + playerIndex * 0.2f;
            float time = 0.3f;
            // MoveFrom starts at the given y and ends at the point's current position. The onstart
            // callback plays the engine sound, and the oncomplete callback receives the ship
            // object as its parameter.
            iTween.MoveFrom(GameObject.Find("SpawnPoint_Player" + (playerIndex + 1)), iTween.Hash("time", time, "y", GameObject.Find("SpawnPoint_Player" + (playerIndex + 1)).transform.position.y - 15, "EaseType", iTween.EaseType.easeInExpo, "delay", delay, "onstarttarget", gameObject, "onstart", "PlayerShipArrived", "oncompletetarget", gameObject, "oncomplete", "ActivatePlayerShip", "oncompleteparams", player));
        }
    }

    void PlayerShipArrived()
    {
        SoundUtils.PlaySound("motori/takeoffReverse2", true);
    }

    /// <summary>
    /// Runs at the end of the arrival tween. It re-enables the ship and writes its controller into
    /// the inGamePlayers entry whose parallel inGamePlayersIndex holds the same playerIntNum.
    /// </summary>
    void ActivatePlayerShip(object playerGo)
    {
        ((GameObject)playerGo).SetActive(true);
        PlayerInputCtrl playerCtrl = ((GameObject)playerGo).GetComponent<PlayerInputCtrl>();
        inGamePlayers[inGamePlayersIndex.FindIndex(o => o == playerCtrl.playerIntNum)] = playerCtrl;
        playerCtrl.playerStat.HideLockPosition();
    }

    /// <summary>
    /// The 2D layer collision matrix is global state that stays as set until changed, so every pair
    /// of player layers is set explicitly for each match rather than relying on earlier values.
    /// </summary>
    void SetupPhysic()
    {
        switch (Registry.tournament.winType)
        {
            case Structures.WinType.Tournament:
            case Structures.WinType.Champion:
            case Structures.WinType.Gladiator:
                // Competitive modes first make all player pairs collide.
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P02"), false);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P03"), false);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P04"), false);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P03"), false);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P04"), false);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P03"), LayerMask.NameToLayer("P04"), false);
                // Without friendly fire in team matches, each pair within a team is ignored. Team
                // entries are 1-based, so player 3 maps to layer "P03". Pairs with the same player
                // on both sides are included, which also stops a layer colliding with itself.
                if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && !Registry.friendlyFire)
                {
                    foreach (int p1 in Registry.tournament.team1)
                    {
                        foreach (int p2 in Registry.tournament.team1)
                        {
                            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P0" + p1), LayerMask.NameToLayer("P0" + p2), true);
                        }
                    }
                    foreach (int p1 in Registry.tournament.team2)
                    {
                        foreach (int p2 in Registry.tournament.team2)
                        {
                            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P0" + p1), LayerMask.NameToLayer("P0" + p2), true);
                        }
                    }
                }
                break;
            case Structures.WinType.Cooperative:
            case Structures.WinType.Single:
                // Cooperative and single modes turn collisions between all player pairs on or off
                // together, based only on the friendly fire setting.
                if (Registry.friendlyFire)
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P02"), false);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P03"), false);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P04"), false);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P03"), false);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P04"), false);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P03"), LayerMask.NameToLayer("P04"), false);
                }
                else
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P02"), true);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P03"), true);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P04"), true);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P03"), true);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P02"), LayerMask.NameToLayer("P04"), true);
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P03"), LayerMask.NameToLayer("P04"), true);
                }
                break;
        }
    }

    /// <summary>
    /// Queues Registry.tournament.enemies single enemies in spawnCtrl, each a random prefab from
    /// placeableEnemies placed off screen. Random.Range with ints excludes its upper bound, so
    /// every index can be chosen.
    /// </summary>
    void PlaceEnemies()
    {
        if (Registry.isCompetitiveMatch)
        {
            for (int i = 0; i < Registry.tournament.enemies; i++)
            {
                InitialSpawnObject newObj = new InitialSpawnObject();
                newObj.prefab = CacheUtils.GetGameObject("Enemy/" + placeableEnemies[UnityEngine.Random.Range(0, placeableEnemies.Count)].name);
                newObj.maxNumElements = 1;
                newObj.minNumElements = 1;
                newObj.onScreen = false;

                spawnCtrl.objects.Add(newObj);
            }
        }
    }

    /// <summary>
    /// Builds one complete ship for a slot and returns its controller, or returns null for an empty
    /// slot. The name "PlayerShip0N" and the layer "P0N" set here are what the win checks, arrival
    /// code and physics matrix rely on. firstPlace marks the initial placement, which is the only
    /// call that sets Gladiator lives.
    /// </summary>
    public PlayerInputCtrl PlaceShip(int playerIndex, bool firstPlace=false)
    {
        if (Registry.playerShips[playerIndex] != null)
        {
            GameProgression.IncrementUseCount(Registry.playerShips[playerIndex].hullType, Registry.playerShips[playerIndex].cannonType);
            // The hull prefab path is the enum name, so renaming a ShipHulls value requires a
            // prefab at the matching "ShipHull/" path.
            GameObject newShip = (GameObject)Instantiate((GameObject)Resources.Load("ShipHull/" + Registry.playerShips[playerIndex].hullType.ToString(), typeof(GameObject)));
            newShip.name = "PlayerShip0" + (playerIndex + 1);
            newShip.transform.position = GameObject.Find("SpawnPoint_Player" + (playerIndex + 1)).transform.position;
            newShip.layer = LayerMask.NameToLayer("P0" + (playerIndex + 1));
            // Bots get movement and behaviour AI. A harder skill sets a lower preserveTreshold,
            // from 0.9 on Easy down to 0.3 on Madness, and every level except Easy uses global
            // aggression.
            if (Registry.playerShips[playerIndex].isBot)
            {        
                AIMovement aiMovement = newShip.AddComponent<AIMovement>();
                AIBehaviour aiBehaviour = newShip.AddComponent<AIBehaviour>();        
                switch (Registry.botSkill)
                {
                    case BotsSkill.Easy:
                        aiBehaviour.behaviourType = AIBehaviour.BehaviourType.SightAggressive;
                        aiBehaviour.preserveTreshold = .9f;
                        break;
                    case BotsSkill.Medium:
                        aiBehaviour.behaviourType = AIBehaviour.BehaviourType.GlobalAggressive;
                        aiBehaviour.preserveTreshold = .8f;
                        break;
                    case BotsSkill.Hard:
                        aiBehaviour.behaviourType = AIBehaviour.BehaviourType.GlobalAggressive;
                        aiBehaviour.preserveTreshold = .7f;
                        break;
                    case BotsSkill.Madness:
                        aiBehaviour.behaviourType = AIBehaviour.BehaviourType.GlobalAggressive;
                        aiBehaviour.preserveTreshold = .3f;
                        break;
                }
                
                // Grinder and Lancer hulls charge through targets. Other hulls stay at least 3
                // units away.
                if (Registry.playerShips[playerIndex].hullType == Structures.ShipHulls.Grinder || Registry.playerShips[playerIndex].hullType == Structures.ShipHulls.Lancer)
                {
                    aiMovement.targetReachBehaviour = AIMovement.TargetReachBehaviour.RunOver;
                }
                else
                {
                    aiMovement.targetReachBehaviour = AIMovement.TargetReachBehaviour.TakeDistance;
                    aiMovement.minTargetDistance = 3f;
                }
                // Flamer and Shotgun cannons get a sight range of 15. Every other cannon gets 25.
                if (Registry.playerShips[playerIndex].cannonType == Structures.ShipCannons.Flamer || Registry.playerShips[playerIndex].cannonType == Structures.ShipCannons.Shotgun)
                {
                    aiMovement.sightRange = 15;
                }
                else
                {
                    aiMovement.sightRange = 25;
                }

                newShip.GetComponent<PlayerInputCtrl>().isBot = true;
            }
            // Reads Registry's static field color01 to color04 by reflection, so each slot needs a
            // matching public static field. The colour tints the trail renderers under the spawn
            // point through the _TintColor shader property.
            Color playerColor = (Color)typeof(Registry).GetField("color0" + (playerIndex + 1)).GetValue(null);
            foreach (TrailRenderer trail in GameObject.Find("SpawnPoint_Player" + (playerIndex + 1)).GetComponentsInChildren<TrailRenderer>())
            {
                trail.material.SetColor("_TintColor", playerColor);
            }

            if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch)
            {
                // Membership in team1, checked by 1-based number, makes a ship Orange. Any other
                // ship is Blue.
                newShip.GetComponent<PlayerInputCtrl>().teamID = (Registry.tournament.team1.Contains(playerIndex + 1) ? Structures.TeamEnum.Orange : Structures.TeamEnum.Blue);
            }
            // Gladiator lives are set only on the first placement. With matchs 3, lifeLeft is 4.
            // In team mode with a positive team balance of 1 it is 3 + 1*3 + 1 = 7.
            if (Registry.tournament.winType == Structures.WinType.Gladiator && firstPlace)
            {
                if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && Registry.tournament.teamBalance(newShip.GetComponent<PlayerInputCtrl>().teamID) > 0)
                {
                    Registry.tournament.playerMatchStats[playerIndex].lifeLeft = Registry.tournament.matchs + Registry.tournament.teamBalance(newShip.GetComponent<PlayerInputCtrl>().teamID) * Registry.tournament.matchs + 1;
                }
                else
                {
                    Registry.tournament.playerMatchStats[playerIndex].lifeLeft = Registry.tournament.matchs + 1;
                }
                if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch)
                {
                }
            }
            if (Registry.playerShips[playerIndex].cannonType != Structures.ShipCannons.None)
            {
                // The cannon prefab path is the enum name. The cannon is placed on the hull's
                // CannonPlace child and takes the ship's layer, so it follows the same collision
                // rules.
                GameObject newCannon = (GameObject)Instantiate((GameObject)Resources.Load("Cannon/" + Registry.playerShips[playerIndex].cannonType.ToString(), typeof(GameObject)));
                newCannon.transform.position = newShip.FindTaggedChild("CannonPlace").transform.position;
                newCannon.transform.parent = newShip.transform;
                newCannon.layer = newShip.layer;
                newCannon.GetComponent<CannonCtrl>().playerInputCtrl = newShip.GetComponent<PlayerInputCtrl>();
                // SpecialBase is optional on a cannon and is linked to the ship only when present.
                if (newCannon.GetComponent<SpecialBase>() != null)
                {
                    newCannon.GetComponent<SpecialBase>().playerInputCtrl = newShip.GetComponent<PlayerInputCtrl>();
                }
                if (Registry.playerShips[playerIndex].isBot)
                {
                    // Bot cannons get an AIWeapon that copies the cannon's normalized stats and
                    // shot object, and starts in the state that fires at ships first.
                    AIWeapon aiWeapon = newCannon.AddComponent<AIWeapon>();
                    CannonCtrl cannonCtrl = newCannon.GetComponent<CannonCtrl>();
                    aiWeapon.normalizedCoolDown = cannonCtrl.normalizedCoolDown;
                    aiWeapon.normalizedDamage = cannonCtrl.normalizedDamage;
                    aiWeapon.normalizedLife = cannonCtrl.normalizedLife;
                    aiWeapon.state = AIWeapon.WeaponStates.FireFirstToShips;
                    aiWeapon.shotGO = cannonCtrl.shotGO;
                }
            }
            // The shield effect is parented to the hull's Shield child and handed to the
            // controller as shieldFX.
            GameObject shieldFx = (GameObject)Instantiate((GameObject)Resources.Load("Shields/ShieldFX", typeof(GameObject)));
            shieldFx.transform.position = newShip.FindTaggedChild("Shield").transform.position;
            shieldFx.transform.parent = newShip.FindTaggedChild("Shield").transform;
            shieldFx.layer = newShip.layer;
            newShip.GetComponent<PlayerInputCtrl>().shieldFX = shieldFx;

            // Every Thrust-tagged child gets one reactor effect and one turbo effect.
            GameObject[] thrustPlaces = newShip.FindTaggedChilds("Thrust");

            foreach (GameObject place in thrustPlaces)
            {
                string reactorPath = "";
                string turboThrustPath = "";
                // Bio hulls use the nargoon reactors, Proto and Mage use the cyphers reactors, and
                // every other hull uses the generic Thrust and TurboFX prefabs.
                switch (Registry.playerShips[playerIndex].hullType)
                {
                    case Structures.ShipHulls.Bio:
                        reactorPath = "Reactor_nargoon";
                        turboThrustPath = "Reactor_nargoon_turbo";
                        break;
                    case Structures.ShipHulls.Proto:
                    case Structures.ShipHulls.Mage:
                        reactorPath = "Reactor_cyphers";
                        turboThrustPath = "Reactor_cyphers_turbo";
                        break;
                    default:
                        reactorPath = "Thrust";
                        turboThrustPath = "TurboFX";
                        break;
                }
                GameObject reactorGo = (GameObject)Instantiate((GameObject)Resources.Load("FX/" + reactorPath, typeof(GameObject)));
                reactorGo.transform.position = place.transform.position;
                reactorGo.transform.parent = place.transform;
                reactorGo.layer = newShip.layer;

                GameObject turboThrustGo = (GameObject)Instantiate((GameObject)Resources.Load("FX/" + turboThrustPath, typeof(GameObject)));
                turboThrustGo.transform.position = place.transform.position;
                turboThrustGo.transform.parent = place.transform;
                turboThrustGo.layer = newShip.layer;
            }
            
            // Init runs after the cannon, shield and thrusters are attached. The turbo and shield
            // availability flags from Registry are assigned after Init returns.
            newShip.GetComponent<PlayerInputCtrl>().Init();
            newShip.GetComponent<PlayerInputCtrl>().turboAvailable = Registry.turboAvailable;
            newShip.GetComponent<PlayerInputCtrl>().shieldAvailable = Registry.shieldsAvailable;

            return newShip.GetComponent<PlayerInputCtrl>();
        }
        return null;
    }

    /// <summary>
    /// Recreates both lists and places slots 0 to 3 in order with firstPlace true. Only non-null
    /// results are added, which keeps the two lists parallel.
    /// </summary>
    void PlaceShips()
    {
        inGamePlayers = new List<PlayerInputCtrl>();
        inGamePlayersIndex = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            PlayerInputCtrl newShip = PlaceShip(i, true);
            if (newShip != null)
            {
                inGamePlayers.Add(newShip);
                inGamePlayersIndex.Add(newShip.playerIntNum);
                
            }
        }
    }

    #endregion
    /// <summary>
    /// Each call decrements startStep and reschedules itself. Starting from the first call at 0.2
    /// s, the countdown shows 3 at 0.2 s, 2 at 0.7 s, 1 at 1.2 s, Go at 1.7 s, and hides at 2.7 s,
    /// after which nothing is scheduled. Shields stay on throughout the numbers and drop at Go.
    /// </summary>
    public void StartStep()
    {
        startStep--;
        if (startStep > 0)
        {
            inGamePlayers.ForEach(o => o.shieldActive = true);
            countdown.ShowTime(startStep);
            Invoke("StartStep", 0.5f);
        }
        else if (startStep == 0)
        {
            inGamePlayers.ForEach(o => o.shieldActive = false);
            countdown.ShowGo();
            Registry.gameSetup.isGameStarted = true;
            AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Brawl_Begins.ToString());
            Invoke("StartStep", 1f);
            // The start time recorded at Go is later subtracted from Time.time to fill timeInGame
            // for survivors.
            Registry.gameStartTime = Time.time;
        }
        else
        {
            countdown.HideAll();
        }
    }

    /// <summary>
    /// Gladiator matches only check the timer, and only when a duration is set. Other modes run the
    /// two rush phases. Their first phase counts from Awake, so it includes the countdown.
    /// </summary>
    void Update()
    {
        if (Registry.tournament.winType == Structures.WinType.Gladiator)
        {
            if (Registry.tournament.customMatchDuration > 0)
            {
                CheckMatchTime();
            }
        }
        else
        {
            // With matchMaxTime 120 and alienRushTime 15, the warning phase begins 120 s after
            // Awake and AlienRush fires 15 s later. CheckWinState can set alienRushCountActive
            // directly, which skips whatever arrival time is left.
            if (!alienRushActivated && !alienRushCountActive && alienRushArrivalTime > 0)
            {
                alienRushArrivalTime -= Time.deltaTime;
                if (alienRushArrivalTime <= 0)
                {
                    alienRushCountActive = true;
                }
            }
            if (!alienRushActivated && alienRushCountActive)
            {
                alienRushTime -= Time.deltaTime;
                if (alienRushTime <= 0)
                {
                    alienRushCountActive = false;
                    alienRushActivated = true;
                    AlienRush();
                }
            }
        }
    }
    void AlienRush()
    {
        // The Test location never gets a rush. Elsewhere the alert plays, and AlienSpawn is
        // scheduled for when its buzzes finish: buzzInterval times buzzTimes seconds.
        if (Registry.tournament.location != Structures.LocationEnum.Test)
        {
            alienRushAlert.Play();
            Invoke("AlienSpawn", alienRushAlert.buzzInterval * alienRushAlert.buzzTimes);
        }
    }
    void AlienSpawn()
    {
        // Adds one random enemy entry per player joined at this moment to the random spawner, with
        // a respawn time range of 4 to 20 s, off screen at random positions.
        for (int i = 0; i < playerJoined; i++)
        {
            RandomSpawnElement rSpawn = new RandomSpawnElement();
            rSpawn.prefab = CacheUtils.GetGameObject("Enemy/" + placeableEnemies[UnityEngine.Random.Range(0, placeableEnemies.Count)].name);
            rSpawn.minRespawnTime = 4;
            rSpawn.maxRespawnTime = 20;
            rSpawn.onScreen = false;
            rSpawn.positionType = PositionTypeEnum.random;

            randomSpawnCtrl.objects.Add(rSpawn);
        }
    }
    /// <summary>
    /// Called every frame by Update in timed Gladiator matches. The match ends only when the timer
    /// value equals 0, with no survivors recorded, and the match-over popup shows in both game
    /// modes. Under ten seconds the music switches to lowLife once.
    /// </summary>
    public void CheckMatchTime()
    {
        if (!gameOver)
        {
            if (timerTool.value == 0)
            {
                gameOver = true;
                switch (Registry.tournament.gameMode)
                {
                    case Structures.GameMode.FreeForAll:
                        for (int i = 1; i < 5; i++)
                        {
                            if (Registry.tournament.playerMatchStats[i - 1] != null)
                            {

                            }
                        }
                        Registry.tournament.lastMatchSurvivor = new List<int>();
                        matchOverPopup.gameObject.SetActive(true);
                        matchOverPopup.Show();
                        Invoke("GotoMainMenu", 6f);
                        break;
                    case Structures.GameMode.TeamDeathMatch:
                        for (int i = 1; i < 5; i++)
                        {
                            if (Registry.tournament.playerMatchStats[i - 1] != null)
                            {

                            }
                        }
                        Registry.tournament.lastMatchSurvivor = new List<int>();
                        matchOverPopup.gameObject.SetActive(true);
                        matchOverPopup.Show();
                        Invoke("GotoMainMenu", 6f);
                        break;
                }
            }
            else if (!lowLifeState && timerTool.value < 10)
            {
                SoundUtils.PlayMusic("lowLife");
                lowLifeState = true;
            }
        }
    }
    /// <summary>
    /// Decides whether the match has ended, according to win type and game mode. Until gameOver is
    /// set it can be called any number of times. On an end it records survivors, shows a popup and
    /// schedules GotoMainMenu after 6 s.
    /// </summary>
    public void CheckWinState()
    {
        if (!gameOver)
        {
            int alivePlayers = 0;
            switch (Registry.tournament.winType)
            {
                case Structures.WinType.Tournament:
                case Structures.WinType.Champion:
                case Structures.WinType.Gladiator:
                    switch (Registry.tournament.gameMode)
                    {
                        case Structures.GameMode.FreeForAll:
                            int aliveShipIndex = -1;
                            // Gladiator counts players who still have lives in playerMatchStats.
                            // Other modes count active ship objects with life above 0.
                            // aliveShipIndex keeps the last alive player's 1-based number.
                            for (int i = 1; i < 5; i++)
                            {
                                if (Registry.tournament.winType == Structures.WinType.Gladiator)
                                {
                                    if (Registry.tournament.playerMatchStats[i - 1] != null && Registry.tournament.playerMatchStats[i - 1].lifeLeft > 0)
                                    {
                                        alivePlayers++;
                                        aliveShipIndex = i;
                                    }
                                }
                                else
                                {
                                    if (GameObject.Find("PlayerShip0" + i) != null && GameObject.Find("PlayerShip0" + i).activeInHierarchy && GameObject.Find("PlayerShip0" + i).GetComponent<PlayerInputCtrl>().life > 0)
                                    {
                                        alivePlayers++;
                                        aliveShipIndex = i;
                                    }
                                }
                            }
                            // A Gladiator tournament with matchs at 0 forces the count to -1, so
                            // neither the win branch nor the rush branch fires.
                            if (Registry.tournament.winType == Structures.WinType.Gladiator && Registry.tournament.matchs == 0)
                            {
                                alivePlayers = -1;
                            }
                            if (alivePlayers == 1)
                            {
                                gameOver = true;
                                if (Registry.tournament.winType == Structures.WinType.Gladiator)
                                {
                                    for (int i = 1; i < 5; i++)
                                    {
                                        if (Registry.tournament.playerMatchStats[i - 1] != null)
                                        {

                                        }
                                    }
                                }
                                else
                                {
                                    // Outside Gladiator, the sole survivor gets a win.
                                    // lastMatchSurvivor stores the 0-based slot.
                                    Registry.tournament.playerMatchStats[aliveShipIndex - 1].wins++;
                                }
                                Registry.tournament.lastMatchSurvivor = new List<int>();
                                Registry.tournament.lastMatchSurvivor.Add(aliveShipIndex - 1);
                                // The winner popup appears only on the final match of a
                                // non-Gladiator tournament. Every other end shows the match-over
                                // popup.
                                if (Registry.tournament.finalMatch && Registry.tournament.winType != Structures.WinType.Gladiator)
                                {
                                    winnerPopup.gameObject.SetActive(true);
                                    winnerPopup.Show(aliveShipIndex);
                                }
                                else
                                {
                                    matchOverPopup.gameObject.SetActive(true);
                                    matchOverPopup.Show();
                                }
                                if (Registry.tournament.winType != Structures.WinType.Gladiator)
                                {
                                    // The survivor's bounty is added to its stats and collected.
                                    // The controller is found by passing the 0-based slot to
                                    // GetPlayerCtrl.
                                    Registry.lastMatchPlayersStats[aliveShipIndex - 1].bountiesCollected += GetPlayerCtrl(aliveShipIndex - 1).bountyOn;
                                    if (GetPlayerCtrl(aliveShipIndex - 1).bountyOn > 0)
                                    {
                                        GetPlayerCtrl(aliveShipIndex - 1).CollectBounty(GetPlayerCtrl(aliveShipIndex - 1).bountyOn);
                                    }
                                }
                                Registry.lastMatchPlayersStats[aliveShipIndex - 1].timeInGame = Time.time - Registry.gameStartTime;
                                Invoke("GotoMainMenu", 6f);
                            }
                            else if(alivePlayers == 2)
                            {
                                // With two players left, the rush phase starts at once, skipping
                                // the remaining arrival time, and the low-life music plays.
                                alienRushCountActive = true;
                                SoundUtils.PlayMusic("lowLife");
                            }
                            break;
                        case Structures.GameMode.TeamDeathMatch:
                            List<int> aliveShipIndexes = new List<int>();
                            int team1AliveCount = 0;
                            int team2AliveCount = 0;
                            foreach (int p in Registry.tournament.team1)
                            {
                                // A team member counts as alive if it has lives left or an active
                                // ship with life. Team entries are 1-based, but aliveShipIndexes
                                // stores them 0-based.
                                if (Registry.tournament.playerMatchStats[p - 1].lifeLeft > 0 ||
                                        (GameObject.Find("PlayerShip0" + p) != null && GameObject.Find("PlayerShip0" + p).activeInHierarchy && GameObject.Find("PlayerShip0" + p).GetComponent<PlayerInputCtrl>().life > 0))
                                {
                                    team1AliveCount++;
                                    aliveShipIndexes.Add(p - 1);
                                }
                            }
                            foreach (int p in Registry.tournament.team2)
                            {
                                if (Registry.tournament.playerMatchStats[p - 1].lifeLeft > 0 ||
                                        (GameObject.Find("PlayerShip0" + p) != null && GameObject.Find("PlayerShip0" + p).activeInHierarchy && GameObject.Find("PlayerShip0" + p).GetComponent<PlayerInputCtrl>().life > 0))
                                {
                                    team2AliveCount++;
                                    aliveShipIndexes.Add(p - 1);
                                }
                            }
                            // Gladiator with matchs at 0 forces both counts to -1, so no end and
                            // no rush is triggered.
                            if (Registry.tournament.winType == Structures.WinType.Gladiator && Registry.tournament.matchs == 0)
                            {
                                team1AliveCount = -1;
                                team2AliveCount = -1;
                            }


                            // The match ends when either team has no one alive, and every alive
                            // member of the other team is a survivor.
                            if (team1AliveCount == 0 || team2AliveCount == 0)
                            {
                                gameOver = true;
                                if (Registry.tournament.winType == Structures.WinType.Gladiator)
                                {
                                    for (int i = 1; i < 5; i++)
                                    {
                                        if (Registry.tournament.playerMatchStats[i - 1] != null)
                                        {

                                        }
                                    }
                                }
                                else
                                {
                                    foreach (int p in aliveShipIndexes)
                                    {
                                        Registry.tournament.playerMatchStats[p].wins++;
                                    }
                                }

                                Registry.tournament.lastMatchSurvivor = new List<int>();
                                Registry.tournament.lastMatchSurvivor.AddRange(aliveShipIndexes);
                                if (Registry.tournament.finalMatch && Registry.tournament.winType != Structures.WinType.Gladiator)
                                {
                                    winnerPopup.gameObject.SetActive(true);
                                    // Team 2 (Blue) having no one alive means Orange won. This
                                    // branch also picks Orange when both counts are 0.
                                    winnerPopup.ShowTeam(team2AliveCount == 0 ? Structures.TeamEnum.Orange : Structures.TeamEnum.Blue);
                                }
                                else
                                {
                                    matchOverPopup.gameObject.SetActive(true);
                                    matchOverPopup.Show();
                                }
                                foreach (int p in aliveShipIndexes)
                                {
                                    Registry.lastMatchPlayersStats[p].timeInGame = Time.time - Registry.gameStartTime;
                                }
                                Invoke("GotoMainMenu", 6f);
                            }
                            else if(team1AliveCount == 1 || team2AliveCount == 1)
                            {
                                // One player left on either team starts the rush phase early and
                                // the low-life music.
                                alienRushCountActive = true;
                                SoundUtils.PlayMusic("lowLife");
                            }
                            break;
                    } break;
                case Structures.WinType.Cooperative:
                case Structures.WinType.Single:
                    // Cooperative and single matches end only when no player ship is alive, and
                    // they record no survivors.
                    for (int i = 1; i < 5; i++)
                    {
                        if (GameObject.Find("PlayerShip0" + i) != null && GameObject.Find("PlayerShip0" + i).activeInHierarchy && GameObject.Find("PlayerShip0" + i).GetComponent<PlayerInputCtrl>().life > 0)
                        {
                            alivePlayers++;
                        }
                    }
                    if (alivePlayers == 0)
                    {
                        gameOver = true;
                        Registry.tournament.lastMatchSurvivor = new List<int>();
                        matchOverPopup.gameObject.SetActive(true);
                        matchOverPopup.Show();
                        Invoke("GotoMainMenu", 6f);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first controller whose playerIntNum equals the argument, or null if none
    /// matches, because List.Find returns the default value.
    /// </summary>
    public PlayerInputCtrl GetPlayerCtrl(int playerIndex)
    {
        return inGamePlayers.Find(o => o.playerIntNum == playerIndex);
    }

    /// <summary>
    /// Reached through Invoke six seconds after any end of match. It sends analytics for the
    /// location and for every occupied slot's configuration, loads the GameStats scene, and
    /// disables the component so Update stops.
    /// </summary>
    public void GotoMainMenu()
    {
        AnalyticsData.Trace(AnalyticsData.GameLocation.Favorite_Location + ":" + Registry.tournament.location + ":" + Registry.tournament.sector);
        for (int i = 0; i < 4; i++)
        {
            if (Registry.playerShips[i] != null)
            {
                AnalyticsData.Trace(AnalyticsData.ShipConfiguration.Configuration + ":" + Registry.playerShips[i].hullType + ":" + Registry.playerShips[i].cannonType);
                AnalyticsData.Trace(AnalyticsData.ShipConfiguration.Favorite_Weapon + ":" + Registry.playerShips[i].cannonType);
            }
        }

        AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Brawl_Ends.ToString());
        GameUtils.ChangeScene("GameStats", true, true);
        enabled = false;
    }
}
