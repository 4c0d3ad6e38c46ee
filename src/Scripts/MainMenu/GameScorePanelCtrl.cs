/*
 * Runs one player's panel on the end-of-match score screen. Open starts a chain of Invoke calls,
 * two seconds apart, that reveals wins, kills, rewards and achievements in turn. Each step adds
 * its figure to targetScore and asks the GameScoreSceneCtrl on the main camera to update the
 * shared maximum. Update then eases a score bar and the pilot avatar toward targetScore / maxScore
 * every frame. Start must run before Open so that every element begins hidden; ShowWinner and
 * Close are called from outside the chain.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScorePanelCtrl : MonoBehaviour {

	public bool isBot = false;
	public ISWBPlayer playerNumber = ISWBPlayer.P01;
	/// <summary>
	/// Set by the steps below: Open, then AchievementsShowed when the reveal chain ends, then
	/// WinnerShowed, then Ready.
	/// </summary>
	public scoreGamePanelStates state = scoreGamePanelStates.Off;

	public enum scoreGamePanelStates {
		Off,
		Opening,
		Open,
		AchievementsShowed,
		WinnerShowed,
		Ready
	}

	public TextMesh playerNameTXT;
	public GameObject scoreBar;
	public GameObject pilotPlace;
	public GameObject winsIcon;
	public GameObject winsTitle;
	public GameObject winsValue;
	public GameObject killsIcon;
	public GameObject killsTitle;
	public GameObject killsValue;
	public GameObject rewardsIcon;
	public GameObject rewardsTitle;
	public GameObject rewardsValue;
	public GameObject achivIcon;
	public GameObject achivTitle;
	public GameObject achivValue;
	public GameObject totCircle;
	public GameObject totValue;
	public GameObject winnerBadge;
	public AchivementPopupCtrl achievementPopup;
	public PilotAvatarManager pilotManager;
	public GameObject closeButton;
	public GameObject readyGO;

	[Range(0, 1)]
	public float relativeScore = 0;
	/// <summary>
	/// The eased value that actually drives the bar, texture and pilot position.
	/// </summary>
	private float currentRelativeScore = 0;

	/// <summary>
	/// Divisor in Update; when both it and targetScore are zero the result is NaN, which Update
	/// resets.
	/// </summary>
	public float maxScore = 0;
	public float targetScore = 0;

	public Sprite lifeIconSprite;

	public Color color = Color.black;
	private int playerIndex;
	private Vector3 pilotStartPosition;
	/// <summary>
	/// Starts at zero and grows by one per achievement popup.
	/// </summary>
	private int currentAchievementsPoints;

	GameScoreSceneCtrl sceneCtrl;

	void Awake() {
		sceneCtrl = Camera.main.GetComponent<GameScoreSceneCtrl> ();
		// Takes only the last character of the enum name, so P01 gives '1' - '0' = 1. This 1-based
		// index is reduced by one wherever playerMatchStats is read.
		playerIndex = playerNumber.ToString () [playerNumber.ToString ().Length - 1] - '0';
		// Reads a static Registry field by reflection; player 1 reads "color01". A missing field
		// makes GetField return null and this line throws.
		color = (Color)typeof(Registry).GetField ("color0" + playerIndex).GetValue (null);
		// Captured once so that Update offsets from the original spot instead of building on its
		// own movement.
		pilotStartPosition = pilotPlace.transform.position;
		state = scoreGamePanelStates.Off;
	}

	// Use this for initialization
	void Start () {
		// Tints each child tagged Colorizable with the player colour, on its sprite, its text or
		// both.
		foreach (GameObject child in gameObject.FindTaggedChilds("Colorizable")) {
			if (child.GetComponent<SpriteRenderer> () != null)
				child.GetComponent<SpriteRenderer> ().color = color;
			if (child.GetComponent<TextMesh> () != null)
				child.GetComponent<TextMesh> ().color = color;
		}

		achievementPopup.gameObject.SetActive (false);

		winnerBadge.SetActive (false);
		winsIcon.SetActive (false);
		winsTitle.SetActive (false);
		winsValue.SetActive (false);
		killsIcon.SetActive (false);
		killsTitle.SetActive (false);
		killsValue.SetActive (false);
		rewardsIcon.SetActive (false);
		rewardsTitle.SetActive (false);
		rewardsValue.SetActive (false);
		achivIcon.SetActive (false);
		achivTitle.SetActive (false);
		achivValue.SetActive (false);
		totCircle.SetActive (false);
		totValue.SetActive (false);
		closeButton.SetActive (false);
		readyGO.SetActive (false);

		// The running total starts empty; each reveal step adds to it.
		targetScore = 0f;

		UpdateButton();
	}

	void UpdateButton() {

	}

	public void Open() {
		// Shows the localized bot or player label followed by the index, for example "<label> 1".
		playerNameTXT.text =  (isBot ? LocalizationDataLoader.GetLocalizatedKey ("GAMEMENU_BOT") : 
			LocalizationDataLoader.GetLocalizatedKey ("GAMEMENU_PLAYER")) + " " + playerIndex;
		pilotManager.isBot = isBot;
		pilotManager.ShowExpression(PilotAvatarManager.Expression.neutro);
		state = scoreGamePanelStates.Open;
		// Starts the reveal chain; each step schedules the next.
		Invoke("ShowWins", 2f);
	}

	public void ShowWins() {
		SoundUtils.PlaySound("gui/ting");
		winsIcon.SetActive (true);
		winsTitle.SetActive (true);
		winsValue.SetActive (true);
		// Wins and remaining lives are shown as one combined number.
		winsValue.SetShadowedText (""  + (Registry.tournament.playerMatchStats [playerIndex - 1].wins + Registry.tournament.playerMatchStats [playerIndex - 1].lifeLeft));
		// In Gladiator mode the row shows lives; the title key depends on whether matchs is zero.
		if (Registry.tournament.winType == Structures.WinType.Gladiator) {
			winsIcon.GetComponent<SpriteRenderer> ().sprite = lifeIconSprite;
			winsTitle.SetShadowedText (Registry.tournament.matchs == 0 ? LocalizationDataLoader.GetLocalizatedKey ("GAMEMENU_LIVESLEAD") : LocalizationDataLoader.GetLocalizatedKey ("GAMEMENU_LIVESLEFT"));
		}

		float tweenTime = .4f;
		// ScaleFrom grows each element from zero to its current scale with an overshoot. The value
		// element takes 0.3 s longer, so it settles after its icon and title.
		iTween.ScaleFrom (winsIcon, iTween.Hash (
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom (winsTitle, iTween.Hash (
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom (winsValue, iTween.Hash (
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));

		// Every change to targetScore is followed by UpdateCurrentMaxScore, so maxScore keeps up
		// with all panels.
		targetScore += Registry.tournament.playerMatchStats [playerIndex - 1].wins + Registry.tournament.playerMatchStats [playerIndex - 1].lifeLeft;
		sceneCtrl.UpdateCurrentMaxScore ();

		// The total first appears here; later steps only pulse it.
		totCircle.SetActive (true);
		totValue.SetActive (true);
		totValue.SetShadowedText(targetScore.ToString());
		iTween.ScaleFrom (totCircle, iTween.Hash (
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom (totValue, iTween.Hash (
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));

		Invoke("ShowKills", 2);
	}

	public void ShowKills() {
		SoundUtils.PlaySound("gui/ting");
		killsIcon.SetActive (true);
		killsTitle.SetActive (true);
		killsValue.SetActive (true);
		killsValue.SetShadowedText (""  + Registry.tournament.playerMatchStats[playerIndex - 1].kills);

		float tweenTime = .4f;
		iTween.ScaleFrom (killsIcon, iTween.Hash (
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom (killsTitle, iTween.Hash (
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom (killsValue, iTween.Hash (
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));

		targetScore += Registry.tournament.playerMatchStats [playerIndex - 1].kills;
		sceneCtrl.UpdateCurrentMaxScore ();

		totValue.SetShadowedText(targetScore.ToString());
		// PunchScale briefly pulses the total to signal the new sum.
		iTween.PunchScale(totCircle, (Vector2.one * 0.3f), tweenTime+.3f);
		iTween.PunchScale(totValue, (Vector2.one * 0.3f), tweenTime + .3f);

		// Gladiator mode stops after kills: EarlyFinish sets AchievementsShowed without showing
		// rewards or achievements.
		if (Registry.tournament.winType == Structures.WinType.Gladiator) {
			Invoke ("EarlyFinish", 2);
		} else {
			Invoke ("ShowRewards", 2);
		}
	}

	public void EarlyFinish() {
		state = scoreGamePanelStates.AchievementsShowed;
	}

	public void ShowRewards() {
		SoundUtils.PlaySound ("gui/cash2");
		rewardsIcon.SetActive (true);
		rewardsTitle.SetActive (true);
		rewardsValue.SetActive (true);
		// Rewards are shown as they are; a negative reward also lowers targetScore below.
		rewardsValue.SetShadowedText (((Registry.tournament.playerMatchStats [playerIndex - 1].rewards < 0) ? "" : "") + Registry.tournament.playerMatchStats[playerIndex - 1].rewards);

		float tweenTime = .4f;
		iTween.ScaleFrom(rewardsIcon, iTween.Hash(
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom(rewardsTitle, iTween.Hash(
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom(rewardsValue, iTween.Hash(
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));

		targetScore += Registry.tournament.playerMatchStats [playerIndex - 1].rewards;
		sceneCtrl.UpdateCurrentMaxScore ();

		totValue.SetShadowedText(targetScore.ToString());
		iTween.PunchScale(totCircle, (Vector2.one * 0.3f), tweenTime+.3f);
		iTween.PunchScale(totValue, (Vector2.one * 0.3f), tweenTime + .3f);

		Invoke("ShowAchievements", 2);	
	}

	public void ShowAchievements() {
		achivIcon.SetActive (true);
		achivTitle.SetActive (true);
		achivValue.SetActive (true);

		float tweenTime = .4f;

		// On this first call currentAchievementsPoints is zero, so the row starts at 0 and counts
		// up in ShowSingleAchievements.
		achivValue.SetShadowedText (""  + currentAchievementsPoints);

		iTween.ScaleFrom(achivIcon, iTween.Hash(
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom(achivTitle, iTween.Hash(
			"time", tweenTime,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		iTween.ScaleFrom(achivValue, iTween.Hash(
			"time", tweenTime + .3f,
			"x", 0f,
			"y", 0f,
			"easetype", iTween.EaseType.easeOutBack
		));
		// Adds zero on the first pass; achievement points arrive one at a time afterwards.
		targetScore += currentAchievementsPoints;
		sceneCtrl.UpdateCurrentMaxScore ();
		
		totValue.SetShadowedText(targetScore.ToString());
		iTween.PunchScale(totCircle, (Vector2.one * 0.3f), tweenTime+.3f);
		iTween.PunchScale(totValue, (Vector2.one * 0.3f), tweenTime + .3f);

		ShowSingleAchievements();
	}

	/// <summary>
	/// Reschedules itself every two seconds and takes achievements from the front of the shared
	/// list until it is empty. With three achievements there are three popups, +3 to the total, and
	/// AchievementsShowed is set on the fourth call. It removes items from the Registry list, so
	/// those entries are gone afterwards.
	/// </summary>
	public void ShowSingleAchievements ()  {
		if (Registry.tournament.playerMatchStats [playerIndex - 1].achievements.Count == 0) {
			state = scoreGamePanelStates.AchievementsShowed;
		} else {
			SoundUtils.PlaySound("gui/achievement");
			currentAchievementsPoints++;

			achievementPopup.gameObject.SetActive (true);
			achievementPopup.Popup (Registry.tournament.playerMatchStats [playerIndex - 1].achievements [0]);
			// Removal is what lets the list empty and the chain end.
			Registry.tournament.playerMatchStats [playerIndex - 1].achievements.RemoveAt (0);
			achivValue.SetShadowedText (""  + currentAchievementsPoints);
			
			targetScore ++;
			sceneCtrl.UpdateCurrentMaxScore();
			
			float tweenTime = .4f;
			totValue.SetShadowedText(targetScore.ToString());
			
			iTween.PunchScale(totCircle, (Vector2.one * 0.3f), tweenTime+.3f);
			iTween.PunchScale(totValue, (Vector2.one * 0.3f), tweenTime + .3f);

			Invoke ("ShowSingleAchievements", 2);	
		}
	}

	/// <summary>
	/// Sets the final expression and shows the close button; the winner badge follows four seconds
	/// later, and only for the win expression.
	/// </summary>
	public void ShowWinner(PilotAvatarManager.Expression expression) {
		state = scoreGamePanelStates.WinnerShowed;
		pilotManager.ShowExpression (expression);
		// A downward punch makes the avatar bounce.
		iTween.PunchScale(pilotManager.gameObject, (Vector2.up * -.5f), .5f);
		closeButton.SetActive (true);
		if(expression == PilotAvatarManager.Expression.win) {
			Invoke("WinnerStamp", 4);
		}
	}

	public void WinnerStamp() {
		winnerBadge.SetActive (true);
		SoundUtils.PlaySound("gui/position");
		iTween.PunchScale(winnerBadge, (Vector2.one * 0.5f), .4f);
	}

	/// <summary>
	/// Marks the panel Ready, swaps the close button for the ready indicator and grows that
	/// indicator horizontally from zero in local space.
	/// </summary>
	public void Close() {
		state = scoreGamePanelStates.Ready;

		closeButton.SetActive (false);
		readyGO.SetActive (true);
		SoundUtils.PlaySound ("gui/beep2");
		iTween.ScaleFrom(readyGO, iTween.Hash(
			"time", .2f,
			"x", 0f,
			"easetype", iTween.EaseType.easeOutBack,
			"islocal", true
		));
	}

	/// <summary>
	/// For example, targetScore 6 and maxScore 12 give 0.5. The line end then eases to y = 2.11 ×
	/// 0.5 = 1.055, the texture x scale to 0.5, and the pilot to 2.15 × 0.5 = 1.075 below its
	/// start. At full score the pilot sits at its start position.
	/// </summary>
	void Update() {
		relativeScore = targetScore / maxScore;
		// Negative totals are clamped to zero; values above 1 are not clamped here.
		if (relativeScore < 0)
			relativeScore = 0;
		currentRelativeScore = Mathf.Lerp (currentRelativeScore, relativeScore, GameUtils.LerpValueBySpeed (3.0f));
		if(float.IsNaN(currentRelativeScore))
			currentRelativeScore = 0f;
		Vector3 lineVtr = new Vector3(0, 1f * (2.11f * currentRelativeScore), 1);
		scoreBar.GetComponent<LineRenderer> ().SetPosition (1, lineVtr);
		scoreBar.GetComponent<Renderer> ().material.SetTextureScale ("_MainTex", new Vector2 (currentRelativeScore, 1));
		pilotPlace.transform.position = pilotStartPosition - (Vector3.up * (2.15f * (1f - currentRelativeScore)));
	}
}
