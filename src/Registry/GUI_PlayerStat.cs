using UnityEngine;

/// <summary>
/// The stats under a ship (the "UI/PlayerStat" prefab): it follows its target player and shows life and energy as bars
/// (children "Life" and "Energy", scaled in x), the Gladiator lives left and the bounties (TextMesh children "LifeLeft" and "Bounties")
/// and, while the ship arrives, the marker of its place (child "LockPosition").
/// </summary>
public class GUI_PlayerStat : MonoBehaviour
{
	public PlayerInputCtrl targetPlayer;
	public Vector3 offset = new Vector3(0, -1.0f, 0);

	private Transform lifeBar;
	private Transform energyBar;

	void Start()
	{
		lifeBar = transform.FindChild("Life");
		energyBar = transform.FindChild("Energy");
	}

	void LateUpdate()
	{
		if (targetPlayer == null)
		{
			return;
		}
		transform.position = targetPlayer.transform.position + offset;
		lifeBar.localScale = new Vector3(Mathf.Clamp01(targetPlayer.life / targetPlayer.maxLife), lifeBar.localScale.y, lifeBar.localScale.z);
		energyBar.localScale = new Vector3(Mathf.Clamp01(targetPlayer.energy / targetPlayer.maxEnergy), energyBar.localScale.y, energyBar.localScale.z);
	}

	public void ShowLifeLeft(int lifeLeft)
	{
		ShowText("LifeLeft", lifeLeft, true);
	}

	public void ShowBounties(int bounties)
	{
		ShowText("Bounties", bounties, bounties > 0);
	}

	public void LockPosition()
	{
		transform.FindChild("LockPosition").gameObject.SetActive(true);
	}

	public void HideLockPosition()
	{
		transform.FindChild("LockPosition").gameObject.SetActive(false);
	}

	void ShowText(string childName, int value, bool isShown)
	{
		GameObject textGO = transform.FindChild(childName).gameObject;
		textGO.GetComponent<TextMesh>().text = value.ToString();
		textGO.SetActive(isShown);
	}
}
