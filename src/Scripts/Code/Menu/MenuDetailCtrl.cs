/*
 * Shows one setting row: a title and a value picked by index from a MenuDetailDesc, with normal
 * and active visuals switched by Deactivate and Activate. Initialize must run first, since every
 * other member reads desc. Left/right input wraps the index, blanks the value and enlarges an
 * arrow, and UpdateValue restores both 0.1 seconds later. The index reaches the save only through
 * CommitLastValue.
 */
using System;
using UnityEngine;

public class MenuDetailCtrl : MonoBehaviour
{
	public GameObject normGO;
	public GameObject activeGO;

	public GameObject leftArrow;
	public GameObject rightArrow;

	public TextMesh titleLabel;
	public TextMesh valueLabel;

    public int selectedValue;
	MenuDetailDesc desc;

    /// <summary>
    /// Reads and writes the desc's own field, so a change is kept on the desc rather than on this
    /// row.
    /// </summary>
    public int minValue { get { return desc.minValue; } set { desc.minValue = value; } }

	public void Initialize(MenuDetailDesc desc)
    {
		this.desc = desc;

        titleLabel.text = LocalizationDataLoader.GetLocalizatedKey( desc.label );
        titleLabel.GetComponent<LanguageSwitch>().localizationID = desc.label;
        selectedValue = desc.LoadValue(SaveDataManager.Instance.CurrentSave);
		valueLabel.text = desc.Value(selectedValue);

        valueLabel.GetComponent<LanguageSwitch>().localizationID = desc.GetLocKey(selectedValue);

        Deactivate();
	}
	
	public void Activate()
    {
		normGO.SetActive(false);
		activeGO.SetActive(true);
	}
	
	public void Deactivate()
    {
		normGO.SetActive(true);
		activeGO.SetActive(false);
	}

	public void OnInputLeft()
	{
		// Adding NumValues keeps the operand non-negative, so index 0 wraps to NumValues-1.
		selectedValue = (selectedValue + desc.NumValues - 1) % desc.NumValues;
		valueLabel.text = String.Empty;
        leftArrow.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		Invoke("UpdateValue", 0.1f);
	}

	public void OnInputRight()
	{
		selectedValue = (selectedValue + 1) % desc.NumValues;
		valueLabel.text = String.Empty;
        // The right arrow is mirrored with a negative x scale, and UpdateValue resets both arrows
        // to size 1 while keeping that mirror.
        rightArrow.transform.localScale = new Vector3(-1.3f, 1.3f, 1.0f);
        Invoke("UpdateValue", 0.1f);
	}

    public void UpdateValue()
    {
		valueLabel.GetComponent<LanguageSwitch>().localizationID = desc.GetLocKey(selectedValue);
        valueLabel.text = desc.Value(selectedValue);
        leftArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        rightArrow.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
    }

    public bool BoolValue { get { return desc.BoolValue(selectedValue); } }
    public int IntValue { get { return desc.IntValue(selectedValue); } }
    public string StringValue { get { return desc.StringValue(selectedValue); } }
    public string Tips { get { return desc.Tips(selectedValue); } }

    public void CommitLastValue()
    {
        desc.SaveValue(SaveDataManager.Instance.CurrentSave, selectedValue);
    }
}
