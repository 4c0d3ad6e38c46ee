using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// The challenge's communication window (object "ComWin"): shows a dialog until the challenge player confirms or
/// autoCloseTime seconds pass (real time, held while paused), then posts ClosingDialog with the dialog's ID.
/// </summary>
public class ComWinCtrl : MonoBehaviour
{
	// the window's content, a child: hidden while no dialog is shown
	public GameObject window;
	public TextMesh actorLabel;
	public TextMesh textLabel;
	public float autoCloseTime = 6f;

	void Awake()
	{
		window.SetActive(false);
	}

	public void ShowDialog(ChallengeDialog dialog)
	{
		StopAllCoroutines();
		actorLabel.text = dialog.actor.Name();
		textLabel.text = LocalizationDataLoader.GetLocalizatedKey(dialog.text);
		window.SetActive(true);
		StartCoroutine(WaitClosing(dialog));
	}

	IEnumerator WaitClosing(ChallengeDialog dialog)
	{
		Player player = ReInput.players.GetPlayer((int)Registry.challengePlayer - 1);
		float shownTime = 0;

		yield return null;
		while (shownTime < autoCloseTime)
		{
			if (!Registry.isPause)
			{
				if (player.GetButtonDown(GamePadAction.Menu.Button.Confirm))
				{
					break;
				}
				shownTime += Time.unscaledDeltaTime;
			}
			yield return null;
		}

		window.SetActive(false);

		Hashtable data = new Hashtable();
		data["ID"] = dialog.ID;
		NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.ClosingDialog.ToString(), data);
	}
}
