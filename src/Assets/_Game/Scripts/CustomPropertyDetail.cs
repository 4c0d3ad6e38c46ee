using System;

/// <summary>
/// A field to set on a spawned object's component: className's field valueName gets value, read as valueType.
/// </summary>
[Serializable]
public class CustomPropertyDetail
{
	public string className;
	public string valueName;
	public string value;
	public string valueType;
}
