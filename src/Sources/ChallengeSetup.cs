/*
 * Runs a scripted challenge level as a MonoBehaviour. In challenge mode, Awake loads the settings,
 * dialogs and event rules named by the challenge config, sets up camera, background and tools, and
 * registers this object with NotificationCenter under every ChallengeEventTypeEnum and
 * ChallengeActionTypeEnum name, so the same-named method here receives each notification. Event
 * notifications pass through ProcessEvent, which picks matching rules; CallAction then checks
 * their VarMatching conditions against Registry.challengeRegistry, applies VarActions and posts
 * the rule's action name. Action methods do the work (ship, elements, counters, waits) and most
 * post a follow-up event, so rules chain. Completion or failure stops rule processing, ranks
 * missionTime against bestTime and changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ChallengeSetup : MonoBehaviour
{
    /// <summary>
    /// Loaded by LoadAllChallengeData from the same config key as dialogs and events.
    /// </summary>
    ChallengeSettings challengeSettings;
    /// <summary>
    /// Looked up by ID string in ShowDialog.
    /// </summary>
    List<ChallengeDialog> dialogs;
    /// <summary>
    /// Scripted rules: each pairs a trigger (OnEvent plus onParams) with an action (doType plus
    /// doParams); ProcessEvent scans them in list order.
    /// </summary>
    List<ChallengeEvent> events;
    /// <summary>
    /// comWin, gameCameraCtrl and winnerPopupCtrl are found in RegisterElement; playerInputCtrl
    /// stays null until PlaceShips creates the ship, so ship-related actions need PlacePlayerShip
    /// to have run first.
    /// </summary>
    ComWinCtrl			comWin;
	GameCameraCtrl		gameCameraCtrl;
	WinnerPopupCtrl		winnerPopupCtrl;
    PlayerInputCtrl     playerInputCtrl;
    /// <summary>
    /// Set true at the end of Awake and false by ChallengeComplete or ChallengeFail; only
    /// ProcessEvent checks it, so action notifications are still handled after the challenge ends.
    /// </summary>
    bool                canProcessEvent;
    /// <summary>
    /// Prefab asset only; PlacingElement instantiates a copy at every element position.
    /// </summary>
    GameObject          summonFX;
    /// <summary>
    /// Seconds accumulated in Update while the game is started and not paused; ChallengeEnd
    /// compares it with bestTime to pick a rank.
    /// </summary>
    float               missionTime;
    /// <summary>
    /// A single instance shared by every counter action; hidden until ShowCounter.
    /// </summary>
    TimerTool           timerTool;
    public bool         logEvent = false;
    /// <summary>
    /// Zero-based, while scene names use playerIndex + 1: challengePlayer 1 gives index 0, so
    /// "SpawnPoint_Player1", "PlayerShip01", layer "P01" and Registry field "color01".
    /// </summary>
    int                 playerIndex;
    SectorSettings      sectorSettings;
    /// <summary>
    /// Component on this same GameObject; LoadBackgroundSpawn appends the sector's background
    /// objects to it.
    /// </summary>
    SpawnCtrl           spawnCtrl;
    /// <summary>
    /// Both backups are written by StopPlayer and read back by ResumePlayer; before any StopPlayer
    /// call they hold false.
    /// </summary>
    bool                backupPlayerKinematic;
    bool                backupIsGameStart;

	/// <summary>
	/// Registry.challengeSetup is set before the mode check, so it points here even when the
	/// component then disables itself.
	/// </summary>
	void Awake () 
	{
		Registry.challengeSetup = this;

        //Esci dallo script se non sei in modalità challenge
        if ( Registry.tournament.winType != Structures.WinType.Challenge )
        {
            // A component disabled in Awake gets no Start or Update, and since RegisterEvents is
            // skipped it never observes any notification.
            this.enabled = false;
            return;
        }

        spawnCtrl = GetComponent<SpawnCtrl>();
        playerIndex = (int)Registry.challengePlayer - 1;
        // A new empty dictionary per scene. Compare, Add and Sub read the current value through
        // the indexer, which throws for a missing key, so each variable must be Set by a rule
        // before it is tested or changed.
        Registry.challengeRegistry = new Dictionary<string, float>();
        // Order matters: RegisterElement finds winnerPopupCtrl and gameCameraCtrl used below, and
        // CreateTools makes timerTool before NormalizeUISize scales it.
        RegisterElement();
        CreateTools();
        GameSetup.CreatePools();
        winnerPopupCtrl.gameObject.SetActive( false );

        missionTime = 0;
        LoadAllChallengeData();

        SetBackground();
        LoadBackgroundSpawn();
        NormalizeUISize();
        // Observers are registered last, just before canProcessEvent opens; the first rules run on
        // the InitScene posted from Start.
        RegisterEvents();
        SoundUtils.PlayMusic( "challenge" );

        canProcessEvent = true;
    }

    public void Log( string text )
    {
        if ( logEvent )
            Debug.Log( text );
    }

    /// <summary>
    /// Crea gli Oggetti condivisi tra gli elementi di gioco.
    /// </summary>
    void CreateTools ()
    {
        // Loaded from Resources and hidden right away; ShowCounter activates it.
        timerTool = (( GameObject )Instantiate( Resources.Load( "Challenge/TimerTool" ) )).GetComponent<TimerTool>();
        timerTool.gameObject.SetActive( false );
    }

    void NormalizeUISize ()
    {
        gameCameraCtrl.NormalizeGOSize( comWin.gameObject );
        gameCameraCtrl.NormalizeGOSize( timerTool.gameObject );
    }

    void SetBackground ()
    {
        // Sector colours come from the tournament location and sector, the backdrop from the
        // challenge location. The zoom is mapSize's enum value plus one, so a map size whose value
        // is 0 gives zoom 1.
        sectorSettings = SectorDataLoader.LoadSetting( Registry.tournament.location, Registry.tournament.sector );
        gameCameraCtrl.SetBackground( Registry.tournament.challenge.location );
        gameCameraCtrl.SetZoom( (int)Registry.tournament.challenge.mapSize + 1, true );
        //Dati ambiente
        gameCameraCtrl.ambientLight.color = sectorSettings.ambientColor;
        gameCameraCtrl.ambientColor = sectorSettings.ambientColor;
        gameCameraCtrl.backgroundLight.color = sectorSettings.backColor;
        gameCameraCtrl.backColor = sectorSettings.backColor;
    }

    void RegisterElement ()
    {
        // GameObject.Find matches active objects by exact name, so "ComWin" and "Winner" must
        // exist active in the scene when Awake runs.
        comWin = GameObject.Find( "ComWin" ).GetComponent<ComWinCtrl>();
		gameCameraCtrl = Camera.main.GetComponent<GameCameraCtrl>();
		winnerPopupCtrl = GameObject.Find( "Winner" ).GetComponent<WinnerPopupCtrl>();
        summonFX = (GameObject)Resources.Load( "UI/summonFx" );
    }

	void Start () {
        // Start runs after every Awake in the scene, so this InitScene reaches observers
        // registered during Awake, this one included. It carries no data, so only rules without an
        // "ID" can match it.
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.InitScene.ToString() );
    }

    /// <summary>
    /// Each enum name doubles as the notification name and as the name of the method here that
    /// handles it.
    /// </summary>
    void RegisterEvents ()
    {
        //Registro gli eventi.
        foreach ( string eventName in Enum.GetNames(typeof(ChallengeEventTypeEnum)) )
        {
            NotificationCenter.DefaultCenter.AddObserver( this, eventName );
        }

        //Registro le azioni.
        foreach ( string actionName in Enum.GetNames( typeof( ChallengeActionTypeEnum ) ) )
        {
            NotificationCenter.DefaultCenter.AddObserver( this, actionName );
        }
    }

    void LoadBackgroundSpawn()
    {
        // Appends the sector's background spawn list to whatever spawnCtrl already holds.
        spawnCtrl.objects.AddRange( SectorDataLoader.LoadBackgroundSpawn( Registry.tournament.location, Registry.tournament.sector ) );
    }

    void LoadAllChallengeData()
    {
        // Settings, dialogs and events are all read from the single config key of the current
        // challenge.
        challengeSettings = ChallengeDataLoader.LoadSetting( Registry.tournament.challenge.config );

        dialogs = ChallengeDataLoader.LoadDialogs( Registry.tournament.challenge.config );
        events = ChallengeDataLoader.LoadEvents( Registry.tournament.challenge.config );
    }

    void SetSpawnPoint( Vector2 position )
    {
        // Moves the current player's spawn marker; PlaceShips reads this position afterwards, so
        // it must run first.
        GameObject.Find("SpawnPoint_Player" + ( playerIndex + 1 ) ).transform.position = position;
    }

    /// <summary>
    /// Processa gli eventi che arrivano dallo switcher.
    /// </summary>
    void ProcessEvent ( ChallengeEventTypeEnum eventType, Hashtable data )
    {
        // After ChallengeComplete or ChallengeFail clears the flag, every incoming event is
        // ignored, so no further rule fires.
        if ( canProcessEvent )
        {
            Log( "PROCESS " + eventType.ToString() + " WITH ID-LINK " + ( ( data != null ) ? ( ( data["ID"] != null ) ? data["ID"].ToString() : "NONE" ) : "NONE" ) );
            // Every rule whose OnEvent equals the incoming type is tried in list order, so one
            // notification can fire several actions. Rule parameters and notification data are
            // boxed values: the casts below need int for Direction and HitBy, float for Value and
            // bool for OnShield.
            foreach ( ChallengeEvent challengeEvent in events.FindAll( ( ele ) => { return ele.OnEvent == eventType; } ) )
            {
                Log( "\tFIND Event with type " + eventType + " With ID-LINK " + ( challengeEvent.onParams.ContainsKey( "ID" ) ? challengeEvent.onParams["ID"].ToString() : "NONE" ) );
                // ID-linked branch: the rule has an "ID" and the notification's ID matches as a
                // string. With rule ID "door1", data ID "door1" matches, data ID "door2" or no
                // data skips the rule, and the ID-less branch below is not tried either.
                if ( challengeEvent.onParams.ContainsKey( "ID" ) && data != null && data["ID"] != null && challengeEvent.onParams["ID"].ToString() == data["ID"].ToString() )
                {
                    Log( "\t\tCALL ID-LINKED EVENT " + eventType.ToString() );

                    //Eccezioni per eventi che arrivano dal multi-event caster.
                    switch ( challengeEvent.OnEvent )
                    {
                        // A wrap matches when the rule's Tag or Name equals the data's, and then
                        // only if Direction also matches. The data must carry any key the rule
                        // compares, because a missing Hashtable key yields null and ToString
                        // fails.
                        case ChallengeEventTypeEnum.ElementWrap:
                            if ( ( challengeEvent.onParams.ContainsKey( "Tag" ) && data["Tag"].ToString() == challengeEvent.onParams["Tag"].ToString() )
                                || ( challengeEvent.onParams.ContainsKey( "Name" ) && data["Name"].ToString() == challengeEvent.onParams["Name"].ToString() ) )
                            {
                                if ( ( int )data["Direction"] == ( int )challengeEvent.onParams["Direction"])
                                {
                                    CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                                }
                            }
                            break;

                        // The rule matches if any of OtherTag, OtherName or OtherID matches;
                        // FromTag is an optional extra filter that must also match when the rule
                        // has one.
                        case ChallengeEventTypeEnum.TriggerEnter:
                        case ChallengeEventTypeEnum.CollisionEnter:
                            if ( ( challengeEvent.onParams.ContainsKey( "OtherTag" ) && data["OtherTag"].ToString() == challengeEvent.onParams["OtherTag"].ToString() )
                                || ( challengeEvent.onParams.ContainsKey( "OtherName" ) && data["OtherName"].ToString() == challengeEvent.onParams["OtherName"].ToString() )
                                || ( challengeEvent.onParams.ContainsKey( "OtherID" ) && data["OtherID"].ToString() == challengeEvent.onParams["OtherID"].ToString() ) )
                            {
                                if ( !challengeEvent.onParams.ContainsKey( "FromTag" )
                                    || ( challengeEvent.onParams.ContainsKey( "FromTag" ) && data["FromTag"].ToString() == challengeEvent.onParams["FromTag"].ToString() ) )
                                {
                                    CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                                }
                            }
                            break;

                        // Other ID-linked event types need nothing beyond the ID match.
                        default:
                            CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                            break;

                    }
                }
                else if ( !challengeEvent.onParams.ContainsKey( "ID" ) )
                {
                    Log( "\t\tCALL ID-LESS EVENT " + eventType.ToString() );

                    switch ( challengeEvent.OnEvent )
                    {
                        case ChallengeEventTypeEnum.CounterReach:
                            // Exact float equality: a rule Value of 10 fires only when the counter
                            // reports exactly 10.
                            if ( ( float )data["Value"] == ( float )challengeEvent.onParams["Value"] )
                            {
                                CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                            }
                            break;

                        case ChallengeEventTypeEnum.PlayerHit:
                            // Both the hit source and the shield flag must match the rule.
                            if ( ( int )data["HitBy"] == ( int )challengeEvent.onParams["HitBy"] && ( bool )data["OnShield"] == ( bool )challengeEvent.onParams["OnShield"] )
                            {
                                CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                            }
                            break;

                        // Same Tag-or-Name and Direction test as the ID-linked case.
                        case ChallengeEventTypeEnum.ElementWrap:
                            if ( ( challengeEvent.onParams.ContainsKey( "Tag" ) && data["Tag"].ToString() == challengeEvent.onParams["Tag"].ToString() )
                                || ( challengeEvent.onParams.ContainsKey( "Name" ) && data["Name"].ToString() == challengeEvent.onParams["Name"].ToString() ) )
                            {
                                if ( ( int )data["Direction"] == ( int )challengeEvent.onParams["Direction"] )
                                {
                                    CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                                }
                            }
                            break;

                        // TriggerEnter and CollisionEnter also land here, so an ID-less rule of
                        // those types fires on every such notification without the Other or From
                        // filters.
                        default:
                            CallAction( eventType, challengeEvent.onParams, challengeEvent.doType, challengeEvent.doParams );
                            break;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs one matched rule: all VarMatching conditions must hold, then the sound plays, the
    /// VarActions apply in list order and the action name is posted with actionData. Since
    /// variables change before the post, the action and any rules it triggers see the new values.
    /// actionData is dereferenced without a null check, so every rule needs a doParams table.
    /// </summary>
    void CallAction( ChallengeEventTypeEnum eventName, Hashtable eventData, ChallengeActionTypeEnum actionName, Hashtable actionData )
    {
        //Valuta i valori in catalogo per stabilire se muoversi oppure no :
        bool check = true;
        // Conditions are ANDed; a rule with no "VarMatching" passes. With registry value 3,
        // Greater 2 and Equal 3 pass, while Lesser 3 fails and blocks the rule.
        if ( eventData != null && eventData.Contains( "VarMatching" ) )
        {
            Log( "-Event contains " + ( ( List<VarMatching> )eventData["VarMatching"] ).Count + " Conditions" );
            foreach ( VarMatching matching in ( List<VarMatching> )eventData["VarMatching"] )
            {
                switch ( matching.match )
                {
                    case VarMatchEnum.Equal:
                        if ( Registry.challengeRegistry[matching.name] != matching.value )
                            check = false;
                        break;
                    case VarMatchEnum.Greater:
                        if ( Registry.challengeRegistry[matching.name] <= matching.value )
                            check = false;
                        break;
                    case VarMatchEnum.Lesser:
                        if ( Registry.challengeRegistry[matching.name] >= matching.value )
                            check = false;
                        break;
                }
            }
        }

        if ( check )
        {
            //Suona (se previsto):
            if ( actionData.Contains( "PlaySound" ) )
            {
                SoundUtils.PlaySound( actionData["PlaySound"].ToString(), true );
            }

            //Opera le variabili a catalogo (se previsto):
            if ( actionData.Contains( "VarActions" ) )
            {
                // Worked order: Set coins 0, then Add 5 gives 5, then Sub 2 gives 3.
                foreach ( VarAction varAction in ( List<VarAction> )actionData["VarActions"] )
                {
                    switch ( varAction.action )
                    {
                        case VarActionEnum.Set:
                            Registry.challengeRegistry[varAction.name] = varAction.value;
                            break;
                        case VarActionEnum.Add:
                            Registry.challengeRegistry[varAction.name] += varAction.value;
                            break;
                        case VarActionEnum.Sub:
                            Registry.challengeRegistry[varAction.name] -= varAction.value;
                            break;
                    }
                }
            }

            // The action name is the notification name, so the same-named action method below
            // receives actionData as Notification.data.
            NotificationCenter.DefaultCenter.PostNotification( this, actionName.ToString(), actionData );
        }
    }

    //Events notification center pool :
    public void InitScene ( object param )
    {
        // data can be null when the poster sent no table, as with InitScene, PlayerShipPlaced and
        // ShipLeaved posted from this class.
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.InitScene, data );
    }

    public void PlayerShipPlaced ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.PlayerShipPlaced, data );
    }

    public void ClosingDialog ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ClosingDialog, data );
    }

    public void WaitFinish ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.WaitFinish, data );
    }

    public void ElementPlaced ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // Posted by PlacingElement with the placement data, so rules linked to the new element's
        // ID fire here.
        ProcessEvent( ChallengeEventTypeEnum.ElementPlaced, data );
    }

    public void ControlActivated ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ControlActivated, data );
    }

    public void ControlDeactivated ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ControlDeactivated, data );
    }

    public void TriggerEnter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // ElementWrap, TriggerEnter and CollisionEnter rules read extra keys from this data, so
        // posters must supply the keys that rules compare.
        ProcessEvent( ChallengeEventTypeEnum.TriggerEnter, data );
    }

    public void ElementDestroyed ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ElementDestroyed, data );
    }

    public void CollisionEnter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CollisionEnter, data );
    }

    public void PlayerDestroyed ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.PlayerDestroyed, data );
    }

    public void ElementWrap ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ElementWrap, data );
    }

    public void ShipSystemSet ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ShipSystemSet, data );
    }

    public void PlayerFreezed ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.PlayerFreezed, data );
    }

    public void PlayerUnFreezed ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.PlayerUnFreezed, data );
    }

    public void PlayerHit ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.PlayerHit, data );
    }

    public void CounterReach ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // CounterReach rules compare data["Value"] unboxed as float.
        ProcessEvent( ChallengeEventTypeEnum.CounterReach, data );
    }

    public void CounterHidden ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterHidden, data );
    }

    public void CounterShown ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterShown, data );
    }

    public void CounterPlayed ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterPlayed, data );
    }

    public void CounterStopped ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterStopped, data );
    }

    public void CounterAdd ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterAdd, data );
    }

    public void CounterSub ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.CounterSub, data );
    }

    public void ElementUpdated ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ElementUpdated, data );
    }

    public void ShipLeaved ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ShipLeaved, data );
    }

    public void ElementEnergized ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        ProcessEvent( ChallengeEventTypeEnum.ElementEnergized, data );
    }

    /// <summary>
    /// Mostra il dialogo specificando l'ID.
    /// </summary>
    /// <param name="param"></param>
    void ShowDialog ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        Log( "Show Dialog [ " + data["ID"] + " ]" );
        ChallengeDialog dialog = dialogs.Find( ( ChallengeDialog ele ) => { return ele.ID == data["ID"].ToString(); } );
        comWin.ShowDialog( dialog );
    }

    /// <summary>
    /// Imposta il punto di spawn.
    /// </summary>
    /// <param name="param"></param>
    void PlacePlayerShip ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        Vector2 spawPoint = ( Vector2 )data["SpawPoint"];
        SetSpawnPoint( spawPoint );

        PlaceShips();
        ShipsArrivalFX();
        Log( "Placing ship in : " + spawPoint );
    }

    /// <summary>
    /// ShipLeaved is posted two seconds later by ShipLeaveFXFinish.
    /// </summary>
    void LeaveShip ( object param )
    {
        ShipLeaveFX();
    }

    void Wait ( object param )
    {
        // Started by name so only one argument passes through; the coroutine posts WaitFinish when
        // done.
        StartCoroutine( "OnWaitFinish", param );
    }

    /// <summary>
    /// Runs as a coroutine because the element appears half a second after the summon effect.
    /// </summary>
    void PlaceElement ( object param )
    {
        StartCoroutine( "PlacingElement", param );

    }

    /// <summary>
    /// Places the element (prefab, position, ID) after the summon effect, then posts ElementPlaced.
    /// </summary>
    IEnumerator PlacingElement ( object param )
    {
        // Expects "Position" as Vector2, "Prefab" as a Resources path, "ID", and a
        // "customProperties" list (foreach over a missing list throws); "rotation" (degrees about
        // z, default 0) and "IsKinematic" are optional.
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        Vector2 position = ( Vector2 )data["Position"];
        float rotation = data.Contains( "rotation" ) ? ( float )data["rotation"] : 0;

        // The effect copy destroys itself after 2 seconds. WaitForSeconds uses scaled time, so
        // while timeScale is 0 the element does not appear.
        Destroy( ( GameObject )Instantiate( summonFX, position, Quaternion.identity ), 2 );
        yield return new WaitForSeconds( 0.5f );

        GameObject element = ( GameObject )Instantiate( Resources.Load( data["Prefab"].ToString(), typeof( GameObject ) ), position, Quaternion.Euler( Vector3.forward * rotation ) );
        ChallengeEventCaster caster = element.GetComponent<ChallengeEventCaster>();
        if ( caster == null )
        {
            // Elements without their own ChallengeEventCaster get one, so every placed element
            // carries the ID that UpdateElement and DestroyElement search for.
            caster = element.AddComponent<ChallengeEventCaster>();
        }
        // The ID is assigned before Init so the caster is initialised with it.
        caster.ID = data["ID"].ToString();
        caster.Init();

        Rigidbody2D elementRigidbody = element.GetComponent<Rigidbody2D>();
        if ( elementRigidbody != null && data.Contains( "IsKinematic" ) )
        {
            elementRigidbody.isKinematic = ( bool )data["IsKinematic"];
        }

        foreach ( CustomPropertyDetail property in ( List<CustomPropertyDetail> )data["customProperties"] )
        {
            // Each property names a class in this assembly; its component is found on the element
            // or its children and the field is set via GameUtils.SetFieldValue.
            GameUtils.SetFieldValue( element.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( property.className ) ), property.valueName, property.value, property.valueType );
        }

        // Reposts the same data, which includes "ID", so ID-linked ElementPlaced rules fire.
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ElementPlaced.ToString(), data );
    }

    /// <summary>
    /// Updates every element whose caster ID matches (there may be several) and posts
    /// ElementUpdated with the same data even if none matched.
    /// </summary>
    void UpdateElement ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;

        //Aggiorno l'elemento corrispondente :
        string elementID = data["ID"].ToString();
        bool kinematic = data.Contains( "IsKinematic" ) ? ( bool )data["IsKinematic"] : false;
        // float.Epsilon marks "no rotation given": a table without "rotation" leaves the element's
        // rotation as is, while "rotation" 90 turns it to 90 degrees about z.
        float rotation = data.Contains( "rotation" ) ? ( float )data["rotation"] : float.Epsilon;
        // Required: a missing list makes the foreach below throw.
        List<CustomPropertyDetail> customProperties = ( List<CustomPropertyDetail> )data["customProperties"];

        ChallengeEventCaster[] casters = UnityEngine.Object.FindObjectsOfType<ChallengeEventCaster>();
        foreach ( ChallengeEventCaster element in casters )
        {
            if ( element.ID == elementID )
            {
                Rigidbody2D elementRigidbody = element.gameObject.GetComponent<Rigidbody2D>();
                if ( elementRigidbody != null )
                {
                    // Kinematic state changes only when the key is present, so an absent key never
                    // forces false.
                    if ( data.Contains( "IsKinematic" ) )
                    {
                        elementRigidbody.isKinematic = kinematic;
                    }
                }

                //ruoto solo se c'e' un valore di stacco
                if ( rotation != float.Epsilon )
                {
                    element.gameObject.transform.rotation = Quaternion.Euler( Vector3.forward * rotation );
                }

                foreach ( CustomPropertyDetail property in customProperties )
                {
                    GameUtils.SetFieldValue(
                            element.gameObject.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( property.className ) ),
                            property.valueName,
                            property.value,
                            property.valueType
                        );
                    // After each field is set, the component gets an UpdateData message;
                    // DontRequireReceiver keeps components without that method from raising an
                    // error.
                    element.gameObject.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( property.className ) ).SendMessage( "UpdateData", SendMessageOptions.DontRequireReceiver );
                }
            }
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ElementUpdated.ToString(), data );
    }

    void SetShipSystem ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // Each entry switches one system on or off; systems not in the dictionary keep their
        // state. Requires the ship to exist, since playerInputCtrl is set in PlaceShips.
        Dictionary<ShipSystem, bool> systems = ( Dictionary<ShipSystem, bool> )data["Systems"];

        foreach ( KeyValuePair<ShipSystem, bool> system in systems )
        {
            switch ( system.Key )
            {
                case ShipSystem.BasicShot:
                    playerInputCtrl.basicShotAvailable = system.Value;
                    break;
                case ShipSystem.Shield:
                    playerInputCtrl.shieldAvailable = system.Value;
                    break;
                case ShipSystem.SpecialShot:
                    playerInputCtrl.specialShotAvailable = system.Value;
                    break;
                case ShipSystem.Thrust:
                    playerInputCtrl.thrustAvailable = system.Value;
                    break;
                case ShipSystem.Turbo:
                    playerInputCtrl.turboAvailable = system.Value;
                    break;
                case ShipSystem.Spike:
                    // Spike is not a flag: its GameObject is shown or hidden.
                    playerInputCtrl.spikeGO.SetActive( system.Value );
                    break;
            }
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ShipSystemSet.ToString(), data );
    }

    void ActiveControl ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        //inputer control var - true
        Registry.gameSetup.isGameStarted = true;
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ControlActivated.ToString(), data );
    }

    void DeactiveControl ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        //inputer control var - false
        Registry.gameSetup.isGameStarted = false;
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ControlDeactivated.ToString(), data );
    }

    void DestroyElement ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        string eltID = data["ID"].ToString();

        // FindObjectsOfType returns only active objects, so an inactive element with the ID is not
        // destroyed. Posts no follow-up event here.
        object[] allObjects =  FindObjectsOfType( typeof( GameObject ) );
        foreach ( GameObject elementGO in allObjects )
        {
            if ( elementGO.GetComponent<ChallengeEventCaster>() != null && elementGO.GetComponent<ChallengeEventCaster>().ID == eltID )
            {
                // Destroy takes effect at the end of the frame; disabling the caster first stops
                // its behaviour for the rest of this frame.
                elementGO.GetComponent<ChallengeEventCaster>().enabled = false;
                Destroy( elementGO );
            }
        }
    }

    void DestroyPlayer ( object param )
    {
		// Deals damage equal to the ship's full current life.
		playerInputCtrl.Damage(playerInputCtrl.life, true, true );
    }

    void FreezePlayer ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // A kinematic body is no longer moved by physics forces, holding the ship in place until
        // UnFreezePlayer.
        playerInputCtrl.GetComponent<Rigidbody2D>().isKinematic = true;
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.PlayerFreezed.ToString(), data );
    }

    void UnFreezePlayer ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        playerInputCtrl.GetComponent<Rigidbody2D>().isKinematic = false;
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.PlayerUnFreezed.ToString(), data );
    }

    /// <summary>
    /// Challenge completata.
    /// </summary>
    void ChallengeComplete ( object param )
    {
        // StopPlayer clears isGameStarted, which stops missionTime before ChallengeEnd reads it.
        StopPlayer();
        //Ferma l'esecuzioe degli eventi
        canProcessEvent = false;
        winnerPopupCtrl.gameObject.SetActive( true );
        winnerPopupCtrl.ShowChallengeResult( false, true );
        Registry.gameSetup.gameOver = true;
        // The rank depends on the time only when completed; ChallengeFail always gets F.
        StartCoroutine( "ChallengeEnd", true );
    }

    /// <summary>
    /// Challenge persa.
    /// </summary>
    void ChallengeFail ( object param )
    {
        //Ferma l'esecuzioe degli eventi
        canProcessEvent = false;
        winnerPopupCtrl.gameObject.SetActive( true );
        winnerPopupCtrl.ShowChallengeResult( false, false );
        Registry.gameSetup.gameOver = true;
        StartCoroutine( "ChallengeEnd", false );
    }

    /// <summary>
    /// Mostra il contatore.
    /// </summary>
    void ShowCounter ( object param )
    {
        // "Type" is an int cast to TimerTool.Mode and "Set" a boxed float; "StartOnAwake" is
        // optional and otherwise the timer's isPlaying is left untouched.
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.gameObject.SetActive( true );
        timerTool.mode = ( TimerTool.Mode )( ( int )data["Type"] );
        timerTool.Set( ( float )data["Set"] );
        if ( data.Contains( "StartOnAwake" ) )
        {
            timerTool.isPlaying = ( bool )data["StartOnAwake"];
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterShown.ToString(), data );
    }

    void PlayCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.Play();
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterPlayed.ToString(), data );
    }

    void StopCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.Stop();
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterStopped.ToString(), data );
    }

    void HideCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // Stopped before hiding, so a hidden timer does not keep running.
        timerTool.Stop();
        timerTool.gameObject.SetActive( false );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterHidden.ToString(), data );
    }

    void AddCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        // "Value" must be a boxed float, as in SubCounter.
        timerTool.Add( ( float )data["Value"] );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterAdd.ToString(), data );
    }

    void SubCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.Sub( ( float )data["Value"] );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterSub.ToString(), data );
    }

    /// <summary>
    /// Builds Registry.lastChallengeResult for the next scene. With bestTime 60: up to 60 s is S,
    /// 90 A, 105 B, 120 C, 150 D, anything slower E; a failed run is F. Then waits 5 seconds
    /// through TimeManager.WaitForRealTimeSeconds before loading "SelectChallenge".
    /// </summary>
    IEnumerator ChallengeEnd ( object param )
    {
        bool isCompleted = ( bool )param;

		Registry.lastChallengeResult = new ChallengeResult();
		Registry.lastChallengeResult.index = Registry.tournament.challenge.index;
		Registry.lastChallengeResult.time = missionTime;

        //-- Calcola rank --
        float bestTime = Registry.tournament.challenge.bestTime;

		if( isCompleted )
		{
			if( missionTime <= bestTime * 1 )
			{
				Registry.lastChallengeResult.rank = RankEnum.S;
			}
            else if ( missionTime <= bestTime * 1.5f )
            {
                Registry.lastChallengeResult.rank = RankEnum.A;
            }
			else if( missionTime <= bestTime * 1.75f )
			{
				Registry.lastChallengeResult.rank = RankEnum.B;
			}
            else if ( missionTime <= bestTime * 2 )
            {
                Registry.lastChallengeResult.rank = RankEnum.C;
            }
            else if ( missionTime <= bestTime * 2.5f )
            {
                Registry.lastChallengeResult.rank = RankEnum.D;
            }
            else
            {
                Registry.lastChallengeResult.rank = RankEnum.E;
            }
		}
		else
		{
			Registry.lastChallengeResult.rank = RankEnum.F;
		}
        Log( "CHALLENGE COMPLETED IN : " + missionTime + "   RANK : " + Registry.lastChallengeResult.rank.ToString() );
        yield return TimeManager.WaitForRealTimeSeconds( this, 5, null );

		GameUtils.ChangeScene( "SelectChallenge", true, true );
        yield return null;
    }

    void StopPlayer()
    {
        // ResumePlayer restores exactly these two backups, so calling StopPlayer twice in a row
        // would overwrite them with the stopped state.
        backupIsGameStart = Registry.gameSetup.isGameStarted;
        Registry.gameSetup.isGameStarted = false;
        if ( playerInputCtrl != null )
        {
            backupPlayerKinematic = playerInputCtrl.GetComponent<Rigidbody2D>().isKinematic;
            playerInputCtrl.GetComponent<Rigidbody2D>().isKinematic = true;
        }

    }

    void ResumePlayer()
    {
        Registry.gameSetup.isGameStarted = backupIsGameStart;
        if ( playerInputCtrl != null )
        {
            playerInputCtrl.GetComponent<Rigidbody2D>().isKinematic = backupPlayerKinematic;
        }
    }

    //Waiting for things add-ons :
    IEnumerator OnWaitFinish ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        float waitSeconds = ( float )data["Time"];
        // Both keys are required: "Time" as float seconds, "Freeze" as bool.
        bool freezeTime = ( bool )data["Freeze"];

        if ( freezeTime )
        {
            // timeScale 0 halts scaled time and physics; missionTime also stops, since
            // Time.deltaTime becomes 0.
            Time.timeScale = 0;
        }
        yield return TimeManager.WaitForRealTimeSeconds( this, waitSeconds, null, true );

        if ( freezeTime )
        {
            // Sets timeScale back to 1, not to whatever value it had before the wait.
            Time.timeScale = 1;
        }

        // Reposts the wait's data, so ID-linked WaitFinish rules can answer a specific Wait
        // action.
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.WaitFinish.ToString(), data );
        yield return null;
    }

    void Update () {
        //Avanzamento contatore missione corrente.
        if ( Registry.gameSetup.isGameStarted && !Registry.isPause )
        {
            // deltaTime is scaled, so a frozen wait adds nothing to missionTime.
            missionTime += Time.deltaTime;
        }
    }

   void PlaceShips()
	{
        // The hull prefab path comes from the enum name of the challenge hull type; the name and
        // layer follow the playerIndex + 1 pattern.
        GameObject ship = Instantiate( ( GameObject )Resources.Load( "ShipHull/" + Registry.tournament.challenge.hullType.ToString() , typeof( GameObject ) ) );
        ship.name = "PlayerShip0" + ( playerIndex + 1 );
        ship.transform.position = GameObject.Find( "SpawnPoint_Player" + ( playerIndex + 1 ) ).transform.position;
        ship.layer = LayerMask.NameToLayer( "P0" + ( playerIndex + 1 ) );
        // Stored here so later actions (systems, freeze, destroy) act on this ship.
        playerInputCtrl = ship.GetComponent<PlayerInputCtrl>();

        // Starting system availability comes from the challenge; SetShipSystem actions can change
        // it later.
        ship.GetComponent<PlayerInputCtrl>().shieldAvailable = Registry.tournament.challenge.shieldAvailable;
        ship.GetComponent<PlayerInputCtrl>().turboAvailable = Registry.tournament.challenge.turboAvailable;
        ship.GetComponent<PlayerInputCtrl>().basicShotAvailable = Registry.tournament.challenge.basicShotAvailable;
        ship.GetComponent<PlayerInputCtrl>().specialShotAvailable = Registry.tournament.challenge.specialShotAvailable;
        ship.GetComponent<PlayerInputCtrl>().thrustAvailable = Registry.tournament.challenge.thrustAvailable;

        //---------------------------
        // :::COLORE PLAYER :::
        //---------------------------
        Color usrColor = ( Color )typeof( Registry ).GetField( "color0" + ( playerIndex + 1 ) ).GetValue( null );
        // The player colour, read by reflection from a static Registry field, tints the trails
        // under the spawn point, which ShipsArrivalFX and ShipLeaveFX animate.
        TrailRenderer[] spawnChilds = GameObject.Find( "SpawnPoint_Player" + ( playerIndex + 1 ) ).GetComponentsInChildren<TrailRenderer>();
        foreach ( TrailRenderer trail in spawnChilds )
        {
            trail.material.SetColor( "_TintColor", usrColor );
        }

        //----------------------
        // :::: ADD CANNON ::::
        //----------------------
        if ( Registry.tournament.challenge.cannonType != Structures.ShipCannons.None )
        {
            // The cannon is placed on the child returned by FindTaggedChild("CannonPlace"),
            // parented to the ship, given its layer and linked to its PlayerInputCtrl.
            GameObject cannon = Instantiate( ( GameObject )Resources.Load( "Cannon/" + Registry.tournament.challenge.cannonType.ToString(), typeof( GameObject ) ) );
            cannon.transform.position = ship.FindTaggedChild( "CannonPlace").transform.position;
            cannon.transform.parent = ship.transform;
            cannon.layer = ship.layer;
            cannon.GetComponent<CannonCtrl>().playerInputCtrl = ship.GetComponent<PlayerInputCtrl>();
            if( cannon.GetComponent<SpecialBase>() != null ) cannon.GetComponent<SpecialBase>().playerInputCtrl = ship.GetComponent<PlayerInputCtrl>();
        }

        //-------------------------
        // :::: ADD SHIELD  ::::
        //-------------------------
        GameObject shield = Instantiate( ( GameObject )Resources.Load( "Shields/ShieldFX", typeof( GameObject ) ) );
        shield.transform.position = ship.FindTaggedChild( "Shield" ).transform.position;
        // The shield effect is parented to the Shield child, not the ship root, and handed to the
        // input controller as shieldFX.
        shield.transform.parent = ship.FindTaggedChild( "Shield" ).transform;
        shield.layer = ship.layer;
        ship.GetComponent<PlayerInputCtrl>().shieldFX = shield;

        //--------------------------------
        // :::: ADD MOTORI + TURBO  ::::
        //--------------------------------
        GameObject[] thrusts = ship.FindTaggedChilds( "Thrust" );
        foreach ( GameObject thrust in thrusts )
        {
            string engineFX;
            string turboFX;

            // Bio hulls use one reactor pair, Proto and Mage share another, and every other hull
            // uses the generic Thrust/TurboFX pair.
            switch ( Registry.tournament.challenge.hullType )
            {
                case Structures.ShipHulls.Bio:
                    engineFX = "Reactor_nargoon";
                    turboFX = "Reactor_nargoon_turbo";
                    break;
                case Structures.ShipHulls.Proto:
                case Structures.ShipHulls.Mage:
                    engineFX = "Reactor_cyphers";
                    turboFX = "Reactor_cyphers_turbo";
                    break;
                //Tipologia omni
                default:
                    engineFX = "Thrust";
                    turboFX = "TurboFX";
                    break;
            }

            // Every Thrust child gets both an engine and a turbo effect, parented to it and on the
            // ship's layer.
            GameObject engine = Instantiate( ( GameObject )Resources.Load( "FX/" + engineFX, typeof( GameObject ) ) );
            engine.transform.position = thrust.transform.position;
            engine.transform.parent = thrust.transform;
            engine.layer = ship.layer;

            GameObject turbo = Instantiate( ( GameObject )Resources.Load( "FX/" + turboFX, typeof( GameObject ) ) );
            turbo.transform.position = thrust.transform.position;
            turbo.transform.parent = thrust.transform;
            turbo.layer = ship.layer;
         }

        //Eseguo l'init del player
        Registry.gameSetup.inGamePlayers.Add( ship.GetComponent<PlayerInputCtrl>() );
        // Init runs last, after the cannon, shield and engine effects are attached and the ship is
        // listed in inGamePlayers.
        ship.GetComponent<PlayerInputCtrl>().Init();
    }

    void ShipLeaveFX()
    {
        // Finds the ship by name, so PlaceShips must have run.
        GameObject shipGO = GameObject.Find( "PlayerShip0" + ( playerIndex + 1 ) );
        Destroy( shipGO.GetComponent<PlayerInputCtrl>().playerStat.gameObject );
        GameObject spawnPoint = GameObject.Find("SpawnPoint_Player" + ( playerIndex + 1 ) );
        spawnPoint.SetActive( false );
        // The spawn point is moved to the ship while inactive and shown after the ship is hidden,
        // then rises 15 units in 0.3 seconds.
        spawnPoint.transform.position = shipGO.transform.position;

        shipGO.SetActive( false );
        spawnPoint.SetActive( true );
        iTween.MoveTo( spawnPoint, iTween.Hash( "time", 0.3f, "y", spawnPoint.transform.position.y + 15f, "EaseType", iTween.EaseType.easeInExpo ) );

        SoundUtils.PlaySound("motori/takeoffReverse2", true );
        // Invoke uses scaled time, so ShipLeaved is delayed while timeScale is 0.
        Invoke( "ShipLeaveFXFinish", 2 );
    }

    void ShipLeaveFXFinish()
    {
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ShipLeaved.ToString() );
    }

    void ShipsArrivalFX()
    {
        GameObject shipGO = GameObject.Find( "PlayerShip0" + ( playerIndex + 1 ) );
        GameObject spawnPoint = GameObject.Find( "SpawnPoint_Player" + ( playerIndex + 1 ) );

        // The ship stays hidden while the spawn point moves up from 15 units below to its current
        // position in 0.3 seconds; iTween calls the start and complete callbacks by name on this
        // GameObject, passing the ship to the complete callback.
        shipGO.SetActive( false );

        iTween.MoveFrom( spawnPoint, iTween.Hash( "time", 0.3f, "y", spawnPoint.transform.position.y - 15f, "EaseType", iTween.EaseType.easeInExpo, "onstarttarget", gameObject, "onstart", "PlayerShipArrivedChallenge", "oncompletetarget", gameObject, "oncomplete", "ActivatePlayerShipChallenge", "oncompleteparams", shipGO ) );
    }

    void PlayerShipArrivedChallenge()
    {
        SoundUtils.PlaySound( "motori/takeoffReverse2", true );
    }

    void ActivatePlayerShipChallenge( object playerGo )
    {
        (( GameObject )playerGo ).SetActive( true );
        ( ( GameObject )playerGo ).GetComponent<PlayerInputCtrl>().playerStat.HideLockPosition();
        // Posted with no data, so only ID-less PlayerShipPlaced rules match.
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.PlayerShipPlaced.ToString() );

    }
}
