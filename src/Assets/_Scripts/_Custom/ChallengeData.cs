/*
 * A serializable record of one challenge attempt: its index, rank and time.
 */
using System;

[Serializable()]
public class ChallengeResult {
	public int index;
	public RankEnum rank;
	public float time;
}
