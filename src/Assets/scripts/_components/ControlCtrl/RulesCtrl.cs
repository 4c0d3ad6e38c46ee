/*
 * Shows a random tip sprite, then leaves for the match scene when the timer runs out or when any
 * of the first four players presses Start or Confirm. The target scene depends on the tournament's
 * win type. On the first match it also reports how many of the four ship slots are filled.
 */
using UnityEngine;
using System;

public class RulesCtrl : MonoBehaviour
{

	public SpriteRenderer tipGO;
	public Sprite[] tips;
	public float timeToLeave = 5f;

	void Awake()
	{
		// Integer Random.Range excludes the upper bound, so any index from 0 to tips.Length - 1
		// can be picked.
		tipGO.sprite = tips[UnityEngine.Random.Range(0, tips.Length)];
	}

	void Start()
	{
		if (Registry.tournament.currentMatch == 1)
		{
			// Counts non-null entries, so with ships in slots 0 and 2 the value sent is 2.
			float playerQuantity = 0;
			for (int i =  0; i < 4; i++)
			{
				if (Registry.playerShips[i] != null)
				{
					playerQuantity++;
				}
			}
			
			AnalyticsData.Trace(AnalyticsData.GameDetails.Players_Quantity.ToString(), playerQuantity); 
		}
	}
	
	void Update()
	{
		timeToLeave -= Time.deltaTime;
		
		if (timeToLeave < 0)
		{
			switch (Registry.tournament.winType)
			{
			case Structures.WinType.Tournament:
			case Structures.WinType.Champion:
			case Structures.WinType.Gladiator:
				GameUtils.ChangeScene("Game", true, true);
				// Disabling stops further Update calls, so the scene change is requested only
				// once.
				this.enabled = false;
				break;
			case Structures.WinType.Cooperative:
			case Structures.WinType.Single:
				GameUtils.ChangeScene("Game_Coop", true, true);
				this.enabled = false;
				break;
			}
			// Win types not listed change nothing here, but the return still skips the input check
			// for this frame.
			return;
		}

		// Reads only players 0 to 3, and the first press found wins.
		for (int p = 0; p < 4; p++)
		{
			Rewired.Player player =  Rewired.ReInput.players.GetPlayer(p);

			if (player.GetButtonDown(GamePadAction.Menu.Button.Start) || player.GetButtonDown(GamePadAction.Menu.Button.Confirm))
			{
				switch (Registry.tournament.winType)
				{
				case Structures.WinType.Tournament:
				case Structures.WinType.Champion:
				case Structures.WinType.Gladiator:
					GameUtils.ChangeScene("Game", true, true);
					this.enabled = false;
					break;
				case Structures.WinType.Cooperative:
				case Structures.WinType.Single:
					GameUtils.ChangeScene("Game_Coop", true, true);
					this.enabled = false;
					break;
				}
				return;
			}
		}
	}
}
