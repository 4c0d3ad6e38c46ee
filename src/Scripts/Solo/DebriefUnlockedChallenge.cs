using UnityEngine;

/// <summary>
/// A slot of the debrief popup: a challenge that the result unlocks (index, title, type icon), "none", or nothing.
/// </summary>
public class DebriefUnlockedChallenge : MonoBehaviour
{
	public TextMesh indexLabel;
	public TextMesh titleLabel;
	public SpriteRenderer typeIcon;

	public void SetChallenge(SoloModeChallengeData.Challenge challenge, Sprite[] typeSprites)
	{
		gameObject.SetActive(true);
		indexLabel.text = challenge.IndexLabel;
		titleLabel.text = LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_" + challenge.fileName.ToUpper());
		typeIcon.sprite = typeSprites[(int)challenge.type];
	}

	public void SetNoChallenge()
	{
		gameObject.SetActive(true);
		indexLabel.text = string.Empty;
		titleLabel.text = LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_NONE");
		typeIcon.sprite = null;
	}

	public void SetEmpty()
	{
		gameObject.SetActive(false);
	}
}
