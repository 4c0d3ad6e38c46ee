using UnityEngine;

/// <summary>
/// A sector's settings, from its SectorData file.
/// </summary>
public class SectorSettings
{
	public Structures.MapSizeEnum mapSize;
	public Structures.DifficultyEnum difficulty;
	public Color ambientColor;
	public Color backColor;
}
