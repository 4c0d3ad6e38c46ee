/*
 * Turns a menu button into a growing stack of setting rows. Start builds one hidden MenuDetailCtrl
 * per MenuDetailDesc, ShowNextDetail and HideLastDetail reveal or remove the last row with short
 * unscaled-time animations, and numVisibleDetails counts the rows shown. Only the last visible row
 * is active and receives left/right input and tips. LaunchGame checks, per logic mode, whether
 * enough rows are visible. If so it fills Registry.tournament from the row values, saves every row
 * and loads the ship selector; otherwise it returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuButtonWithDetails : MenuButton
{
	public enum Logic
    {
        Tournament,
        Championship,
        Gladiator
    }

	public GameObject detailPrefab;
	public float detailVerticalSizeNorm;
	public float detailVerticalSizeActive;
	public float detailVerticalSeparator;

	public Logic logic;
	public string tips;

	[HideInInspector]
	public List<MenuDetailDesc> details;
    /// <summary>
    /// One controller per entry in details, in the same order; rows are revealed from index 0
    /// upward.
    /// </summary>
    List<MenuDetailCtrl> detailsCtrl;
	/// <summary>
	/// Rows 0..numVisibleDetails-1 are shown, and the last of them is the active one.
	/// </summary>
	int numVisibleDetails = 0;

    public bool HasVisibleDetails { get { return numVisibleDetails > 0; } }
	
    protected void Start()
    {
        base.Start();

		detailsCtrl = new List<MenuDetailCtrl>();
		foreach (MenuDetailDesc desc in details)
        {
            // Rows start inactive and become visible only through ShowNextDetail.
            var go = (GameObject)Instantiate(detailPrefab);
			go.SetActive(false);
			go.transform.parent = this.transform;
			var ctrl = go.GetComponent<MenuDetailCtrl>();
			ctrl.Initialize(desc);
			detailsCtrl.Add(ctrl);
		}
	}
	
	/// <summary>
	/// Requires numVisibleDetails &lt; detailsCtrl.Count. Rows lie along a line sloped by slant,
	/// each offset by (slant * -y, -y) from the button.
	/// </summary>
	public IEnumerator ShowNextDetail(Vector3 center, float slant)
	{
		var animator = new GUIAnimator();

		// Stack height once the new row is added; the button moves up by half of it so the stack
		// stays centred on center. With active 2, norm 1, separator 0.5 and one row shown: 4 + 1 +
		// 1 = 6, a shift of 3.
		var verticalSize = 2.0f * detailVerticalSizeActive + numVisibleDetails * detailVerticalSizeNorm + (numVisibleDetails + 1) * detailVerticalSeparator;
		center.y += verticalSize * 0.5f;
		center.x += slant * verticalSize * 0.5f;
		animator.AddTranslation(this.transform, center);

		var offsetY = 0.0f;
        var startPos = Vector3.zero;
		if (numVisibleDetails > 0)
        {
			var lastDetail = detailsCtrl[numVisibleDetails-1];
			// The previously active row drops back to its normal slot at active + norm*(n-1) +
			// separator*n, which is 2.5 with the example values and n = 1.
			offsetY = detailVerticalSizeActive + detailVerticalSizeNorm * (numVisibleDetails-1) + detailVerticalSeparator * numVisibleDetails;
			startPos = new Vector3(slant * -offsetY, -offsetY, 0);
			animator.AddTranslation(lastDetail.transform, startPos);
			lastDetail.Deactivate();
		}

		yield return animator.Commit(this, 0.1f, useUnscaledTime: true);
		
		var ctrl = detailsCtrl[numVisibleDetails];
		// The new row starts at the previous row's slot, or at the button origin when no row is
		// shown, at 1% scale. It then grows while moving one active height plus a separator
		// further out.
		ctrl.transform.localPosition = startPos;
		ctrl.transform.localScale = Vector3.one * 0.01f;
		ctrl.gameObject.SetActive(true);
		ctrl.Activate();

		animator.Clear();

		offsetY += detailVerticalSizeActive + detailVerticalSeparator;
		animator.AddTranslation(ctrl.transform, new Vector3(slant * -offsetY, -offsetY, 0));
        animator.AddScaling(ctrl.transform, Vector3.one);
		yield return animator.Commit(this, 0.1f, useUnscaledTime: true);
        
        // Counted only after both animations finish, so the other methods keep using the old last
        // row until then.
        numVisibleDetails++;
	}

	public IEnumerator HideLastDetail(Vector3 center, float slant)
	{
		// Requires at least one visible row.
		var ctrl = detailsCtrl[numVisibleDetails-1];

		var animator = new GUIAnimator();
        var hidePos = Vector3.zero;
        if (numVisibleDetails > 1)
        {
            var lastDetail = detailsCtrl[numVisibleDetails - 2];
            // The removed row shrinks into the slot of the row before it, or into the button
            // origin when it is the first row.
            hidePos = lastDetail.transform.localPosition;
        }
        animator.AddTranslation(ctrl.transform, hidePos);
		animator.AddScaling(ctrl.transform, Vector3.one * 0.01f);
		yield return animator.Commit(this, 0.1f, useUnscaledTime: true);

        ctrl.gameObject.SetActive(false);

		if (--numVisibleDetails > 0)
        {
			// Same height ShowNextDetail used when the removed row was added, so the button
			// returns to where it stood before that.
			var verticalSize = 2.0f * detailVerticalSizeActive + (numVisibleDetails-1) * detailVerticalSizeNorm + numVisibleDetails * detailVerticalSeparator;
			center.y += verticalSize * 0.5f;
			center.x += slant * verticalSize * 0.5f;
			animator.AddTranslation(this.transform, center);

			var lastDetail = detailsCtrl[numVisibleDetails-1];
			var offsetY = detailVerticalSizeActive + detailVerticalSizeNorm * (numVisibleDetails-1) + detailVerticalSeparator * (numVisibleDetails+1);
			animator.AddTranslation(lastDetail.transform, new Vector3(slant * -offsetY, -offsetY, 0));

			yield return animator.Commit(this, 0.1f, useUnscaledTime: true);

			// The new last row becomes active only after it has moved out to its active slot.
			lastDetail.Activate();
		}
	}

	public bool LaunchGame()
	{
		string sceneToLoad = null;

		switch (logic)
        {
            case Logic.Championship:
				// Needs three rows, or two when row 0 is true. With row 0 true the &&
				// short-circuits, so row 2 is not read when only two rows exist.
				if (numVisibleDetails == 3 || (numVisibleDetails == 2 && detailsCtrl[0].BoolValue))
                {
					Registry.useBounty = !detailsCtrl[0].BoolValue && detailsCtrl[2].BoolValue;
					Registry.tournament = new Structures.TournamentStats();
                    Registry.tournament.currentMatch = 1;
					Registry.tournament.matchs = detailsCtrl[1].IntValue;
                    Registry.tournament.winType = Structures.WinType.Champion;
                    Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
                    Registry.tournament.finalMatch = false;
                    Registry.tournament.gameMode = detailsCtrl[0].BoolValue ? Structures.GameMode.TeamDeathMatch : Structures.GameMode.FreeForAll;
                    Registry.playerShips = null;

					sceneToLoad = "ShipSelector";
				}
				break;

			// Same setup as Championship except for the win type.
			case Logic.Tournament:
				if (numVisibleDetails == 3 || (numVisibleDetails == 2 && detailsCtrl[0].BoolValue))
                {
					Registry.useBounty = !detailsCtrl[0].BoolValue && detailsCtrl[2].BoolValue;
					Registry.tournament = new Structures.TournamentStats();
                    Registry.tournament.currentMatch = 1;
					Registry.tournament.matchs = detailsCtrl[1].IntValue;
					Registry.tournament.winType = Structures.WinType.Tournament;
					Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
                    Registry.tournament.finalMatch = false;
                    Registry.tournament.gameMode = detailsCtrl[0].BoolValue ? Structures.GameMode.TeamDeathMatch : Structures.GameMode.FreeForAll;

                    Registry.playerShips = null;

					sceneToLoad = "ShipSelector";
				}
				break;

			case Logic.Gladiator:
				if (numVisibleDetails == 2)
                {
                    // At two rows, Gladiator only adjusts the not-yet-shown row 2 from row 1's
                    // choice and returns false. Index 0 in row 1 raises row 2's minimum to 30 and
                    // moves its index 0 to 3 and 10 to 9. minValue writes through to that row's
                    // MenuDetailDesc.
                    if(detailsCtrl[1].selectedValue == 0)
                    {
                        detailsCtrl[2].minValue = 30;
                        if(detailsCtrl[2].selectedValue == 0)
                        {
                            detailsCtrl[2].selectedValue = 3;
                        }
                        else if(detailsCtrl[2].selectedValue == 10)
                        {
                            detailsCtrl[2].selectedValue = 9;
                        }
                    }
                    else
                    {
                        detailsCtrl[2].minValue = 0;
                    }
                    detailsCtrl[2].UpdateValue();
                }
                else if(numVisibleDetails == 4)
                {
					Registry.useBounty = false;
					Registry.tournament = new Structures.TournamentStats();
                    Registry.tournament.currentMatch = 1;
					Registry.tournament.matchs = detailsCtrl[1].IntValue;
                    Registry.tournament.customMatchDuration = detailsCtrl[2].IntValue;
					Registry.tournament.winType = Structures.WinType.Gladiator;
					Registry.tournament.randomRespawn = detailsCtrl[3].BoolValue;
                    Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
                    Registry.tournament.finalMatch = false;
                    Registry.tournament.gameMode = detailsCtrl[0].BoolValue ? Structures.GameMode.TeamDeathMatch : Structures.GameMode.FreeForAll;
                    Registry.playerShips = null;

					sceneToLoad = "ShipSelector";
                }
				break;
        }

		if (sceneToLoad != null)
        {
			// Every row, shown or not, writes its current index to the save; rows never changed
			// rewrite the index they loaded.
			foreach (var c in detailsCtrl)
				c.CommitLastValue();

			AnalyticsData.Trace(AnalyticsData.GameDetails.New_Game.ToString() + ":" + Registry.tournament.winType.ToString() + ":" + Registry.tournament.matchs.ToString());
            
            GameUtils.ChangeScene(sceneToLoad, true, true);
            return true;
        }

        return false;
	}

	public void OnInputLeft()
	{
		// Input goes only to the last visible row, so at least one must be shown.
		detailsCtrl[numVisibleDetails-1].OnInputLeft();
	}

	public void OnInputRight()
	{
		detailsCtrl[numVisibleDetails-1].OnInputRight();
	}

    public string Tips
    {
        get
        {
            // Falls back to the button's own tips key when no row is shown.
            return numVisibleDetails > 0 ? LocalizationDataLoader.GetLocalizatedKey(detailsCtrl[numVisibleDetails - 1].Tips) : LocalizationDataLoader.GetLocalizatedKey(tips);
        }
    }
}
