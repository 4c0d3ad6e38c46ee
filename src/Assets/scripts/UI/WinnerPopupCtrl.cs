/*
 * Plays the end-of-round popup in three forms: a challenge or tutorial result, a team win, or a
 * single player's win. Each entry point chooses which children are active, colors the sprites
 * tagged Colorizable, plays a sound, and starts the same tween chain. The background fades in and
 * playerPlace slides in from x=-11. After a 0.8 s delay, winsPlace moves to x=3 and calls
 * OnCompleteOpen by name. That method shows the badge, shows the rays only when isPositive, and
 * schedules Close, which shrinks the popup to zero.
 */
using UnityEngine;


public class WinnerPopupCtrl : MonoBehaviour {
		
		public GameObject[] playerSprites;
		public GameObject playerPlace;
		public GameObject winsPlace;
		public GameObject backGO;
		public GameObject badgeGO;
		public GameObject raysGO;

		public GameObject team1GO;
		public GameObject team2GO;

		public GameObject team1Wins;
		public GameObject team2Wins;

		public GameObject failedGO;
		public GameObject successedGO;
		public GameObject challengeGO;
		public GameObject tutorialGO;
			
		private Color color;

		/// <summary>
		/// Written by each entry point and read later in OnCompleteOpen; only a failed challenge
		/// result sets it to false.
		/// </summary>
		private bool isPositive = true;

		void Start(){
		}		

		public void ShowChallengeResult(bool isTutorial, bool isCompleted) {

 				HideAll();

				// Applies one color for a completed challenge and another for a failed one to the
				// children tagged Colorizable.
				GameUtils.ColorizeSprite(this.gameObject, isCompleted ? new Color(0f, 1f, 0.78039217f, 1f) : new Color(0.68235296f, 0.26666668f, 1f, 1f), true, "Colorizable");

				failedGO.SetActive(!isCompleted);
				successedGO.SetActive(isCompleted);

				challengeGO.SetActive(!isTutorial);
				tutorialGO.SetActive(isTutorial);

				// PlayAnimation also re-enables this object's renderer, which HideAll has just
				// turned off.
				PlayAnimation(isCompleted);
		}

		private void PlayAnimation(bool positive = true) {

				isPositive = positive;

				GetComponent<Renderer>().enabled = true;
				// Fades backGO in from alpha 0 over 0.3 s.
				iTween.FadeFrom(backGO, 0, 0.3f);
				iTween.MoveFrom(playerPlace, iTween.Hash("time", 0.8f, "x", -11f, "easetype", iTween.EaseType.easeOutBack));
				// The 0.8 s delay matches playerPlace's 0.8 s slide, so winsPlace moves only after
				// it. The callback is bound by the string "OnCompleteOpen", so renaming that
				// method breaks the chain.
				iTween.MoveTo(winsPlace, iTween.Hash("time", 0.8f, "x", 3f, "easetype", iTween.EaseType.easeOutBack, "delay", 0.8f, "oncompletetarget", gameObject, "oncomplete", "OnCompleteOpen"));
				SoundUtils.PlaySoundWithEmphasis(positive ? "gui/winner" : "gui/missionFailed3" );	
		}

		private void HideAll() {
            
                // Every referenced object must be assigned in the inspector, or these calls throw;
                // an empty playerSprites array is fine.
                for(int f=0; f<playerSprites.Length; f++) {
                        playerSprites[f].SetActive(false);
                }

				GetComponent<Renderer>().enabled = false;

				team1GO.SetActive(false);
				team2GO.SetActive(false);

				team1Wins.SetActive(false);
				team2Wins.SetActive(false);

				failedGO.SetActive(false);
				successedGO.SetActive(false);
				challengeGO.SetActive(false);
				tutorialGO.SetActive(false);

				winsPlace.GetComponent<Renderer>().enabled = false;
				badgeGO.SetActive(false);
				raysGO.SetActive(false);
		}

        private void ShowAll() {

                for(int f=0; f<playerSprites.Length; f++) {
                        playerSprites[f].SetActive(true);
                }

				GetComponent<Renderer>().enabled = true;

				team1GO.SetActive(true);
				team2GO.SetActive(true);
				team1Wins.SetActive(true);
				team2Wins.SetActive(true);

				failedGO.SetActive(true);
				successedGO.SetActive(true);
				challengeGO.SetActive(true);
				tutorialGO.SetActive(true);

                winsPlace.GetComponent<Renderer>().enabled = true;
				badgeGO.SetActive(true);
				raysGO.SetActive(true);
        }

		public void ShowTeam(Structures.TeamEnum teamID) {

				// ShowAll makes everything visible first, and the lines below then turn off what a
				// team win does not use.
				ShowAll();
				isPositive = true;

                for(int f=0; f<playerSprites.Length; f++) {
                        playerSprites[f].SetActive(false);
                }

				failedGO.SetActive(false);
				successedGO.SetActive(false);
				challengeGO.SetActive(false);
				tutorialGO.SetActive(false);
			
				// Orange takes colorTeam1 and any other team takes colorTeam2. The team objects
				// below, however, need an exact Orange or Blue match to show.
				color = (teamID == Structures.TeamEnum.Orange) ? Registry.colorTeam1 : Registry.colorTeam2;
				GameUtils.ColorizeSprite(this.gameObject, color, true, "Colorizable");

				team1GO.SetActive((teamID == Structures.TeamEnum.Orange) ? true : false);
				team2GO.SetActive((teamID == Structures.TeamEnum.Blue) ? true : false);

				team1Wins.SetActive((teamID == Structures.TeamEnum.Orange) ? true : false);
				team2Wins.SetActive((teamID == Structures.TeamEnum.Blue) ? true : false);

                winsPlace.GetComponent<Renderer>().enabled = false;

				SoundUtils.PlayVoice((teamID == Structures.TeamEnum.Orange) ? "UltraNovaWin" : "HiddenCometWin" );
 				badgeGO.SetActive(false);
				raysGO.SetActive(false);

				iTween.FadeFrom(backGO, 0, 0.3f);
				iTween.MoveFrom(playerPlace, iTween.Hash("time", 0.8f, "x", -11f, "easetype", iTween.EaseType.easeOutBack));
				iTween.MoveTo(winsPlace, iTween.Hash("time", 0.8f, "x", 3f, "easetype", iTween.EaseType.easeOutBack, "delay", 0.8f, "oncompletetarget", gameObject, "oncomplete", "OnCompleteOpen"));
				SoundUtils.PlaySoundWithEmphasis("gui/winnerFinal");	
		}

		public void Show(int playerIndex) {
				isPositive = true;

                team1GO.SetActive(false);
                team2GO.SetActive(false);
				team1Wins.SetActive(false);
				team2Wins.SetActive(false);

				failedGO.SetActive(false);
				successedGO.SetActive(false);
				challengeGO.SetActive(false);
				tutorialGO.SetActive(false);

                winsPlace.GetComponent<Renderer>().enabled = true;

				// Voice clip names are built from the index, so player 2 plays "P2_Wins".
				SoundUtils.PlayVoice("P"+playerIndex+"_Wins");
			
                // Reads the static Registry field named "color0" plus the index, so player 2 reads
                // color02. An index with no matching field makes GetField return null, and
                // GetValue then throws.
                color = (Color)typeof(Registry).GetField("color0"+playerIndex).GetValue(null);

                foreach(GameObject g in gameObject.FindTaggedChilds("Colorizable")) {
                        if(g.GetComponent<SpriteRenderer>() != null) {
                                g.GetComponent<SpriteRenderer>().color = color;
                        }
                }
                // playerSprites is zero-based while playerIndex starts at 1, so player 1 activates
                // playerSprites[0]. Every sprite is recolored, even the ones that end up hidden.
                for(int f=0; f<playerSprites.Length; f++) {
                        GameObject g = playerSprites[f];

                        if(g.GetComponent<SpriteRenderer>() != null) {
                                g.GetComponent<SpriteRenderer>().color = color;
                        }

                        g.SetActive(f == (playerIndex-1) ? true:false);
                }

 				badgeGO.SetActive(false);
				raysGO.SetActive(false);

				iTween.FadeFrom(backGO, 0, 0.3f);
				iTween.MoveFrom(playerPlace, iTween.Hash("time", 0.8f, "x", -11f, "easetype", iTween.EaseType.easeOutBack));
				iTween.MoveTo(winsPlace, iTween.Hash("time", 0.8f, "x", 3f, "easetype", iTween.EaseType.easeOutBack, "delay", 0.8f, "oncompletetarget", gameObject, "oncomplete", "OnCompleteOpen"));
				SoundUtils.PlaySoundWithEmphasis("gui/winnerFinal");	
       }

		public void OnCompleteOpen() {

				badgeGO.SetActive(true);
				// The badge always appears, while the rays appear only for positive outcomes.
				raysGO.SetActive(isPositive);

				iTween.PunchScale(this.gameObject, (Vector2.one*0.5f), 0.5f);
				iTween.PunchScale(raysGO, (Vector2.one*0.5f), 0.5f);

				// Invoke finds Close by name and waits 5 s of scaled game time before the popup
				// shrinks.
				this.Invoke("Close", 5);
		}

		public void Close() {
				// Shrinks x and y to 0 over 1 s with easeInBack. It leaves the object active at
				// zero scale.
				iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 1f, "easetype", iTween.EaseType.easeInBack));
		}

		void Update () {	
		}
}
