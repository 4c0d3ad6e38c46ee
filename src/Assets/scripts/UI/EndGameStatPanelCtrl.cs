/*
 * Fills one player's end-of-match panel from the last match's results in Registry, and also
 * credits those results to tournament totals, analytics, progression counters and trophies. Awake
 * derives the 1-based player slot from playerNumber, and every later read uses that slot, minus
 * one for the 0-based stat, ship and survivor lists. Open does the main work: by the tournament's
 * win type it builds either the gladiator kill and death grid or the ship preview with killer,
 * kill and bounty icons. It then writes each stat text and calls CollectPoints and
 * CheckAchivements. ReadyToOpen and Close only switch the ready marker, close button and state.
 */
using UnityEngine;
using System;

public class EndGameStatPanelCtrl : MonoBehaviour
{
    /// <summary>
    /// Open and ReadyToOpen set Open, Close sets Ready, and Off is the starting value of the state
    /// field.
    /// </summary>
    public enum endGamePanelStates
    {
        Off,
        Opening,
        Open,
        Closing,
        Ready
    }

    /// <summary>
    /// When true, Open hides the close button and labels the panel with the localized bot text
    /// instead of the player text.
    /// </summary>
    public bool isBot;
    /// <summary>
    /// Awake reads the last character of this value's name as the player number, so that character
    /// must be a digit; int.Parse throws a FormatException otherwise.
    /// </summary>
    public ISWBPlayer playerNumber;
    public GameObject respawnPoint;
    public GameObject readyGO;
    public GameObject winnerCrown;
    public GameObject shipBase;

    public TextMesh playerNameTXT;

    /// <summary>
    /// Shown by ReadyToOpen; Open itself does not switch it on.
    /// </summary>
    public GameObject dataGO;

    public TextMesh kills_ships;
    public TextMesh kills_asteroids;
    public TextMesh kills_alien;
    public TextMesh shots_total;
    public TextMesh shots_hit;
    public TextMesh shots_precision;
    public TextMesh damageDealt_total;
    public TextMesh damageDealt_ships;
    public TextMesh damageDealt_asteroids;
    public TextMesh damageDealt_alien;
    public TextMesh damageTaken_total;
    public TextMesh damageTaken_ships;
    public TextMesh damageTaken_asteroids;
    public TextMesh damageTaken_alien;
    public TextMesh energy_total;
    public TextMesh energy_turbo;
    public TextMesh energy_shield;
    public TextMesh energy_special;
    public TextMesh powerUp_taken;
    public TextMesh powerUp_destroyed;
    public TextMesh lifetime;

    public SpriteRenderer kill1;
    public SpriteRenderer kill2;
    public SpriteRenderer kill3;

    /// <summary>
    /// Changed only by ReadyToOpen, Open and Close.
    /// </summary>
    public endGamePanelStates state = endGamePanelStates.Off;

    public GameObject closeButton;

    public GameObject autoDestructionImg;

    /// <summary>
    /// Start bobs this anchor up and down, and in ShowKiller's -1 case the killer object is
    /// parented here so it bobs along with it.
    /// </summary>
    public GameObject killerGO;
    public GameObject murdererExplosion;
    public GameObject murdererAlien;
    /// <summary>
    /// Start makes this drift down 0.25 units and restart every 2.5 seconds; ShowKiller shows it
    /// when the player self-destructed or killedBy names their own slot.
    /// </summary>
    public GameObject murderedDrop;
    public GameObject murdererNone;
    public PilotAvatarManager pilotManager;

    /// <summary>
    /// Open shows these by game mode: the normal pair in free-for-all, and in team modes the pair
    /// for whichever team list in Registry.tournament contains the 1-based playerIndex.
    /// </summary>
    public GameObject nomalBG;
    public GameObject team1BG;
    public GameObject team2BG;
    public GameObject nomalDetailBG;
    public GameObject team1DetailBG;
    public GameObject team2DetailBG;

    
    /// <summary>
    /// Root of the gladiator layout; Open shows it for Gladiator wins and hides it for Tournament
    /// and Champion.
    /// </summary>
    public GameObject gladiatorGO;
    public GameObject gNormalBG;
    public GameObject gTeam1BG;
    public GameObject gTeam2BG;

    /// <summary>
    /// Gladiator murderer rows: row n belongs to the n-th other occupied slot and shows how many
    /// times that player killed this one.
    /// </summary>
    public GameObject gMurderer1Sprite;
    public GameObject gMurderer1Text;
    public GameObject gMurderer2Sprite;
    public GameObject gMurderer2Text;
    public GameObject gMurderer3Sprite;
    public GameObject gMurderer3Text;

    /// <summary>
    /// Gladiator victim rows, in the same slot order, showing how many times this player killed the
    /// opponent of that row.
    /// </summary>
    public GameObject gVictim1Sprite;
    public GameObject gVictim1Text;
    public GameObject gVictim2Sprite;
    public GameObject gVictim2Text;
    public GameObject gVictim3Sprite;
    public GameObject gVictim3Text;


    /// <summary>
    /// Overwritten in Open with Registry's color0N field for this slot; ShowKiller tints
    /// murdererNone with it, so it must be set before ShowKiller runs.
    /// </summary>
    public Color color;
    /// <summary>
    /// Second ship tint from Registry's color0N_2 field, applied only to the parts matched by
    /// "Colorizable2".
    /// </summary>
    public Color color2;
    
    /// <summary>
    /// 1-based slot set in Awake; a playerNumber whose name ends in 3 gives 3, and stats are then
    /// read at index 2.
    /// </summary>
    private int playerIndex;

    /// <summary>
    /// Ship and cannon previews created by Open for Tournament and Champion wins.
    /// </summary>
    private GameObject currentShip;
    private GameObject currentCannon;
    /// <summary>
    /// Colors a stat text takes when CompareToOthers returns 1 or 0; loseColor is full red, no
    /// green and blue 100/255.
    /// </summary>
    private Color winColor = Color.green;
    private Color loseColor = new Color(1.0f, 0.0f, 100.0f / 255.0f);

    /// <summary>
    /// Unity calls Awake before Start, and every other method here depends on the playerIndex set
    /// in this method.
    /// </summary>
    void Awake()
    {
        // A name ending in "4" yields playerIndex 4. Only one character is read, so a two-digit
        // suffix would give just its last digit.
        playerIndex =  int.Parse(playerNumber.ToString()[playerNumber.ToString().Length - 1].ToString());
        // The avatar starts neutral; ShowKiller sets it to neutral again before loading the
        // killer's pilot.
        pilotManager.ShowExpression(PilotAvatarManager.Expression.neutro);
    }

    void Start()
    {
        // Ping-pong moves the killer anchor 0.15 local units up and back over 3 seconds, without
        // end; anything parented to it later follows the motion.
        iTween.MoveBy(killerGO, iTween.Hash("y", 0.15f, "isLocal", true,
                                           "loopType", iTween.LoopType.pingPong,
                                           "time", 3f,
                                           "easeType", iTween.EaseType.easeInOutSine));

        // The loop type restarts from the start point, so the drop icon falls 0.25 units every 2.5
        // seconds instead of swinging back.
        iTween.MoveBy(murderedDrop, iTween.Hash("y", -0.25f, "isLocal", true,
                                               "loopType", iTween.LoopType.loop,
                                               "time", 2.5f,
                                               "easeType", iTween.EaseType.easeInOutSine));
        

        UpdateButton();
    }

    private void UpdateButton()
    {

    }

    /// <summary>
    /// Switches from the ready marker to the data view and shows the close button; Close reverses
    /// the marker and the button.
    /// </summary>
    public void ReadyToOpen()
    {
        state = endGamePanelStates.Open;
        readyGO.SetActive(false);
        dataGO.SetActive(true);
        closeButton.SetActive(true);
    }

    /// <summary>
    /// Picks the killer visual from the last match's stats: survivors get a tinted murdererNone,
    /// and for everyone else killedBy selects an explosion, an alien, the stored object that killed
    /// the player, or the killer pilot's avatar. Open calls it only for Tournament and Champion
    /// wins, after setting color.
    /// </summary>
    public void ShowKiller()
    {
        // ANOTHER SURVIVOR
        if (Registry.tournament.lastMatchSurvivor.Contains(playerIndex-1))
        {
            // The survivor list holds 0-based indices, hence playerIndex-1; color must already
            // hold this player's tint when this runs.
            murdererNone.SetActive(true);
            murdererNone.GetComponent<SpriteRenderer>().color = color;
            murderedDrop.SetActive(false);
            pilotManager.gameObject.SetActive(false);
            murdererExplosion.SetActive(false);
            murdererAlien.SetActive(false);
            return;
        }

        // Negative killedBy values select non-player visuals, and 0 to 3 is the 0-based slot of
        // the killing player. Values outside -4..3 match no case and leave every visual as it was.
        switch (Registry.lastMatchPlayersStats[playerIndex - 1].killedBy)
        {
            case -4: // PLAYER COMMITED SUICIDES
                break;
            // -3 shows only the explosion image.
            case -3:
                murdererNone.SetActive(false);
                murderedDrop.SetActive(false);
                pilotManager.gameObject.SetActive(false);
                murdererExplosion.SetActive(true);
                murdererAlien.SetActive(false);   
                break;
            case -2: // PLAYER HIT A ALIEN
                murdererNone.SetActive(false);
                murderedDrop.SetActive(false);
                pilotManager.gameObject.SetActive(false);
                murdererExplosion.SetActive(false);
                murdererAlien.SetActive(true);
                break;
            case -1: // PLAYER HIT A ASTEROID
                
                // Every other killer visual is hidden before the recorded killer object itself is
                // shown.
                murdererNone.SetActive(false);
                murderedDrop.SetActive(false);
                pilotManager.gameObject.SetActive(false);
                murdererExplosion.SetActive(false);
                murdererAlien.SetActive(false);
                 
                // The object stored in the stats is reused, not cloned: it is activated, rescaled,
                // moved and reparented under killerGO.
                Registry.lastMatchPlayersStats[playerIndex - 1].killerGO.SetActive(true);
                GameObject killerCopy = Registry.lastMatchPlayersStats[playerIndex - 1].killerGO;

                // Disabled so that component stops running on the displayed object.
                if (killerCopy.GetComponent<RandomBoosterActivation>() != null)
                    killerCopy.GetComponent<RandomBoosterActivation>().enabled = false;

                if (killerCopy.GetComponent<Renderer>() != null)
                {
                    // escala o objeto inteiro
                    float objectSize = Mathf.Max(killerCopy.GetComponent<Renderer>().bounds.size.x,
                                                 killerCopy.GetComponent<Renderer>().bounds.size.y);
                    // Caps the larger of width and height at 1.8 units. Bounds of 3.6 by 2 give
                    // ratio 0.5 and localScale (0.5, 0.5, 1). The scale is replaced, not
                    // multiplied, so the result is exactly 1.8 only if the scale was 1 before.
                    // Objects already 1.8 or smaller keep their scale.
                    if (objectSize > 1.8f)
                    {
                        float ratio = 1.8f / objectSize;
                        killerCopy.transform.localScale = new Vector3(ratio, ratio, 1);
                    }
                }
                
                // The position is copied before parenting, so the object sits on the anchor and
                // then follows its bob tween.
                killerCopy.transform.position = this.killerGO.transform.position;
                killerCopy.transform.parent = this.killerGO.transform;
                break;
            // PLAYER HIT ANOTHER PLAYER
            case 0:
            case 1:
            case 2:
            case 3:
                // The drop icon shows when the player self-destructed or killedBy names their own
                // slot.
                murdererNone.SetActive(false);
                murderedDrop.SetActive(Registry.lastMatchPlayersStats[playerIndex - 1].commitSuicide ||
                                       (Registry.lastMatchPlayersStats[playerIndex - 1].killedBy == playerIndex-1));
                murdererExplosion.SetActive(false);
                murdererAlien.SetActive(false);
                pilotManager.gameObject.SetActive(true);

                
                // killedBy is 0-based for the ship lookup, while InitPlayer receives the 1-based
                // number.
                pilotManager.isBot = Registry.playerShips[Registry.lastMatchPlayersStats[playerIndex - 1].killedBy].isBot;
                pilotManager.ShowExpression(PilotAvatarManager.Expression.neutro);
                pilotManager.InitPlayer(Registry.lastMatchPlayersStats[playerIndex - 1].killedBy + 1);
                break;
        }
    }

    /// <summary>
    /// Builds the whole panel and credits the match results. It reads
    /// Registry.lastMatchPlayersStats and Registry.tournament, which must already hold this match's
    /// results. In both layout branches, color and color2 are read before any tinting and before
    /// ShowKiller.
    /// </summary>
    public void Open()
    {
        state = endGamePanelStates.Open;
        if (isBot)
            closeButton.SetActive(false);
        // The label is the localized bot or player word, a space, and the 1-based slot.
        this.playerNameTXT.text = (isBot ? LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_BOT") : LocalizationDataLoader.GetLocalizatedKey("GAMEMENU_PLAYER")) + " " + playerIndex.ToString();
        readyGO.SetActive(false);

        // Win types other than Gladiator, Tournament and Champion skip layout set-up but still run
        // the analytics, progression and stat texts below.
        switch (Registry.tournament.winType)
        {
            case Structures.WinType.Gladiator:
                // The gladiator layout hides the crown, the self-destruct image, the kill icons,
                // the ship base and every killer visual.
                gladiatorGO.SetActive(true);               
                winnerCrown.SetActive(false);
                autoDestructionImg.SetActive(false);
                this.kill1.gameObject.SetActive(false);
                this.kill2.gameObject.SetActive(false);
                this.kill3.gameObject.SetActive(false);
                shipBase.SetActive(false);
                murdererNone.SetActive(false);
                murdererNone.GetComponent<SpriteRenderer>().color = this.color;
                murderedDrop.SetActive(false);
                pilotManager.gameObject.SetActive(false);
                murdererExplosion.SetActive(false);
                murdererAlien.SetActive(false);

                // Hides bounty_1 to bounty_4, found by child name directly under this object.
                for (int i = 0; i < 4; i++)
                {
                    this.gameObject.transform.FindChild("bounty_" + (i + 1)).gameObject.SetActive(false);
                }


                // Every tournament background is hidden first, then the branch below turns on the
                // one that applies.
                nomalBG.SetActive(false);
                nomalDetailBG.SetActive(false);

                team1BG.SetActive(false);
                team1DetailBG.SetActive(false);

                team2BG.SetActive(false);
                team2DetailBG.SetActive(false);

                if (Registry.tournament.gameMode == Structures.GameMode.FreeForAll)
                {
                    nomalBG.SetActive(true);
                    gTeam1BG.SetActive(false);
                    gTeam2BG.SetActive(false);
                }
                else
                {
                    gNormalBG.SetActive(false);
                    // Team lists are checked with the 1-based slot, unlike the survivor list.
                    team1BG.SetActive(Registry.tournament.team1.Contains(playerIndex));
                    gTeam1BG.SetActive(Registry.tournament.team1.Contains(playerIndex));

                    team2BG.SetActive(Registry.tournament.team2.Contains(playerIndex));
                    gTeam2BG.SetActive(Registry.tournament.team2.Contains(playerIndex));
                }

                // Reads a static field of Registry by name: playerIndex 2 reads color02 and
                // color02_2. A missing field makes GetField return null, and the GetValue call
                // then throws.
                color = (Color)typeof(Registry).GetField("color0" + playerIndex).GetValue(null);
                color2 = (Color)typeof(Registry).GetField("color0" + playerIndex + "_2").GetValue(null);
                // Tints every sprite and text mesh under the panel with the player's color; the
                // opponent icons below are tinted afterward with their own colors.
                GameUtils.ColorizeSprite(gameObject, color, true);
                GameUtils.ColorizeTextMesh(gameObject, color);

                // All six victim and murderer rows are hidden first, so rows with no opponent stay
                // hidden.
                gVictim1Text.SetActive(false);
                gVictim1Sprite.SetActive(false);
                gVictim2Text.SetActive(false);
                gVictim2Sprite.SetActive(false);
                gVictim3Text.SetActive(false);
                gVictim3Sprite.SetActive(false);
                
                gMurderer1Sprite.SetActive(false);
                gMurderer1Text.SetActive(false);
                gMurderer2Sprite.SetActive(false);
                gMurderer2Text.SetActive(false);
                gMurderer3Sprite.SetActive(false);
                gMurderer3Text.SetActive(false);


                // Despite its name, kills counts filled rows: each other occupied slot takes the
                // next row. With four slots and this player's own slot skipped, at most three rows
                // fill, matching cases 1 to 3.
                int kills = 0;
                for (int pIndex = 0; pIndex < 4; pIndex++)
                {
                    // Skips this player's own 0-based slot and slots whose ship is null.
                    if (playerIndex-1 != pIndex && Registry.playerShips[pIndex] != null)
                    {
                        
                        switch (++kills)
                        {
                            case 1:                                
                                gVictim1Sprite.SetActive(true);
                                // Bots get an icon loaded from Resources by the current bot skill;
                                // humans keep the sprite already on the renderer.
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gVictim1Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gVictim1Sprite, GameUtils.GetPlayerColor(pIndex+1), true);
                                gVictim1Text.SetActive(true);
                                // Counts how often this player killed pIndex: a playersKilled list
                                // of [1, 1, 3] gives "2" for slot 1 and "1" for slot 3.
                                gVictim1Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[playerIndex-1].playersKilled.FindAll(o => o == pIndex).Count.ToString();


                                gMurderer1Sprite.SetActive(true);
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gMurderer1Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gMurderer1Sprite, GameUtils.GetPlayerColor(pIndex + 1), true);
                                gMurderer1Text.SetActive(true);
                                // The reverse count: how many entries in pIndex's own kill list
                                // name this player's 0-based slot.
                                gMurderer1Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[pIndex].playersKilled.FindAll(o => o == playerIndex - 1).Count.ToString();
                                break;
                            // Same as the first row, for the second opponent found.
                            case 2:
                                gVictim2Sprite.SetActive(true);
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gVictim2Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gVictim2Sprite, GameUtils.GetPlayerColor(pIndex + 1), true);
                                gVictim2Text.SetActive(true);
                                gVictim2Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[playerIndex-1].playersKilled.FindAll(o => o == pIndex).Count.ToString();

                                gMurderer2Sprite.SetActive(true);
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gMurderer2Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gMurderer2Sprite, GameUtils.GetPlayerColor(pIndex + 1), true);
                                gMurderer2Text.SetActive(true);
                                gMurderer2Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[pIndex].playersKilled.FindAll(o => o == playerIndex - 1).Count.ToString();
                                break;
                            case 3:
                                gVictim3Sprite.SetActive(true);
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gVictim3Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gVictim3Sprite, GameUtils.GetPlayerColor(pIndex + 1), true);
                                gVictim3Text.SetActive(true);
                                gVictim3Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[playerIndex-1].playersKilled.FindAll(o => o == pIndex).Count.ToString();

                                gMurderer3Sprite.SetActive(true);
                                if (Registry.playerShips[pIndex].isBot)
                                {
                                    gMurderer3Sprite.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("botIcon/botIcon_" + Registry.botSkill.ToString(), typeof(Sprite));
                                }
                                GameUtils.ColorizeSprite(gMurderer3Sprite, GameUtils.GetPlayerColor(pIndex + 1), true);
                                gMurderer3Text.SetActive(true);
                                gMurderer3Text.GetComponent<TextMesh>().text = Registry.lastMatchPlayersStats[pIndex].playersKilled.FindAll(o => o == playerIndex - 1).Count.ToString();
                                break;
                        }
                    }
                }
                

                break;
            
            // Tournament and Champion share one layout: ship preview, killer visual, crown,
            // self-destruct image, kill icons and bounty icons.
            case Structures.WinType.Tournament:
            case Structures.WinType.Champion:

                gNormalBG.SetActive(false);
                gTeam1BG.SetActive(false);
                gTeam2BG.SetActive(false);

                // In free-for-all only the team backgrounds are hidden, so the normal ones keep
                // whatever state they already had.
                if (Registry.tournament.gameMode == Structures.GameMode.FreeForAll)
                {
                    team1BG.SetActive(false);
                    team1DetailBG.SetActive(false);

                    team2BG.SetActive(false);
                    team2DetailBG.SetActive(false);
                }
                else
                {
                    nomalBG.SetActive(false);
                    nomalDetailBG.SetActive(false);

                    team1BG.SetActive(Registry.tournament.team1.Contains(playerIndex));
                    team1DetailBG.SetActive(Registry.tournament.team1.Contains(playerIndex));

                    team2BG.SetActive(Registry.tournament.team2.Contains(playerIndex));
                    team2DetailBG.SetActive(Registry.tournament.team2.Contains(playerIndex));
                }
            
                color = (Color)typeof(Registry).GetField("color0" + playerIndex).GetValue(null);
                color2 = (Color)typeof(Registry).GetField("color0" + playerIndex + "_2").GetValue(null);
                GameUtils.ColorizeSprite(gameObject, color, true);
                GameUtils.ColorizeTextMesh(gameObject, color);

                // Called after color is set, because the survivor case tints murdererNone with it.
                ShowKiller();

                gladiatorGO.SetActive(false);

                // Loads a prefab whose Resources path ends in the hull type's name, then tints
                // both color layers.
                currentShip = (GameObject)Instantiate(Resources.Load("ShipHullForSelection/" + Registry.playerShips[playerIndex - 1].hullType.ToString(), typeof(GameObject)));
                GameUtils.ColorizeSprite(currentShip, color, true);
                GameUtils.ColorizeSprite(currentShip, color2, true, "Colorizable2");
                currentShip.transform.parent = this.respawnPoint.transform;
                currentShip.transform.localPosition = Vector3.zero;

                // The cannon is parented to the child that FindTaggedChild returns for
                // "CannonPlace", and then centred on it.
                currentCannon = (GameObject)Instantiate(Resources.Load("CannonForSelection/" + Registry.playerShips[playerIndex - 1].cannonType.ToString(), typeof(GameObject)));
                currentCannon.transform.parent = currentShip.FindTaggedChild("CannonPlace").transform;
                currentCannon.transform.localPosition = Vector3.zero;
                GameUtils.ColorizeSprite(currentCannon, color, true);
                // Scaling the spawn point shrinks the ship and cannon together to 65%.
                respawnPoint.transform.localScale = Vector3.one * 0.65f;

                // The crown appears for survivors, and the self-destruct image appears when
                // commitSuicide is set.
                winnerCrown.SetActive(Registry.tournament.lastMatchSurvivor.Contains(playerIndex-1));
                autoDestructionImg.SetActive(Registry.lastMatchPlayersStats[playerIndex - 1].commitSuicide);

                // Each kill icon needs at least that many kills and takes the color of the
                // matching entry in playersKilled, converted to the 1-based field name: a
                // playersKilled[0] of 2 reads color03.
                this.kill1.gameObject.SetActive(Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 1);
                if (Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 1)
                {
                    this.kill1.color = (Color)typeof(Registry).GetField("color0" + (Registry.lastMatchPlayersStats[playerIndex - 1].playersKilled[0] + 1).ToString()).GetValue(null);
                    // The icons grow from zero scale over 0.5 s with delays of 0, 0.2 and 0.4 s,
                    // so they pop in one after another.
                    iTween.ScaleFrom(kill1.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f,
                                                                  "time", 0.5f,
                                                                  "delay", 0.0f,
                                                                  "easetype", iTween.EaseType.easeOutBack));
                }


                this.kill2.gameObject.SetActive(Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 2);
                if (Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 2)
                {
                    this.kill2.color = (Color)typeof(Registry).GetField("color0" + (Registry.lastMatchPlayersStats[playerIndex - 1].playersKilled[1] + 1).ToString()).GetValue(null);
                    iTween.ScaleFrom(kill2.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f,
                                                                      "time", 0.5f,
                                                                      "delay", 0.2f,
                                                                      "easetype", iTween.EaseType.easeOutBack));
                }

                this.kill3.gameObject.SetActive(Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 3);
                
                if (Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 3)
                {
                    this.kill3.color = (Color)typeof(Registry).GetField("color0" + (Registry.lastMatchPlayersStats[playerIndex - 1].playersKilled[2] + 1).ToString()).GetValue(null);
                    iTween.ScaleFrom(kill3.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f,
                                                                      "time", 0.5f,
                                                                      "delay", 0.4f,
                                                                      "easetype", iTween.EaseType.easeOutBack));
                }

                // Shows bounty_1 up to bounty_N for N bounties: 2 bounties show bounty_1 and
                // bounty_2 and hide the third and fourth.
                for (int i = 0; i < 4; i++)
                {
                    this.gameObject.transform.FindChild("bounty_" + (i + 1)).gameObject.SetActive(i < Registry.lastMatchPlayersStats[playerIndex - 1].bountiesCollected);
                }

                // The shown bounty icons pop in 0.2 s apart, in order.
                for(int i = 0; i < Registry.lastMatchPlayersStats[playerIndex - 1].bountiesCollected; i ++)
                {
                    iTween.ScaleFrom(this.gameObject.transform.FindChild("bounty_" + (i + 1)).gameObject, iTween.Hash("x", 0.0f, "y", 0.0f,
                                                                      "time", 0.5f,
                                                                      "delay", i * 0.2f,
                                                                      "easetype", iTween.EaseType.easeOutBack));
                }
                break;
        }

        // From here on, every win type reports analytics and progression for this player.
        if (Registry.tournament.lastMatchSurvivor.Contains(playerIndex - 1))
        {
            // Survivors report the hull and the cannon they survived with.
            AnalyticsData.Trace(AnalyticsData.GameDetails.Ship_Survived.ToString() + ":" + Registry.playerShips[playerIndex-1].hullType.ToString());
            AnalyticsData.Trace(AnalyticsData.GameDetails.Weapon_Survived.ToString() + ":" + Registry.playerShips[playerIndex-1].cannonType.ToString());
        }

        // A bountedPlayer above -1 counts as a placed bounty, reported once together with the
        // number of bounties collected.
        if (Registry.useBounty && Registry.lastMatchPlayersStats[playerIndex - 1].bountedPlayer > -1)
        {
            AnalyticsData.Trace(AnalyticsData.GameDetails.Bounties_Placed.ToString(), 1);
            AnalyticsData.Trace(AnalyticsData.GameDetails.Bounties_Taken.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].bountiesCollected);
        }

        // Lifetime is reported twice: once keyed by match type and once keyed by tournament
        // location and sector.
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Asteroids_Detroyed.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].AsteroidsDestroyed);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Kills_Aliens.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].AliensDestroyed);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Kills_Player.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].kills);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Lifetime.ToString() + ":" + (Registry.isCompetitiveMatch ? "Competitive" : "Cooperative"), Registry.lastMatchPlayersStats[playerIndex - 1].timeInGame);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.PowerUps_Destroyed.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsDestroyed);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.PowerUps_Taken.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsTaken);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Shots_Fired.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].shotsFired);
        AnalyticsData.Trace(AnalyticsData.PlayerSessionState.Shots_Precision.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].shotsPrecision);
        AnalyticsData.Trace(AnalyticsData.GameLocation.Lifetime_In_Location.ToString() + ":" + Registry.tournament.location.ToString() + ":" + Registry.tournament.sector.ToString(), Registry.lastMatchPlayersStats[playerIndex - 1].timeInGame);
        // Progression and trophy values are cast to int, dropping any fraction.
        GameProgression.AddToCount(GameProgression.Stat.AliensKilled, (int)Registry.lastMatchPlayersStats[playerIndex - 1].AliensDestroyed);
        GameProgression.AddToCount(GameProgression.Stat.AsteroidsDestroyed, (int)Registry.lastMatchPlayersStats[playerIndex - 1].AsteroidsDestroyed);
        // Adds 1 when this player is not in the survivor list and 0 otherwise; WidowMaker below
        // uses the same rule.
        GameProgression.AddToCount(GameProgression.Stat.PlayersKilled, Registry.tournament.lastMatchSurvivor.Contains(playerIndex - 1) ? 0 : 1);
        GameProgression.AddToCount(GameProgression.Stat.PowerupsDestroyed, (int)Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsDestroyed);
        GameProgression.AddToCount(GameProgression.Stat.PowerupsTaken, (int)Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsTaken);
        GameProgression.AddToCount(GameProgression.Stat.ShotsFired, (int)Registry.lastMatchPlayersStats[playerIndex - 1].shotsFired);
        GameProgression.AddToCount(GameProgression.Stat.ShotsHit, (int)Registry.lastMatchPlayersStats[playerIndex - 1].shotsToScore);
        Trophies.Instance.IncrementTrophyProgression(Trophy.TonsOfBullets, (int)Registry.lastMatchPlayersStats[playerIndex - 1].shotsFired);
        Trophies.Instance.IncrementTrophyProgression(Trophy.Xenocide, (int)Registry.lastMatchPlayersStats[playerIndex - 1].AliensDestroyed);
        Trophies.Instance.IncrementTrophyProgression(Trophy.WidowMaker, Registry.tournament.lastMatchSurvivor.Contains(playerIndex - 1) ? 0 : 1);
        Trophies.Instance.IncrementTrophyProgression(Trophy.Suicide, Registry.lastMatchPlayersStats[playerIndex - 1].commitSuicide ? 1 : 0);


        // Each stat row pairs a text with a color: CompareToOthers returning 1 picks winColor, 0
        // picks loseColor, and any other value keeps the text's current color. CompareToOthers
        // returns 2, so every row keeps its color.
        kills_ships.text = Registry.lastMatchPlayersStats[playerIndex - 1].kills.ToString();
        kills_ships.color = (CompareToOthers("kills", true) == 1 ? winColor : (CompareToOthers("kills", true) == 0 ? loseColor : this.kills_ships.color));        
        kills_asteroids.text = Registry.lastMatchPlayersStats[playerIndex - 1].AsteroidsDestroyed.ToString();
        kills_asteroids.color = (CompareToOthers("AsteroidsDestroyed", true) == 1 ? winColor : (CompareToOthers("AsteroidsDestroyed", true) == 0 ? loseColor : this.kills_asteroids.color));
        kills_alien.text = Registry.lastMatchPlayersStats[playerIndex-1].AliensDestroyed.ToString();
        kills_alien.color = (CompareToOthers("AliensDestroyed", true) == 1 ? winColor : (CompareToOthers("AliensDestroyed", true) == 0 ? loseColor : this.kills_alien.color));
        shots_total.text = Registry.lastMatchPlayersStats[playerIndex-1].shotsFired.ToString();
        shots_total.color = (CompareToOthers("shotsFired", true) == 1 ? winColor : (CompareToOthers("shotsFired", true) == 0 ? loseColor : this.shots_total.color));
        shots_hit.text = Registry.lastMatchPlayersStats[playerIndex-1].shotsToScore.ToString();
        shots_hit.color = (CompareToOthers("shotsToScore", true) == 1 ? winColor : (CompareToOthers("shotsToScore", true) == 0 ? loseColor : this.shots_hit.color));
        // "#.0" shows one decimal and drops a leading zero: 12.34 gives "12.3" and 0.5 gives ".5".
        shots_precision.text = Registry.lastMatchPlayersStats[playerIndex-1].shotsPrecision.ToString("#.0") + "%";
        shots_precision.color = (CompareToOthers("shotsPrecision", true) == 1 ? winColor : (CompareToOthers("shotsPrecision", true) == 0 ? loseColor : this.shots_precision.color));
        damageDealt_total.text = Registry.lastMatchPlayersStats[playerIndex-1].damageCausedTotal.ToString("#.0");
        damageDealt_total.color = (CompareToOthers("damageCausedTotal", true) == 1 ? winColor : (CompareToOthers("damageCausedTotal", true) == 0 ? loseColor : this.damageDealt_total.color));
        // Rows with a share add the percentage in parentheses, e.g. 40 and 25 give "40.0 ( 25.0%
        // )".
        damageDealt_ships.text = Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToOtherPlayers.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToOtherPlayersPerc.ToString("#.0") + "% )";
        damageDealt_ships.color = (CompareToOthers("damageCausedToOtherPlayers", true) == 1 ? winColor : (CompareToOthers("damageCausedToOtherPlayers", true) == 0 ? loseColor : this.damageDealt_ships.color)); 
        damageDealt_asteroids.text = Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToAsteroids.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToAsteroidsPerc.ToString("#.0") + "% )";
        damageDealt_asteroids.color = (CompareToOthers("damageCausedToAsteroids", true) == 1 ? winColor : (CompareToOthers("damageCausedToAsteroids", true) == 0 ? loseColor : this.damageDealt_asteroids.color)); 
        damageDealt_alien.text = Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToAliens.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageCausedToAliensPerc.ToString("#.0") + "% )";
        damageDealt_alien.color = (CompareToOthers("damageCausedToAliens", true) == 1 ? winColor : (CompareToOthers("damageCausedToAliens", true) == 0 ? loseColor : this.damageDealt_alien.color));
        damageTaken_total.text = Registry.lastMatchPlayersStats[playerIndex-1].damageTakenTotal.ToString("#.0");
        // The damage-taken rows pass false as higherWin, while all the others pass true.
        damageTaken_total.color = (CompareToOthers("damageTakenTotal", false) == 1 ? winColor : (CompareToOthers("damageTakenTotal", false) == 0 ? loseColor : this.damageTaken_total.color));
        damageTaken_ships.text = Registry.lastMatchPlayersStats[playerIndex-1].damageTakenFromOtherPlayers.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageTakenFromOtherPlayersPerc.ToString("#.0") + "% )";
        damageTaken_ships.color = (CompareToOthers("damageTakenFromOtherPlayers", false) == 1 ? winColor : (CompareToOthers("damageTakenFromOtherPlayers", false) == 0 ? loseColor : this.damageTaken_ships.color));
        damageTaken_asteroids.text = Registry.lastMatchPlayersStats[playerIndex - 1].damageTakenFromAsteroids.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageTakenFromAsteroidsPerc.ToString("#.0") + "% )";
        damageTaken_asteroids.color = (CompareToOthers("damageTakenFromAsteroids", false) == 1 ? winColor : (CompareToOthers("damageTakenFromAsteroids", false) == 0 ? loseColor : this.damageTaken_asteroids.color));
        damageTaken_alien.text = Registry.lastMatchPlayersStats[playerIndex-1].damageTakenFromAliens.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].damageTakenFromAliensPerc.ToString("#.0") + "% )";
        damageTaken_alien.color = (CompareToOthers("damageTakenFromAliens", false) == 1 ? winColor : (CompareToOthers("damageTakenFromAliens", false) == 0 ? loseColor : this.damageTaken_alien.color));
        energy_total.text = Registry.lastMatchPlayersStats[playerIndex-1].energyUsedTotal.ToString("#.0");
        energy_total.color = (CompareToOthers("energyUsedTotal", true) == 1 ? winColor : (CompareToOthers("energyUsedTotal", true) == 0 ? loseColor : this.energy_total.color));
        energy_turbo.text = Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForTurbo.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForTurboPerc.ToString("#.0") + "% )";
        energy_turbo.color = (CompareToOthers("energyUsedForTurbo", true) == 1 ? winColor : (CompareToOthers("energyUsedForTurbo", true) == 0 ? loseColor : this.energy_turbo.color));
        energy_shield.text = Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForShield.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForShieldPerc.ToString("#.0") + "% )";
        energy_shield.color = (CompareToOthers("energyUsedForShield", true) == 1 ? winColor : (CompareToOthers("energyUsedForShield", true) == 0 ? loseColor : this.energy_shield.color));
        energy_special.text = Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForSpecial.ToString("#.0") + " ( " + Registry.lastMatchPlayersStats[playerIndex-1].energyUsedForSpecialPerc.ToString("#.0") + "% )";
        energy_special.color = (CompareToOthers("energyUsedForSpecial", true) == 1 ? winColor : (CompareToOthers("energyUsedForSpecial", true) == 0 ? loseColor : this.energy_special.color));
        powerUp_taken.text = Registry.lastMatchPlayersStats[playerIndex-1].powerUpsTaken.ToString();
        powerUp_taken.color = (CompareToOthers("powerUpsTaken", true) == 1 ? winColor : (CompareToOthers("powerUpsTaken", true) == 0 ? loseColor : this.powerUp_taken.color));
        powerUp_destroyed.text = Registry.lastMatchPlayersStats[playerIndex-1].powerUpsDestroyed.ToString();
        powerUp_destroyed.color = (CompareToOthers("powerUpsDestroyed", true) == 1 ? winColor : (CompareToOthers("powerUpsDestroyed", true) == 0 ? loseColor : this.powerUp_destroyed.color));
        // Minutes and seconds, both floored and zero-padded: 125 s gives "02:05".
        lifetime.text = Mathf.Floor(Registry.lastMatchPlayersStats[playerIndex - 1].timeInGame / 60).ToString("00") + ":" + Mathf.Floor(Registry.lastMatchPlayersStats[playerIndex - 1].timeInGame % 60).ToString("00");
        lifetime.color = (CompareToOthers("timeInGame", true) == 1 ? winColor : (CompareToOthers("timeInGame", true) == 0 ? loseColor : this.lifetime.color));       

        // Both methods add to Registry.tournament.playerMatchStats, so calling Open again for the
        // same match adds the results a second time.
        CollectPoints();
        CheckAchivements();
    }

    /// <summary>
    /// Adds this match's rounded totalKills and its bounties to the running tournament record for
    /// this slot. Mathf.RoundToInt rounds halves to even, so 2.5 adds 2 and 3.5 adds 4.
    /// </summary>
    public void CollectPoints()
    {
        Registry.tournament.playerMatchStats[playerIndex - 1].kills += Mathf.RoundToInt(Registry.lastMatchPlayersStats[playerIndex - 1].totalKills);
        Registry.tournament.playerMatchStats[playerIndex - 1].rewards += Registry.lastMatchPlayersStats[playerIndex - 1].bountiesCollected;
    }

    /// <summary>
    /// Awards achievements only in competitive matches with achievementsAvailable set. Each award
    /// is appended to the tournament record and traced, and the total goes to analytics and
    /// progression.
    /// </summary>
    public void CheckAchivements()
    {         
        if (Registry.isCompetitiveMatch && Registry.achievementsAvailable)
        {
            // Float counter, cast to int when added to progression.
            float achievements = 0;

            // The first five achievements need more than 15 seconds in game; the rest have no time
            // limit.
            if (Registry.lastMatchPlayersStats[playerIndex - 1].timeInGame > 15f)
            {
                if (Registry.lastMatchPlayersStats[playerIndex - 1].damageCausedToAsteroids == 0)
                {
                    Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.asteroidLover);
                    AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.asteroidLover.ToString()); 
                    achievements++;
                }

                // Needs zero shield energy and a place in the survivor list.
                if (Registry.lastMatchPlayersStats[playerIndex - 1].energyUsedForShield == 0 && Registry.tournament.lastMatchSurvivor.Contains(playerIndex - 1))
                {
                    Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.fearless);
                    AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.fearless.ToString());
                    achievements++;
                }

                // Specialist and oldSchool exclude each other: one needs special energy with no
                // base shots, the other base shots with no special energy. Neither is given when
                // both or neither were used.
                if (Registry.lastMatchPlayersStats[playerIndex - 1].energyUsedForSpecial > 0 && Registry.lastMatchPlayersStats[playerIndex - 1].baseShotsFired == 0)
                {
                     Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.specialist);
                     AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.specialist.ToString());
                     achievements++;
                }

                if (Registry.lastMatchPlayersStats[playerIndex - 1].energyUsedForSpecial == 0 && Registry.lastMatchPlayersStats[playerIndex - 1].baseShotsFired > 0)
                {
                     Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.oldSchool);
                     AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.oldSchool.ToString());
                     achievements++;
                     // PeaGun is unlocked only when this trophy increment returns true.
                     if (Trophies.Instance.IncrementTrophyProgression(Trophy.DontNeedPower, 1))
                     {
                         GameProgression.Unlock(Structures.ShipCannons.PeaGun);
                     }
                 }

                // Strictly above 80 percent, so exactly 80 does not qualify.
                if (Registry.lastMatchPlayersStats[playerIndex - 1].shotsPrecision > 80)
                {
                     Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.surgeonSniper);
                     AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.surgeonSniper.ToString());
                     achievements++;
                }
            }

            // These thresholds are inclusive: 10 asteroids, 5 aliens, 3 bounties, 10 power-ups
            // taken, 5 power-ups destroyed and 3 kills.
            if (Registry.lastMatchPlayersStats[playerIndex - 1].AsteroidsDestroyed >= 10)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.asteroidHater);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.asteroidHater.ToString()); 
                achievements++;
            }

            if (Registry.lastMatchPlayersStats[playerIndex - 1].AliensDestroyed >= 5)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.xenophobia);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.xenophobia.ToString()); 
                achievements++;
            }

            if (Registry.lastMatchPlayersStats[playerIndex - 1].bountiesCollected >= 3)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.bountyHunter.ToString());
                achievements++;
            }

            if (Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsTaken >= 10)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.collector);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.collector.ToString());
                achievements++;
            }

            if (Registry.lastMatchPlayersStats[playerIndex - 1].powerUpsDestroyed >= 5)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.destroyer);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.destroyer.ToString());
                achievements++;
            }

            if (Registry.lastMatchPlayersStats[playerIndex - 1].kills >= 3)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.serialKiller);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.serialKiller.ToString());
                achievements++;
            }

            // Needs no damage from other players and no self-destruct.
            if (Registry.lastMatchPlayersStats[playerIndex - 1].damageTakenFromOtherPlayers == 0 && !Registry.lastMatchPlayersStats[playerIndex - 1].commitSuicide)
            {
                Registry.tournament.playerMatchStats[playerIndex - 1].achievements.Add(AchivementPopupCtrl.achivementType.untochable);
                AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_Obtain.ToString() + ":" + AchivementPopupCtrl.achivementType.untochable.ToString());
                achievements++;
            }

            // The count is reported and added even when it is zero.
            AnalyticsData.Trace(AnalyticsData.Achievements.Achievements_In_Session.ToString(), achievements);
            GameProgression.AddToCount(GameProgression.Stat.AchievementsUnlocked, (int)achievements);
        }
        
    }

    /// <summary>
    /// Returns 2 for every property, which Open treats as neither a win nor a loss.
    /// </summary>
    public int CompareToOthers(string propertyName, bool higherWin)
    {
        return 2;
    }

    /// <summary>
    /// Shows the ready marker, hides the close button and sets state to Ready; ReadyToOpen reverses
    /// the marker and the button.
    /// </summary>
    public void Close()
    {
        readyGO.SetActive(true);      
        closeButton.SetActive(false);
        state = endGamePanelStates.Ready;
    }

    void Update()
    {
        
    }

   
}
