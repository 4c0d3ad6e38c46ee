/*
 * Runs the popup shown after a solo challenge. Show fills it from the result, grants any ship or
 * cannon unlock and plays the intro animation. The popup starts hidden with its MenuInput
 * disabled. IntroAnimationDidFinish turns input on, a select press goes to OnDismiss, which plays
 * the outro, and OutroAnimationDidFinish hides the popup, calls the controller's
 * OnDebriefDismissed and drops the reference. The controller is set only in Show, so Show must run
 * before any dismissal.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebriefPopup : MonoBehaviour {
    public SpriteRenderer typeSlot;
    public SpriteRenderer typeIcon;
    public TextMesh indexLabel;
    public TextMesh title;
    public SpriteRenderer rankIcon;
    public TextMesh time;
    public GameObject newRank;
    public GameObject newTime;
    public GameObject shipCircle;
    public Transform shipRespawn;
    public Transform cannonRespawn;
    public TextMesh unlockedTech;
    public Sprite[] rankSprites;
    public DebriefUnlockedChallenge[] unlockedChallenge;

    private SelectChallengePanelCtrl controller;
    private MenuInput menuInput;
    /// <summary>
    /// Hides the popup and attaches a disabled MenuInput, so no select press is handled before Show
    /// and the intro have run.
    /// </summary>
    private void Awake() {
        gameObject.SetActive(false);
        menuInput = gameObject.AddComponent<MenuInput>();
        menuInput.Disable();
        menuInput.OnInputSelect += OnDismiss;
    }

    public void Show(
        SelectChallengePanelCtrl ctrl,
        RankEnum oldRank, ChallengeResult result,
        List<SoloModeChallengeData.Challenge> challenges,
        int[] showUnlockedChallenges) {

        controller = ctrl;

        typeSlot.color = ctrl.typeSlot.color;
        typeIcon.sprite = ctrl.typeIcon.sprite;

        // result.index picks the finished challenge from the full list; the unlocked-challenge ids
        // below index the same list.
        SoloModeChallengeData.Challenge challenge = challenges[result.index];

        indexLabel.text = challenge.IndexLabel;

        title.text = ctrl.challengeTitle.text;
        title.transform.localScale = new Vector3(challenge.scales.x, 1, 1);

        // Lower RankEnum values are better: anything below F is a pass, and the new-rank badge
        // appears only when a pass beats oldRank.
        rankIcon.sprite = rankSprites[(int)result.rank];
        newRank.SetActive(result.rank < RankEnum.F && result.rank < oldRank);

        int foundChallenges = 0;
        if (result.rank < RankEnum.F) {
            int resultTime = Mathf.RoundToInt(result.time);
            // Shows whole seconds as minutes and seconds; for example, 125.4 rounds to 125 and
            // gives 02:05.
            time.text = string.Format("{0:00}:{1:00}", resultTime / 60, resultTime % 60);
            newTime.SetActive(result.time < ctrl.CompletionTime);

            // Reads the first two entries. Only positive ids count, and they fill the slots in
            // order, so a single unlock always lands in slot 0.
            for (int i = 0; i < 2; ++i) {
                if (showUnlockedChallenges[i] > 0) {
                    unlockedChallenge[foundChallenges++].SetChallenge(challenges[showUnlockedChallenges[i]], ctrl.typeSprites);
                }
            }
        } else {
            time.text = "N/A";
            newTime.SetActive(false);
        }

        // With no unlocks, slot 0 shows the no-challenge state; slot 1 is cleared whenever fewer
        // than two were found.
        if (foundChallenges == 0) {
            unlockedChallenge[0].SetNoChallenge();
        }
        if (foundChallenges < 2) {
            unlockedChallenge[1].SetEmpty();
        }

        string unlockedName;
        // Both colors are read by reflection from static fields on Registry and tint the preview's
        // two colorizable sprite groups.
        Color color01 = (Color)typeof(Registry).GetField("color01").GetValue(null);
        Color color01_2 = (Color)typeof(Registry).GetField("color01_2").GetValue(null);

        // A ship unlock takes precedence over a weapon unlock. Either one is granted only on a
        // pass and only when it is not already owned, and it is persisted through GameProgression
        // before the preview is built.
        if (result.rank < RankEnum.F && challenge.shipUnlocked != Structures.ShipHulls.None && !GameProgression.IsUnlocked(challenge.shipUnlocked, null)) {
            unlockedName = challenge.shipUnlocked.Name();
            GameProgression.Unlock(challenge.shipUnlocked, null);
            // The prefab path is the folder name plus the enum's string form. The preview is
            // parented under the respawn point and moved to the popup's layer so it renders along
            // with it.
            GameObject ship = Instantiate(Resources.Load<GameObject>("ShipHullForSelection/" + challenge.shipUnlocked));
            ship.transform.localScale = shipRespawn.transform.localScale;
            ship.transform.parent = shipRespawn.transform;
            ship.transform.localPosition = Vector3.zero;
            ship.SetLayerRecursively(gameObject.layer);
            GameUtils.ColorizeSprite(ship, color01, true, "Colorizable");
            GameUtils.ColorizeSprite(ship, color01_2, true, "Colorizable2");

        } else if (result.rank < RankEnum.F && challenge.weaponUnlocked != Structures.ShipCannons.None && !GameProgression.IsUnlocked(challenge.weaponUnlocked, null)) {
            unlockedName = challenge.weaponUnlocked.Name();
            GameProgression.Unlock(challenge.weaponUnlocked, null);
            GameObject cannon = Instantiate(Resources.Load<GameObject>("CannonForSelection/" + challenge.weaponUnlocked));
            cannon.transform.localScale = cannonRespawn.transform.localScale;
            cannon.transform.parent = cannonRespawn.transform;
            cannon.transform.localPosition = Vector3.zero;
            cannon.SetLayerRecursively(gameObject.layer);
            GameUtils.ColorizeSprite(cannon, color01, true, "Colorizable");
        } else {
            // Without a new unlock, the label shows the localized none text and the ship circle is
            // hidden.
            unlockedName = LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_NONE");
            shipCircle.SetActive(false);
        }

        
        unlockedTech.text = unlockedName;

        gameObject.SetActive(true);
        GetComponent<Animation>().Play("DebriefIntro");
    }

    /// <summary>
    /// Enables input only once the intro ends, so presses during the animation are ignored.
    /// </summary>
    private void IntroAnimationDidFinish() {
        menuInput.Enable();
    }

    /// <summary>
    /// Input is disabled first, so the outro can't be triggered twice; the returned click sound is
    /// for MenuInput to use.
    /// </summary>
    public object OnDismiss(ISWBPlayer player) {
        menuInput.Disable();
        GetComponent<Animation>().Play("DebriefOutro");
        return MenuInput.Sound.Click;
    }

    /// <summary>
    /// Hands control back only after the outro ends, and clears the controller so the hidden popup
    /// holds no reference.
    /// </summary>
    private void OutroAnimationDidFinish() {
        gameObject.SetActive(false);
        controller.OnDebriefDismissed();
        controller = null;
    }
}
