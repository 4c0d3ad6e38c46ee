/*
 * Drives a TextMesh from a float value in one of four modes, updated every frame in Update. inGame
 * and countDown count down to zero. clock counts up. counter only shows the value, which is
 * changed from outside through Set, Add and Sub. Every mode except inGame posts a CounterReach
 * notification with a Value entry when the value crosses a whole second, reaches zero or, for
 * counter, changes. lastValue holds the previous frame's value and is what these checks compare
 * against.
 */
using UnityEngine;
using System.Collections;


public class TimerTool : MonoBehaviour {
		
		public enum Mode{countDown, clock, counter, inGame};

		private TextMesh textMesh;
		private float currentValue;
		/// <summary>
		/// Set at the end of every Update, so it always holds the value from the previous frame.
		/// </summary>
		private float lastValue;

		public Mode mode;
		/// <summary>
		/// Ignored by counter mode; the other modes only advance time while this is true.
		/// </summary>
		public bool isPlaying;

		public float value {
			get{return currentValue;}
		}
		
		// Use this for initialization
		void Awake () {
				isPlaying = false;
				GetElements();
				textMesh.text = string.Empty;
		}
	
		void Start () {
		}
		
		public void Play() {
				isPlaying = true;
		}

		public void Stop() {
				isPlaying = false;
		}

		public void Set(float val) {
				currentValue = val;
		}

		public void Add(float val) {
				currentValue += val;
		}
		
		public void Sub(float val) {
				currentValue -= val;
		}

		// *** *** ***		Private		*** *** ***

		private void GetElements(){
				// Requires a child named "textMesh" carrying a TextMesh.
				textMesh = transform.FindChild("textMesh").GetComponent<TextMesh>();
		}

		void Update(){
				
			switch(mode) {

				// Timer game (decrescente con attivazioni particolari)
				case Mode.inGame:

					if(Registry.gameSetup.isGameStarted && !Registry.gameSetup.gameOver && isPlaying && currentValue > 0) {

						currentValue -= Time.deltaTime;
						if(currentValue < 0) currentValue = 0;

						// Fires once per whole-second crossing. Example: going from 10.01 to 9.97
						// changes the floor from 10 to 9, and Round(9.97)=10 passes the ≤10 check,
						// so the warning effects start on that crossing. The earlier drop from
						// 11.02 to 10.98 rounds to 11 and stays silent.
						if(Mathf.Floor(currentValue) != Mathf.Floor(lastValue) || currentValue == 0) {

							// Secondi finali campagna e uovo
							if(Mathf.Round(currentValue) <= 10) {
								iTween.PunchScale(textMesh.gameObject, (Vector2.one*1f), 0.3f);
								iTween.ColorTo(textMesh.gameObject, Color.red, 0.3f);
								SoundUtils.PlaySound("gui/beep3", true);
							}

							if(Mathf.Round(currentValue) == 0) {
									textMesh.text = "00:00";
							}else{
									textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");
							}
						}
					}

					// Rewritten every frame, even while paused, as seconds then hundredths.
					// Example: 12.345 shows "12:34", and 125.5 shows "125:50", because "00" only
					// sets a minimum width.
					textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");					
					break;

				// Timer cronometro
				case Mode.counter:

					// Posts once, on the first frame after Set, Add or Sub changes the value.
					// "{0:000}" pads and rounds, so 7 shows "007" and 7.6 shows "008".
					if(currentValue != lastValue) {
						Hashtable timerParams = new Hashtable();

	            		timerParams["Value"] = currentValue;

						Registry.challengeSetup.Log("CounterReach event dispatched : from: "+this.name+"  with Value : "+currentValue);
	            		textMesh.text = string.Format("{0:000}", currentValue);
	            		NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.CounterReach.ToString(), timerParams);				
					}

					textMesh.text = string.Format("{0:000}", currentValue);
					break;

				// Timer decrementale
				case Mode.countDown:

					// Once the value reaches 0, this guard stops further updates, so the zero
					// notification is posted exactly once.
					if(isPlaying && currentValue > 0) {

						currentValue -= Time.deltaTime;
						if(currentValue < 0) currentValue = 0;

						if(Mathf.Floor(currentValue) != Mathf.Floor(lastValue) || currentValue == 0) {

							Hashtable timerParams = new Hashtable();
	                		// Posts the rounded value. Example: crossing from 3.02 to 2.97 posts
	                		// 3, not 2.
	                		timerParams["Value"] = Mathf.Round(currentValue);

							Registry.challengeSetup.Log("CounterReach event dispatched : from: "+this.name+"  with Value : "+timerParams["Value"]);

							if(Mathf.Round(currentValue) == 0) {
									textMesh.text = "00:00";
							}else{
									textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");
							}

					        NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.CounterReach.ToString(), timerParams);
						}
					}

					textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");					
					break;

				// Timer progressivo
				case Mode.clock:

					if(isPlaying) {
						
						currentValue += Time.deltaTime;

						// No zero check here; clock only posts on whole-second crossings, with the
						// floored value.
						if(Mathf.Floor(currentValue) != Mathf.Floor(lastValue)) {

							Hashtable timerParams = new Hashtable();
	                		timerParams["Value"] = Mathf.Floor(currentValue);

							Registry.challengeSetup.Log("CounterReach event dispatched : from: "+this.name+"  with Value : "+timerParams["Value"]);

							textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");
	            			NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.CounterReach.ToString(), timerParams);
						}
					}

					textMesh.text = Mathf.Floor(currentValue).ToString("00")+":"+Mathf.Floor((currentValue-Mathf.Floor(currentValue))*100).ToString("00");					
					break;
			}

			lastValue = currentValue;
		}
}
