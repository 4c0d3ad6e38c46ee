/*
 * Shows an in-game quit confirmation window that freezes the game, slides its panels in, and then
 * either closes again or quits the application. MenuInput, added in Awake, routes Start, Select,
 * Left, Right and Back presses to the handlers. Each handler checks the shared state field, so
 * input only does anything in the states that allow it. Open, Close and Quit are coroutines
 * started by name. They run their tweens on real time because Time.timeScale is 0 while the window
 * is up. They move state through Opening or Closing and back to Off, and they set
 * Registry.isPause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class QuitWinCtrl : MonoBehaviour {
		
		// Sequenza che va dall'apertura fino alla chiusura
		// Off - Opening - QuitConfirm - Closing - Off
		
		public enum QuitWinStates{Off, Opening, Open, QuitConfirm, Closing}
		/// <summary>
		/// The member names double as the suffixes of the mb_Yes and mb_No fields, which
		/// ChangeQuitConfirmFocus looks up by name, so renaming either side breaks the focus
		/// switch.
		/// </summary>
		public enum YesNoFocus {Yes,No};

		// Elementi di gioco
		private GameObject go_black;
		private GameObject go_pause_tab;
		private GameObject go_frame_dx;
		private GameObject go_frame_sx;
		private GameObject t_PAUSE;

		private GameObject go_SureGO;
		/// <summary>
		/// Although public, both buttons are overwritten in RegisterElements from the SureGO
		/// children, so values assigned in the inspector are replaced at Awake.
		/// </summary>
		public MenuButtonCtrl mb_Yes;
		public MenuButtonCtrl mb_No;

		private MenuInput menuInput;
		
		/// <summary>
		/// Opening and Closing accept no input at all; Left, Right, Select and Back act only in
		/// QuitConfirm.
		/// </summary>
		public QuitWinStates state;
		/// <summary>
		/// Starts at Yes, the enum default, while HideAll highlights No; Open's
		/// ChangeQuitConfirmFocus(No) brings the field and the highlight back in line.
		/// </summary>
		private YesNoFocus confirmFocus; 
		
		// var per salvare la posizione degli oggetti nello state "Open" 
		private float timeScaleBackup;
		/// <summary>
		/// Rest positions of the side frames, captured once before any tween moves them, so HideAll
		/// can put the frames back after they slide out.
		/// </summary>
		private Vector3 bp_go_frame_sx;
		private Vector3 bp_go_frame_dx;

		// Use this for initialization
		void Awake () {

                // RegisterElements must run before HideAll, which uses the found objects and the
                // saved frame positions.
                RegisterElements();
				HideAll();

				state = QuitWinStates.Off;

                // The handlers return a sound value to MenuInput, or null when the press is
                // ignored in the current state.
                menuInput = gameObject.AddComponent<MenuInput>();
								
                menuInput.OnInputStart            += OnInputStart;
                menuInput.OnInputSelect           += OnInputSelect;
                menuInput.OnInputLeft             += OnInputLeft;
                menuInput.OnInputRight            += OnInputRight;
                menuInput.OnInputBack             += OnInputBack;
		}
	
		void Start () {
		}		


		//	***		***		***		Utilit√†		***		***		***

		private void RegisterElements() {

				// Children are found by exact name; if one is missing, the .gameObject access
				// throws, so the prefab must keep this hierarchy.
				go_pause_tab = transform.FindChild("pause_tab").gameObject;
				go_black	 = transform.FindChild("black").gameObject;
								
				go_frame_dx = go_pause_tab.transform.FindChild("frame_dx").gameObject;
				go_frame_sx = go_pause_tab.transform.FindChild("frame_sx").gameObject;
				t_PAUSE     = go_pause_tab.transform.FindChild("EXIT").gameObject;

				go_SureGO   = go_pause_tab.transform.FindChild("SureGO").gameObject;
				mb_Yes	   = go_SureGO.transform.FindChild("Yes").GetComponent<MenuButtonCtrl>();
				mb_No	   = go_SureGO.transform.FindChild("No").GetComponent<MenuButtonCtrl>();

				bp_go_frame_sx = go_frame_sx.transform.localPosition;
				bp_go_frame_dx = go_frame_dx.transform.localPosition;
		}

		private void HideAll() {

				// Resets every child renderer to opaque white, undoing the alpha left behind by
				// the fade tweens.
				foreach(Renderer ren in GetComponentsInChildren<Renderer>()){
						ren.material.color = Color.white;
				}
				
				go_black.SetActive(false);
				go_pause_tab.SetActive(false);
				go_frame_dx.SetActive(false);
				go_frame_sx.SetActive(false);
				t_PAUSE.SetActive(false);
				// SureGO stays active so it appears together with pause_tab, whose deactivation
				// already hides it.
				go_SureGO.SetActive(true);	

				// Restores the layout that the slide-out tweens moved, so the next Open starts
				// from the rest positions.
				go_pause_tab.transform.localPosition = Vector3.zero;
				go_frame_sx.transform.localPosition  = bp_go_frame_sx;
				go_frame_dx.transform.localPosition  = bp_go_frame_dx;

				mb_No.Select();	
				mb_Yes.Deselect();						
		}

		//	***		***		***		Handler		***		***		***

		
		 private object OnInputLeft(ISWBPlayer player) {
                switch(state) {

                        case QuitWinStates.QuitConfirm :
                                ChangeQuitConfirmFocus(confirmFocus.Prev());
                                return MenuInput.Sound.Beep2;						
                }
                return null;
        }

         private object OnInputRight(ISWBPlayer player) {
                switch(state) {

                        case QuitWinStates.QuitConfirm :
                                ChangeQuitConfirmFocus(confirmFocus.Next());
                                return MenuInput.Sound.Beep2;						
                }
                return null;
        }

        private object OnInputBack(ISWBPlayer player) {

                switch(state) {
				
						case QuitWinStates.QuitConfirm:
                                // Coroutines are started by string name, so renaming Open, Close
                                // or Quit silently stops these calls from working.
                                StartCoroutine("Close");
                                return MenuInput.Sound.Beep2;
                }
                return null;
        }

        private object OnInputSelect(ISWBPlayer player) {

                switch(state) {
                		case QuitWinStates.QuitConfirm:
                                switch(confirmFocus) {
                                        case YesNoFocus.No :
                                                StartCoroutine("Close");
                                                return MenuInput.Sound.Beep2;
                                        case YesNoFocus.Yes :
                                                StartCoroutine("Quit");
                                                return MenuInput.Sound.Beep2;
                                }
                                break;
                }
                return null;
        }

        public object OnInputStart(ISWBPlayer player) {

                // Opening and Closing fall through to null, so a Start press during an animation
                // cannot launch a second coroutine on top of the running one.
                switch(state) {

                        case QuitWinStates.Off:                                
										StartCoroutine("Open");
                                break;

						case QuitWinStates.Open:
						case QuitWinStates.QuitConfirm:
                                StartCoroutine("Close");
                                break;
                }
                return null;
        }
		
		private void ChangeQuitConfirmFocus(YesNoFocus focus) {
				
                ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_"+confirmFocus)).Deselect();
                confirmFocus = focus;
                ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_"+confirmFocus)).Select();
        }

		private IEnumerator Open() {

						SoundUtils.PlaySound("gui/digitOpen", true);

                        state = QuitWinStates.Opening;

                        // Ferma il gioco
                        timeScaleBackup = Time.timeScale;
                        Time.timeScale = 0;

                        // Rendo visibili gli oggetti
                        go_pause_tab.SetActive(true);
                        go_black.SetActive(true);
                        go_frame_dx.SetActive(true);
                        go_frame_sx.SetActive(true);
                        t_PAUSE.SetActive(true);
						t_PAUSE.GetComponent<LocalizatedAsset>().UpdateLanguage();

                        // Every tween passes ignoretimescale because the game clock is now
                        // stopped. FadeFrom alpha 0 fades in from transparent, and MoveFrom y 3
                        // drops the tab from y=3 to its rest position.
                        iTween.FadeFrom(go_black, iTween.Hash("time", 0.5f, "alpha", 0f, "ignoretimescale", true));

                        iTween.FadeFrom(go_pause_tab, iTween.Hash("time", 0.5f, "alpha", 0f, "easetype", iTween.EaseType.easeInBounce, "ignoretimescale", true));
                        iTween.MoveFrom(go_pause_tab, iTween.Hash("time", 0.5f, "y", 3f, "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));

                        iTween.MoveFrom(go_frame_dx, iTween.Hash("time", 0.5f, "x", 3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));
                        iTween.MoveFrom(go_frame_sx, iTween.Hash("time", 0.5f, "x", -3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));

                        // A 0.6 s real-time wait, a little longer than the 0.5 s tweens, so they
                        // have finished before they are stopped.
                        yield return TimeManager.WaitForRealTimeSeconds(this, 0.6f);

                        // Stops the tweens on this object and its children, then snaps pause_tab
                        // to full alpha in case the bounce fade ended short of 1.
                        iTween.Stop(this.gameObject, true);

                        iTween.FadeTo(go_pause_tab, iTween.Hash("time", 0.01f, "alpha", 1f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));

						// Pause, focus and QuitConfirm are set only after the animation, so
						// confirm input is rejected while the window is still opening.
						Registry.isPause = true;						
						ChangeQuitConfirmFocus(YesNoFocus.No);
						state = QuitWinStates.QuitConfirm;

                        yield return null;
                }

                private IEnumerator Close() {
				
						SoundUtils.PlaySound("gui/digitClose", true);

                        state = QuitWinStates.Closing;
						
						// Mirrors Open in 0.25 s, sliding the parts back to the positions they
						// entered from and fading them out.
						iTween.FadeTo(go_black, iTween.Hash("time", 0.25f, "alpha", 0f, "ignoretimescale", true));

                        iTween.FadeTo(go_pause_tab, iTween.Hash("time", 0.25f, "alpha", 0f, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true));
                        iTween.MoveTo(go_pause_tab, iTween.Hash("time", 0.25f, "y", 3f, "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));

                        iTween.MoveTo(go_frame_dx, iTween.Hash("time", 0.25f, "x", 3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));
                        iTween.MoveTo(go_frame_sx, iTween.Hash("time", 0.25f, "x", -3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));

                        yield return TimeManager.WaitForRealTimeSeconds(this, 0.3f);

                        iTween.Stop(this.gameObject, true);

                        // Ripristino il gioco
                        Time.timeScale = timeScaleBackup;

                        HideAll();

						Registry.isPause = false;
                        state = QuitWinStates.Off;

						// The Director object is looked up by name on every close; it must exist
						// and carry a MenuDirector.
						GameObject.Find("Director").GetComponent<MenuDirector>().EnableInput();

                        yield return null;
                }

				private IEnumerator Quit() {

						SoundUtils.PlaySound("gui/digitClose", true);
                        // Sets the scale to 1 rather than to the saved value, unfreezing the game
                        // before quitting.
                        Time.timeScale = 1;

 						state = QuitWinStates.Closing;
                        iTween.FadeTo(go_pause_tab, iTween.Hash("time", 0.25f, "alpha", 0f, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true));
                        iTween.MoveTo(go_pause_tab, iTween.Hash("time", 0.25f, "y", 3f, "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));

                        iTween.MoveTo(go_frame_dx, iTween.Hash("time", 0.25f, "x", 3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));
                        iTween.MoveTo(go_frame_sx, iTween.Hash("time", 0.25f, "x", -3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));

                        yield return TimeManager.WaitForRealTimeSeconds(this, 0.3f);

                        iTween.Stop(this.gameObject, true);

                        state = QuitWinStates.Off;
                        GameUtils.ApplicationQuitSafe();

                        yield return null;
                }
}
