/*
 * Colours a pilot avatar for one player and shows only that player's eye. Start reads the number
 * as the third character of a parent panel's playerNumber text; only the score-panel case colours
 * at once, otherwise PilotAvatarManager calls InitPlayer.
 */
using UnityEngine;

public class PilotAvatarCtrl : MonoBehaviour {
	
	public GameObject[] eyes;
	private Color color;
	private int playerNum;
	
	// Use this for initialization
	void Start () {
		
		if (transform.parent.parent.GetComponent<GameScorePanelCtrl>() != null) {
			playerNum = int.Parse(transform.parent.parent.GetComponent<GameScorePanelCtrl>().playerNumber.ToString()[2].ToString());
			InitPlayer(playerNum);
		}
		else if (transform.parent.parent.parent != null && transform.parent.parent.parent.GetComponent<EndGameStatPanelCtrl>() != null) {
			playerNum = int.Parse(transform.parent.parent.parent.GetComponent<EndGameStatPanelCtrl>().playerNumber.ToString()[2].ToString());
		}
	}
	
	public void InitPlayer(int _playerNum) {
		
		playerNum = _playerNum;
		// Reflection reads static Registry fields by name: player 2 uses color02 and color02_2.
		color = (Color) typeof(Registry).GetField("color0" + playerNum).GetValue(null);
		GetComponent<SpriteRenderer>().color = (Color) typeof(Registry).GetField("color0" + playerNum + "_2").GetValue(null);
		GameUtils.ColorizeSprite(this.gameObject, color, true, "Colorizable");
		for (int i = 0; i < eyes.Length; i++) {
			eyes[i].SetActive(playerNum -1 == i);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
