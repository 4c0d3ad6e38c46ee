/*
 * Shows one challenge row: index, localized title, type icon, rank icon and open or locked state.
 * SetChallenge stores the challenge with snapshots of its rank and availability and draws the
 * matching state, while SetHighlighted swaps the normal and selected frames with an animation.
 * Refresh compares the challenge's current Rank and Available with those snapshots and, if either
 * differs, plays a disappear animation, redraws and plays an appear animation.
 */
using UnityEngine;
using System.Collections;

public class SelectChallengeEntry : MonoBehaviour
{
    public TextMesh indexLabel;
    public TextMesh titleLabel;
    public SpriteRenderer type;
    public SpriteRenderer rankIcon;
    public GameObject norm;
    public GameObject selected;
    public GameObject disabled;
    public GameObject locker;

    int index;
    bool available;
    /// <summary>
    /// Kept so a later SetChallenge shows the frame matching the current highlight.
    /// </summary>
    bool highlighted;
    SoloModeChallengeData.Challenge challenge;
    RankEnum rank;

    public int Index { get { return index; } }
    public string IndexLabel { get { return challenge.IndexLabel; } }
    public SoloModeChallengeData.Challenge Challenge { get { return challenge; } }
    public bool Available { get { return available; } }
    public RankEnum Rank { get { return rank; } }

    public void SetChallenge(SoloModeChallengeData.Challenge challenge, SelectChallengePanelCtrl ctrl)
    {
        // Preserve challenge info.
        index = challenge.index;
        this.challenge = challenge;
        // Snapshots that Refresh compares against to detect a change.
        rank = challenge.Rank;
        available = challenge.Available;
        indexLabel.text = IndexLabel;
        // Ranks below None index ctrl.smallRankSprites by their numeric value; None and above show
        // no icon.
        if (rank < RankEnum.None)
        {
            rankIcon.sprite = ctrl.smallRankSprites[(int)rank];
        }
        else
        {
            rankIcon.sprite = null;
        }

        // Update visibility.
        if (available)
        {
            // The key comes from the upper-cased file name, so a fileName of "boss1" looks up
            // CHALLENGMENU_BOSS1.
            titleLabel.text = LocalizationDataLoader.GetLocalizatedKey(string.Format("CHALLENGMENU_{0}", challenge.fileName.ToUpper()));
            titleLabel.transform.localScale = new Vector3(challenge.scales.x, 1, 1);
            type.sprite = ctrl.typeSprites[(int)challenge.type];
            type.gameObject.SetActive(true);
            norm.SetActive(!highlighted);
            selected.SetActive(highlighted);
            disabled.SetActive(false);
            locker.SetActive(false);
        }
        else
        {
            // Locked entries hide the title, the type icon and both the normal and selected
            // frames.
            titleLabel.text = "???";
            titleLabel.transform.localScale = Vector3.one;
            type.gameObject.SetActive(false);
            norm.SetActive(false);
            selected.SetActive(false);
            disabled.SetActive(true);
            locker.SetActive(true);
        }
    }

    public void SetHighlighted(bool highlighted)
    {
        this.highlighted = highlighted;
        if (highlighted == true)
        {
            norm.SetActive(false);
            disabled.SetActive(false);
            selected.SetActive(true);
            GetComponent<Animation>().Play("EntrySelect");
        }
        else
        {
            // On deselect, a locked entry goes back to the disabled frame instead of the normal
            // one.
            norm.SetActive(available);
            disabled.SetActive(!available);
            selected.SetActive(false);
            GetComponent<Animation>().Play("EntryDeselect");
        }
    }

    public IEnumerator Refresh(SelectChallengePanelCtrl ctrl)
    {
        // If neither value changed, the coroutine ends at once with no animation.
        if (challenge.Rank != rank || challenge.Available != available)
        {
            GetComponent<Animation>().Play("EntryDisappear");
            // Waits frame by frame so the redraw happens while the entry is hidden.
            while (GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }

            SetChallenge(challenge, ctrl);

            GetComponent<Animation>().Play("EntryAppear");
            while (GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }
    }
}
