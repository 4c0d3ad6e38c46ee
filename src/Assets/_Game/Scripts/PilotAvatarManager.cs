/*
 * Shows one expression child and forwards a player number to the PilotAvatarCtrl components below
 * it.
 */
using UnityEngine;

public class PilotAvatarManager : MonoBehaviour {
	
	public bool isBot;
	// Use this for initialization
	void Start () {
	
	}
	
	public enum Expression {
		lose = 0,
		neutro = 1,
		sad = 2,
		win = 3,
	}

	public void ShowExpression(Expression expression) {
		for (int i = 0; i < transform.childCount; i++) {
			// Only the child named for the expression stays active, with _bot appended for bots:
			// win becomes win_bot.
			transform.GetChild(i).gameObject.SetActive(transform.GetChild(i).name == expression.ToString() + (isBot ? "_bot" : string.Empty));
		}
	}
	
	public void InitPlayer(int playerNum) {
		foreach(PilotAvatarCtrl ctrl in GetComponentsInChildren<PilotAvatarCtrl>()) {
			ctrl.InitPlayer(playerNum);
		}
	}
				
	// Update is called once per frame
	void Update () {
	
	}
}
