/*
 * A ScriptableObject asset that stores only an integer array, awardLevel.
 */
using UnityEngine;

public class TrophyData : ScriptableObject {

	public int[] awardLevel;
}
