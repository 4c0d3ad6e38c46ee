/*
 * Shows one achievement banner. Popup loads the banner and icon sprites from
 * Resources/achievements by enum name, resets scale, punches, then shrinks to zero after two
 * seconds.
 */
using UnityEngine;
using static Structures;

public class AchivementPopupCtrl : MonoBehaviour
{

    /// <summary>
    /// Member names are used verbatim as resource file names, so renaming one changes which sprites
    /// load.
    /// </summary>
    public enum achivementType
    {
        asteroidLover,
        asteroidHater,
        bountyHunter,
        collector,
        destroyer,
        fearless,
        serialKiller,
        specialist,
        surgeonSniper,
        untochable,
        xenophobia,
        oldSchool
    }

    public SpriteRenderer spriteRenderer;
    public SpriteRenderer icon;

    public void Popup(achivementType type)
    {
        spriteRenderer.sprite = Resources.Load("achievements/" + type.ToString(), typeof(Sprite)) as Sprite;
        icon.sprite = Resources.Load("achievements/" + type.ToString() + "_icon", typeof(Sprite)) as Sprite;
        transform.localScale = Vector3.one;
        iTween.PunchScale(gameObject, (Vector2.one * 0.3f), 1f);
        iTween.ScaleTo(gameObject, iTween.Hash("time", 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeInBack, "delay", 2f));
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
