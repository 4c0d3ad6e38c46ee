/*
 * Describes one menu option as a zero-based value index and converts that index to and from saved
 * data, localization keys, display text and typed values. The kind decides the value count: two
 * for Boolean, an evenly stepped range for Integers, and the size of the values list for Strings
 * and UnlocalizedString. LoadValue reads the saved value, SaveValue writes it back under
 * defaultValueKey, and the other members turn the same index into what the menu shows or uses.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MenuDetailDesc
{
	/// <summary>
	/// Strings values are sent through localization when displayed, while UnlocalizedString values
	/// are shown as they are.
	/// </summary>
	public enum Kind
    {
		Boolean,
		Integers,
        Strings,
        UnlocalizedString
    }

	public string label;
    /// <summary>
    /// Tips, one shared entry or one per value index.
    /// </summary>
    public string[] tipsa;
    public Kind kind;
    public string defaultValueKey;
    public bool defaultBoolValue;
    public string defaultStringValue;
    public int defaultIntValue;

    // Specific to integer kind.
    public string format;
    public int minValue;
    public int maxValue;
    public int stepValue;

    // Specific to strings kind.
    public List<string> values;

    /// <summary>
    /// Strings and UnlocalizedString fall to the default branch, so they are also stored as
    /// integers. The modulo keeps an out-of-range saved index in range, e.g. NumValues 5 and a
    /// stored 7 gives 2.
    /// </summary>
    public int LoadValue(SaveData sd)
    {
        switch (kind)
        {
            case Kind.Boolean:
                return sd.GetBool(defaultValueKey, defaultBoolValue) ? 1 : 0;

            case Kind.Integers:
            default:
                // An integer is stored as the step index, not the shown number, so the same key
                // reads back correctly after the list of values changes.
                return sd.GetInt(defaultValueKey, defaultIntValue) % NumValues;
        }
    }

    public void SaveValue(SaveData sd, int value)
    {
        switch (kind)
        {
            case Kind.Boolean:
                sd.SetBool(defaultValueKey, (value == 0) ? false : true);
                break;

            case Kind.Integers:
            default:
                sd.SetInt(defaultValueKey, value);
                break;
        }
    }

    /// <summary>
    /// Returns an empty string for ordinary integers, since a formatted number has no localization
    /// key.
    /// </summary>
    public string GetLocKey(int value)
    {
        switch (kind)
        {
            case Kind.Boolean:
                return (value == 0) ? "NO" : "YES";
            case Kind.Integers:
                // Special case for Roundless Gladiator Mode
                string intString = (minValue + value * stepValue).ToString(format);
                if(intString == "a lot!")
                {
                    return "ARENAMENU_LIVES_OPTION";
                }
                else
                {
                    return string.Empty;
                }

            case Kind.Strings:
                // FALLTHROUGH

            default:
                return values[value];
        }
    }

    public string Value(int value)
    {
        switch (kind)
        {
            case Kind.Boolean:
                return (value == 0) ? LocalizationDataLoader.GetLocalizatedKey("NO") : LocalizationDataLoader.GetLocalizatedKey("YES");

            case Kind.Integers:
                string intString = (minValue + value * stepValue).ToString(format);
                if (intString == "a lot!")
                {
                    return LocalizationDataLoader.GetLocalizatedKey("ARENAMENU_LIVES_OPTION");
                }
                else
                {
                    // Index 3 with minValue 1 and stepValue 2 gives 1 + 3 * 2 = 7.
                    return (minValue + value * stepValue).ToString(format);
                }

            case Kind.Strings:
                return LocalizationDataLoader.GetLocalizatedKey(values[value]);
            default:
                return values[value];
        }
    }
	
	public int NumValues
	{
		get
		{
			switch (kind)
            {
				case Kind.Boolean:
					return 2;

				case Kind.Integers:
					// The value count for an inclusive stepped range, e.g. min 0, max 10, step 2
					// gives 10 / 2 + 1 = 6 values (0, 2, 4, 6, 8, 10). stepValue must not be zero.
					return (maxValue - minValue) / stepValue + 1;

				default:
					return values.Count;
			}
		}
	}

    public bool BoolValue(int value)
    {
        if (kind != Kind.Boolean)
        {
            throw new InvalidOperationException();
        }

        return value == 0 ? false : true;
    }

    public int IntValue(int value)
    {
        if (kind != Kind.Integers)
        {
            throw new InvalidOperationException();
        }
        
        return minValue + value * stepValue;
    }

    public string StringValue(int value)
    {
        if (kind != Kind.Strings && kind != Kind.UnlocalizedString)
        {
            throw new InvalidOperationException();
        }

        return values[value];
    }

    /// <summary>
    /// With more than one tip, each index has its own tip. A single tip covers every value, and
    /// with none an empty string is returned.
    /// </summary>
    public string Tips(int value)
    {
        if (tipsa.Length > 1)
            return tipsa[value];
        if (tipsa.Length > 0)
            return tipsa[0];
        return string.Empty;
    }
}
