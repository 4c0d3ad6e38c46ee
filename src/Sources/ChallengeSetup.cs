using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ChallengeSetup : MonoBehaviour
{
    ChallengeSettings challengeSettings;
    List<ChallengeDialog> dialogs;
    List<ChallengeEvent> events;
    ComWinCtrl			comWin;
	GameCameraCtrl		gameCameraCtrl;
	WinnerPopupCtrl		winnerPopupCtrl;
    PlayerInputCtrl     playerInputCtrl;
    bool                canProcessEvent;
    GameObject          summonFX;
    float               missionTime;
    TimerTool           timerTool;
    public bool         logEvent = false;
    int                 playerIndex;
    SectorSettings      sectorSettings;
    SpawnCtrl           spawnCtrl;
    bool                backupPlayerKinematic;
    bool                backupIsGameStart;

	void Awake () 
	{
		Registry.challengeSetup = this;

        //Esci dallo script se non sei in modalità challenge
        if ( Registry.tournament.winType != Structures.WinType.Challenge )
        {
            this.enabled = false;
            return;
        }

        spawnCtrl = GetComponent<SpawnCtrl>();
        playerIndex = (int)Registry.challengePlayer - 1;
        Registry.challengeRegistry = new Dictionary<string, float>();
        RegisterElement();
        CreateTools();
        GameSetup.CreatePools();
        winnerPopupCtrl.gameObject.SetActive( false );

        missionTime = 0;
        LoadAllChallengeData();

        SetBackground();
        LoadBackgroundSpawn();
        NormalizeUISize();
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
        comWin = GameObject.Find( "ComWin" ).GetComponent<ComWinCtrl>();
		gameCameraCtrl = Camera.main.GetComponent<GameCameraCtrl>();
		winnerPopupCtrl = GameObject.Find( "Winner" ).GetComponent<WinnerPopupCtrl>();
        summonFX = (GameObject)Resources.Load( "UI/summonFx" );
    }

	void Start () {
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.InitScene.ToString() );
    }

    void RegisterEvents ()
    {
        //Registro gli eventi.
        foreach ( string foo in Enum.GetNames(typeof(ChallengeEventTypeEnum)) )
        {
            NotificationCenter.DefaultCenter.AddObserver( this, foo );
        }

        //Registro le azioni.
        foreach ( string foo in Enum.GetNames( typeof( ChallengeActionTypeEnum ) ) )
        {
            NotificationCenter.DefaultCenter.AddObserver( this, foo );
        }
    }

    void LoadBackgroundSpawn()
    {
        spawnCtrl.objects.AddRange( SectorDataLoader.LoadBackgroundSpawn( Registry.tournament.location, Registry.tournament.sector ) );
    }

    void LoadAllChallengeData()
    {
        challengeSettings = ChallengeDataLoader.LoadSetting( Registry.tournament.challenge.config );
        var test = challengeSettings.GetType();

        dialogs = ChallengeDataLoader.LoadDialogs( Registry.tournament.challenge.config );
        events = ChallengeDataLoader.LoadEvents( Registry.tournament.challenge.config );
    }

    void SetSpawnPoint( Vector2 position )
    {
        GameObject.Find("SpawnPoint_Player" + ( playerIndex + 1 ) ).transform.position = position;
    }

    /// <summary>
    /// Processa gli eventi che arrivano dallo switcher.
    /// </summary>
    void ProcessEvent ( ChallengeEventTypeEnum eventType, Hashtable data )
    {
        if ( canProcessEvent )
        {
            Log( "PROCESS " + eventType.ToString() + " WITH ID-LINK " + ( ( data != null ) ? ( ( data["ID"] != null ) ? data["ID"].ToString() : "NONE" ) : "NONE" ) );
            foreach ( ChallengeEvent foo in events.FindAll( ( ele ) => { return ele.OnEvent == eventType; } ) )
            {
                Log( "\tFIND Event with type " + eventType + " With ID-LINK " + ( foo.onParams.ContainsKey( "ID" ) ? foo.onParams["ID"].ToString() : "NONE" ) );
                if ( foo.onParams.ContainsKey( "ID" ) && data != null && data["ID"] != null && foo.onParams["ID"].ToString() == data["ID"].ToString() )
                {
                    Log( "\t\tCALL ID-LINKED EVENT " + eventType.ToString() );

                    //Eccezioni per eventi che arrivano dal multi-event caster.
                    switch ( foo.OnEvent )
                    {
                        case ChallengeEventTypeEnum.ElementWrap:
                            if ( ( foo.onParams.ContainsKey( "Tag" ) && data["Tag"].ToString() == foo.onParams["Tag"].ToString() )
                                || ( foo.onParams.ContainsKey( "Name" ) && data["Name"].ToString() == foo.onParams["Name"].ToString() ) )
                            {
                                if ( ( int )data["Direction"] == ( int )foo.onParams["Direction"])
                                {
                                    CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                                }
                            }
                            break;

                        case ChallengeEventTypeEnum.TriggerEnter:
                        case ChallengeEventTypeEnum.CollisionEnter:
                            if ( ( foo.onParams.ContainsKey( "OtherTag" ) && data["OtherTag"].ToString() == foo.onParams["OtherTag"].ToString() )
                                || ( foo.onParams.ContainsKey( "OtherName" ) && data["OtherName"].ToString() == foo.onParams["OtherName"].ToString() )
                                || ( foo.onParams.ContainsKey( "OtherID" ) && data["OtherID"].ToString() == foo.onParams["OtherID"].ToString() ) )
                            {
                                if ( !foo.onParams.ContainsKey( "FromTag" )
                                    || ( foo.onParams.ContainsKey( "FromTag" ) && data["FromTag"].ToString() == foo.onParams["FromTag"].ToString() ) )
                                {
                                    CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                                }
                            }
                            break;

                        default:
                            CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                            break;

                    }
                }
                else if ( !foo.onParams.ContainsKey( "ID" ) )
                {
                    Log( "\t\tCALL ID-LESS EVENT " + eventType.ToString() );

                    switch ( foo.OnEvent )
                    {
                        case ChallengeEventTypeEnum.CounterReach:
                            if ( ( float )data["Value"] == ( float )foo.onParams["Value"] )
                            {
                                CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                            }
                            break;

                        case ChallengeEventTypeEnum.PlayerHit:
                            if ( ( int )data["HitBy"] == ( int )foo.onParams["HitBy"] && ( bool )data["OnShield"] == ( bool )foo.onParams["OnShield"] )
                            {
                                CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                            }
                            break;

                        case ChallengeEventTypeEnum.ElementWrap:
                            if ( ( foo.onParams.ContainsKey( "Tag" ) && data["Tag"].ToString() == foo.onParams["Tag"].ToString() )
                                || ( foo.onParams.ContainsKey( "Name" ) && data["Name"].ToString() == foo.onParams["Name"].ToString() ) )
                            {
                                if ( ( int )data["Direction"] == ( int )foo.onParams["Direction"] )
                                {
                                    CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                                }
                            }
                            break;

                        default:
                            CallAction( eventType, foo.onParams, foo.doType, foo.doParams );
                            break;

                    }
                }
            }
        }
    }

    void CallAction( ChallengeEventTypeEnum eventName, Hashtable eventData, ChallengeActionTypeEnum actionName, Hashtable actionData )
    {
        //Valuta i valori in catalogo per stabilire se muoversi oppure no :
        bool check = true;
        if ( eventData != null && eventData.Contains( "VarMatching" ) )
        {
            Log( "-Event contains " + ( ( List<VarMatching> )eventData["VarMatching"] ).Count + " Conditions" );
            foreach ( VarMatching foo in ( List<VarMatching> )eventData["VarMatching"] )
            {
                switch ( foo.match )
                {
                    case VarMatchEnum.Equal:
                        if ( Registry.challengeRegistry[foo.name] != foo.value )
                            check = false;
                        break;
                    case VarMatchEnum.Greater:
                        if ( Registry.challengeRegistry[foo.name] <= foo.value )
                            check = false;
                        break;
                    case VarMatchEnum.Lesser:
                        if ( Registry.challengeRegistry[foo.name] >= foo.value )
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
                foreach ( VarAction foo in ( List<VarAction> )actionData["VarActions"] )
                {
                    switch ( foo.action )
                    {
                        case VarActionEnum.Set:
                            Registry.challengeRegistry[foo.name] = foo.value;
                            break;
                        case VarActionEnum.Add:
                            Registry.challengeRegistry[foo.name] += foo.value;
                            break;
                        case VarActionEnum.Sub:
                            Registry.challengeRegistry[foo.name] -= foo.value;
                            break;
                    }
                }
            }

            NotificationCenter.DefaultCenter.PostNotification( this, actionName.ToString(), actionData );
        }
    }

    //Events notification center pool :
    public void InitScene ( object param )
    {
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
        ChallengeDialog foo = dialogs.Find( ( ChallengeDialog ele ) => { return ele.ID == data["ID"].ToString(); } );
        comWin.ShowDialog( foo );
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

    void LeaveShip ( object param )
    {
        ShipLeaveFX();
    }

    void Wait ( object param )
    {
        StartCoroutine( "OnWaitFinish", param );
    }

    void PlaceElement ( object param )
    {
        StartCoroutine( "PlacingElement", param );

    }

    /// <summary>
    /// Places the element (prefab, position, ID) after the summon effect, then posts ElementPlaced.
    /// </summary>
    IEnumerator PlacingElement ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        Vector2 position = ( Vector2 )data["Position"];
        float rotation = data.Contains( "rotation" ) ? ( float )data["rotation"] : 0;

        Destroy( ( GameObject )Instantiate( summonFX, position, Quaternion.identity ), 2 );
        yield return new WaitForSeconds( 0.5f );

        GameObject element = ( GameObject )Instantiate( Resources.Load( data["Prefab"].ToString(), typeof( GameObject ) ), position, Quaternion.Euler( Vector3.forward * rotation ) );
        ChallengeEventCaster caster = element.GetComponent<ChallengeEventCaster>();
        if ( caster == null )
        {
            caster = element.AddComponent<ChallengeEventCaster>();
        }
        caster.ID = data["ID"].ToString();
        caster.Init();

        Rigidbody2D tmpRigid = element.GetComponent<Rigidbody2D>();
        if ( tmpRigid != null && data.Contains( "IsKinematic" ) )
        {
            tmpRigid.isKinematic = ( bool )data["IsKinematic"];
        }

        foreach ( CustomPropertyDetail foo in ( List<CustomPropertyDetail> )data["customProperties"] )
        {
            GameUtils.SetFieldValue( element.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( foo.className ) ), foo.valueName, foo.value, foo.valueType );
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ElementPlaced.ToString(), data );
    }

    void UpdateElement ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;

        //Aggiorno l'elemento corrispondente :
        string fooID = data["ID"].ToString();
        bool kinematic = data.Contains( "IsKinematic" ) ? ( bool )data["IsKinematic"] : false;
        float rotation = data.Contains( "rotation" ) ? ( float )data["rotation"] : float.Epsilon;
        List<CustomPropertyDetail> customProperties = ( List<CustomPropertyDetail> )data["customProperties"];

        ChallengeEventCaster[] fooElts = UnityEngine.Object.FindObjectsOfType<ChallengeEventCaster>();
        foreach ( ChallengeEventCaster element in fooElts )
        {
            if ( element.ID == fooID )
            {
                Rigidbody2D tmpRigid = element.gameObject.GetComponent<Rigidbody2D>();
                if ( tmpRigid != null )
                {
                    if ( data.Contains( "IsKinematic" ) )
                    {
                        tmpRigid.isKinematic = kinematic;
                    }
                }

                //ruoto solo se c'e' un valore di stacco
                if ( rotation != float.Epsilon )
                {
                    element.gameObject.transform.rotation = Quaternion.Euler( Vector3.forward * rotation );
                }

                foreach ( CustomPropertyDetail foo in customProperties )
                {
                    GameUtils.SetFieldValue(
                            element.gameObject.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( foo.className ) ),
                            foo.valueName,
                            foo.value,
                            foo.valueType
                        );
                    element.gameObject.GetComponentInChildren( Assembly.GetExecutingAssembly().GetType( foo.className ) ).SendMessage( "UpdateData", SendMessageOptions.DontRequireReceiver );
                }
            }
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ElementUpdated.ToString(), data );
    }

    void SetShipSystem ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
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

        object[] fooElts =  FindObjectsOfType( typeof( GameObject ) );
        foreach ( GameObject fooGO in fooElts )
        {
            if ( fooGO.GetComponent<ChallengeEventCaster>() != null && fooGO.GetComponent<ChallengeEventCaster>().ID == eltID )
            {
                fooGO.GetComponent<ChallengeEventCaster>().enabled = false;
                Destroy( fooGO );
            }
        }
    }

    void DestroyPlayer ( object param )
    {
		playerInputCtrl.Damage(playerInputCtrl.life, true, true );
    }

    void FreezePlayer ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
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
        StopPlayer();
        //Ferma l'esecuzioe degli eventi
        canProcessEvent = false;
        winnerPopupCtrl.gameObject.SetActive( true );
        winnerPopupCtrl.ShowChallengeResult( false, true );
        Registry.gameSetup.gameOver = true;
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
        timerTool.Stop();
        timerTool.gameObject.SetActive( false );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterHidden.ToString(), data );
    }

    void AddCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.Add( ( float )data["Value"] );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterAdd.ToString(), data );
    }

    void SubCounter ( object param )
    {
        Hashtable data = ( ( NotificationCenter.Notification )param ).data;
        timerTool.Sub( ( float )data["Value"] );
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.CounterSub.ToString(), data );
    }

    IEnumerator ChallengeEnd ( object param )
    {
        bool isCompleted = ( bool )param;

		Registry.lastChallengeResult = new ChallengeResult();
		Registry.lastChallengeResult.index = Registry.tournament.challenge.index;
		Registry.lastChallengeResult.time = missionTime;

        //-- Calcola rank --
        float fooTime = Registry.tournament.challenge.bestTime;

		if( isCompleted )
		{
			if( missionTime <= fooTime * 1 )
			{
				Registry.lastChallengeResult.rank = RankEnum.S;
			}
            else if ( missionTime <= fooTime * 1.5f )
            {
                Registry.lastChallengeResult.rank = RankEnum.A;
            }
			else if( missionTime <= fooTime * 1.75f )
			{
				Registry.lastChallengeResult.rank = RankEnum.B;
			}
            else if ( missionTime <= fooTime * 2 )
            {
                Registry.lastChallengeResult.rank = RankEnum.C;
            }
            else if ( missionTime <= fooTime * 2.5f )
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
        float fooWaitSec = ( float )data["Time"];
        bool fooBlockTime = ( bool )data["Freeze"];

        if ( fooBlockTime )
        {
            Time.timeScale = 0;
        }
        yield return TimeManager.WaitForRealTimeSeconds( this, fooWaitSec, null, true );

        if ( fooBlockTime )
        {
            Time.timeScale = 1;
        }

        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.WaitFinish.ToString(), data );
        yield return null;
    }

    void Update () {
        //Avanzamento contatore missione corrente.
        if ( Registry.gameSetup.isGameStarted && !Registry.isPause )
        {
            missionTime += Time.deltaTime;
        }
    }

   void PlaceShips()
	{
        GameObject oof = Instantiate( ( GameObject )Resources.Load( "ShipHull/" + Registry.tournament.challenge.hullType.ToString() , typeof( GameObject ) ) );
        oof.name = "PlayerShip0" + ( playerIndex + 1 );
        oof.transform.position = GameObject.Find( "SpawnPoint_Player" + ( playerIndex + 1 ) ).transform.position;
        oof.layer = LayerMask.NameToLayer( "P0" + ( playerIndex + 1 ) );
        playerInputCtrl = oof.GetComponent<PlayerInputCtrl>();

        oof.GetComponent<PlayerInputCtrl>().shieldAvailable = Registry.tournament.challenge.shieldAvailable;
        oof.GetComponent<PlayerInputCtrl>().turboAvailable = Registry.tournament.challenge.turboAvailable;
        oof.GetComponent<PlayerInputCtrl>().basicShotAvailable = Registry.tournament.challenge.basicShotAvailable;
        oof.GetComponent<PlayerInputCtrl>().specialShotAvailable = Registry.tournament.challenge.specialShotAvailable;
        oof.GetComponent<PlayerInputCtrl>().thrustAvailable = Registry.tournament.challenge.thrustAvailable;

        //---------------------------
        // :::COLORE PLAYER :::
        //---------------------------
        Color usrColor = ( Color )typeof( Registry ).GetField( "color0" + ( playerIndex + 1 ) ).GetValue( null );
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
            GameObject oofCannon = Instantiate( ( GameObject )Resources.Load( "Cannon/" + Registry.tournament.challenge.cannonType.ToString(), typeof( GameObject ) ) );
            oofCannon.transform.position = oof.FindTaggedChild( "CannonPlace").transform.position;
            oofCannon.transform.parent = oof.transform;
            oofCannon.layer = oof.layer;
            oofCannon.GetComponent<CannonCtrl>().playerInputCtrl = oof.GetComponent<PlayerInputCtrl>();
            if( oofCannon.GetComponent<SpecialBase>() != null ) oofCannon.GetComponent<SpecialBase>().playerInputCtrl = oof.GetComponent<PlayerInputCtrl>();
        }

        //-------------------------
        // :::: ADD SHIELD  ::::
        //-------------------------
        GameObject oofShield = Instantiate( ( GameObject )Resources.Load( "Shields/ShieldFX", typeof( GameObject ) ) );
        oofShield.transform.position = oof.FindTaggedChild( "Shield" ).transform.position;
        oofShield.transform.parent = oof.FindTaggedChild( "Shield" ).transform;
        oofShield.layer = oof.layer;
        oof.GetComponent<PlayerInputCtrl>().shieldFX = oofShield;

        //--------------------------------
        // :::: ADD MOTORI + TURBO  ::::
        //--------------------------------
        GameObject[] foo = oof.FindTaggedChilds( "Thrust" );
        foreach ( GameObject bar in foo )
        {
            string engineFX;
            string turboFX;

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

            GameObject oofTurbine = Instantiate( ( GameObject )Resources.Load( "FX/" + engineFX, typeof( GameObject ) ) );
            oofTurbine.transform.position = bar.transform.position;
            oofTurbine.transform.parent = bar.transform;
            oofTurbine.layer = oof.layer;

            GameObject oofTurbo = Instantiate( ( GameObject )Resources.Load( "FX/" + turboFX, typeof( GameObject ) ) );
            oofTurbo.transform.position = bar.transform.position;
            oofTurbo.transform.parent = bar.transform;
            oofTurbo.layer = oof.layer;
         }

        //Eseguo l'init del player
        Registry.gameSetup.inGamePlayers.Add( oof.GetComponent<PlayerInputCtrl>() );
        oof.GetComponent<PlayerInputCtrl>().Init();
    }

    void ShipLeaveFX()
    {
        GameObject fooShipGO = GameObject.Find( "PlayerShip0" + ( playerIndex + 1 ) );
        Destroy( fooShipGO.GetComponent<PlayerInputCtrl>().playerStat.gameObject );
        GameObject fooSpawnPoint = GameObject.Find("SpawnPoint_Player" + ( playerIndex + 1 ) );
        fooSpawnPoint.SetActive( false );
        fooSpawnPoint.transform.position = fooShipGO.transform.position;

        fooShipGO.SetActive( false );
        fooSpawnPoint.SetActive( true );
        iTween.MoveTo( fooSpawnPoint, iTween.Hash( "time", 0.3f, "y", fooSpawnPoint.transform.position.y + 15f, "EaseType", iTween.EaseType.easeInExpo ) );

        SoundUtils.PlaySound("motori/takeoffReverse2", true );
        Invoke( "ShipLeaveFXFinish", 2 );
    }

    void ShipLeaveFXFinish()
    {
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.ShipLeaved.ToString() );
    }

    void ShipsArrivalFX()
    {
        GameObject fooShipGO = GameObject.Find( "PlayerShip0" + ( playerIndex + 1 ) );
        GameObject fooSpawnPoint = GameObject.Find( "SpawnPoint_Player" + ( playerIndex + 1 ) );

        fooShipGO.SetActive( false );

        iTween.MoveFrom( fooSpawnPoint, iTween.Hash( "time", 0.3f, "y", fooSpawnPoint.transform.position.y - 15f, "EaseType", iTween.EaseType.easeInExpo, "onstarttarget", gameObject, "onstart", "PlayerShipArrivedChallenge", "oncompletetarget", gameObject, "oncomplete", "ActivatePlayerShipChallenge", "oncompleteparams", fooShipGO ) );
    }

    void PlayerShipArrivedChallenge()
    {
        SoundUtils.PlaySound( "motori/takeoffReverse2", true );
    }

    void ActivatePlayerShipChallenge( object playerGo )
    {
        (( GameObject )playerGo ).SetActive( true );
        ( ( GameObject )playerGo ).GetComponent<PlayerInputCtrl>().playerStat.HideLockPosition();
        NotificationCenter.DefaultCenter.PostNotification( this, ChallengeEventTypeEnum.PlayerShipPlaced.ToString() );

    }
}
