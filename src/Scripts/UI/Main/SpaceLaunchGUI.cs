/*
 * A menu button that shows either its normal or its pressed visual and writes the same text into
 * both label meshes, taking that text from a localization key when locID is set.
 */
using UnityEngine;


public class MenuButton : MonoBehaviour {
    public string locID;
    public string label;
    public GameObject normGO;
    public GameObject pressedGO;
    public TextMesh normLabel;
    public TextMesh pressedLabel;

    // Use this for initialization
    protected void Start() {
        // A non-empty locID overrides the inspector label and is also passed to each label's
        // LanguageSwitch.
        if (locID != string.Empty) {
            if (normLabel != null)
                normLabel.GetComponent<LanguageSwitch>().localizationID = locID;
            if (pressedLabel != null)
                pressedLabel.GetComponent<LanguageSwitch>().localizationID = locID;
            label = LocalizationDataLoader.GetLocalizatedKey(locID);
        }
        if (normLabel != null)
            normLabel.text = label;
        if (pressedLabel != null)
            pressedLabel.text = label;

    }

    /// <summary>
    /// Refreshes the LanguageSwitch ids and the label field from locID; nothing changes when locID
    /// is empty.
    /// </summary>
    public void UpdateLanguage() {
        if (locID != string.Empty) {
            if (normLabel != null)
                normLabel.GetComponent<LanguageSwitch>().localizationID = locID;
            if (pressedLabel != null)
                pressedLabel.GetComponent<LanguageSwitch>().localizationID = locID;
            label = LocalizationDataLoader.GetLocalizatedKey(locID);
        }
    }

    /// <summary>
    /// Select and Deselect keep exactly one of the two visuals active; both objects must be
    /// assigned.
    /// </summary>
    public void Select() {
        pressedGO.SetActive(true);
        normGO.SetActive(false);
    }

    public void Deselect() {
        pressedGO.SetActive(false);
        normGO.SetActive(true);
    }
}
